/*
 * Plays the saw loop and the catch sound on one AudioSource, and disables both sources when sound
 * is off in settings. StopSawSoundDelayed and PlayCatchSound first stop this object's coroutines,
 * so at most one fade is pending and a catch cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.WoodKeeper
{
    public class WoodKeeperAudioManager : MonoBehaviour
    {
        public float sawStartVolume;
        public AudioSource woodKeeperAS, ambientAS;
        public AudioClip sawSound, catchSound;
        public float fadeOutDuration;

        private void Start()
        {
            if (!GameManager.Get().settings.soundOn) 
            {
                woodKeeperAS.enabled = false;
                ambientAS.enabled = false;
            }
        }

        public void PlaySawSound()
        {
            woodKeeperAS.clip = sawSound;
            woodKeeperAS.Play();
            woodKeeperAS.loop = true;
            woodKeeperAS.volume = sawStartVolume;
            // Starts at a random offset at least 3 seconds before the clip ends, so separate cuts
            // begin at different points of the loop.
            woodKeeperAS.time = Random.Range(0, sawSound.length - 3);
        }

        public void StopSawSoundDelayed(float delay)
        {
            StopAllCoroutines();
            StartCoroutine(SawSoundFadeOut(delay));
        }

        public void PlayCatchSound() 
        {
            StopAllCoroutines();
            woodKeeperAS.loop = false;
            woodKeeperAS.clip = catchSound;
            woodKeeperAS.volume = 0.5f;
            woodKeeperAS.time = 0;
            woodKeeperAS.Play();
        }

        private IEnumerator SawSoundFadeOut(float delay = 0f)
        {
            // The fade is timed to finish when delay runs out: with delay 5 and fadeOutDuration 1
            // it waits 4 seconds, then fades for 1.
            if (delay > 0)
                yield return new WaitForSeconds(delay - fadeOutDuration);

            float startTime = Time.unscaledTime;
            float startVolume = woodKeeperAS.volume;
            do
            {
                // Measured in unscaled time, so the fade length does not depend on Time.timeScale.
                woodKeeperAS.volume = Mathf.Lerp(startVolume, 0, (Time.unscaledTime - startTime) / fadeOutDuration);
                yield return new WaitForEndOfFrame();
            } while (Time.unscaledTime - startTime < fadeOutDuration);

            woodKeeperAS.volume = 0f;
        }
    }
}
