using UnityEngine;

/// <summary>
/// A way into another location, on a collider in layer 10. Tapping it opens locationName, and the
/// player appears at that location's exit with the same enteranceKey. The entrances of a location
/// are its exits as well.
/// </summary>
public class LocationEnterance : MonoBehaviour
{
    public string locationName;
    public int enteranceKey;
}
