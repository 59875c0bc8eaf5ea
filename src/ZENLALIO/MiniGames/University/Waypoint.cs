/*
 * Graph node for student routes: it has an id, a list of neighbours drawn as editor gizmo lines,
 * and a Distance reset to infinity on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.University
{
    public class Waypoint : MonoBehaviour
    {
        public int id; // Coordinate
        public float Distance;


        public List<Waypoint> Connections = new List<Waypoint>();


        private void Awake()
        {
            Distance = Mathf.Infinity;
        }
        void OnDrawGizmos()
        {
            for (int i = 0; i < Connections.Count; i++)
            {
                Gizmos.DrawLine(transform.position, Connections[i].transform.position);
            }
        }


        /// <summary>
        /// Makes each link two-way by adding this waypoint to every neighbour that lacks it; links
        /// already present are not added again.
        /// </summary>
        public void Relationships()
        {
            bool exists = false;
            for (int i = 0; i < Connections.Count; i++)
            {
                exists = Connections[i].Connections.Contains(this);
                if (!exists)
                {
                    Connections[i].Connections.Add(this);
                }
            }
        }
    }
}
