/*
 * Tests for the WoodKeeper minigame that run it in EngineHost and tap the cut places to check
 * where the saw moves, what catches and misses do, and the cutting durations. Open registers a
 * layout factory and keeps the manager in m. SawPlace finds the saw as the cut place whose x
 * matches the particles' x, PlayerPlace finds the player as the active character pose, and
 * TapPlace taps the screen point of a cut place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;

/// <summary>WoodKeeper (shared/minigames.md §9): the saw moves between cut places; a tap on its
/// place catches the keeper and freezes the game; a wrong tap costs time; catchCount catches end it.</summary>
public class WoodKeeperTest : MinigameTest1
{
    WoodKeeperManager m;

    void Open(Func<GameObject> layout)
    {
        EngineHost.RegisterPrefab("Minigames/MG[WoodKeeper]", layout);
        m = Open<WoodKeeperManager>("WoodKeeper");
    }

    int SawPlace() { return Array.FindIndex(m.cutPlaces, p => p.position.x == m.particles.position.x); }

    int PlayerPlace() { return Array.FindIndex(m.characterPoses, p => p.activeSelf); }

    void TapPlace(int i) { EngineHost.Tap(At(m.cutPlaces[i])); }

    [Fact]
    public void TapOnTheSawCatchesTheKeeperAndEndsAfterTheFreeze()
    {
        Open(MinigameLayouts2.WoodKeeper);
        int saw = SawPlace();

        TapPlace(saw);

        // A tap on the saw's place shows the keeper there and moves the player to that place; the
        // game ends only after a freeze that lasts longer than 0.8 s.
        Assert.True(m.forestKeepers[saw].activeSelf);
        Assert.Equal(saw, PlayerPlace());
        EngineHost.Run(0.8f);
        Assert.False(ended);
        RunUntil(() => ended, 2);
    }

    [Fact]
    public void TheSawAvoidsThePlayerItsLastPlaceAndGlowWormPlacesWhichIgnoreTaps()
    {
        Open(() =>
        {
            var root = MinigameLayouts2.WoodKeeper(4);
            var wk = root.GetComponent<WoodKeeperManager>();
            wk.glowWorms = new GameObject("GlowWorm");
            wk.glowWormCount = 1;
            // Fixed 0.5 s cutting lets the test predict how often the saw moves over 90 frames.
            wk.minCuttingDuration = wk.maxCuttingDuration = 0.5f;
            return root;
        });
        // The glow worm is spawned as a clone inside the layout; its x gives the index of its cut
        // place.
        var worm = m.GetComponentsInChildren<Transform>().Single(t => t.name == "GlowWorm(Clone)");
        int wormPlace = Array.FindIndex(m.cutPlaces, p => p.position.x == worm.position.x);

        var stays = new List<int> { SawPlace() };
        var moves = new List<int>();
        for (int f = 1; f <= 90; f++)
        {
            EngineHost.Step();
            // stays records every place the saw visits, and moves records the frame of each
            // change.
            if (SawPlace() != stays[stays.Count - 1]) { stays.Add(SawPlace()); moves.Add(f); }
        }
        // Exactly two places are used: the saw never visits the player's place 0 or the worm's
        // place, and it never stays where it last was.
        Assert.Equal(2, stays.Distinct().Count());
        Assert.DoesNotContain(0, stays);
        Assert.DoesNotContain(wormPlace, stays);
        Assert.InRange(moves.Count, 5, 6);
        // Moves come 15 to 16 frames apart, which is the 0.5 s cutting time.
        Assert.All(moves.Skip(1).Zip(moves, (b, a) => b - a), d => Assert.InRange(d, 15, 16));

        TapPlace(wormPlace);
        // A tap on the worm's place is ignored: the player stays put and no penalty is applied.
        Assert.Equal(0, PlayerPlace());
        Assert.Equal(0.5f, m.minCuttingDuration);
    }

    [Fact]
    public void AMissMovesThePlayerAndCutsDurationsOnceUntilPenaltyDurationAfterTheLastMiss()
    {
        Open(MinigameLayouts2.WoodKeeper);
        int saw = SawPlace(), other = 3 - saw;

        TapPlace(other);
        Assert.Equal(other, PlayerPlace());
        // The light and the darkness follow the player to the tapped place.
        Assert.True(m.lightPoses[other].activeSelf && !m.lightPoses[0].activeSelf);
        Assert.Equal(m.cutPlaces[other].position, m.darkness.position);
        // A miss cuts both durations to 4.
        Assert.Equal(4, m.minCuttingDuration);
        Assert.Equal(4, m.maxCuttingDuration);

        EngineHost.Run(1);
        TapPlace(0);
        // A second miss does not cut the durations again; it only restarts the penalty time.
        Assert.Equal(4, m.minCuttingDuration);
        EngineHost.Run(1.8f);
        Assert.Equal(4, m.minCuttingDuration);
        EngineHost.Run(0.3f);
        // The durations return to 5 between 1.8 and 2.1 s after the last miss.
        Assert.Equal(5, m.minCuttingDuration);
        Assert.Equal(5, m.maxCuttingDuration);
    }

    [Fact]
    public void ACatchFreezesTapsAndTheSawThenSpeedsItUpAndUndoesAPenalty()
    {
        Open(() =>
        {
            var root = MinigameLayouts2.WoodKeeper();
            // Two catches are needed, so one catch leaves the game running.
            root.GetComponent<WoodKeeperManager>().catchCount = 2;
            return root;
        });
        int saw = SawPlace(), other = 3 - saw;
        TapPlace(other);

        TapPlace(saw);
        // The catch keeps the penalised 4, hides the particles and freezes the saw; a tap during
        // the freeze does not move the player.
        Assert.Equal(4, m.minCuttingDuration);
        Assert.False(m.particles.gameObject.activeSelf);
        TapPlace(other);
        Assert.Equal(saw, PlayerPlace());

        EngineHost.Run(1);
        Assert.True(m.particles.gameObject.activeSelf);
        Assert.False(m.forestKeepers[saw].activeSelf);
        // After the freeze the keeper is hidden and the saw moves to a different place.
        Assert.NotEqual(saw, SawPlace());
        EngineHost.Run(2);
        // Three seconds after the miss, later than the restore in the miss test, the durations
        // still read 4.
        Assert.Equal(4, m.minCuttingDuration);
        Assert.Equal(4, m.maxCuttingDuration);
        Assert.False(ended);
    }
}
