/*
 * Tests for the RoadToVillage minigame that run it inside EngineHost, feed it mouse and touch
 * input, step frames and then inspect the components they find by type. Open registers a factory
 * for the minigame's prefab that builds the test layout and can edit the MainGame scenes. It then
 * opens the minigame through the base class and keeps its scene manager in m. The other helpers
 * turn world positions into screen points so that taps and drags land on Sevan or on the floor
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.RoadToVillage;
using Object = UnityEngine.Object;

/// <summary>RoadToVillage (shared/minigames.md §10): the road timer runs and the trees change with
/// progress; bananas fall between the borders; Sevan follows the finger or mouse; a banana that
/// hits him costs a life, no lives opens Lose (a click restarts); the road's end opens Win, whose
/// Reload button ends the minigame.</summary>
public class RoadToVillageTest : MinigameTest1
{
    /// <summary>
    /// Set by Open; tests read m.currentScene.sceneName to see which of MainGame, Win or Lose is
    /// showing.
    /// </summary>
    VillageSceneManager m;

    /// <summary>Opens the minigame; `set` changes both MainGame scenes (the current one and the
    /// one a restart opens).</summary>
    void Open(Action<GameObject> set = null)
    {
        // The factory is registered before the open, so the set callback edits the layout before
        // the minigame starts.
        EngineHost.RegisterPrefab("Minigames/MG[RoadToVillage]", () =>
        {
            var root = MinigameLayouts2.RoadToVillage();
            var vs = root.GetComponent<VillageSceneManager>();
            if (set != null)
                foreach (var scene in new[] { vs.currentScene, vs.scenes[0] }) set(scene.gameObject);
            return root;
        });
        m = Open<VillageSceneManager>("RoadToVillage");
    }

    /// <summary>
    /// Returns null when no such object exists, so Road is null once the road scene is gone; the
    /// Win and Lose checks rely on this.
    /// </summary>
    static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

    static RoadToVillageManager Road { get { return Find<RoadToVillageManager>(); } }

    /// <summary>
    /// Seconds left on the road: 60 keeps the road running through a whole test, and 8 lets it
    /// finish within the 240 frames that the progress test steps.
    /// </summary>
    static void Timer(GameObject scene, float seconds) { scene.GetComponentInChildren<RoadToVillageManager>().timer = seconds; }

    /// <summary>The screen point above the floor at world x.</summary>
    static Vector2 AtX(float x) { return At(new Vector3(x, Road.floor.position.y, 0)); }

    [Fact]
    public void TheRoadsEndOpensWinWhoseReloadButtonEndsTheMinigame()
    {
        Open();
        var sevan = Find<SevanMovement>().transform;
        // Sevan is moved away from x = 0 first; the assertion then shows the drag really moved
        // him.
        Drag(At(sevan), AtX(-3));
        Assert.Equal(-3, sevan.position.x, 3);

        // The default road timer has to reach Win within 1.5 s; after a further second the road
        // manager is gone, but the minigame has not ended while Reload is still unpressed.
        RunUntil(() => m.currentScene.sceneName == "Win", 1.5f);
        EngineHost.Run(1);
        Assert.Null(Road);
        Assert.False(ended);

        m.currentScene.GetComponentInChildren<Button>().onClick.Invoke();
        RunUntil(() => ended, 2);
    }

    [Fact]
    public void SevanFollowsAHeldMouseOrAFingerBetweenTheBorders()
    {
        Open();
        var sevan = Find<SevanMovement>().transform;
        // A move with no button held must not move Sevan, who stays at x = 0.
        EngineHost.MouseMove(AtX(3));
        EngineHost.Step();
        Assert.Equal(0, sevan.position.x);

        EngineHost.MouseDown(AtX(3));
        EngineHost.Step();
        Assert.Equal(3, sevan.position.x, 3);
        EngineHost.MouseMove(AtX(2));
        EngineHost.Step();
        Assert.Equal(2, sevan.position.x, 3);
        EngineHost.MouseMove(AtX(10));
        EngineHost.Step();
        // A pointer at x = 10 is clamped to the right border at 6, and -10 later gives -6, while y
        // stays at -3.
        Assert.Equal(6, sevan.position.x);
        EngineHost.MouseUp(AtX(10));
        EngineHost.Step();
        // Once the button is released, moving the mouse no longer moves Sevan.
        EngineHost.MouseMove(AtX(-2));
        EngineHost.Step();
        Assert.Equal(6, sevan.position.x);

        // A touch that has only just begun moves Sevan at once, without a drag.
        EngineHost.Touches(new Touch { position = AtX(-10), phase = TouchPhase.Began });
        EngineHost.Step();
        Assert.Equal(-6, sevan.position.x);
        Assert.Equal(-3, sevan.position.y);
    }

    [Fact]
    public void BananasFallBetweenTheBordersAtIntervalsDrawnFromTheSpawnRate()
    {
        Open(s =>
        {
            // A 60 s timer and 99 lives keep the MainGame scene alive for the whole count.
            Timer(s, 60);
            s.GetComponentInChildren<SevanLifeSystem>().MaxLife = 99;
        });
        Road.BananaSpawnRate = new Vector2(0.2f, 0.3f);
        // Bananas that exist after 0.7 s are put into seen, so that only those spawned during the
        // 120 counted frames are measured.
        EngineHost.Run(0.7f);
        var seen = new HashSet<Banana>(Object.FindObjectsOfType<Banana>());
        var xs = new List<float>();
        var times = new List<float>();
        for (int f = 0; f < 120; f++)
        {
            EngineHost.Step();
            foreach (var b in Object.FindObjectsOfType<Banana>().Where(seen.Add))
            {
                xs.Add(b.transform.position.x);
                times.Add(Time.time);
            }
        }
        Assert.InRange(xs.Count, 10, 18);
        // The gap between two spawns must lie within the spawn rate, with 2/30 s of slack above
        // 0.3 for frame rounding.
        Assert.All(times.Zip(times.Skip(1), (a, b) => b - a), d => Assert.InRange(d, 0.2f, 0.3f + 2f / 30));
        Assert.All(xs, x => Assert.InRange(x, -6, 6));
        // A spread of more than 4 units shows that the x positions are random and not one fixed
        // lane.
        Assert.True(xs.Max() - xs.Min() > 4);
    }

    [Fact]
    public void ProgressChangesTheTreesAndTheBananaRateAndScrollsTheBackground()
    {
        Open(s =>
        {
            Timer(s, 8);
            s.GetComponentInChildren<SevanLifeSystem>().MaxLife = 99;
        });
        var road = Road;
        var seen = new HashSet<ZENLALIO.MiniGames.RoadToVillage.Tree>(Object.FindObjectsOfType<ZENLALIO.MiniGames.RoadToVillage.Tree>());
        var stages = new[] { "Trees", "Field", "Corn", "Village" };
        var rates = new[] { new Vector2(0.3f, 0.6f), new Vector2(0.75f, 1), new Vector2(0.9f, 1.25f), new Vector2(0.45f, 0.75f) };
        var pairs = new int[4];
        int treeStage = 0;
        // The loop stops one frame before the timer runs out, so road still refers to a live
        // manager at the last assertions.
        for (int f = 0; f < 240 && road.timer > 1f / 30; f++)
        {
            EngineHost.Step();
            // A quarter of the progress makes one stage, capped at 3: for example procent 60 gives
            // (int)2.4 = 2, which is Corn.
            int stage = Math.Min(3, (int)(road.procent / 25));
            var spawned = Object.FindObjectsOfType<ZENLALIO.MiniGames.RoadToVillage.Tree>().Where(seen.Add).ToList();
            foreach (var tree in spawned)
            {
                string sprite = tree.GetComponent<SpriteRenderer>().sprite.name;
                // Each newly found tree must show its stage's sprite; stage 1 may also spawn Egg.
                Assert.True(sprite == stages[stage] || (stage == 1 && sprite == "Egg"), sprite + " at " + road.procent + "%");
            }
            if (spawned.Count == 2) pairs[stage]++;
            if (spawned.Count > 0) treeStage = stage;
            // treeStage is the stage of the latest tree spawn, so the banana rate has to change
            // together with the trees and not with the raw progress.
            Assert.Equal(rates[treeStage], road.BananaSpawnRate);
        }
        Assert.Equal(new[] { 0, 1, 1, 0 }, pairs.Select(p => Math.Sign(p)));
        Assert.InRange(road.BackgroundImage.position.y, -0.76f, -0.74f);
    }

    [Fact]
    public void EachBananaThatHitsSevanCostsALifeAndNoLivesOpenLoseWhereAClickRestarts()
    {
        Open(s => Timer(s, 60));
        var life = Find<SevanLifeSystem>();
        // One Hat per life; its Mask is active while that life remains.
        var hats = Object.FindObjectsOfType<Hat>();
        Assert.Equal(3, hats.Length);

        // Holding the button down makes Sevan follow each MouseMove below.
        EngineHost.MouseDown(At(life));
        int hits = 0;
        for (int f = 0; f < 300 && m.currentScene.sceneName == "MainGame"; f++)
        {
            // Each frame Sevan is put under the lowest banana, the one closest to landing, so that
            // it hits him.
            var next = Object.FindObjectsOfType<Banana>().OrderBy(b => b.DimondBanana.position.y).FirstOrDefault();
            if (next != null) EngineHost.MouseMove(AtX(next.DimondBanana.position.x));
            EngineHost.Step();
            if (life.Life != 3 - hits)
            {
                Assert.Equal(3 - ++hits, life.Life);
                Assert.Equal(life.Life, hats.Count(h => h.Mask.activeSelf));
                // After a hit, the banana tracked in that frame has been destroyed, so it compares
                // equal to null by Unity's rule.
                Assert.True(next == null);
            }
        }
        Assert.Equal(3, hits);
        Assert.Equal("Lose", m.currentScene.sceneName);
        // Releasing the held button does not count as the restart click; after a second the road
        // is gone and Lose is still showing.
        EngineHost.MouseUp(new Vector2(960, 540));
        EngineHost.Run(1);
        Assert.Null(Road);
        Assert.Equal("Lose", m.currentScene.sceneName);

        EngineHost.Tap(new Vector2(960, 540));
        Assert.Equal("MainGame", m.currentScene.sceneName);
        Assert.Equal(3, Find<SevanLifeSystem>().Life);
        // The restarted scene is scenes[0], which Open also gave a 60 s timer.
        Assert.Equal(60, Road.timer, 0);
    }
}
