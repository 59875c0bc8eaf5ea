/*
 * Manages the University mini-game. On start it fixes the camera aspect, starts the inherited Skip
 * coroutine and builds the level prefab under itself. On end it reports a result named after this
 * object to GameManager.
 */
using UnityEngine;
using ZENLALIO.MiniGames.University;

namespace ZENLALIO.MiniGames
{
    public class UniversityManger : MiniGameManager
    {
        public GameObject MainLevelPrefab;
        private GameObject MainLevel;
        static UniversityManger current;

        public static UniversityManger Get()
        {
            return current;
        }

        void Awake()
        {
            current = this;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the old and new levels both exist
        /// briefly within this frame.
        /// </summary>
        public void RestartMainLevel()
        {
            Destroy(MainLevel);
            MainLevel = Instantiate(MainLevelPrefab, Vector3.zero, Quaternion.identity, transform);
        }

        public override void MiniGameStart(MiniGameData data = null)
        {
            FixCameraAspectRatio();
            StartCoroutine(Skip());

            MainLevel = Instantiate(MainLevelPrefab, Vector3.zero, Quaternion.identity, transform);
        }

        public override void MiniGameEnd()
        {
            MiniGameResult result = new MiniGameResult();
            result.name = name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

    }

}
