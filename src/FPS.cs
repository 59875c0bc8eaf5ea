/*
 * Draws a smoothed frames-per-second label with OnGUI.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private float deltaTime;
    private string fpsText;

    public Color color;

    private int frame = 10;

    void Update()
    {
        // Moving average: each frame the value moves 10% of the way toward the latest frame time.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width;
        int h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 40, w, h * 2 / 100);
        style.fontSize = h * 5 / 180;
        style.normal.textColor = color;
        float fps = 1.0f / deltaTime;
        // frame starts at 10, so the text first appears on the sixth OnGUI call, then refreshes
        // every 15 calls; before that the label is empty.
        if (frame == 15)
        {
            fpsText = ((int)fps + " fps");
            frame = 0;
        }
        GUI.Label(rect, fpsText, style);
        frame++;
    }
}
