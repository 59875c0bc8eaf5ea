using UnityEngine;

/// <summary>
/// A named point in a location, found by GameManager.GetMark.
/// </summary>
public class Mark : MonoBehaviour
{
    public string markName;
}
