/*
 * Drives an on-screen dialog. OpenDialog styles the texts from the matching language preference,
 * resets positions and shows the root messages through the ShowMessage coroutine. ShowMessage puts
 * a single message in the message box, or several as options, which sets isWaitingToChoose; an
 * empty batch closes the dialog. GoToNextMessage_Handler and OptionSelected advance by fetching
 * the children of a message in currentMessages. Portraits and the box slide only when a dialog
 * opens; later batches swap sprites in place. A static instance set in Awake lets the option
 * widgets reach this handler through Get.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LanguageLoveDialog
{
    public Language language;
    public string LoveDialog;
}

public class RPGDialogUIHandler : MonoBehaviour
{
    /// <summary>
    /// Alpha given to the background color, with its RGB kept, when a bubbled dialog opens; 0.25
    /// makes it a quarter opaque.
    /// </summary>
    public float backgroundAlpha = 0.25f;

    [Header("Position & Objects")]
    public GameObject curCanvas;

    [Space]
    public GameObject content_UI;
    public GameObject messageBox_UI;
    public GameObject optionBox_UI;

    [Space]
    public Image background_UI;

    public Image talkerLeft_UI;
    public Image talkerRight_UI;

    [Space]
    public Vector2 leftTalkerStartPos;
    public Vector2 leftTalkerTargetPos;
    public Vector2 rightTalkerStartPos;
    public Vector2 rightTalkerTargetPos;
    public Vector2 messageBoxStartPos;
    public Vector2 messageBoxTargetPos;

    public Text YesText;
    public Text NoText;

    /// <summary>
    /// OpenDialog scans this for the entry whose language matches the game setting; that entry's
    /// texts, font, spacing and size style the yes/no labels and textNodes.
    /// </summary>
    public List<LanguagePref> PrefLanguages = new List<LanguagePref>();
    LanguagePref currentLanguagePref;


    public float imageMoveTime = 1f;

    Dialog openedDialog;
    SerializableCharacter[] speakers;
    /// <summary>
    /// The batch on screen: one message, or several option messages. Index 0 is used to advance,
    /// and the chosen option index picks the entry.
    /// </summary>
    Message[] currentMessages;
    int speakerIdx = -1;
    int listenerIdx = -1;
    bool isMessageOnLeft;
    /// <summary>
    /// True while an option list is shown. It blocks the plain advance paths until OptionSelected
    /// clears it.
    /// </summary>
    bool isWaitingToChoose;

    /// <summary>
    /// Set when a dialog opens and cleared when the speaker animation finishes; both advance
    /// handlers do nothing while it is set.
    /// </summary>
    Coroutine showMessageCoroutine;



    /// <summary>
    /// Set by the most recent Awake; Get returns it, and null before any Awake.
    /// </summary>
    static RPGDialogUIHandler instance;
    
    /// <summary>
    /// Scaled by the canvas x scale and divided by the screen width to give the message box's top
    /// offset, in Start and in MoveObjs.
    /// </summary>
    public float area = 200000;



    /// <summary>
    /// Each node gets the font, line spacing and size of the matched language preference on every
    /// OpenDialog.
    /// </summary>
    public Text[] textNodes;

    #region Singleton
    public static RPGDialogUIHandler Get()
    {
        return instance;
    }

    #endregion

    void Start()
    {

        

        // With area 200000, a canvas x scale of 1 and a 1920-pixel-wide screen, the top offset is
        // 200000 / 1920 ≈ 104.2, while the bottom offset is zero.
        messageBox_UI.GetComponent<RectTransform>().offsetMax = new Vector2(0, area*GameManager.Get().canvas.localScale.x/Screen.width);
        messageBox_UI.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        // Replaces any inspector value: the slide-in target is half the box height, read after the
        // offsets above have changed its rect.
        messageBoxTargetPos = new Vector2(0, messageBox_UI.GetComponent<RectTransform>().rect.height / 2);
    }

    void Awake()
    {
        // Set in Awake, so other components can call Get from their own Start.
        instance = this;
    }

    void Update()
    {
       
    }

    /// <summary>
    /// Repeats the open-dialog and not-choosing checks before delegating, so it does nothing when
    /// no dialog is open or options are pending.
    /// </summary>
    public void DefenetlyGoToNextMessage_Handler()
    {
        if (openedDialog != null)
        {
            if (!isWaitingToChoose)
            {
                GoToNextMessage_Handler();
            }
        }
    }

    /// <summary>
    /// Resolves the name with Dialog.GetDialog and forwards; a null lookup result ends in the
    /// overload's false return.
    /// </summary>
    public bool OpenDialog(string dialogName, params SerializableCharacter[] _speakers)
    {
        Dialog dialogToOpen = Dialog.GetDialog(dialogName);
        return OpenDialog(dialogToOpen, _speakers);
    }

    /// <summary>
    /// Language styling is applied before the null check, so it happens even when no dialog opens;
    /// if no preference matches the current language, currentLanguagePref keeps its previous value
    /// or stays null.
    /// </summary>
    public bool OpenDialog(Dialog dialogToOpen, params SerializableCharacter[] _speakers)
    {
        // The loop does not stop at a match, so the last matching preference wins.
        for(int i=0; i<PrefLanguages.Count; i++ )
        {
            if(PrefLanguages[i].language== GameManager.Get().settings.language)
            {
                currentLanguagePref = PrefLanguages[i];
            }
        }

        // Requires that a preference has matched on this call or an earlier one.
        YesText.text = currentLanguagePref.ConfirmText;
        NoText.text = currentLanguagePref.RejectText;

        foreach (Text text in textNodes)
        {
            text.font = currentLanguagePref.font;
            text.lineSpacing = currentLanguagePref.LineSpacing;
            text.fontSize = currentLanguagePref.FontSize;
        }

        // Cleared even when nothing opens, so the opening ShowMessage sees no old message and
        // slides everything in from the start positions.
        currentMessages = null;

        if (dialogToOpen == null)
        {
            return false;
        }

        // Resetting to the start positions makes the opening slide begin from the same place
        // whatever the last dialog left.
        talkerLeft_UI.rectTransform.anchoredPosition = new Vector2(leftTalkerStartPos.x, leftTalkerStartPos.y);
        talkerRight_UI.rectTransform.anchoredPosition = new Vector2(rightTalkerStartPos.x, rightTalkerStartPos.y);
        messageBox_UI.GetComponent<RectTransform>().anchoredPosition = new Vector2(messageBoxStartPos.x, messageBoxStartPos.y);

        content_UI.SetActive(true);

        openedDialog = dialogToOpen;
        speakers = _speakers;

        // A bubbled dialog keeps its sprite and only turns translucent. Otherwise the sprite is
        // loaded from the dialog's path and the alpha is left as it is.
        if (openedDialog.isBubbled)
        {
            Color clr = background_UI.color;
            background_UI.color = new Color(clr.r, clr.g, clr.b, backgroundAlpha);
        }
        else
        {
            background_UI.sprite = Binary.LoadSpriteFromResources(openedDialog.backgroundPath);
        }





        // isFirstTime makes ShowMessage run the animated slide instead of the instant sprite swap,
        // and the handle holds the advance handlers off until the slide ends.
        showMessageCoroutine = StartCoroutine(ShowMessage(openedDialog.GetRootMessages(), true));

        return true;
    }

    /// <summary>
    /// Hides the content and hands the closing dialog's speakers array to GameManager.EndDialog.
    /// </summary>
    void CloseDialog()
    {
        content_UI.SetActive(false);
        openedDialog = null;

        speakerIdx = -1;
        listenerIdx = -1;
        GameManager.Get().EndDialog(speakers);
    }

    /// <summary>
    /// Sets the new content first and then places the portraits, comparing the first message of the
    /// old and new batches. Only the opening batch waits for the slide.
    /// </summary>
    IEnumerator ShowMessage(Message[] messages, bool isFirstTime = false)
    {
        // Only index 0 of each batch decides sides and portraits. An empty batch gives null, which
        // the portrait code turns into -1 on both sides.
        Message oldMessage = (currentMessages != null && currentMessages.Length > 0 ? currentMessages[0] : null);
        Message newMessage = (messages.Length > 0 ? messages[0] : null);

        if (!isFirstTime)
        {
            DontAnimateSpeakerImages(oldMessage, newMessage);
        }

        if (messages.Length > 0)
        {
            // One message: its text goes to the message box with its side, and both portraits are
            // shown.
            if (messages.Length == 1)
            {
                messageBox_UI.SetActive(true);
                optionBox_UI.SetActive(false);
                talkerLeft_UI.gameObject.SetActive(true);
                talkerRight_UI.gameObject.SetActive(true);

                string msg = messages[0].GetLocalizedText(GameManager.Get().settings.language).text;
                messageBox_UI.GetComponent<RPGMessageBox>().SetMessage(msg, messages[0].isLeft);
            }
            else
            {
                // Several messages are choices: the portraits hide, each message's text becomes
                // one option, and the first message's side is used for all of them.
                isWaitingToChoose = true;
                messageBox_UI.SetActive(false);
                optionBox_UI.SetActive(true);
                talkerLeft_UI.gameObject.SetActive(false);
                talkerRight_UI.gameObject.SetActive(false);

                string[] optionTexts = new string[messages.Length];
                for (int i = 0; i < messages.Length; i++)
                {
                    optionTexts[i] = messages[i].GetLocalizedText(GameManager.Get().settings.language).text;
                }
                optionBox_UI.GetComponent<RPGOptionBox>().CreateOptions(optionTexts, messages[0].isLeft);
            }
        }

        if (isFirstTime)
        {
            yield return StartCoroutine(AnimateSpeakerImages(oldMessage, newMessage));
        }

        // An empty batch closes the dialog. currentMessages then holds the empty array, which the
        // advance handler never indexes because openedDialog is null.
        if (messages.Length == 0)
        {
            CloseDialog();
        }

        // Stored last, so the comparisons above still see the previous batch.
        currentMessages = messages;
    }

    /// <summary>
    /// Works out which character sits on each side before and after the change. It slides the
    /// changed sides, and the box, out to their start positions, swaps the sprites, then slides
    /// them in to their targets.
    /// </summary>
    IEnumerator AnimateSpeakerImages(Message oldMessage, Message newMessage)
    {
        int oldSpeakerIdx = -1;
        int oldListenerIdx = -1;
        int newSpeakerIdx = -1;
        int newListenerIdx = -1;
        bool isOldMessageLeft = false;
        bool isNewMessageLeft = false;

        if (oldMessage != null)
        {
            oldSpeakerIdx = oldMessage.speakerIndex;
            oldListenerIdx = oldMessage.listenerIndex;
            isOldMessageLeft = oldMessage.isLeft;
        }
        if (newMessage != null)
        {
            newSpeakerIdx = newMessage.speakerIndex;
            newListenerIdx = newMessage.listenerIndex;
            isNewMessageLeft = newMessage.isLeft;
        }

        List<GameObject> objsToMove = new List<GameObject>();
        List<Vector2> moveOutDestinations = new List<Vector2>();
        List<Vector2> moveInDestinations = new List<Vector2>();

        int oldLeftIdx = -1;
        int oldRightIdx = -1;
        int newLeftIdx = -1;
        int newRightIdx = -1;

        // The speaker sits on the message's side and the listener on the other. For example,
        // isLeft true with speaker 2 and listener 0 gives left 2 and right 0; with no message,
        // both sides are -1.
        oldLeftIdx = (isOldMessageLeft ? oldSpeakerIdx : oldListenerIdx);
        oldRightIdx = (!isOldMessageLeft ? oldSpeakerIdx : oldListenerIdx);
        newLeftIdx = (isNewMessageLeft ? newSpeakerIdx : newListenerIdx);
        newRightIdx = (!isNewMessageLeft ? newSpeakerIdx : newListenerIdx);

        // A side moves only when its character changes. A -1 at either end drops that leg, so a
        // newly filled side only slides in and an emptied side only slides out.
        if (oldLeftIdx != newLeftIdx)
        {
            if (newLeftIdx != -1)
            {
                moveInDestinations.Add(leftTalkerTargetPos);
            }
            if (oldLeftIdx != -1)
            {
                moveOutDestinations.Add(leftTalkerStartPos);
            }
            objsToMove.Add(talkerLeft_UI.gameObject);
        }

        if (oldRightIdx != newRightIdx)
        {
            if (newRightIdx != -1)
            {
                moveInDestinations.Add(rightTalkerTargetPos);
            }
            if (oldRightIdx != -1)
            {
                moveOutDestinations.Add(rightTalkerStartPos);
            }
            objsToMove.Add(talkerRight_UI.gameObject);
        }

        // The box slides in when there was no old message and out when there is no new one;
        // otherwise it stays where it is.
        if (oldMessage == null)
        {
            moveInDestinations.Add(messageBoxTargetPos);
            objsToMove.Add(messageBox_UI);
        }
        else if(newMessage == null)
        {
            moveOutDestinations.Add(messageBoxStartPos);
            objsToMove.Add(messageBox_UI);
        }

        // MoveObjs acts only when the object and destination counts match. On opening every old
        // index is -1, so the out list is empty and this leg does nothing.
        yield return StartCoroutine(MoveObjs(objsToMove.ToArray(), moveOutDestinations.ToArray()));

        // Sprites change between the two legs. speakers needs an entry for every index a message
        // uses.
        if (newLeftIdx != -1 && oldLeftIdx != newLeftIdx)
        {
            talkerLeft_UI.sprite = Binary.LoadSpriteFromResources(speakers[newLeftIdx].iconPath);
            talkerLeft_UI.SetNativeSize();
        }
        if (newRightIdx != -1 && oldRightIdx != newRightIdx)
        {
            talkerRight_UI.sprite = Binary.LoadSpriteFromResources(speakers[newRightIdx].iconPath);
            talkerRight_UI.SetNativeSize();
        }


        // On opening with, for example, new left 0 and right 1, three objects meet three targets
        // and all slide in together.
        yield return StartCoroutine(MoveObjs(objsToMove.ToArray(), moveInDestinations.ToArray()));

        // Clearing the handle lets the advance handlers act again.
        showMessageCoroutine = null;
    }

    /// <summary>
    /// Uses the same side logic as AnimateSpeakerImages but moves nothing: only the sprites of
    /// changed, filled sides are swapped, within the same frame.
    /// </summary>
    void DontAnimateSpeakerImages(Message oldMessage, Message newMessage)
    {
        int oldSpeakerIdx = -1;
        int oldListenerIdx = -1;
        int newSpeakerIdx = -1;
        int newListenerIdx = -1;
        bool isOldMessageLeft = false;
        bool isNewMessageLeft = false;

        if (oldMessage != null)
        {
            oldSpeakerIdx = oldMessage.speakerIndex;
            oldListenerIdx = oldMessage.listenerIndex;
            isOldMessageLeft = oldMessage.isLeft;
        }
        if (newMessage != null)
        {
            newSpeakerIdx = newMessage.speakerIndex;
            newListenerIdx = newMessage.listenerIndex;
            isNewMessageLeft = newMessage.isLeft;
        }

        List<GameObject> objsToMove = new List<GameObject>();
        List<Vector2> moveOutDestinations = new List<Vector2>();
        List<Vector2> moveInDestinations = new List<Vector2>();

        int oldLeftIdx = -1;
        int oldRightIdx = -1;
        int newLeftIdx = -1;
        int newRightIdx = -1;

        oldLeftIdx = (isOldMessageLeft ? oldSpeakerIdx : oldListenerIdx);
        oldRightIdx = (!isOldMessageLeft ? oldSpeakerIdx : oldListenerIdx);
        newLeftIdx = (isNewMessageLeft ? newSpeakerIdx : newListenerIdx);
        newRightIdx = (!isNewMessageLeft ? newSpeakerIdx : newListenerIdx);

        if (oldLeftIdx != newLeftIdx)
        {
            if (newLeftIdx != -1)
            {
                moveInDestinations.Add(leftTalkerTargetPos);
            }
            if (oldLeftIdx != -1)
            {
                moveOutDestinations.Add(leftTalkerStartPos);
            }
            objsToMove.Add(talkerLeft_UI.gameObject);
        }

        if (oldRightIdx != newRightIdx)
        {
            if (newRightIdx != -1)
            {
                moveInDestinations.Add(rightTalkerTargetPos);
            }
            if (oldRightIdx != -1)
            {
                moveOutDestinations.Add(rightTalkerStartPos);
            }
            objsToMove.Add(talkerRight_UI.gameObject);
        }

        if (oldMessage == null)
        {
            moveInDestinations.Add(messageBoxTargetPos);
            objsToMove.Add(messageBox_UI);
        }
        else if (newMessage == null)
        {
            moveOutDestinations.Add(messageBoxStartPos);
            objsToMove.Add(messageBox_UI);
        }


        if (newLeftIdx != -1 && oldLeftIdx != newLeftIdx)
        {
            talkerLeft_UI.sprite = Binary.LoadSpriteFromResources(speakers[newLeftIdx].iconPath);
            talkerLeft_UI.SetNativeSize();
        }
        if (newRightIdx != -1 && oldRightIdx != newRightIdx)
        {
            talkerRight_UI.sprite = Binary.LoadSpriteFromResources(speakers[newRightIdx].iconPath);
            talkerRight_UI.SetNativeSize();
        }

        showMessageCoroutine = null;
    }

    /// <summary>
    /// Moves each object at a constant velocity so it covers its distance in imageMoveTime seconds.
    /// It steps at the end of each frame and snaps to the destination once its elapsed time reaches
    /// imageMoveTime minus 0.02.
    /// </summary>
    IEnumerator MoveObjs(GameObject[] objs, Vector2[] destinations)
    {
        if (objs.Length > 0 && destinations.Length > 0 && objs.Length == destinations.Length)
        {
            Vector2[] velocities = new Vector2[objs.Length];
            float[] counters = new float[objs.Length];

            for (int i = 0; i < velocities.Length; i++)
            {
                Vector2 diff = destinations[i] - objs[i].GetComponent<RectTransform>().anchoredPosition;

                float dist = diff.magnitude;
                // For example, 300 units with an imageMoveTime of 1 gives 300 units per second
                // along the direction.
                float spd = dist / imageMoveTime;
                velocities[i] = diff.normalized * spd;

                counters[i] = 0;
            }

            while (true)
            {
                yield return new WaitForEndOfFrame();

                bool isAllFinished = true;

                for (int i = 0; i < velocities.Length; i++)
                {
                    // The 0.02-second margin ends the stepping slightly early, and the snap below
                    // covers the distance left over.
                    if (counters[i] < imageMoveTime - 0.02f)
                    {
                        
                        isAllFinished = false;
                        counters[i] += Time.deltaTime;
                        objs[i].GetComponent<RectTransform>().anchoredPosition += velocities[i] * Time.deltaTime;
                    }
                    else
                    {
                        objs[i].GetComponent<RectTransform>().anchoredPosition = destinations[i];
                        // Runs in every frame for each finished object, whichever it is, and
                        // resets the box's offsets to the values Start computed.
                        messageBox_UI.GetComponent<RectTransform>().offsetMax = new Vector2(0, area*GameManager.Get().canvas.localScale.x / Screen.width);
                        messageBox_UI.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    }
                }

                // The loop ends in the first frame in which no object advanced.
                if (isAllFinished)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing during the opening slide, when no dialog is open, or while options wait for a
    /// choice.
    /// </summary>
    public void GoToNextMessage_Handler()
    {
        if (showMessageCoroutine == null)
        {
            if (openedDialog != null)
            {
                if (!isWaitingToChoose)
                {
                    // Advances from the first message of the batch, which is the only one when a
                    // single message is shown. A later batch runs through at once, so its handle is
                    // not kept; it would replace that of a dialog opened as this one ends.
                    StartCoroutine(ShowMessage(openedDialog.GetChildMessages(currentMessages[0].id)));
                }
            }
        }
    }

    public void OptionSelected(int optionIdx)
    {
        // The -1 guard drops an unset index; any other value must lie within the current batch.
        if (optionIdx != -1)
        {
            if (showMessageCoroutine == null)
            {
                // Cleared first, so children that are again options keep their pending choice.
                isWaitingToChoose = false;
                StartCoroutine(ShowMessage(openedDialog.GetChildMessages(currentMessages[optionIdx].id)));
            }
        }
    }

}
