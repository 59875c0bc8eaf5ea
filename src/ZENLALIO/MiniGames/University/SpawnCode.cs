/*
 * Holds a graph of Waypoint objects and finds routes through it. BuildObject and ClearObjects add
 * and remove numbered points under this object. ShortestPath sets each point's Distance to
 * infinity, and Path then spreads distances outward round by round from a start list until a
 * round's frontier contains the target. GetShortest walks from that target, stepping to the
 * neighbour with the smallest Distance and collecting the route in Hystory. Distances, the
 * frontier and Hystory live in fields, so each search overwrites the previous result.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    public class SpawnCode : MonoBehaviour
    {
        public Waypoint Source, BlueDoor, RedDoor;
        public Vector3 spawnPoint;
        public List<Waypoint> obj = new List<Waypoint>();
        public List<List<Waypoint>> Successed = new List<List<Waypoint>>();
        List<Waypoint> curr = new List<Waypoint>();
        List<Waypoint> Hystory = new List<Waypoint>();
        int roundCount;
        Waypoint old;


        public void BuildObject()
        {
            // Each point's id is its list position at creation: the third point gets id 2 and the
            // name Path Point 2.
            obj.Add(Instantiate(Source, spawnPoint, Quaternion.identity));
            obj[obj.Count - 1].name = "Path Point " + (obj.Count - 1);
            obj[obj.Count - 1].transform.SetParent(this.transform);
            obj[obj.Count - 1].GetComponent<Waypoint>().id = obj.Count - 1;
        }

        public void ClearObjects()
        {
            for (int i = 0; i < obj.Count; i++)
            {
                if (obj[i] != null)
                {
                    // DestroyImmediate removes each object at once rather than at the end of the
                    // frame; null entries are passed over.
                    DestroyImmediate(obj[i].gameObject);
                }
            }
            obj.Clear();
        }

        void MakeInfinite()
        {
            for (int i = 0; i < obj.Count; i++)
            {
                obj[i].Distance = Mathf.Infinity;
            }
        }

        /// <summary>
        /// Resets every distance to infinity, spreads distances outward from From, then walks back
        /// from To to end. The result is the shared Hystory list, which the next call clears.
        /// </summary>
        public List<Waypoint> ShortestPath(List<Waypoint> From, Waypoint To, Waypoint end)
        {
            MakeInfinite();
            Hystory.Clear();
            Path(From, To, end);
            return Hystory;
        }

        /// <summary>
        /// Linear search by id; returns null when no point has that id.
        /// </summary>
        public Waypoint GetItemWithID(int ind)
        {
            foreach (Waypoint item in obj)
            {
                if (item.id == ind)
                {
                    return item;
                }
            }
            return null;
        }

        void Path(List<Waypoint> From, Waypoint To, Waypoint end)
        {
            // roundCount counts the expansion rounds and is not read anywhere.
            roundCount++;
            // On recursion From is the curr field itself, which is cleared on the next line, so
            // this copy is what keeps the current frontier.
            List<Waypoint> CopyOf = new List<Waypoint>(From);
            bool reached = false;

            curr.Clear();

            for (int i = 0; i < CopyOf.Count; i++)
            {
                // The target is in this frontier, so old is reset and the walk starts from To.
                if (CopyOf[i].id == To.id)
                {
                    old = null;
                    GetShortest(To, end);
                    return;
                }
                else
                {

                    for (int j = 0; j < CopyOf[i].Connections.Count; j++)
                    {
                        // A neighbour seen for the first time marks the round as progressing. An
                        // infinite current distance counts as zero, so a neighbour 3 away gets 3,
                        // and its neighbour 4 further on gets 7.
                        if (float.IsInfinity(CopyOf[i].Connections[j].Distance))
                        {
                            reached = true;
                            CopyOf[i].Connections[j].Distance = float.IsInfinity(CopyOf[i].Distance) ? Mathf.Abs(Vector3.Distance(CopyOf[i].Connections[j].transform.position, CopyOf[i].transform.position)) : CopyOf[i].Distance + Mathf.Abs(Vector3.Distance(CopyOf[i].Connections[j].transform.position, CopyOf[i].transform.position));
                        }
                        else
                        {
                            float d = float.IsInfinity(CopyOf[i].Distance) ? Mathf.Abs(Vector3.Distance(CopyOf[i].Connections[j].transform.position, CopyOf[i].transform.position)) : CopyOf[i].Distance + Mathf.Abs(Vector3.Distance(CopyOf[i].Connections[j].transform.position, CopyOf[i].transform.position));
                            // A neighbour with a known distance keeps the smaller of its distance
                            // and the new one.
                            if (CopyOf[i].Connections[j].Distance >= d)
                            {
                                CopyOf[i].Connections[j].Distance = d;
                            }
                        }

                        // Each neighbour joins the next frontier whether or not it was seen
                        // before, so points can repeat across rounds.
                        curr.Add(CopyOf[i].Connections[j]);
                    }
                }


            }

            // The search recurses until a frontier contains To; once a round reaches no new
            // point, To cannot be reached and the path is left empty.
            if (reached)
                Path(curr, To, end);
        }

        void GetShortest(Waypoint c, Waypoint To)
        {

            int MinID = 0;
            Waypoint Curr;
            Curr = c;
            // Only the first call adds its starting point; later calls rely on the step added at
            // the end of the previous call.
            if (Hystory.Count == 0)
            {
                Hystory.Add(Curr);
            }
            for (int i = 0; i < Curr.Connections.Count; i++)
            {
                // Skips the point just left, so the walk does not step straight back.
                if (old != null && Curr.Connections[i].id == old.id)
                {
                    continue;
                }
                // Because of <=, a tie goes to the later connection.
                if (Curr.Connections[i].Distance <= Curr.Connections[MinID].Distance)
                {
                    MinID = i;
                }
                // Stops as soon as the end point is a direct neighbour, and adds it only once.
                if (Curr.Connections[i].id == To.id)
                {
                    if (!Hystory.Contains(Curr.Connections[i]))
                        Hystory.Add(Curr.Connections[i]);
                    return;
                }
            }

            Hystory.Add(Curr.Connections[MinID]);
            old = Curr;
            Curr = Curr.Connections[MinID];
            GetShortest(Curr, To);
        }

    }
}
