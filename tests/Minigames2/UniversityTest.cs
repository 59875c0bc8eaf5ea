/*
 * Tests for the University minigame that run it in EngineHost, steer students with drags and check
 * the level's doors, clock and restarts. Open registers a prefab factory and can edit the
 * MainLevelPrefab before the minigame opens, for example to change GameRules or the spawner.
 * Students and Rules look the objects up again on every call, because the level is rebuilt when it
 * restarts. Gifted and Alone choose a student that a press at its position picks without any
 * doubt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;
using ZENLALIO.MiniGames.University;
using Object = UnityEngine.Object;

/// <summary>University (shared/minigames.md §8): students walk the path to their doors and get
/// gifts and books; a gifted student dragged to a drop target is removed; gifts reaching doors
/// count, and too many restart the level; the clock's end ends it.</summary>
public class UniversityTest : MinigameTest1
{
    void Open(Action<GameObject> level = null)
    {
        EngineHost.RegisterPrefab("Minigames/MG[University]", () =>
        {
            var root = MinigameLayouts2.University();
            if (level != null) level(root.GetComponent<UniversityManger>().MainLevelPrefab);
            return root;
        });
        Open<UniversityManger>("University");
    }

    static StudentController[] Students { get { return Object.FindObjectsOfType<StudentController>(); } }

    static GameRules Rules { get { return (GameRules)Object.FindObjectOfType(typeof(GameRules)); } }

    /// <summary>
    /// Gifted means a gift and no book; only such students can be dragged away.
    /// </summary>
    static bool Gifted(StudentController s) { return s.hasGift && !s.hasBook; }

    /// <summary>A press on this student picks it: no other one is under the pointer.</summary>
    static bool Alone(StudentController s)
    {
        // Any other student within 1 world unit could take the press instead.
        return Students.All(o => o == s || Vector2.Distance(o.transform.position, s.transform.position) > 1);
    }

    /// <summary>
    /// World point (8, -4), away from any drop target, is used as a miss.
    /// </summary>
    static Vector2 Below { get { return At(new Vector3(8, -4, 0)); } }

    [Fact]
    public void ThePlayerDragsGiftedStudentsToTheDropTargetUntilTheClockEndsIt()
    {
        Open();
        var rules = Rules;
        Assert.Equal("00:11", rules.timeMesh.text);
        var target = At(UniversityStatics.Get().dropTargets[0]);
        int removed = 0;
        for (int f = 0; f < 900 && !ended; f++)
        {
            // Each frame one isolated gifted student is dragged to the first drop target; frames
            // with none are simply stepped.
            var s = Students.Where(Gifted).FirstOrDefault(Alone);
            if (s == null) { EngineHost.Step(); continue; }
            Drag(At(s), target);
            // s becomes null by Unity's rule once the student is destroyed; checking that rules is
            // still alive keeps a level restart from being counted as a removal.
            if (s == null && rules) removed++;
        }
        Assert.True(removed > 0);
        Assert.True(ended);
    }

    [Fact]
    public void StudentsGetTheirItemOnTheWayAndWalkToItsDoorWhereOnlyGiftsCount()
    {
        Open(level =>
        {
            // 99 critical gifts keep the level from restarting; GameLength is minutes and seconds,
            // as the 2-minute test reads back more than 119 s.
            level.GetComponentInChildren<GameRules>().CriticalGiftNum = 99;
            level.GetComponentInChildren<GameRules>().GameLength = new Vector2(1, 0);
        });
        var spawnDoor = Object.FindObjectOfType(typeof(GreyDoor)) as GreyDoor;
        int spawned = Students.Length;
        RunUntil(() => Students.Length > spawned, 2);
        // The grey spawn door shows Opened when a student appears and Closed 0.25 s later.
        Assert.Equal("Opened", spawnDoor.GetComponent<SpriteRenderer>().sprite.name);
        EngineHost.Run(0.25f);
        Assert.Equal("Closed", spawnDoor.GetComponent<SpriteRenderer>().sprite.name);

        var last = new Dictionary<StudentController, Vector3>();
        for (int f = 0; f < 450; f++)
        {
            EngineHost.Step();
            // A student's last recorded position stays in the dictionary after it is destroyed, so
            // arrived is the set of keys that now equal null.
            foreach (var s in Students) last[s] = s.transform.position;
        }
        var doors = Object.FindObjectsOfType<Door>().ToDictionary(d => d.name);
        // EndWP 1 means the blue door and any other value the red door.
        Func<StudentController, Door> doorOf = st => doors[st.EndWP == 1 ? "BlueDoor" : "RedDoor"];
        var arrived = last.Keys.Where(st => st == null).ToList();
        Assert.True(arrived.Count >= 5);
        foreach (var st in arrived)
        {
            Assert.True(st.hasGift);
            // CU 1 gets a book; otherwise CU 0 walks to EndWP 1 and any other CU to EndWP 2.
            Assert.Equal(st.CU == 1, st.hasBook);
            if (st.CU != 1) Assert.Equal(st.CU == 0 ? 1 : 2, st.EndWP);
            Assert.True(Vector2.Distance(last[st], doorOf(st).transform.position) < 1.5f);
        }
        foreach (var door in doors.Values)
        {
            var here = arrived.Where(st => doorOf(st) == door).ToList();
            // A door with no arrivals shows an empty text; otherwise it shows only its gifted
            // arrivals, so students with books are not counted.
            Assert.Equal(here.Count == 0 ? "" : here.Count(Gifted).ToString(), door.GiftTM.text);
        }
    }

    /// <summary>Slow students: the 1-5 s item timer runs out during the run back.</summary>
    [Fact]
    public void OnlyAGiftedStudentCanBeDraggedAndOneDroppedOffTargetRunsBack()
    {
        Open(level =>
        {
            level.GetComponentInChildren<GameRules>().CriticalGiftNum = 99;
            level.GetComponentInChildren<GameRules>().GameLength = new Vector2(1, 0);
            var spawner = level.GetComponentInChildren<StudentSpawner>();
            // Slow spawns and a speed of 0.1 keep students on the path long enough for the 1 to 5
            // s item timer.
            spawner.SpawnInterval = new Vector2(4, 5);
            spawner.SpawnList[0].GetComponent<StudentController>().StartSpeed = 0.1f;
        });
        var first = Students.Single();
        Drag(At(first), Below);
        // The first student has no item yet, so the drag leaves it above y = -3.
        Assert.True(first.transform.position.y > -3);

        StudentController s = null;
        RunUntil(() => (s = Students.Where(Gifted).FirstOrDefault(Alone)) != null, 12);
        var from = s.transform.position;
        EngineHost.MouseDown(At(s));
        EngineHost.Step();
        EngineHost.MouseMove(Below);
        EngineHost.Step();
        // A gifted student follows the pointer down to y = -4; when it is dropped away from a
        // target it walks back to within 0.5 of where it started.
        Assert.Equal(-4, s.transform.position.y, 3);
        EngineHost.MouseUp(Below);
        RunUntil(() => Vector3.Distance(s.transform.position, from) < 0.5f, 8);
    }

    [Fact]
    public void AStudentWithNoWayToItsDoorBreaksNothing()
    {
        Open(level =>
        {
            var path = level.GetComponentInChildren<SpawnCode>();
            // Removing the red door's links in both directions leaves students who have EndWP 2
            // with no path.
            path.RedDoor.Connections.Clear();
            path.obj[0].Connections.Remove(path.RedDoor);
        });
        RunUntil(() => Students.Any(s => s.EndWP == 2), 5);
        EngineHost.Run(1);
        // The check passes when nothing in the log starts with Exception.
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void HalfTheCriticalGiftsAtADoorCrumbleTheLevelAndCriticalGiftsRestartItWithItsClock()
    {
        Open(level =>
        {
            level.GetComponentInChildren<GameRules>().GameLength = new Vector2(2, 0);
            level.GetComponentInChildren<GameRules>().CriticalGiftNum = 4;
        });
        var rules = Rules;
        // The level's first LevelModifier object is the crack, which stays inactive until gifts
        // build up.
        var crack = rules.GetComponent<LevelModifier>().ToActive[0];
        var piece = Object.FindObjectOfType(typeof(BrokenPiece)) as BrokenPiece;
        var doors = Object.FindObjectsOfType<Door>();

        // Two gifts at one door are half of CriticalGiftNum 4: the crack turns on and the broken
        // piece is destroyed within a second, while the level is kept.
        RunUntil(() => doors.Any(d => d.GiftTM.text == "2"), 40);
        Assert.False(crack.activeSelf);
        RunUntil(() => crack.activeSelf && !piece, 1);
        Assert.True(rules);

        // The level is rebuilt once the old GameRules is destroyed; one more step lets the new one
        // appear with a fresh clock, an inactive crack and empty door texts.
        RunUntil(() => !rules, 60);
        EngineHost.Step();
        Assert.False(crack);
        Assert.True(Rules.minutes * 60 + Rules.seconds > 119);
        Assert.False(Rules.GetComponent<LevelModifier>().ToActive[0].activeSelf);
        Assert.All(Object.FindObjectsOfType<Door>(), d => Assert.Equal("", d.GiftTM.text));
    }
}
