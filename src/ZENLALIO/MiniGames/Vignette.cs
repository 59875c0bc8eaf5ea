/*
 * Fades the attached UI Image's alpha along a curve each time Animate is called, restarting any
 * running fade, then leaves it fully transparent.
 */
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
            // Stops a running splash so two loops never write alpha at once.
            StopAllCoroutines();
            StartCoroutine(Splash());
        }

        IEnumerator Splash()
        {
            float startTime = Time.time;
            // The fade lasts until the time of the curve's last key.
            float duration = curve.keys[curve.length - 1].time;
            do
            {
                Color c = image.color;
                // The curve value is doubled, so a value of 0.5 gives alpha 1.
                c.a = curve.Evaluate(Time.time - startTime) * 2;
                image.color = c;
                yield return new WaitForEndOfFrame();
            } while ((Time.time - startTime) < duration);
            Color finalColor = image.color;
            finalColor.a = 0;
            image.color = finalColor;
        }
    }
}
