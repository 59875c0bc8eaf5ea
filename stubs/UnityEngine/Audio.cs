// Stand-in for the Unity engine (UnityEngine.dll): AudioSource and AudioListener. Not Unity's code.

namespace UnityEngine
{
    /// <summary>
    /// Plays no sound and keeps no play state (nothing reads it back): only the settings the game sets.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get { return vol; } set { vol = Mathf.Clamp(value, 0f, 1f); } }
        float vol = 1f;
        public float time { get; set; }

        public void Play() { }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
    }

    /// <summary>Hears for the scene; turning it off mutes everything. Only `enabled` is used.</summary>
    public class AudioListener : Behaviour { }
}
