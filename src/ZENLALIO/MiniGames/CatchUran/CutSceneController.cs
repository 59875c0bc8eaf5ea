/*
 * Plays the intro and outro cutscenes of the chase by sliding sevan, uran and the portal along x,
 * each by a curve's offset from where the object stood when its phase began, sampled against the
 * time elapsed in that phase. The intro moves uran first, then sevan, and then calls the callback.
 * The outro moves uran, then starts the ground slowdown and the portal sequence side by side. The
 * portal sequence fades both characters and finally ends the mini game through the manager. The
 * manager field is shared by the outro coroutines, so ExecuteEndAnimation must run before them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using ZENLALIO;
using ZENLALIO.MiniGames;

namespace ZENLALIO.MiniGames.CatchUran {
    public class CutSceneController : MonoBehaviour {
        public Transform sevan, uran, portal;
        /// <summary>
        /// Each phase lasts until the time of its curve's last key, so every curve needs at least
        /// one key.
        /// </summary>
        public AnimationCurve startSevanCurve, startUranCurve;
        public AnimationCurve endGroundSpeedCurve;
        public AnimationCurve endUranCurve, endPortalCurve, endColorCurve;

        CatchUranManager manager;

        public delegate void AnimationCallback();

        /* Start animation */
        public void ExecuteStartAnimation(AnimationCallback callback) {
            StartCoroutine(StartAnimation(callback));
        }

        IEnumerator StartAnimation(AnimationCallback callback) {

            Vector3 startSevan = sevan.position;
            Vector3 startUran = uran.position;
            float startTime = Time.time, dur;
            dur = startUranCurve.keys[startUranCurve.length - 1].time;

            Vector3 pos = startSevan;
            // Sevan is placed at its curve's starting offset before uran moves, so it does not
            // jump when its own phase begins. For example, a value of -5 at time 0 keeps sevan 5
            // units left of its scene position during uran's run.
            pos.x += startSevanCurve.Evaluate(0);
            sevan.transform.position = pos;

            // The loop stops once the elapsed time reaches dur, so uran keeps the last sampled
            // offset rather than the curve's exact final value.
            while (Time.time - startTime < dur) {
                pos = startUran;
                pos.x += startUranCurve.Evaluate(Time.time - startTime);
                uran.position = pos;
                yield return new WaitForEndOfFrame();
            }

            startTime = Time.time;
            // Sevan's offsets are added to the position captured before the time-0 placement, so
            // the curve gives an absolute offset from the scene position.
            dur = startSevanCurve.keys[startSevanCurve.length - 1].time;
            while (Time.time - startTime < dur) {
                pos = startSevan;
                pos.x += startSevanCurve.Evaluate(Time.time - startTime);
                sevan.position = pos;
                yield return new WaitForEndOfFrame();
            }

            // The callback runs only after both phases; the manager uses it to start the run.
            callback();
        }

        /* End animation */
        public void ExecuteEndAnimation(AnimationCallback callback) {
            // manager is resolved here rather than in Awake, so StopGround and Portal depend on this
            // call having been made first.
            manager = GetComponent<CatchUranManager>();
            StartCoroutine(EndAnimation(callback));
        }

        IEnumerator EndAnimation(AnimationCallback callback) {

            // Offsets are measured from wherever the characters stand when the run ends.
            Vector3 startSevan = sevan.position;
            Vector3 startUran = uran.position;
            float startTime = Time.time; 
            float uranDur = endUranCurve.keys[endUranCurve.length - 1].time;

            while (Time.time - startTime < uranDur) {
                Vector3 pos = startUran;
                pos.x += endUranCurve.Evaluate(Time.time - startTime);
                uran.position = pos;
                yield return new WaitForEndOfFrame();
            }

            // Both coroutines run in parallel, and the callback fires at once rather than after
            // them; the mini game ends from Portal, not from the callback.
            StartCoroutine(StopGround());
            StartCoroutine(Portal());
            callback();
        }

        IEnumerator StopGround() {
            // After the loop groundSpeed takes the curve's final value, not the last one sampled.
            float startTime = Time.time, gsDur = endGroundSpeedCurve.keys[endGroundSpeedCurve.length - 1].time;
            float startGroundSpeed = manager.groundSpeed;

            while (Time.time - startTime < gsDur) {

                // The speed is scaled from the value at the moment the outro began. For example, a
                // curve going from 1 to 0 brings the scrolling to a stop, since the manager no
                // longer recomputes groundSpeed once isGame is false.
                manager.groundSpeed = startGroundSpeed * endGroundSpeedCurve.Evaluate(Time.time - startTime);
                yield return new WaitForEndOfFrame();
            }
            manager.groundSpeed = startGroundSpeed * endGroundSpeedCurve.Evaluate(gsDur);
        }
        IEnumerator Portal() {
            // The portal is activated first because Unity cannot start a coroutine on an inactive
            // GameObject, and OpenPortal starts one.
            portal.gameObject.SetActive(true);
            PortalAnimator portalAnimator = portal.GetComponent<PortalAnimator>();
            portalAnimator.OpenPortal();

            float startTime = Time.time, portDur = endPortalCurve.keys[endPortalCurve.length - 1].time;
            Vector3 startPortal = portal.position;

            while (Time.time - startTime < portDur) {
                Vector3 pos = startPortal;
                pos.x += endPortalCurve.Evaluate(Time.time - startTime);
                portal.position = pos;
                yield return new WaitForEndOfFrame();
            }

            // The close animation deactivates the portal object after its last frame.
            portalAnimator.ClosePortal();
            /* Fading */
            startTime = Time.time;
            // The fade runs for a fixed second, whatever endColorCurve's keys are. Both sprites
            // keep their RGB and take the curve value as alpha.
            float fadingDur = 1;

            Color sevanColor, uranColor;

            while (Time.time - startTime < fadingDur) {
                sevanColor = sevan.GetComponent<SpriteRenderer>().color;
                uranColor = uran.GetComponent<SpriteRenderer>().color;
                uranColor.a = endColorCurve.Evaluate(Time.time - startTime);
                sevanColor.a = endColorCurve.Evaluate(Time.time - startTime);
                sevan.GetComponent<SpriteRenderer>().color = sevanColor;
                uran.GetComponent<SpriteRenderer>().color = uranColor;

                yield return  new WaitForEndOfFrame();
            }

            // MiniGameEnd stops the manager's coroutines and reports the result. This coroutine
            // belongs to CutSceneController, so it has already finished its own work.
            manager.canvas.gameObject.SetActive(false);
            manager.MiniGameEnd();
        }
    }

}
