/*
 * Holds shared target lists for the University scene and exposes the most recently awoken instance
 * through a static Get. StudentController and StudentSpawner use its transform as the parent for
 * clones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.University
{
    public class UniversityStatics : MonoBehaviour
    {
        public List<Transform> tgts = new List<Transform>();
        public List<Transform> dropTargets = new List<Transform>();
        static UniversityStatics current;

        public GameObject OutSound;
        float timer = 0;
        int rndTime = 0;

        public static UniversityStatics Get()
        {
            return current;
        }

        void Awake()
        {
            current = this;
        }

        void Start()
        {
            rndTime = 0;
        }
    }
}
