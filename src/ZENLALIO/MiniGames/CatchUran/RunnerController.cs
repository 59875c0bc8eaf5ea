/*
 * Controls the runner. A space press or click makes it jump when it is grounded, not already
 * jumping and the game is live. A trigger contact, unless the runner is invulnerable, penalises
 * the distance through the manager and pushes the runner back along x. Both the jump and the
 * push-back drive the local position from curves, relative to the rest position recorded in Awake.
 * Sounds and music are silenced by turning off their sources when the settings have them off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace ZENLALIO.MiniGames.CatchUran {
    public class RunnerController : MonoBehaviour {
        public CatchUranManager manager;
        public float force;
        public Collider2D ground;

        Rigidbody2D rb;
        SpriteAnimator spriteAnimator;
        public Transform groundPos;
        public AnimationCurve jumpCurve, fallBackCurve;
        public float returnTime;

        public AudioSource hit, jump, run, portal, music;
        private void Awake() {
            if (!GameManager.Get().settings.soundOn) {
                portal.enabled = false;
                run.enabled = false;
            }
            if (!GameManager.Get().settings.musicOn) {
                music.enabled = false;
            }
            rb = GetComponent<Rigidbody2D>();
            spriteAnimator = GetComponent<SpriteAnimator>();
            // startY and mainX form the rest position: a jump always ends at startY and a
            // fall-back always ends at mainX.
            startY = transform.localPosition.y;
            mainX = transform.localPosition.x;
        }

        float startY, mainX;
        bool isJumping;
        bool isInvulnerable;
        public float invulnerabilityDuration;

        // Update is called once per frame
        void Update() {
            // The runner counts as grounded when its world y is at or below groundPos;
            // SpriteAnimator shows the jump sprite otherwise.
            bool isGrounded = (transform.position.y <= groundPos.position.y);

            spriteAnimator.isGrounded = isGrounded;

            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
                // isJumping blocks a second jump on the frames where y is still at ground level,
                // at the start of a jump.
                if (isGrounded && !isJumping && manager.isGame) {
                    StartCoroutine(Jump());
                    if (GameManager.Get().settings.soundOn) {
                        jump.Play();
                    }
                }
            }

        }

        IEnumerator Jump() {
            run.Pause();
            isJumping = true;
            float startTime = Time.time, dur;
            dur = jumpCurve.keys[jumpCurve.length - 1].time;

            while (Time.time - startTime < dur) {
                Vector3 pos = transform.localPosition;
                // The curve value is doubled. For example, a curve peak of 1.5 lifts the runner 3
                // units above startY.
                pos.y = startY + (jumpCurve.Evaluate(Time.time - startTime))*2f;
                transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }

            Vector3 finalPos = transform.localPosition;
            // The runner is snapped back to startY because the loop may stop on a sample above it.
            finalPos.y = startY;
            transform.localPosition = finalPos;
            isJumping = false;
            run.UnPause();
        }

        /// <summary>
        /// fallBackStatus is true during the push phase, the first returnTime seconds of a
        /// fall-back, and false in the return phase after it.
        /// </summary>
        bool fallBackStatus = true;
        IEnumerator fallBack = null;
        IEnumerator FallBack() {
            
            fallBackStatus = true;

            float startTime = Time.time, dur;
            dur = fallBackCurve.keys[fallBackCurve.length - 1].time;
            float startX = transform.position.x;
            while (Time.time - startTime < dur) {

                Vector3 pos = transform.localPosition;
                pos.x = mainX + fallBackCurve.Evaluate(Time.time - startTime);

                if (Time.time - startTime >= returnTime) {
                    if (fallBackStatus) {
                        fallBackStatus = false;
                    }
                }

                if (!fallBackStatus) {
                    transform.localPosition = pos;
                } else {
                    // During the push phase, a new x is applied only while it is below startX, so
                    // the curve can move the runner back but not forward.
                    if (pos.x < startX) {
                        transform.localPosition = pos;
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            Vector3 finalPos = transform.localPosition;
            finalPos.x = mainX;
            transform.localPosition = finalPos;
            // Clearing the handle lets the next hit start a fresh fall-back.
            fallBack = null;
        }

        IEnumerator GainInvulnerability() {
            isInvulnerable = true;
            // The realtime wait makes invulnerability last the same time regardless of
            // Time.timeScale.
            yield return new WaitForSecondsRealtime(invulnerabilityDuration);
            isInvulnerable = false;
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (isInvulnerable) { return; }
            // Every hit outside invulnerability calls manager.Hit, even when no new fall-back
            // starts because an earlier one is still in its push phase.
            StartCoroutine(GainInvulnerability());
            manager.Hit();
            if (fallBack == null) {
                fallBack = FallBack();
                StartCoroutine(fallBack);
                if (GameManager.Get().settings.soundOn) {
                    hit.Play();
                }
            } else {
                // The hit sound plays with each fall-back started, here when an earlier fall-back
                // is already in its return phase.
                if (!fallBackStatus) {
                    // The running fall-back is replaced. The new one records startX again from the
                    // current position.
                    StopCoroutine(fallBack);
                    fallBack = FallBack();
                    StartCoroutine(fallBack);
                    if (GameManager.Get().settings.soundOn) {
                        hit.Play();
                    }
                }
            }
        }

    }

}
