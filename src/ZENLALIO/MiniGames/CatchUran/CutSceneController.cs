using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using ZENLALIO;
using ZENLALIO.MiniGames;

namespace ZENLALIO.MiniGames.CatchUran {
    public class CutSceneController : MonoBehaviour {
        public Transform sevan, uran, portal;
        public AnimationCurve startSevanCurve, startUranCurve;
        public AnimationCurve endGroundSpeedCurve;
        public AnimationCurve endUranCurve, endPortalCurve, endColorCurve;

        CatchUranManager M;

        public delegate void AnimationCallback();

        /* Start animation */
        public void ExecuteStartAnimation(AnimationCallback callback) {
            StartCoroutine(StartAnimation(callback));
        }

        /// <summary>
        /// Uran's curve plays first and Sevan's second, one after the other. Sevan is snapped to
        /// his curve's value at time 0 before Uran's curve plays, so he does not jump when his own
        /// curve starts.
        /// </summary>
        IEnumerator StartAnimation(AnimationCallback callback) {

            Vector3 startSevan = sevan.position;
            Vector3 startUran = uran.position;
            float startTime = Time.time, dur;
            dur = startUranCurve.keys[startUranCurve.length - 1].time;

            Vector3 pos = startSevan;
            pos.x += startSevanCurve.Evaluate(0);
            sevan.transform.position = pos;

            while (Time.time - startTime < dur) {
                pos = startUran;
                pos.x += startUranCurve.Evaluate(Time.time - startTime);
                uran.position = pos;
                yield return new WaitForEndOfFrame();
            }

            startTime = Time.time;
            dur = startSevanCurve.keys[startSevanCurve.length - 1].time;
            while (Time.time - startTime < dur) {
                pos = startSevan;
                pos.x += startSevanCurve.Evaluate(Time.time - startTime);
                sevan.position = pos;
                yield return new WaitForEndOfFrame();
            }

            callback();
        }

        /* End animation */
        public void ExecuteEndAnimation(AnimationCallback callback) {
            // M is resolved here rather than in Awake, so StopGround and Portal depend on this
            // call having been made first.
            M = GetComponent<CatchUranManager>();
            StartCoroutine(EndAnimation(callback));
        }

        IEnumerator EndAnimation(AnimationCallback callback) {

            Vector3 startSevan = sevan.position;
            Vector3 startUran = uran.position;
            float startTime = Time.time; 
            float ugsDur = endUranCurve.keys[endUranCurve.length - 1].time;

            while (Time.time - startTime < ugsDur) {
                Vector3 pos = startUran;
                pos.x += endUranCurve.Evaluate(Time.time - startTime);
                uran.position = pos;
                yield return new WaitForEndOfFrame();
            }

            // These run in parallel after Uran's exit. The callback runs immediately and does not
            // wait for them.
            StartCoroutine(StopGround());
            StartCoroutine(Portal());
            callback();
        }

        IEnumerator StopGround() {
            // After the loop groundSpeed takes the curve's final value, not the last one sampled.
            float startTime = Time.time, gsDur = endGroundSpeedCurve.keys[endGroundSpeedCurve.length - 1].time;
            float startGroundSpeed = M.groundSpeed;

            while (Time.time - startTime < gsDur) {

                M.groundSpeed = startGroundSpeed * endGroundSpeedCurve.Evaluate(Time.time - startTime);
                yield return new WaitForEndOfFrame();
            }
            M.groundSpeed = startGroundSpeed * endGroundSpeedCurve.Evaluate(gsDur);
        }
        IEnumerator Portal() {
            portal.gameObject.SetActive(true);
            PortalAnimator pa = portal.GetComponent<PortalAnimator>();
            pa.OpenPortal();

            float startTime = Time.time, portDur = endPortalCurve.keys[endPortalCurve.length - 1].time;
            Vector3 startPortal = portal.position;

            while (Time.time - startTime < portDur) {
                Vector3 pos = startPortal;
                pos.x += endPortalCurve.Evaluate(Time.time - startTime);
                portal.position = pos;
                yield return new WaitForEndOfFrame();
            }

            pa.ClosePortal();
            /* Fading */
            startTime = Time.time;
            float fadingDur = 1;

            Color sc, uc;

            while (Time.time - startTime < fadingDur) {
                sc = sevan.GetComponent<SpriteRenderer>().color;
                uc = uran.GetComponent<SpriteRenderer>().color;
                uc.a = endColorCurve.Evaluate(Time.time - startTime);
                sc.a = endColorCurve.Evaluate(Time.time - startTime);
                sevan.GetComponent<SpriteRenderer>().color = sc;
                uran.GetComponent<SpriteRenderer>().color = uc;

                yield return  new WaitForEndOfFrame();
            }

            // The mini-game ends only after the portal closes and both characters have faded.
            M.canvas.gameObject.SetActive(false);
            M.MiniGameEnd();
        }
    }

}
