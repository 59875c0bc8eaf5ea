/*
 * Flips the attached SpriteRenderer through sprites loaded from Images/Girl_Walk, showing one
 * frame every 1/speed seconds.
 */
using UnityEngine;

public class AnimationSprite : MonoBehaviour {
    public Sprite[] sprites;
    private int index;
    public float speed = 1.0f;

    // Use this for initialization
    void Start () {
        sprites = Resources.LoadAll<Sprite> ("Images/Girl_Walk");
        // The rate is fixed here, so changing speed after Start has no effect.
        InvokeRepeating ("Go", 0.0f, 1.0f / speed);
    }
	
    void Go() {
        index++;
        // Modulo wraps the frame: with 4 sprites, index 5 shows sprite 1.
        GetComponent<SpriteRenderer> ().sprite = sprites [index % sprites.Length];

    }
}
