/*
 * Serializable dialog data. A message is a node in a tree linked by child IDs, holds one text per
 * language, and converts to a runtime Message.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MessageData
{
    public bool isLeft;
    public bool isRoot;
    public int id;
    public int speakerIndex;
    public int listenerIndex;
    public int eventIDIndex = -1;
    public List<LocalizedText> localizedTexts = new List<LocalizedText>();
    public List<int> childMessageIDs = new List<int>();
    public SerializableVector2 position;

    public LocalizedText GetLocalizedText(Language language)
    {
        for (int i = 0; i < localizedTexts.Count; i++)
        {
            if (localizedTexts[i].language == language)
            {
                return localizedTexts[i];
            }
        }
        // A missing language gets an empty entry appended, so this call can grow the list, and
        // later calls return that same entry.
        localizedTexts.Add(new LocalizedText(language, string.Empty));
        return localizedTexts[localizedTexts.Count - 1];
    }
    public  Message ToMessage()
    {
        // The lists are assigned, not copied, so the Message and this data share the same
        // localizedTexts and childMessageIDs.
        return new Message
        {
            isLeft = isLeft,
            isRoot = isRoot,
            id = id,
            speakerIndex = speakerIndex,
            listenerIndex = listenerIndex,
            eventIDIndex = eventIDIndex,
            localizedTexts = localizedTexts,
            childMessageIDs = childMessageIDs
        };
    }
}

[System.Serializable]
public class LocalizedText
{
    public Language language;
    public string text;
    public LocalizedText() { }
    public LocalizedText(Language _language, string _text = "")
    {
        this.language = _language;
        this.text = _text;
    }
}
