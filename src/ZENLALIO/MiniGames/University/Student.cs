/*
 * Moves an object back and forth along a route. Start clones the SpawnCode found on the object
 * named Path and asks the copy for a route from waypoint StartWP to waypoint EndWP. Update then
 * moves toward the current target at speed units per second, advancing through Targets and
 * reversing at either end.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    public class Student : MonoBehaviour
    {
        public List<Waypoint> Targets = new List<Waypoint>();
        List<Waypoint> obj = new List<Waypoint>();
        SpawnCode spawnCode;
        public float speed = 1;
        int targetID;
        bool ping = true;
        public int StartWP, EndWP;
        List<Waypoint> copy;
        Waypoint cTarg;
        float step;

        // Use this for initialization
        void Start ()
        {
            spawnCode = GameObject.Find ("Path").GetComponent<SpawnCode> ();
            // Each student searches its own copy, because ShortestPath overwrites the Distance
            // values and the shared Hystory list.
            SpawnCode myPath = SpawnCode.Instantiate (spawnCode);
            myPath.name = "Path of " + this.gameObject.name;
            myPath.transform.position = spawnCode.transform.position;
            List<Waypoint> ends = new List<Waypoint> ();
            ends.Add (myPath.GetItemWithID (EndWP));
            // Distances spread from EndWP and the walk starts at StartWP, so Targets runs from
            // StartWP to EndWP.
            Targets = myPath.ShortestPath (ends, myPath.GetItemWithID (StartWP), ends [0]);
            if (Targets.Count > 0) {
                cTarg = Targets [0];
            }
        }

        // Update is called once per frame
        void Update ()
        {
            if (Targets.Count > 0) {
                step = speed * Time.deltaTime;


                if (Vector3.Distance (this.transform.position, cTarg.transform.position) < 0.05f) {
                    if (ping) {
                        targetID++;
                    } else {
                        targetID--;
                    }

                    // With 4 targets the visiting order is 0,1,2,3,2,1,0,1 and so on.
                    if (targetID >= Targets.Count - 1) {
                        targetID = Targets.Count - 1;
                        ping = false;
                    }
                    if (targetID <= 0) {
                        ping = true;
                    }

                    cTarg = Targets [targetID];
                }
                    
                transform.position = Vector3.MoveTowards (this.transform.position, cTarg.transform.position, step);
            }
        }
    }
}
