/*
 * Plays the portal's opening frames and later its closing frames on the object's SpriteRenderer,
 * holding each sprite for spriteFrameDuration rendered frames. The close sequence then deactivates
 * the portal object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.CatchUran {
    public class PortalAnimator : MonoBehaviour {
        public Sprite[] opens;
        public Sprite[] closes;
        public uint spriteFrameDuration;

        public void OpenPortal() {
            StartCoroutine(Open());
        }

        IEnumerator Open() {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            for (int i = 0; i < opens.Length; i++) {
                sr.sprite = opens[i];
                // The hold time is counted in frames, not seconds, so playback speed depends on
                // the frame rate. With a value of 0, all sprites are set within one frame and only
                // the last one shows.
                for (int f = 0; f < spriteFrameDuration; f++) {
                    yield return new WaitForEndOfFrame();
                }
            }

        }

        public void ClosePortal() {
            StartCoroutine(Close());
        }

        IEnumerator Close() {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            for (int i = 0; i < closes.Length; i++) {
                sr.sprite = closes[i];
                for (int f = 0; f < spriteFrameDuration; f++) {
                    yield return new WaitForEndOfFrame();
                }
            }

            gameObject.SetActive(false);
        }
    }

}
