/*
 * Spawns a random student prefab at SpawnPoint once at Start and again after each random delay
 * drawn from SpawnInterval. The attached door is opened instantly before each spawn and told to
 * close after it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.University
{
    public class StudentSpawner : MonoBehaviour
    {
        public List<GameObject> SpawnList;

        public Transform SpawnPoint;

        /// <summary>
        /// x is the shortest and y the longest delay in seconds; float Random.Range can return
        /// either end.
        /// </summary>
        public Vector2 SpawnInterval = new Vector2(1.0f, 10.0f);
        float rndTime;
        float tmr = 0.0f;
        private GreyDoor gd;
        private UniversityStatics statics;

        public Waypoint my; // Starting waypoint

        void Start()
        {
            statics = UniversityStatics.Get();
            gd = GetComponent<GreyDoor>();

            rndTime = Random.Range(SpawnInterval.x, SpawnInterval.y);

            SpawnStudent();
        }

        void SpawnStudent()
        {
            gd.OpenInstantly();
            GameObject student = Instantiate(SpawnList[Random.Range(0, SpawnList.Count)], new Vector3(SpawnPoint.position.x, SpawnPoint.position.y, -5.0f), Quaternion.identity, statics.transform);
            // This is set before the new student's Start runs, so its route begins at this
            // spawner's waypoint.
            student.GetComponent<StudentController>().StartWP = my.id;
            gd.StartCoroutine("Close");
        }

        void Update()
        {
            if (tmr >= rndTime)
            {
                SpawnStudent();
                rndTime = Random.Range(SpawnInterval.x, SpawnInterval.y);
                tmr = 0.0f;
            }
            else
            {
                tmr += Time.deltaTime;
            }
        }
    }
}
