using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the events of EventDatabase by their ID, now or after a delay. It sits on the GameManager
/// object.
/// </summary>
public class EventManager : MonoBehaviour
{

    // [ ---------- Vars ---------- ]
    #region Vars

    private static EventManager current;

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

    /// <summary>
    /// Looks the event up by its ID, not by its place in the array. An unknown ID logs an error and
    /// runs nothing.
    /// </summary>
    public void ExecuteEvent(int id, params object[] args)
    {
        for (int i = 0; i < EventDatabase.events.Length; i++)
        {
            if (EventDatabase.events[i].id == id)
            {
                EventDatabase.events[i].function(args);
                return;
            }
        }

        Debug.LogError("No Event With ID " + id + " Found");
    }

    /// <summary>
    /// Runs the function after the given seconds of game time, so a paused game (timeScale 0) holds
    /// it back.
    /// </summary>
    public void ExecuteEventDelayed(EventFunction function, float seconds)
    {
        StartCoroutine(ExecuteDelayed(function, seconds));
    }

    private IEnumerator ExecuteDelayed(EventFunction function, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        function();
    }

    // [ ---------- Getters ---------- ]
    #region Getters

    public static EventManager Get() { return current; }

    #endregion Getters
    // [ ---------- End of point ---------- ]
}
