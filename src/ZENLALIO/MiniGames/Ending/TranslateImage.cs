/*
 * Sets the SpriteRenderer to the first image whose language matches the current setting, at Start
 * or whenever Translate is called again. If no entry matches, the sprite stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZENLALIO.MiniGames.Ending {
    public class TranslateImage : MonoBehaviour {
        public TranslatedImage[] images;
        SpriteRenderer sr;


        // Start is called before the first frame update
        void Start() {
            sr = GetComponent<SpriteRenderer>();
            Translate();
        }

        public void Translate() {
            for (int i = 0; i < images.Length; i++) {
                if (GameManager.Get().settings.language == images[i].language) {
                    sr.sprite = images[i].image;
                    break;
                }
            }
        }
    }
}
