using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.University
{
    public class TestCode : MonoBehaviour
    {
        public List<Waypoint> V3 = new List<Waypoint>();
        public List<Waypoint> V1 = new List<Waypoint>();

        void Start()
        {
            foreach (Waypoint item in V3)
            {
                V1.Add(item);
            }
            RemoveLast(V1);
        }

        /// <summary>
        /// List.Remove drops the first equal element, so a duplicate earlier in list loses that
        /// earlier copy. An empty list throws.
        /// </summary>
        void RemoveLast(List<Waypoint> list)
        {
            list.Remove(list[list.Count-1]);
        }

        void Update()
        {

        }
    }
}
