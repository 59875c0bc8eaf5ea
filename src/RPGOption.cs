/*
 * One clickable option row. SetMessage shows the text, caches its measured size for GetSize, and
 * wires the button to hide the message box and report the row's index to the option box.
 */
using UnityEngine;
using UnityEngine.UI;

public class RPGOption : MonoBehaviour
{
    public Text text;
    float textWidth;
    float textHeight;

    public int optionIndex = -1;

    public void SetMessage(string msg, bool isLeft, int optionIdx, RPGOptionBox parent)
    {
        text.text = msg;
        Canvas.ForceUpdateCanvases();
        textWidth = text.rectTransform.sizeDelta.x;
        textHeight = text.rectTransform.sizeDelta.y;
        optionIndex = optionIdx;

        GetComponent<Button>().onClick.AddListener(() => { RPGDialogUIHandler.Get().messageBox_UI.SetActive(false); parent.OptionSelected(optionIdx); });
    }

    public Vector2 GetSize()
    {
        return new Vector2(textWidth, textHeight);
    }
}
