using UnityEngine;

/// <summary>
/// A trigger box in the world. When the player enters it, it runs the events listed in
/// data.eventIDIndexes, handing each its own transform; events clear or rearm that list
/// through TriggerManager.
/// </summary>
public class Trigger : MonoBehaviour
{
    public Data data;

    /// <summary>
    /// Serialized part of a trigger that goes into GameData.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        /// <summary>
        /// The key that TriggerManager matches saved data and lookups by.
        /// </summary>
        public int ID;
        /// <summary>
        /// Event IDs, run in array order. An empty array disarms the trigger.
        /// </summary>
        public int[] eventIDIndexes;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Player>())
        {
            // The list is taken as it is on entry. An event that clears or rearms this trigger
            // replaces the array and does not change which of these events run now.
            int[] eventIDs = data.eventIDIndexes;

            for (int i = 0; i < eventIDs.Length; i++)
            {
                EventManager.Get().ExecuteEvent(eventIDs[i], transform);
            }
        }
    }
}
