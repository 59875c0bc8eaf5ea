using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace ZENLALIO.MiniGames
{
    public class Vignette : MonoBehaviour
    {
        public AnimationCurve curve;

        Image image;

        void Start()
        {
            image = GetComponent<Image>();
        }

        public void Animate()
        {
            StopAllCoroutines();
            StartCoroutine(Splash());
        }

        IEnumerator Splash()
        {
            float startTime = Time.time;
            // Runs until the last key's time; the curve needs at least one key.
            float dur = curve.keys[curve.length - 1].time;
            do
            {
                Color c = image.color;
                // Doubled, so a curve value of 0.5 gives full opacity.
                c.a = curve.Evaluate(Time.time - startTime) * 2;
                image.color = c;
                yield return new WaitForEndOfFrame();
            } while ((Time.time - startTime) < dur);
            // The last sampled frame may leave alpha above zero, so force full transparency.
            Color c2 = image.color;
            c2.a = 0;
            image.color = c2;
        }
    }
}
