/*
 * Shows a batch of choices and routes the pick back to RPGDialogUIHandler. CreateOptions spawns
 * one row per text and shows only the part before any braced suffix. Picking a row hides the rows:
 * a text ending in a braced part shows that part in the extended message with yes and no buttons,
 * while a plain text is confirmed at once. Yes forwards the stored index to the handler, and No
 * restores the rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class RPGOptionBox : MonoBehaviour {

    public Transform OptionsParent;

    public float selectedOptionTime = 1;

    public GameObject OptionInstance;

    public RPGMessageBox extendedMsg;

    public GameObject yesConfirmButton;
    public GameObject noConfirmButton;

    GameObject[] optionGameObjects;

    string[] messages;

    bool isLeftOption = true;
    int selectedOptionIdx = -1;

     
     public void CreateOptions(string[] optionTexts, bool isLeft)
    {
        isLeftOption = isLeft;

        messages = optionTexts;

        // Reset so that Yes does nothing until a row of this batch is picked.
        selectedOptionIdx = -1;
        optionGameObjects = new GameObject[optionTexts.Length];

        yesConfirmButton.SetActive(false);
        noConfirmButton.SetActive(false);
        extendedMsg.gameObject.SetActive(false);

        float maxTextWidth = 0;
        float totalHeight = 0;
        for (int i=0; i<optionTexts.Length; i++)
        {
            optionGameObjects[i] = Instantiate(OptionInstance, Vector2.zero, OptionInstance.transform.rotation, OptionsParent);
            optionGameObjects[i].SetActive(true);
            // For example, "Go {Are you sure?}" shows "Go " in the row.
            optionGameObjects[i].GetComponent<RPGOption>().SetMessage(SplitMsg(optionTexts[i])[0], isLeft, i, this);

            Vector2 optionSize = optionGameObjects[i].GetComponent<RPGOption>().GetSize();

            if (maxTextWidth < optionSize.x)
            {
                maxTextWidth = optionSize.x;
            }

            totalHeight += optionSize.y;
        }
    }

    /// <summary>
    /// Splits only a text ending in '}', at its first '{' and first '}', and the text must then
    /// contain '{' before that '}'. "Buy {Costs 10}" gives "Buy " and "Costs 10"; any other text
    /// comes back as one element.
    /// </summary>
    string[] SplitMsg(string msg)
    {
        if (!msg.EndsWith("}"))
        {
            return new string[] { msg };
        }

        int firstOpenIndex = msg.IndexOf('{');
        int firstCloseIndex = msg.IndexOf('}');

        string[] reply = new string[2];
        reply[0] = msg.Substring(0, firstOpenIndex);
        reply[1] = msg.Substring(firstOpenIndex + 1, firstCloseIndex - firstOpenIndex - 1);

        return reply;
    }

    public void OptionSelected(int optionIdx)
    {
        ToggleOptionGameObjectsVisibility(false);

        selectedOptionIdx = optionIdx;

        // A second part means the pick needs confirming; that part is shown as a message on the
        // options' side.
        if (SplitMsg(messages[optionIdx]).Length > 1)
        {
            yesConfirmButton.SetActive(true);
            noConfirmButton.SetActive(true);
            ToggleOptionGameObjectsVisibility(false);

            extendedMsg.gameObject.SetActive(true);

            string msg = messages[optionIdx];
            extendedMsg.SetMessage(SplitMsg(msg)[1], isLeftOption);
        }
        else
        {
            OnYesButton_Pressed();
        }
    }

    void ToggleOptionGameObjectsVisibility(bool isActive)
    {
        for (int i = 0; i < optionGameObjects.Length; i++)
        {
            optionGameObjects[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// Hides the message box, then stops if no row has been picked since the last CreateOptions.
    /// </summary>
    public void OnYesButton_Pressed()
    {
        RPGDialogUIHandler.Get().messageBox_UI.SetActive(false);

        if (selectedOptionIdx == -1)
        {
            return;
        }
        

        RPGDialogUIHandler.Get().OptionSelected(selectedOptionIdx);


    }

    /// <summary>
    /// Cancels the confirmation: selectedOptionIdx is kept, while the rows, the message box and the
    /// buttons return to the choosing state.
    /// </summary>
    public void OnNoButton_Pressed()
    {
        RPGDialogUIHandler.Get().messageBox_UI.SetActive(true);
        yesConfirmButton.SetActive(false);
        noConfirmButton.SetActive(false);
        ToggleOptionGameObjectsVisibility(true);
        extendedMsg.gameObject.SetActive(false);
    }

}
