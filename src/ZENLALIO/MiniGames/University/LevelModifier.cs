/*
 * After SetSeekAndDestroy(true), activates one random object from ToActive every TimeInterval
 * seconds and removes it from the list, so each object is activated once. With an empty list it
 * just keeps resetting its timer.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    public class LevelModifier : MonoBehaviour
    {
        public List<GameObject> ToActive = new List<GameObject>();
        public float TimeInterval = 1f;
        bool canSeekAndDestroy;
        float tmr;
        int ind;

        // Use this for initialization
        void Start ()
        {

        }

        public void SetSeekAndDestroy(bool enable)
        {
            canSeekAndDestroy = enable;
        }

        // Update is called once per frame
        void Update ()
        {
            if (canSeekAndDestroy) {
                // tmr only builds up while enabled and resets after each activation; with an
                // interval of 1, objects appear about a second apart.
                if (tmr >= TimeInterval) {
                    if (ToActive.Count > 0) {
                        // The integer upper bound is exclusive, so Count covers every item.
                        ind = Random.Range (0, ToActive.Count);
                        ToActive [ind].SetActive (true);
                        ToActive.Remove (ToActive [ind]);
                    } 
                    tmr = 0f;

                } else {
                    tmr += Time.deltaTime;
                }
            }

        }
    }
}
