/*
 * Each frame, keeps one arrow cursor for each target mark in the current location. Cursors are
 * created from targetCursorSample as needed and extras are destroyed. A cursor shows only when its
 * mark's screen point is off screen. It is then turned toward the screen center and placed at the
 * clamped screen edge.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetMarksUI : MonoBehaviour
{
    public List<GameObject> cursors;
    public GameObject targetCursorSample;

    void Update()
    {
        Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
        int cursorIndex = 0;
        var cam = GameManager.Get().Cam.GetComponent<Camera>();
        for (int i = 0; i < GameManager.Get().gameStateData.marks.Count; i++)
        {

            if (GameManager.Get().gameStateData.marks[i].locationName == GameManager.Get().currentLocation.locationName)
            {
                // cursorIndex counts only the marks in this location, so it can differ from i.
                if (cursors.Count <= cursorIndex)
                {
                    cursors.Add(Instantiate(targetCursorSample, transform));
                }
                Vector2 pos = cam.WorldToScreenPoint(GameManager.Get().gameStateData.marks[i].position.GetVector3());
                // The margins are 10 px left and right, 40 px below and none above, so a mark at y
                // = -20 still counts as on screen.
                if (pos.x < -10 || pos.x > Screen.width + 10 || pos.y < -40 || pos.y > Screen.height)
                {
                    if (!cursors[cursorIndex].activeSelf)
                    {
                        cursors[cursorIndex].SetActive(true);
                    }
                    // The up axis faces from the mark toward the screen center, computed before
                    // clamping. On 1920×1080 a mark at (-300, 200) gives direction (1260, 340) and
                    // is placed at (0, 200).
                    cursors[cursorIndex].GetComponent<RectTransform>().up = screenCenter - pos;
                    pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
                    pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
                    cursors[cursorIndex].GetComponent<RectTransform>().position = pos;
                }
                else
                {
                    if (cursors[cursorIndex].activeSelf)
                    {
                        cursors[cursorIndex].SetActive(false);
                    }
                }
                cursorIndex++;
            }
        }
        // Trims the trailing cursors so the list length equals the number of marks in this
        // location.
        while (cursors.Count > cursorIndex)
        {
            Destroy(cursors[cursors.Count - 1]);
            cursors.RemoveAt(cursors.Count - 1);
        }
    }
}
