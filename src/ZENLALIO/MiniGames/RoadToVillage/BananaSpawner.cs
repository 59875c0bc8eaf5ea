namespace ZENLALIO.MiniGames.RoadToVillage
{
using UnityEngine;

    /// <summary>
    /// Drops banana prefabs under this object's parent at random intervals drawn from the
    /// manager's BananaSpawnRate, at a random x between LBorder and RBorder.
    /// </summary>
    public class BananaSpawner : MonoBehaviour
    {
        public GameObject obj;

        float timer;

        void Update ()
        {
            RoadToVillageManager manager = RoadToVillageManager.Get ();
            if (timer <= 0) {
                timer = Random.Range (manager.BananaSpawnRate.x, manager.BananaSpawnRate.y);
                GameObject banana = Instantiate (obj, transform.parent);
                banana.transform.position = new Vector3 (Random.Range (manager.LBorder.position.x, manager.RBorder.position.x), transform.position.y, transform.position.z);
            } else {
                timer -= Time.deltaTime;
            }
        }
    }
}
