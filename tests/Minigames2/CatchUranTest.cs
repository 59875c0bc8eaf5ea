/*
 * Tests CatchUran on MinigameLayouts2.CatchUran, registering the prefab in each test so the test
 * can tweak the manager first. NextObstacle steps frames until an obstacle is in jump range of the
 * grounded runner. Passes then steps until that obstacle is behind him, and looping the two with
 * jumps drives a whole run. The second test slows the approach and lowers the cap so that a
 * deliberate hit's knock-back and distance limit can be watched.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.CatchUran;

/// <summary>CatchUran (shared/minigames.md §1): the intro cut-scene, then the run: the distance to
/// Uran shrinks, a jump (click or Space) clears an obstacle, a hit costs distance; reaching Uran
/// plays the end cut-scene and ends it.</summary>
public class CatchUranTest : MinigameTest1
{
    CatchUranManager m;
    Transform runner;

    /// <summary>
    /// `set` runs on each freshly built root before the game opens; null keeps the layout's values.
    /// </summary>
    void Open(Action<CatchUranManager> set = null)
    {
        EngineHost.RegisterPrefab("Minigames/MG[CatchUran]", () =>
        {
            var root = MinigameLayouts2.CatchUran();
            if (set != null) set(root.GetComponent<CatchUranManager>());
            return root;
        });
        m = Open<CatchUranManager>("CatchUran");
        runner = m.GetComponentInChildren<RunnerController>().transform;
    }

    /// <summary>
    /// A hit counts as the bruno animator being in its "Bruno" state.
    /// </summary>
    bool Hit { get { return m.bruno.GetCurrentAnimatorStateInfo(0).IsName("Bruno"); } }

    /// <summary>Runs until an obstacle is 1.6 to 2.6 units ahead of the grounded runner, the
    /// moment to jump it, or the run is over (null).</summary>
    Transform NextObstacle()
    {
        for (; m.isGame; EngineHost.Step())
        {
            var o = m.obstacleInstances.FirstOrDefault(t => t.position.x - runner.position.x > 1.6f && t.position.x - runner.position.x <= 2.6f);
            // A y at or below -3 is the layout's ground level, so a jump is only asked of a runner
            // standing on the ground.
            if (o != null && runner.position.y <= -3) return o;
        }
        return null;
    }

    /// <summary>
    /// Steps until the obstacle is more than 1.5 units behind the runner, or the run is over.
    /// </summary>
    void Passes(Transform obstacle)
    {
        while (m.isGame && obstacle.position.x > runner.position.x - 1.5f) EngineHost.Step();
    }

    [Fact]
    public void AfterTheIntroTheRunnerJumpsObstaclesUntilHeReachesUranAndTheEndCutSceneEndsIt()
    {
        Open();
        var uran = m.GetComponent<CutSceneController>().uran;
        Assert.False(m.mCounter.gameObject.activeSelf);
        Assert.True(uran.position.x > 4);

        RunUntil(() => m.isGame, 2);
        // The intro's Sevan curve ends the runner at about x -4.
        Assert.InRange(runner.position.x, -4.1f, -4);
        EngineHost.Step();
        Assert.Equal("19m", m.dist.text);
        int jumps = 0;
        for (Transform o; (o = NextObstacle()) != null; jumps++)
        {
            EngineHost.Tap(At(runner));
            Passes(o);
        }
        Assert.True(jumps > 0);
        Assert.False(Hit);
        // With every obstacle jumped and no hit, the distance has fallen to its minimum of 0.
        Assert.True(m.distance < 0.01f);

        RunUntil(() => !m.canvas.gameObject.activeSelf, 2);
        Assert.False(m.GetComponent<CutSceneController>().portal.gameObject.activeSelf);
        Assert.True(uran.GetComponent<SpriteRenderer>().color.a < 0.1f);
        RunUntil(() => ended, 2);
    }

    [Fact]
    public void AClickOrSpaceJumpClearsAnObstacleAndAHitKnocksBackAndAddsDistanceUpToTheMax()
    {
        Open(cu =>
        {
            // The slow approach keeps the distance near 20. A hit adds 2 m (4 × 0.5), which
            // overshoots 20.5, so the cap decides the value waited for below.
            cu.approachingSpeed = 0.1f;
            cu.maxDistance = 20.5f;
        });
        RunUntil(() => m.isGame, 2);
        var click = NextObstacle();
        EngineHost.Tap(At(runner));
        Assert.True(runner.position.y > -3);
        Passes(click);
        var space = NextObstacle();
        EngineHost.Key(KeyCode.Space);
        Passes(space);
        Assert.False(Hit);

        // This obstacle is not jumped, so the runner runs into it.
        NextObstacle();
        RunUntil(() => Hit, 1);
        EngineHost.Run(0.1f);
        Assert.True(runner.position.x < -4);
        RunUntil(() => m.distance == 20.5f, 0.5f);
        EngineHost.Run(0.5f);
        // After the knock-back and returnTime, the runner is back at x -4.
        Assert.Equal(-4, runner.position.x);
    }
}
