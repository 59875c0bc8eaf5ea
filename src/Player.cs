/*
 * On Awake, takes its data from GameManager's playerData and becomes the static current player
 * that GetPlayer returns.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    // [ ---------- Vars ---------- ]
    #region Vars

    // [ Static ]

    private static Player playerCurrent;

    // [ Instance ]

    public Data data;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    // [ ---------- Initialization ---------- ]
    #region Initialization

    private void Awake()
    {
        // Data is a class, so this shares GameManager's object, and changes made through either
        // reference are the same.
        data = GameManager.Get().playerData;

        playerCurrent = this;
    }

    #endregion Initialization
    // [ ---------- End of point ---------- ]

    public static Player GetPlayer()
    {
        // Null until a Player has woken; if several wake, the latest one is returned.
        return playerCurrent;
    }

    [System.Serializable]
    public class Data
    {
        public QuestList questList;
        public Inventory inventory;
    }
}
