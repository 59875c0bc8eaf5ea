using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.CatchUran;

/// <summary>CatchUran (shared/minigames.md §1): the intro cut-scene, then the run: the distance to
/// Uran shrinks, a jump (click or Space) clears an obstacle, a hit costs distance; reaching Uran
/// plays the end cut-scene and ends it.</summary>
public class CatchUranTest : Minigame2Test
{
    CatchUranManager m;
    Transform runner;

    void Open(Action<CatchUranManager> set = null)
    {
        m = Open("CatchUran", () =>
        {
            var root = MinigameLayouts2.CatchUran();
            if (set != null) set(root.GetComponent<CatchUranManager>());
            return root;
        }).GetComponent<CatchUranManager>();
        runner = m.GetComponentInChildren<RunnerController>().transform;
    }

    bool Hit { get { return m.bruno.GetCurrentAnimatorStateInfo(0).IsName("Bruno"); } }

    /// <summary>Runs until an obstacle is 1.6 to 2.6 units ahead of the grounded runner, the
    /// moment to jump it, or the run is over (null).</summary>
    Transform NextObstacle()
    {
        Transform o = null;
        RunUntil(() => !m.isGame || (o = m.obstacleInstances.FirstOrDefault(t => t.position.x - runner.position.x > 1.6f
            && t.position.x - runner.position.x <= 2.6f)) != null && runner.position.y <= -3, 10);
        return o;
    }

    void Passes(Transform obstacle) { RunUntil(() => !m.isGame || obstacle.position.x < runner.position.x - 1.5f, 2); }

    [Fact]
    public void AfterTheIntroTheRunnerJumpsObstaclesUntilHeReachesUranAndTheEndCutSceneEndsIt()
    {
        Open();
        var uran = m.GetComponent<CutSceneController>().uran;
        Assert.False(m.mCounter.gameObject.activeSelf);
        Assert.True(uran.position.x > 4);

        Assert.True(RunUntil(() => m.isGame, 1.2f));
        Assert.InRange(runner.position.x, -4.1f, -4);
        EngineHost.Step();
        Assert.Equal("19m", m.dist.text);
        while (m.isGame)
        {
            var o = NextObstacle();
                if (o == null) break;
            EngineHost.Tap(ScreenOf(runner));
            Passes(o);
        }
        Assert.False(Hit);
        Assert.True(m.distance < 0.01f);

        Assert.True(RunUntil(() => !m.canvas.gameObject.activeSelf, 2));
        Assert.False(m.GetComponent<CutSceneController>().portal.gameObject.activeSelf);
        Assert.True(uran.GetComponent<SpriteRenderer>().color.a < 0.1f);
        Assert.True(RunUntil(() => ended, 2));
    }

    [Fact]
    public void AClickOrSpaceJumpClearsAnObstacleAndAHitKnocksBackAndAddsDistanceUpToTheMax()
    {
        Open(cu =>
        {
            cu.approachingSpeed = 0.1f;
            cu.maxDistance = 20.5f;
        });
        RunUntil(() => m.isGame, 1.2f);
        var click = NextObstacle();
        EngineHost.Tap(ScreenOf(runner));
        Assert.True(runner.position.y > -3);
        Passes(click);
        var space = NextObstacle();
        EngineHost.Key(KeyCode.Space);
        Passes(space);
        Assert.False(Hit);

        NextObstacle();
        Assert.True(RunUntil(() => Hit, 1));
        EngineHost.Run(0.1f);
        Assert.True(runner.position.x < -4);
        Assert.True(RunUntil(() => m.distance == 20.5f, 0.5f));
        EngineHost.Run(0.5f);
        Assert.True(m.distance < 20.5f);
        Assert.Equal(-4, runner.position.x);
    }
}
