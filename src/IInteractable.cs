/*
 * Contract for objects that a Character can interact with.
 */
using UnityEngine;

internal interface IInteractable
{
    void Interact(Character target);
}
