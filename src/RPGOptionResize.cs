/*
 * Once, at Start, sets the grid's cell width to the canvas width plus one percent and keeps the
 * cell height; an 800-wide canvas gives 808.
 */
using UnityEngine;
using UnityEngine.UI;


public class RPGOptionResize : MonoBehaviour {

    private GridLayoutGroup gridLayout;
    private float cellWidth;

    public RectTransform canvas;

	// Use this for initialization
	void Start () {
        gridLayout = gameObject.GetComponent<GridLayoutGroup>();

        cellWidth = this.canvas.sizeDelta.x + (this.canvas.sizeDelta.x * 1) / 100;

        gridLayout.cellSize = new Vector2(cellWidth, gridLayout.cellSize.y);

	}
	
}
