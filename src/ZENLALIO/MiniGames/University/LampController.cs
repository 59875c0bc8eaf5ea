/*
 * Flickers a light object. A coroutine waits a random on time, hides the light for a short off
 * time, shows it again and draws new durations. It loops until DestroyLight clears CanTick.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class LampController : MonoBehaviour
    {
        public GameObject lightobj;
        float OnTime;
        float timer;
        float OffTime = 0.01f;
        bool CanTick = true;
        void Start ()
        {
            OnTime = Random.Range (0.05f, 3.0f);

            StartCoroutine ("HideUnhide");
        }

        public void DestroyLight(){
            CanTick = false;
        }


        IEnumerator HideUnhide ()
        {
            // CanTick is checked only at the top of the loop, so a cycle already under way
            // finishes before the loop stops.
            while (CanTick) {
                yield return new WaitForSeconds (OnTime);
                lightobj.SetActive (false);
                yield return new WaitForSeconds (OffTime);
                lightobj.SetActive (true);

                OnTime = Random.Range (0.001f, 3.0f);
                OffTime = Random.Range (0.0001f, 0.1f);
            }
        }
    }
}
