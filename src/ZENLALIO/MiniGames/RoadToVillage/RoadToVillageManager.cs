/*
 * Runs a timed road sequence. Each frame the timer drops, procent records elapsed time as a
 * percentage and the background slides down. Once time runs out it asks VillageSceneManager for
 * the win scene. Awake stores the instance that the static Get returns.
 */
namespace ZENLALIO.MiniGames.RoadToVillage
{
using UnityEngine;
using ZENLALIO.MiniGames;

    public class RoadToVillageManager : MonoBehaviour
    {

        public static RoadToVillageManager current;

        public Transform floor, LBorder, RBorder, BackgroundImage;
        public GameObject HitTheFloor;
        public Vector2 BananaSpawnRate = new Vector2 (0.3f, 0.6f);
        float bgY = -0.75f;

        public static RoadToVillageManager Get ()
        {
            return current;
        }

        public float procent;

        public float timer = 5.0f;
        float StartTimer;
        public float ProcToField = 25;
        public float ProcToCorn = 50;
        public float ProcToVillage = 75;

        void Awake ()
        {
            StartTimer = timer;
            current = this;
        }

        void Update ()
        {
            procent = (StartTimer - timer) * 100 / StartTimer;
            timer -= Time.deltaTime;
            // Spreads bgY over the starting time: with timer 5 the background moves 0.15 units
            // down per second, 0.75 in all.
            BackgroundImage.Translate (0, bgY / StartTimer * Time.deltaTime, 0);

            if (timer <= 0) {
                VillageSceneManager.Get ().GameWinScene ();
            }
        }
    }
}
