/*
 * Lays out one speech message. The speaker icon, the text padding and the alignment follow the
 * side, and the bubble is mirrored horizontally for left messages.
 */
using UnityEngine;
using UnityEngine.UI;

public class RPGMessageBox : MonoBehaviour
{
    public GameObject textParent;
    public Text text;
    public Image bubbleChat;
    public Image SpeakerL;
    public Image SpeakerR;

    public Vector2 textBorder;

    bool isLeftMessage = true;

    public void SetMessage(string msg, bool isLeft)
    {
        
        ChangeMessageDirection(isLeft);

        text.text = msg;
        // Forces a layout pass so the text's sizeDelta reflects the new string at once.
        Canvas.ForceUpdateCanvases();
        float textWidth = text.rectTransform.sizeDelta.x;
        float textHeight = text.rectTransform.sizeDelta.y;

    }

    void ChangeMessageDirection(bool isLeft)
    {
        SpeakerL.gameObject.SetActive(isLeft);
        SpeakerR.gameObject.SetActive(!isLeft);
        
        if (isLeft)
        {
            // Left messages leave 190 units on the left for the speaker icon and 15 on the other
            // edges; right messages mirror this.
            textParent.GetComponent<RectTransform>().offsetMin = new Vector2(190, 15);
            textParent.GetComponent<RectTransform>().offsetMax = new Vector2(-15, 0);
            textParent.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
            text.alignment = TextAnchor.UpperLeft;
        }
        else
        {
            textParent.GetComponent<RectTransform>().offsetMin = new Vector2(15, 15);
            textParent.GetComponent<RectTransform>().offsetMax = new Vector2(-190, 0);
            textParent.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperRight;
            text.alignment = TextAnchor.UpperRight;
            
        }

        // Because isLeftMessage starts true, a first left message leaves the bubble's scale as
        // authored; a later flip sets the x scale to -1 for left and 1 for right.
        if (isLeftMessage == isLeft)
        {
            return;
        }

        isLeftMessage = isLeft;
        bubbleChat.rectTransform.localScale = new Vector3(isLeft ? -1 : 1, 1, 1);
    }
}
