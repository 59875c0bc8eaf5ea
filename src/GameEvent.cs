/// <summary>
/// One entry of EventDatabase.events: an ID and the function that EventManager runs for it. Not
/// saved.
/// </summary>
public class GameEvent
{
    public int id;
    public EventFunction function;

    public GameEvent(int id, EventFunction function)
    {
        this.id = id;
        this.function = function;
    }
}
