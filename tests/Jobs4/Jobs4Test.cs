using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 13-16 in the example's main scene. StartInVillage loads it with GameManager.DEVELOPER_LAUNCH
/// on (GameManager.Start spawns Sevan at SevanStartPosition and shows the game UI) and picks English
/// on the language select a first launch shows.
/// </summary>
public abstract class Jobs4Test : GameTest
{
    protected static Transform Sevan { get { return Player.GetPlayer().transform; } }
    protected static Camera Cam { get { return Gm.Cam.GetComponent<Camera>(); } }
    protected static Color FaderColor { get { return Gm.fader.GetComponent<Image>().color; } }

    /// <summary>Where the camera stands when it looks at a point (CameraFollow.offset).</summary>
    protected static Vector3 Over(Vector3 p) { return p + Gm.Cam.GetComponent<CameraFollow>().offset; }

    protected static bool Near(Vector3 a, Vector3 b, float d = 0.1f) { return Vector3.Distance(a, b) < d; }
}
