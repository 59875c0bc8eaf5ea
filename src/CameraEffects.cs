/*
 * Fades a full-screen UI image in or out, then runs an optional callback. Fade gives the image the
 * requested color with alpha set to its starting value: 0 for a fade in, 1 for a fade out. It then
 * starts AnimateFade, which sets alpha from fadeCurve on unscaled time each frame, so the fade
 * keeps running when the time scale is 0. At the end it sets the final alpha exactly, waits two
 * more frames and calls the callback.
 */
using UnityEngine;

public delegate void CameraEffectCallback();

public class CameraEffects : MonoBehaviour
{
    // [ ---------- Vars ---------- ]
    #region Vars

    public Transform fader;
    public AnimationCurve fadeCurve;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    public void Fade(Color color, bool fadeOut, CameraEffectCallback callback = null)
    {
        Color currentColor = color;

        if (fadeOut == false)
        {
            currentColor.a = 0f;
        }
        else
        {
            currentColor.a = 1f;
        }

        fader.GetComponent<UnityEngine.UI.Image>().color = currentColor;

        StartCoroutine(AnimateFade(fadeOut, callback));
    }

    private System.Collections.IEnumerator AnimateFade(bool fadeOut, CameraEffectCallback callback = null)
    {
        yield return new WaitForEndOfFrame();

        // The fade lasts as long as the time of the curve's last key; a last key at 0.5 gives half
        // a second.
        float dur = fadeCurve.keys[fadeCurve.length - 1].time;
        float startTime = Time.unscaledTime;

        Color c = fader.GetComponent<UnityEngine.UI.Image>().color;

        do
        {
            float eval = fadeCurve.Evaluate(Time.unscaledTime - startTime);

            if (fadeOut == true)
            {
                // When fading out the curve value is inverted, so a curve that rises from 0 to 1
                // drives alpha from 1 down to 0.
                eval = 1f - eval;
            }

            c.a = eval;

            fader.GetComponent<UnityEngine.UI.Image>().color = c;

            yield return new WaitForEndOfFrame();

        } while (Time.unscaledTime - startTime < dur);

        // The last sampled frame can stop short of the curve's end, so the end alpha is set here
        // explicitly.
        c.a = fadeOut ? 0 : 1;
        fader.GetComponent<UnityEngine.UI.Image>().color = c;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (callback != null)
        {
            callback();
        }
    }
}
