/*
 * Counts students who reach the door carrying a gift and no book. Each one raises giftCounter,
 * plays the door sound and reports the count to GameRules.SetMaxGift. Each arriving student closes
 * the door sprite, updates the counter text and is destroyed.
 */
namespace ZENLALIO.MiniGames.University
{
using UnityEngine;

    public class Door : MonoBehaviour
    {

        public TextMesh GiftTM;
        int giftCounter = 0;
        public Sprite Closed, Opened;
        public SpriteRenderer sr;
        UniversityStatics statics;

        // Use this for initialization
        void Start ()
        {
            // Supplies the object whose GameRules receives the gift count.
            statics = UniversityStatics.Get ();
            sr = this.GetComponent<SpriteRenderer> ();
	
        }
	
        void OnTriggerEnter2D (Collider2D other)
        {

            if (other.gameObject.GetComponent<StudentController> () != null) {

                if (other.gameObject.GetComponent<StudentController> ().hasGift && !other.gameObject.GetComponent<StudentController> ().hasBook) {
                    giftCounter += 1;
                    this.GetComponent<AudioSource>().Play();
                    statics.GetComponent<GameRules>().SetMaxGift(giftCounter);
                }

                sr.sprite = Closed;

                GiftTM.text = giftCounter + string.Empty;
                Destroy (other.gameObject);


            }
        }

    }
}
