/*
 * Makes a sprite fall toward EndPosition once canFall is set. Speed grows each physics step, and
 * alpha fades with the fraction of the fall that remains. The object destroys itself when it
 * reaches or passes EndPosition's height.
 */
namespace ZENLALIO.MiniGames.University
{
using UnityEngine;

    public class BrokenPiece : MonoBehaviour
    {
        public Transform EndPosition;
        public float StartSpeed = 1, DeltaSpeed = 1;
        private float StartDistance;
        private float speed;
        private float alpha;
        private SpriteRenderer sp;

        public bool canFall;
        // Use this for initialization
        void Start ()
        {
            sp = this.gameObject.GetComponent<SpriteRenderer> ();
            speed = StartSpeed;
            // Both this value and the numerator in alpha are negative while EndPosition is below.
            // Starting 2 units above gives -2, and at 0.5 units above alpha is 0.25.
            StartDistance = EndPosition.position.y - this.transform.position.y;
        }

        private void FixedUpdate ()
        {
            if (canFall) {
                alpha = (EndPosition.position.y - this.transform.position.y) / StartDistance;
                if (EndPosition.position.y < this.transform.position.y) {
                    this.transform.Translate (Vector3.down * Time.deltaTime * speed);
                    // Grows by DeltaSpeed per physics step, not per second.
                    speed += DeltaSpeed;
                    sp.color = new Color (sp.color.r, sp.color.g, sp.color.b, alpha);
                } else {
                    Destroy (this.gameObject);
                }
            }
        }
    }
}
