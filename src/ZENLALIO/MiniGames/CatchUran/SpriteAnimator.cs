/*
 * Loops the runner's sprites while it is grounded and shows jumpSprite while it is airborne.
 * RunnerController sets isGrounded each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZENLALIO.MiniGames.CatchUran {
    public class SpriteAnimator : MonoBehaviour {
        public uint spriteFrameDuration;
        public bool isGrounded = true;
        public Sprite[] sprites;
        SpriteRenderer sr;
        float counter;
        int spriteIndex;
        public Sprite jumpSprite;


        // Start is called before the first frame update
        void Start() {
            sr = GetComponent<SpriteRenderer>();
            counter = 0;
            spriteIndex = 0;
        }

        // Update is called once per frame
        void Update() {
            if (isGrounded) {
                // The counter counts sixtieths of a second. For example, a value of 5 advances the
                // sprite about every 0.083 s at any frame rate. The reset to 0 drops any
                // overshoot.
                counter += Time.deltaTime * 60;

                if (counter >= spriteFrameDuration) {
                    spriteIndex = (spriteIndex + 1) % sprites.Length;
                    sr.sprite = sprites[spriteIndex];
                    counter = 0;
                }

            } else {
                sr.sprite = jumpSprite;
            }
        }
    }

}
