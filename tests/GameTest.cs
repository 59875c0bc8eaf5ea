using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a clean stand-in engine and a new save folder for each test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.NameLayer(Make.UIBlock, "UI_block");
        EngineHost.SeedRandom(1);
        Directory.CreateDirectory(dataPath);
        EngineHost.SetDataPath(dataPath);
    }

    /// <summary>Registers the example's prefabs and main scene, loads it and runs its first frame.</summary>
    protected static void LoadMainScene()
    {
        Prefabs.Register();
        MainScene.Register();
        EngineHost.LoadScene(MainScene.Name);
        EngineHost.Step();
    }

    protected static GameManager Gm { get { return GameManager.Get(); } }

    /// <summary>A first launch of the main scene, the language button then pressed. With a player,
    /// the scene's DEVELOPER_LAUNCH is on, so GameManager.Start spawns Sevan at SevanStartPosition
    /// and shows the game UI. `prefabs` runs after the example's prefabs are registered, to replace
    /// some; `add` puts more into the village before the game starts.</summary>
    protected static void Launch(string languageButton, bool withPlayer = false, Action prefabs = null, Action<GameObject> add = null)
    {
        Prefabs.Register();
        if (prefabs != null) prefabs();
        MainScene.Register();
        EngineHost.LoadScene(MainScene.Name);
        if (add != null) add(Gm.currentLocation.gameObject);
        Gm.DEVELOPER_LAUNCH = withPlayer;
        EngineHost.Step();
        Press(languageButton);
    }

    /// <summary>The village with Sevan under the player's control, English picked.</summary>
    protected static void StartInVillage(Action<GameObject> add = null)
    {
        Launch("Btn_English", true, null, add);
    }

    /// <summary>Clicks the active button of that name (the Nth of them), as the start's `press` does.</summary>
    protected static void Press(string name, int nth = 1)
    {
        Button b = UnityEngine.Object.FindObjectsOfType<Button>().Where(x => x.enabled && x.name.Replace("(Clone)", "") == name).Skip(nth - 1).FirstOrDefault();
        Assert.True(b != null, "no active button " + name);
        b.onClick.Invoke();
        EngineHost.Step();
    }

    protected static Vector2 ScreenOf(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    /// <summary>A tap on the screen point of a world point, through the camera as it is now.</summary>
    protected static void TapAt(Vector3 world) { EngineHost.Tap(ScreenOf(world)); }

    /// <summary>Steps frames of 1/30 s until done() holds; fails after the given game seconds.</summary>
    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) EngineHost.Step();
        Assert.True(done(), "still waiting after " + seconds + " s");
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(dataPath, true);
    }
}
