using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 9-12 start in the example's main scene on a first launch, with a language picked on the
/// language select it shows. With a player (cut-scenes, locations) the scene is loaded with
/// GameManager.DEVELOPER_LAUNCH on, so GameManager.Start spawns Sevan at SevanStartPosition.
/// </summary>
public abstract class Jobs3Test : GameTest
{
    /// <summary>Press, move over 10 frames and release the mouse.</summary>
    protected static void Drag(Vector2 from, Vector2 to)
    {
        EngineHost.MouseDown(from);
        EngineHost.Step();
        for (int i = 1; i <= 10; i++)
        {
            EngineHost.MouseMove(from + (to - from) * (i / 10f));
            EngineHost.Step();
        }
        EngineHost.MouseUp(to);
        EngineHost.Step();
    }
}
