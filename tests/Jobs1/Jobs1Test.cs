using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1-4 (boot, settings, saves, story events) on the example's main scene: the player's
/// presses and taps, a restart (F12) or a new start of the program on the same save folder.
/// </summary>
public abstract class Jobs1Test : GameTest
{
    protected string SaveFile { get { return Path.Combine(dataPath, "TalesOfNeto.gd"); } }
    protected string SettingsFile { get { return Path.Combine(dataPath, "Settings.sd"); } }

    /// <summary>The program quits and starts again on the same save folder.</summary>
    protected void NextStart()
    {
        EngineHost.Reset();
        EngineHost.SetDataPath(dataPath);
        LoadMainScene();
    }

    /// <summary>F12: GameManager reloads the scene; its Start runs on the next frame.</summary>
    protected static void PressF12()
    {
        EngineHost.Key(KeyCode.F12);
        EngineHost.Step();
        EngineHost.Step();
    }

    protected static bool Shown(Component c) { return c != null && c.gameObject.activeInHierarchy; }

    protected static bool Shown(GameObject g) { return g != null && g.activeInHierarchy; }

    protected static bool DialogShown { get { return Gm.gameStateData.isDialogueOn && Shown(RPGDialogUIHandler.Get().content_UI); } }
}
