using System.Collections.Generic;

// [ QuestList ]
// Class for storing and allocating quests for player
// Static method and field allows to access quest storage from anywhere instantly

[System.Serializable]
public class QuestList
{
    // [ ---------- Vars ---------- ]
    #region Vars

    // [ Static Vars ]

    // Quest storage for allocation, yet to be allocated to player (binary file)
    private static QuestList questDatabase;

    // [ Instance vars ]

    // Allocated for player quests with all completed quests
    public List<Quest> quests;
    // Quest completion status dictionary for diary checklist
    public Dictionary<string, bool> checklist;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    // [ ---------- Initialization ---------- ]
    #region Initialization

    public QuestList()
    {
        quests = new List<Quest>();
        checklist = new Dictionary<string, bool>();
    }

    /// <summary>
    /// The file is read once and then cached for the rest of the run, so later edits to the file
    /// are not seen.
    /// </summary>
    public static QuestList LoadQuests()
    {
        if (questDatabase == null)
        {
            questDatabase = Binary.ReadFromBinaryFile<QuestList>("QuestList", true);
        }

        return questDatabase;
    }

    #endregion Initialization
    // [ ---------- End of point ---------- ]

    // [ ---------- Processing quests ---------- ]
    #region Processing quests

    // Adds quest by id
    public void AddQuest(int id, bool startInstantly = true)
    {
        // An unknown id adds nothing and gives no error.
        questDatabase = LoadQuests();

        for (int i = 0; i < questDatabase.quests.Count; i++)
        {
            if (questDatabase.quests[i].id == id)
            {
                // The database's own Quest object is added, not a copy, so completing it here also
                // marks the cached database entry.
                quests.Add(questDatabase.quests[i]);
                if (startInstantly)
                {
                    quests[quests.Count - 1].Start();
                }
                break;
            }
        }
    }

    // Adds quest by name
    public void AddQuest(string name, bool startInstantly = true)
    {
        questDatabase = LoadQuests();

        for (int i = 0; i < questDatabase.quests.Count; i++)
        {
            // Only the first quest with a matching name is used.
            if (questDatabase.quests[i].name == name)
            {
                quests.Add(questDatabase.quests[i]);
                if (startInstantly)
                {
                    quests[quests.Count - 1].Start();
                }
                break;
            }
        }
    }

    // Adds quest by object
    public void AddQuest(Quest quest, bool startInstantly = true)
    {
        // Null and duplicates are not checked, and the same quest object can be added twice.
        quests.Add(quest);
        if (startInstantly)
        {
            quests[quests.Count - 1].Start();
        }
    }

    // Acknowledge completion of given quest
    public void Check(string name)
    {
        // Marks the name done whether or not a quest with that name exists.
        if (checklist.ContainsKey(name))
        {
            checklist[name] = true;
        }
        else
        {
            checklist.Add(name, true);
        }
    }

    #endregion Processing quests
    // [ ---------- End of point ---------- ]
}
