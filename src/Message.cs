/*
 * Holds one serializable dialog node: its side, speaker and listener indices into the dialog's
 * character array, per-language texts, and the ids of the messages that follow it.
 */
using System.Collections.Generic;

[System.Serializable]
public class Message
{
    public bool isLeft;
    public bool isRoot;

    public int id;
    public int speakerIndex;
    public int listenerIndex;
    public int eventIDIndex = -1;

    public List<LocalizedText> localizedTexts = new List<LocalizedText>();
    public List<int> childMessageIDs = new List<int>();

    public Message()
    {

    }

    /// <summary>
    /// Scans for the first text in the language and upper-cases it in place, so the stored entry
    /// changes. A missing language gets an empty entry appended, which later calls then find.
    /// </summary>
    public LocalizedText GetLocalizedText(Language language)
    {
        for (int i = 0; i < localizedTexts.Count; i++)
        {
            if(localizedTexts[i].language == language)
            {
                localizedTexts[i].text = localizedTexts[i].text.ToUpper();
                return localizedTexts[i];
            }
        }

        localizedTexts.Add(new LocalizedText(language, string.Empty));
        localizedTexts[localizedTexts.Count - 1].text = localizedTexts[localizedTexts.Count - 1].text.ToUpper();
        return localizedTexts[localizedTexts.Count - 1];
    }
}
