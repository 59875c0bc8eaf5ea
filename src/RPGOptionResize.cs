using UnityEngine;
using UnityEngine.UI;


public class RPGOptionResize : MonoBehaviour {

    private GridLayoutGroup GLG;
    private float ScreenWidth;

    public RectTransform canvas;

	// Use this for initialization
	void Start () {
        GLG = gameObject.GetComponent<GridLayoutGroup>();

        // Cell width is the canvas width plus one percent. Example: 1000 gives 1010.
        ScreenWidth = this.canvas.sizeDelta.x + (this.canvas.sizeDelta.x * 1) / 100;

        GLG.cellSize = new Vector2(ScreenWidth, GLG.cellSize.y);

	}
	
}
