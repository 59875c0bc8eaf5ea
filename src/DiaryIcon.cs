/*
 * Shows one diary entry as a black-and-white or colored sprite. Clicking a colored entry that has
 * a minigame name opens that minigame's confirmation screen.
 */
using UnityEngine;

public class DiaryIcon : MonoBehaviour
{
    public string questName;
    public string mgName;

    public Sprite bnw;
    public Sprite colored;

    private bool colorised;

    public void Colorize(bool color = true)
    {
        var img = GetComponent<UnityEngine.UI.Image>();

        if (color == true)
        {
            img.sprite = colored;
            colorised = true;
        }
        else
        {
            img.sprite = bnw;
            colorised = false;
        }
    }

    public void OnClick()
    {
        if (colorised == true && mgName != string.Empty)
        {
            GameManager.Get().OpenMiniGameConfirmationScreen(mgName);
        }
    }
}
