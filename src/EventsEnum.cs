/// <summary>
/// Event IDs that GameManager starts by name, cast to int for EventManager.ExecuteEvent.
/// </summary>
public enum EventsEnum
{
    /// <summary>
    /// Event 0, "Game Start": puts the camera on SevanFishing behind the first-launch menu.
    /// </summary>
    Starting = 0,

    /// <summary>
    /// Event 1, the first chapter, run when the first-launch menu is started.
    /// </summary>
    FirstLaunchStarting = 1
}
