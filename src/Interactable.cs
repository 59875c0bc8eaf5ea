using UnityEngine;

/// <summary>
/// Something the player uses by tapping it, on a collider in layer 15. It runs interactionEvents.
/// </summary>
public class Interactable : MonoBehaviour, IInteractable
{
    public int[] interactionEvents;

    /// <summary>
    /// Runs interactionEvents in array order, as PlayerController does when the player arrives
    /// from afar.
    /// </summary>
    public void Interact()
    {
        for (int i = 0; i < interactionEvents.Length; i++)
        {
            EventManager.Get().ExecuteEvent(interactionEvents[i]);
        }
    }

    void IInteractable.Interact(Character target)
    {
        Interact();
    }
}
