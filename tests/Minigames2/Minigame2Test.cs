using System;
using UnityEngine;

/// <summary>
/// Opens a minigame the way the story does, GameManager.OpenMiniGame(name, callback), on the
/// example's main scene, and gives the player's pointer at objects' screen points.
/// </summary>
public abstract class Minigame2Test : GameTest
{
    /// <summary>Set by the minigame's callback: it ended.</summary>
    protected bool ended;

    /// <summary>Registers `layout` as MG[name], builds the main scene, opens the minigame and
    /// returns its root once it runs (its Starts done).</summary>
    protected GameObject Open(string name, Func<GameObject> layout)
    {
        Prefabs.Register();
        EngineHost.RegisterPrefab("Minigames/MG[" + name + "]", layout);
        MainScene.Register();
        EngineHost.LoadScene(MainScene.Name);
        EngineHost.Step();
        GameManager.Get().OpenMiniGame(name, () => ended = true);
        Assert(RunUntil(() => GameManager.Get().currentMiniGame != null, 2), "the minigame did not open");
        EngineHost.Step();
        return GameManager.Get().currentMiniGame;
    }

    /// <summary>Steps frames until `done` holds (true) or `seconds` pass (false).</summary>
    protected static bool RunUntil(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30)
        {
            if (done()) return true;
            EngineHost.Step();
        }
        return done();
    }

    protected static Vector2 ScreenOf(Component c) { return ScreenOf(c.transform.position); }

    protected static Vector2 ScreenOf(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    /// <summary>Press at `from`, move to `to` over a few frames, release there.</summary>
    protected static void Drag(Vector2 from, Vector2 to)
    {
        EngineHost.MouseDown(from);
        EngineHost.Step();
        for (int i = 1; i <= 3; i++)
        {
            EngineHost.MouseMove(Vector2.Lerp(from, to, i / 3f));
            EngineHost.Step();
        }
        EngineHost.MouseUp(to);
        EngineHost.Step();
    }

    static void Assert(bool ok, string why) { if (!ok) throw new Exception(why); }
}
