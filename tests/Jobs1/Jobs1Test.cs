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
    protected static GameManager Gm { get { return GameManager.Get(); } }

    protected string SaveFile { get { return Path.Combine(dataPath, "TalesOfNeto.gd"); } }
    protected string SettingsFile { get { return Path.Combine(dataPath, "Settings.sd"); } }

    /// <summary>The village with Sevan under the player's control: the main scene loaded with the
    /// scene's DEVELOPER_LAUNCH on (GameManager.Start spawns Sevan at SevanStartPosition when there
    /// is no save), English picked on the language select. `add` puts more into the village
    /// before the game starts.</summary>
    protected static void StartInVillage(System.Action<GameObject> add = null)
    {
        Prefabs.Register();
        MainScene.Register();
        EngineHost.LoadScene(MainScene.Name);
        if (add != null) add(Gm.currentLocation.gameObject);
        Gm.DEVELOPER_LAUNCH = true;
        EngineHost.Step();
        Press("Btn_English");
    }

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

    /// <summary>Clicks the active button of that name, as the start's `press` does.</summary>
    protected static void Press(string name, int nth = 1)
    {
        Button b = Object.FindObjectsOfType<Button>().Where(x => x.enabled && x.name.Replace("(Clone)", "") == name).Skip(nth - 1).FirstOrDefault();
        Assert.True(b != null, "no active button " + name);
        b.onClick.Invoke();
        EngineHost.Step();
    }

    /// <summary>A tap on the screen point of a world point, through the camera as it is now.</summary>
    protected static void TapAt(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        EngineHost.Tap(new Vector2(p.x, p.y));
    }

    protected static bool Shown(Component c) { return c != null && c.gameObject.activeInHierarchy; }

    protected static bool Shown(GameObject g) { return g != null && g.activeInHierarchy; }

    protected static bool DialogShown { get { return Gm.gameStateData.isDialogueOn && Shown(RPGDialogUIHandler.Get().content_UI); } }
}
