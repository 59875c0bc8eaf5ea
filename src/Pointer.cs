using UnityEngine;

/// <summary>
/// The marker at the point the player tapped. PlayerController moves it there and switches it off
/// and on to show it again.
/// </summary>
public class Pointer : MonoBehaviour
{
    /// <summary>
    /// Hides the marker until the next tap.
    /// </summary>
    public void Clear()
    {
        gameObject.SetActive(false);
    }
}
