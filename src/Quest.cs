using UnityEngine;

// [ Quest ]

[System.Serializable]
public class Quest
{
    // [ ---------- Vars ---------- ]
    #region Vars

    // Identifier (for search)
    public int id;
    // Quest name
    public string name;
    /// <summary>
    /// Path of the icon shown for this quest.
    /// </summary>
    public string iconPath;
    // Quest description (at menu)
    public string[] description;
    // Index of the last text chunk for completed quest in description array
    public int descriptionReadMoreIndex;
    // Quest event ids to run instantly
    public int[] eventIds;
    // Is the quest completed
    public bool isCompleted;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    // [ ---------- Initialization ---------- ]
    #region Initialization

    public Quest() { }

    /// <summary>
    /// Events run in the order given whenever Start is called.
    /// </summary>
    public Quest(int Id, string Name, params int[] EventIds)
    {
        id = Id;
        name = Name;
        eventIds = EventIds;
    }

    #endregion Initialization
    // [ ---------- End of point ---------- ]

    // [ ---------- Processing quest instructions ---------- ]
    #region Processing quest instructions

    public void Start()
    {
        // Throws if eventIds is null, for example on a quest built with the empty constructor and
        // never filled.
        for (int i = 0; i < eventIds.Length; i++)
        {
            EventManager.Get().ExecuteEvent(eventIds[i]);
        }
    }
    // Used by scripts when acknowledging completion of the quest
    public void End()
    {
        // This only sets the flag. The diary reads QuestList.checklist, which Check updates
        // separately.
        isCompleted = true;
    }

    #endregion Processing quest instructions
    // [ ---------- End of point ---------- ]
}
