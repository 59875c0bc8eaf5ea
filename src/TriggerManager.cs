/*
 * Holds the Trigger.Data list used for saving and binds it to Trigger objects in the scene. Assign
 * hands in a list; ReAssignTriggers gives each scene trigger the stored data with its ID and
 * appends data for triggers not in the list. GetTriggerByID reads the array that ReAssignTriggers
 * fills, so that call must come first. Get returns the instance from the latest Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerManager : MonoBehaviour
{

    // [ ---------- Vars ---------- ]
    #region Vars

    private Trigger[] triggers;
    /// <summary>
    /// Holds the list object passed to Assign, not a copy, so additions made here show in the
    /// caller's list.
    /// </summary>
    private List<Trigger.Data> triggerDatas;
    private static TriggerManager current;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    // [ ---------- Initialization ---------- ]
    #region Initialization

    private void Awake()
    {
        current = this;
    }

    #endregion Initialization
    // [ ---------- End of point ---------- ]

    public void Assign(List<Trigger.Data> datas)
    {
        triggerDatas = datas;
    }

    public void ReAssignTriggers()
    {
        triggers = FindObjectsOfType(typeof(Trigger)) as Trigger[];

        if (triggerDatas == null)
        {
            triggerDatas = new List<Trigger.Data>();
        }

        for (int i = 0; i < triggers.Length; i++)
        {
            var found = false;

            for (int j = 0; j < triggerDatas.Count; j++)
            {
                // The first entry with the same ID wins, and the trigger takes that data object
                // itself.
                if (triggers[i].data.ID == triggerDatas[j].ID)
                {
                    triggers[i].data = triggerDatas[j];
                    found = true;

                    break;
                }
            }

            if (found == false)
            {
                // A trigger with no saved entry adds its own data, so it is saved from then on.
                triggerDatas.Add(triggers[i].data);
            }
        }
    }

    // [ ---------- Getters ---------- ]
    #region Getters

    public List<Trigger.Data> GetTriggerDatas() { return triggerDatas; }

    public Trigger GetTriggerByID(int idIndex)
    {
        for (int i = 0; i < triggers.Length; i++)
        {
            if (triggers[i].data.ID == idIndex) { return triggers[i]; }
        }

        // Null when no scene trigger has that ID.
        return null;
    }

    public Trigger.Data GetTriggerDataByID(int idIndex)
    {
        for (int i = 0; i < triggerDatas.Count; i++)
        {
            if (triggerDatas[i].ID == idIndex) { return triggerDatas[i]; }
        }

        return null;
    }

    public static TriggerManager Get() { return current; }

    #endregion Getters
    // [ ---------- End of point ---------- ]
}
