// Stand-in for the Unity engine (UnityEngine.dll): AudioSource and AudioListener. Not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Plays no sound: it tracks whether its clip is playing and where, advancing `time` with unscaled time (audio
    /// ignores timeScale). A non-looping clip stops at its end. A disabled or inactive source does not play; one that
    /// was off for a frame comes back stopped, as Unity stops a source on disable.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip currentClip;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get { return vol; } set { vol = Mathf.Clamp(value, 0f, 1f); } }
        float vol = 1f;

        [NonSerialized] bool playing, paused;
        [NonSerialized] float position;
        [NonSerialized] int lastFrame = -1;

        // Changing the clip stops the one that was playing.
        public AudioClip clip
        {
            get { return currentClip; }
            set { if (!ReferenceEquals(value, currentClip)) { playing = paused = false; position = 0f; } currentClip = value; }
        }

        public float time
        {
            get { return position; }
            set { position = currentClip == null ? 0f : Mathf.Clamp(value, 0f, currentClip.length); }
        }

        public void Play()
        {
            if (!isActiveAndEnabled || currentClip == null) return;
            if (playing) position = 0f;
            playing = true; paused = false;
            lastFrame = Time.frameCount;
        }

        public void Stop() { playing = paused = false; position = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        internal override void EngineUpdate()
        {
            int frame = Time.frameCount;
            if (lastFrame >= 0 && frame - lastFrame > 1) Stop(); // was disabled or inactive since the last frame
            lastFrame = frame;
            if (!playing || paused || currentClip == null) return;
            float len = currentClip.length;
            position += Time.unscaledDeltaTime;
            if (position < len) return;
            if (loop && len > 0f) position %= len;
            else Stop();
        }
    }

    /// <summary>Hears for the scene; turning it off mutes everything. Only `enabled` is used.</summary>
    public class AudioListener : Behaviour { }
}
