using System.Collections.Generic;

/// <summary>
/// A dialog tree, read from its BinaryFormatter file. It keeps its messages as MessageData and
/// hands them out as Message.
/// </summary>
[System.Serializable]
public class Dialog
{
    public string name;
    /// <summary>
    /// A bubbled dialog keeps the scene visible behind a translucent background; otherwise
    /// backgroundPath's image is shown.
    /// </summary>
    public bool isBubbled;
    /// <summary>
    /// Resources path of the background texture.
    /// </summary>
    public string backgroundPath;
    public MessageData[] messages;

    /// <summary>
    /// The messages the dialog opens with, in array order.
    /// </summary>
    public Message[] GetRootMessages()
    {
        List<Message> roots = new List<Message>();

        for (int i = 0; i < messages.Length; i++)
        {
            if (messages[i].isRoot)
            {
                roots.Add(messages[i].ToMessage());
            }
        }

        return roots.ToArray();
    }

    /// <summary>
    /// The messages that follow message id, in the order of its childMessageIDs. An empty array
    /// ends the dialog.
    /// </summary>
    public Message[] GetChildMessages(int id)
    {
        List<Message> children = new List<Message>();
        MessageData parent = GetMessageData(id);

        if (parent != null)
        {
            for (int i = 0; i < parent.childMessageIDs.Count; i++)
            {
                MessageData child = GetMessageData(parent.childMessageIDs[i]);
                if (child != null)
                {
                    children.Add(child.ToMessage());
                }
            }
        }

        return children.ToArray();
    }

    /// <summary>
    /// Looks a message up by its id, not by its place in the array. Returns null for an unknown id.
    /// </summary>
    private MessageData GetMessageData(int id)
    {
        for (int i = 0; i < messages.Length; i++)
        {
            if (messages[i].id == id) { return messages[i]; }
        }

        return null;
    }

    /// <summary>
    /// Reads "DialogFiles/" + name from Resources. A missing file logs an error and returns null.
    /// </summary>
    public static Dialog GetDialog(string name)
    {
        return Binary.ReadFromBinaryFile<Dialog>("DialogFiles/" + name);
    }
}
