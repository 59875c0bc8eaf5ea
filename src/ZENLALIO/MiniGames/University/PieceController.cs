/*
 * Drops its child BrokenPieces one at a time. Awake points each piece at pos with DeltaSpeed 3.
 * Once SeekAndDestroy(true) is called, Update waits 0.2 s and then frees a random remaining piece
 * every 0.3 to 1.9 s.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    public class PieceController : MonoBehaviour
    {
        public Transform pos;
        List<BrokenPiece> pieces = new List<BrokenPiece>();
        bool canDestruct;
        float timer = 0.2f;

        // Use this for initialization
        void Awake ()
        {
            // Awake runs before the pieces' Start, so their StartDistance is measured to pos.
            pieces.AddRange (GetComponentsInChildren<BrokenPiece> ());

            for (int i = 0; i < pieces.Count; i++) {
                pieces [i].EndPosition = pos;
                pieces [i].DeltaSpeed = 3;
            }
        }
	
        public void SeekAndDestroy (bool enable)
        {
            canDestruct = enable;
        }

        // Update is called once per frame
        void Update ()
        {

            if (canDestruct) {
                if (timer > 0) {
                    timer -= Time.deltaTime;
                } else {

                    if (pieces.Count > 0) {

                        int ind = Random.Range (0, pieces.Count);

                        pieces [ind].canFall = true;

                        // Removing the freed piece stops it from being picked twice; the timer
                        // keeps cycling after the list is empty.
                        pieces.Remove (pieces [ind]);
                    }
                    timer = Random.Range (0.3f, 1.9f);
                }
            }

        }
    }
}
