/*
 * Plays a move-and-scale animation. Activate restarts a coroutine that snaps to the start pose and
 * waits two real-time seconds. It then lerps position and scale along curve, waits two more
 * seconds and calls EndAnimate on m.
 */
namespace ZENLALIO.MiniGames.TrueStory
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class CagedSevan : MonoBehaviour
    {
        public Vector3 startPos;
        public Vector3 startScale;

        public Vector3 endPos;
        public Vector3 endScale;

        public AnimationCurve curve;

        public TrueStoryManager m;

        // Use this for initialization
        void Start ()
        {

        }

        public void Activate ()
        {
            // Stopping first makes a repeated Activate start over rather than run two animations
            // at once.
            StopAllCoroutines ();
            StartCoroutine (Animate ());
        }

        private IEnumerator Animate ()
        {
            transform.position = startPos;
            transform.localScale = startScale;

            yield return new WaitForSecondsRealtime (2.0f);

            float startTime = Time.time;
            // The last key's time sets the run length, so the curve's x axis is in seconds: with a
            // last key at 1.5, the lerp runs for 1.5 s.
            float duration = curve.keys [curve.length - 1].time;
            do {
                transform.position = Vector3.Lerp (startPos, endPos, curve.Evaluate (Time.time - startTime));
                transform.localScale = Vector3.Lerp (startScale, endScale, curve.Evaluate (Time.time - startTime));
                yield return new WaitForEndOfFrame ();
            } while (startTime + duration > Time.time);


            yield return new WaitForSecondsRealtime (2.0f);
            m.EndAnimate ();
        }
    }
}
