using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. It sits on the object with the AudioListener, which
/// follows the player.
/// </summary>
public class AudioManager : MonoBehaviour
{

    // [ ---------- Vars ---------- ]
    #region Vars

    public AudioSource musicSource;
    public AudioSource fxSource;

    /// <summary>
    /// Seconds that StopMusicFade takes to bring the music down to silence.
    /// </summary>
    private const float musicFadeTime = 1f;

    private Transform target;
    private static AudioManager current;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    private void Update()
    {
        // The listener stays where the player was last seen once the player object is destroyed.
        if (target)
        {
            transform.position = target.position;
        }
    }

    /// <summary>
    /// Plays the clip as an effect on fxSource, replacing any effect still playing.
    /// </summary>
    public void Play(AudioClip clip)
    {
        fxSource.clip = clip;
        fxSource.Play();
    }

    /// <summary>
    /// Fades the music out, stops it, and puts its volume back for the next Play.
    /// </summary>
    public void StopMusicFade()
    {
        StartCoroutine(FadeMusic());
    }

    private IEnumerator FadeMusic()
    {
        // Real time, so the fade also ends while the game is paused.
        float volume = musicSource.volume;
        float startTime = Time.unscaledTime;

        while (Time.unscaledTime - startTime < musicFadeTime)
        {
            musicSource.volume = volume * (1 - (Time.unscaledTime - startTime) / musicFadeTime);
            yield return new WaitForEndOfFrame();
        }

        musicSource.Stop();
        musicSource.volume = volume;
    }

    /// <summary>
    /// Makes the listener follow the target, moved to its position every frame. It is not
    /// parented, so destroying the player does not destroy the listener and its sources.
    /// </summary>
    public void Attach(Transform target)
    {
        this.target = target;
        transform.position = target.position;
    }

    // [ ---------- Getters ---------- ]
    #region Getters

    /// <summary>
    /// Found on first use rather than set in Awake, because GameManager's Awake already needs it
    /// and the order of Awake between objects is not fixed. A reloaded scene finds the new one,
    /// as the destroyed one compares equal to null.
    /// </summary>
    public static AudioManager Get()
    {
        if (current == null)
        {
            current = FindObjectOfType(typeof(AudioManager)) as AudioManager;
        }

        return current;
    }

    #endregion Getters
    // [ ---------- End of point ---------- ]
}
