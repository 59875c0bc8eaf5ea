/*
 * At Start, disables every AudioSource on its own object when the game settings have sound turned
 * off; otherwise it does nothing.
 */
namespace ZENLALIO.MiniGames.RoadToVillage
{
    using UnityEngine;
    using ZENLALIO.MiniGames;

    public class SoundOff : MonoBehaviour
    {
        // Use this for initialization
        void Start ()
        {
            if (!GameManager.Get ().settings.soundOn) {
                AudioSource[] audios = GetComponents<AudioSource> ();
                if (audios != null) {
                    foreach (AudioSource audio in audios) {
                        audio.enabled = false;
                    }
                }
            }	
        }
	
    }
}
