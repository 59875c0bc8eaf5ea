namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    /// <summary>
    /// Sends its child BrokenPieces falling to pos one at a time, in random order, once
    /// SeekAndDestroy is enabled.
    /// </summary>
    public class PieceController : MonoBehaviour
    {
        public Transform pos;
        List<BrokenPiece> obj = new List<BrokenPiece>();
        bool canDestruct;
        float timer = 0.2f;

        // Use this for initialization
        void Awake ()
        {
            // Pieces are gathered in Awake, so they get their target and acceleration before their
            // own Start reads EndPosition.
            obj.AddRange (GetComponentsInChildren<BrokenPiece> ());

            for (int i = 0; i < obj.Count; i++) {
                obj [i].EndPosition = pos;
                obj [i].DeltaSpeed = 3;
            }
        }
	
        public void SeekAndDestroy (bool t)
        {
            canDestruct = t;
        }

        // Update is called once per frame
        void Update ()
        {

            if (canDestruct) {
                if (timer > 0) {
                    timer -= Time.deltaTime;
                } else {

                    if (obj.Count > 0) {

                        int ind = Random.Range (0, obj.Count);

                        obj [ind].canFall = true;

                        obj.Remove (obj [ind]);
                    }
                    // After the first 0.2 s delay, each later piece falls 0.3 to 1.9 seconds after
                    // the previous one.
                    timer = Random.Range (0.3f, 1.9f);
                }
            }

        }
    }
}
