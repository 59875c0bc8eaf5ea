using System;
using System.IO;
using UnityEngine;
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
