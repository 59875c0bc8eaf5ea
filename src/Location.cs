using UnityEngine;

/// <summary>
/// Sits on the root of a location prefab. Characters spawned in the location are parented to it.
/// </summary>
public class Location : MonoBehaviour
{
    public string locationName;
    public LocationType type;
    /// <summary>
    /// Where characters arriving from another location appear, picked by enteranceKey.
    /// </summary>
    public LocationEnterance[] locationExits;
    /// <summary>
    /// Limits of the camera's orthographicSize while pinch zooming here.
    /// </summary>
    public float minZoom;
    public float maxZoom;
    /// <summary>
    /// Whether a double tap makes the player run here.
    /// </summary>
    public bool allowedRunning;

    /// <summary>
    /// Called right after the location is instantiated. Everything else the location holds comes
    /// with its prefab; this only gathers the entrances among its children as its exits when the
    /// prefab lists none.
    /// </summary>
    public void LoadAssets()
    {
        if (locationExits.Length == 0)
        {
            locationExits = GetComponentsInChildren<LocationEnterance>();
        }
    }
}
