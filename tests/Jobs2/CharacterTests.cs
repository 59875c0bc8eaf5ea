/*
 * Drives Grand and Sevan in the example village through CharMovement, AIController, CharacterHUD
 * and the Animator. Every test starts with StartInVillage, gives a command such as MoveTo, Follow,
 * Pause, StartWander or StartBehavior, and then advances time with EngineHost.Run, Step or
 * RunUntil before asserting on positions, facing, animator bools or saved data. Arrival callbacks
 * are counted to show that they run exactly once on arrival, not at all after Stop, and only after
 * Resume. One test saves in the middle of a move and loads through the main menu, so its callback
 * sets a static field instead of a captured local.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Job 6: characters (CharacterManager, CharMovement, AIController, CharacterHUD, AnimController).</summary>
public class CharacterTests : VillageTest
{
    /// <summary>Set by an arrival callback that must survive a save (a static lambda is serializable).</summary>
    static bool arrived;

    [Fact]
    public void PlaceholderCharacterWalksToAPointAndTheCallbackRuns()
    {
        StartInVillage();
        // Once the village has started, no CharacterPlaceholder is left in the scene, and Grand's
        // icon path and passive dialogue are read from his character file.
        Assert.Null(Object.FindObjectOfType(typeof(CharacterPlaceholder)));
        Assert.Equal("Icons/Grand", Grand.iconPath);            // from CharacterFiles/Grand
        Assert.Equal(new[] { "MG_01" }, Grand.data.passiveDialogueNames);
        // Characters are placed under the transform of the current location.
        Assert.Same(Gm.currentLocation.transform, Grand.transform.parent);

        var to = new Vector3(3, 0, 2);
        int calls = 0;
        // The callback's argument is not used; its return value is true and the counter records
        // how many times it ran.
        Grand.GetComponent<CharMovement>().MoveTo(to, false, a => { calls++; return true; });
        RunUntil(() => calls == 1, 5);
        Assert.True(Near(Grand, to));
        // Running one more second must not call the callback again.
        EngineHost.Run(1);
        Assert.Equal(1, calls);
        // A finished move clears movementData, so null means no move is pending.
        Assert.Null(Grand.data.movementData);
    }

    [Fact]
    public void AnArrivalCallbackCanTurnTheCharacter()
    {
        StartInVillage();
        CharMovement g = Grand.GetComponent<CharMovement>();
        g.MoveTo(new Vector3(2, 0, 0), false, a => { g.Turn(new Vector3(0, 0, -1)); return true; });   // as TalkTo turns the talkers
        EngineHost.Run(5);
        // Rotating local forward gives the facing direction; a z below -0.999 is within about 2.6
        // degrees of straight -Z.
        Assert.True((Grand.transform.rotation * new Vector3(0, 0, 1)).z < -0.999f);   // facing south
    }

    [Fact]
    public void FollowTeleportTurnAndStop()
    {
        StartInVillage();
        CharMovement g = Grand.GetComponent<CharMovement>();

        g.Follow(Sevan.transform);
        TapAt(new Vector3(1, 0, 0));
        EngineHost.Run(4);
        // The tap moves Sevan. Grand must end within his minDistance of Sevan, with a 0.1 margin.
        Assert.True(Flat(Grand.transform.position, Sevan.transform.position) < g.minDistance + 0.1f);
        Assert.NotNull(Grand.data.movementData);                 // following never ends by itself

        var spot = new Vector3(-8, 0, 4);
        // Teleport moves both the transform and the saved data.position.
        g.Teleport(spot);
        Assert.True(Near(Grand, spot, 0.01f));
        Assert.True(Flat(Grand.data.position.GetVector3(), spot) < 0.01f);
        EngineHost.Run(1);
        // Grand stays at the spot although Sevan is elsewhere, which shows the teleport also
        // dropped the follow.
        Assert.True(Near(Grand, spot, 0.01f));                   // the follow ended

        g.Turn(Vector3.right);
        // Turning takes time, so the facing is checked only after two seconds.
        EngineHost.Run(2);
        Assert.True((Grand.transform.rotation * new Vector3(0, 0, 1)).x > 0.999f);   // facing east

        int calls = 0;
        g.MoveTo(new Vector3(4, 0, 4), false, a => { calls++; return true; });
        EngineHost.Run(0.5f);
        // The move is stopped after half a second, well before arrival.
        g.Stop();
        Vector3 stopped = Grand.transform.position;
        EngineHost.Run(4);
        Assert.True(Near(Grand, stopped, 0.01f));
        // A stopped move never calls its arrival callback.
        Assert.Equal(0, calls);
    }

    [Fact]
    public void PausedMoveHoldsItsCallbackUntilResumed()
    {
        StartInVillage();
        CharMovement g = Grand.GetComponent<CharMovement>();
        var to = new Vector3(1, 0, -2);
        int calls = 0;
        g.MoveTo(to, false, a => { calls++; return true; });
        // The move is paused in the same frame it starts, so three seconds pass without any
        // arrival.
        g.Pause();
        EngineHost.Run(3);
        Assert.Equal(0, calls);

        g.Resume();
        RunUntil(() => calls == 1, 4);
        Assert.True(Near(Grand, to));
    }

    [Fact]
    public void MovePendingAtASaveGoesOnAfterTheLoad()
    {
        // The field is static, so a value left by an earlier run is cleared first.
        arrived = false;
        StartInVillage();
        var to = new Vector3(6, 0, -1);
        Grand.GetComponent<CharMovement>().MoveTo(to, false, a => { arrived = true; return true; });
        EngineHost.Run(0.5f);
        // The save is taken half a second into the move, while the callback is still pending.
        Gm.AutoSave();

        EngineHost.LoadScene(MainScene.Name);                    // the next start: main menu, paused
        EngineHost.Step();
        // Continue loads the save that AutoSave wrote.
        Press("Btn_Continue");
        // Grand has not arrived when the save loads, so a later arrival must come from the
        // restored move.
        Assert.False(Near(Grand, to));
        RunUntil(() => arrived, 6);
        Assert.True(Near(Grand, to));
    }

    [Fact]
    public void WanderStaysAroundItsOriginOrOnItsWaypoints()
    {
        StartInVillage();
        AIController ai = Grand.GetComponent<AIController>();
        NavMeshAgent agent = Grand.GetComponent<NavMeshAgent>();
        Vector3 origin = Grand.transform.position;

        ai.StartWander(origin, 2);
        float farthest = 0;
        // 1800 engine steps, tracking the largest ground distance from the origin.
        for (int i = 0; i < 60 * 30; i++)
        {
            EngineHost.Step();
            farthest = Mathf.Max(farthest, Flat(Grand.transform.position, origin));
        }
        // The lower bound shows that the wander moved at all. The upper bound is the radius of 2
        // plus a small margin.
        Assert.InRange(farthest, 0.2f, 2.01f);

        ai.StopWander();
        Assert.False(Grand.data.wanderData.isWandering);
        Vector3[] points = { new Vector3(2, 0, 2), new Vector3(-4, 0, 1) };
        ai.StartWander(points);
        bool reached = false;
        for (int i = 0; i < 60 * 30; i++)
        {
            EngineHost.Step();
            // The destination is checked only while the agent is moving; it must then be one of
            // the two waypoints.
            if (agent.velocity.magnitude > 0)
                Assert.True(Flat(agent.destination, points[0]) < 0.01f || Flat(agent.destination, points[1]) < 0.01f);
            // A move ends within minDistance of its point (checked every 0.5 s).
            reached |= Near(Grand, points[0], 0.51f) || Near(Grand, points[1], 0.51f);
        }
        Assert.True(reached);
    }

    [Fact]
    public void AWanderOrBehaviorStartedAgainReplacesTheRunningOne()
    {
        StartInVillage();
        AIController ai = Grand.GetComponent<AIController>();
        Vector3 start = Grand.transform.position;
        ai.StartWander(start, 2);
        // The second call replaces the first instead of adding to it, so one StopWander plus Stop
        // leaves Grand still.
        ai.StartWander(start, 2);
        ai.StopWander();
        Grand.GetComponent<CharMovement>().Stop();
        EngineHost.Run(65);                                      // a wander round gives up a move after 60 s
        Assert.True(Near(Grand, start, 0.01f));

        // Test_Patrol: walk 3 east, wave 1 s, a dance at 0% chance, idle 1 s, walk back.
        Animator anim = Grand.GetComponent<Animator>();
        bool waved = false;
        ai.StartBehavior("Test_Patrol", true);
        // waved latches once the Wave state has been seen, so the wait ends at the first Idle
        // after the wave.
        RunUntil(() => (waved |= anim.GetCurrentAnimatorStateInfo(0).IsName("Wave")) && anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"), 4);
        EngineHost.Run(0.8f);                                    // near the end of the loop's idle
        // The new run starts from the 3-east point. Reaching 6 east shows that it replaced the
        // looping run.
        ai.StartBehavior("Test_Patrol", false);                  // from here: 3 more east and back
        RunUntil(() => Near(Grand, start + new Vector3(6, 0, 0)), 3);
    }

    [Fact]
    public void HudIconFollowsTheActiveDialogue()
    {
        Sprite normal = Blank("Normal"), special = Blank("Special");
        StartInVillage(() => EngineHost.RegisterPrefab("Characters/Grand", () =>
        {
            // The prefab factory gives the HUD two blank sprites so they can be compared by
            // reference.
            GameObject go = Prefabs.Character("Grand", false);
            go.GetComponentInChildren<CharacterHUD>().spriteNormal = normal;
            go.GetComponentInChildren<CharacterHUD>().spriteSpecial = special;
            return go;
        }));
        // The renderer is fetched each time because ActivateGame respawns Grand, and a cached one
        // would belong to the old object.
        SpriteRenderer icon() { return Grand.GetComponentInChildren<CharacterHUD>().GetComponent<SpriteRenderer>(); }
        Assert.Same(normal, icon().sprite);                     // passive MG_01 only

        Grand.data.activeDialogueName = "CS_01";                 // as event 5 does for Horas
        // Changing the data does not redraw the HUD by itself, so UpdateHUD is called here.
        Grand.GetComponentInChildren<HUD>().UpdateHUD();
        Assert.Same(special, icon().sprite);

        Grand.data.activeDialogueName = "";
        Grand.data.passiveDialogueNames = new string[0];
        Gm.ActivateGame();                                       // respawned, as after a minigame
        EngineHost.Step();
        // With no active and no passive dialogue, the icon has no sprite.
        Assert.Null(icon().sprite);
    }

    [Fact]
    public void WalkAndRunAnimation()
    {
        StartInVillage();
        CharMovement g = Grand.GetComponent<CharMovement>();
        Animator anim = Grand.GetComponent<Animator>();

        // The bool selects running: false walks, and true runs in the next call.
        g.MoveTo(new Vector3(10, 0, -10), false);
        EngineHost.Run(0.3f);
        Assert.True(anim.GetBool("Walk"));
        Assert.False(anim.GetBool("Run"));

        g.MoveTo(new Vector3(-10, 0, 10), true);
        EngineHost.Run(0.3f);
        Assert.True(anim.GetBool("Run"));
        // A new MoveTo replaces the walk, so Walk is cleared when Run is set.
        Assert.False(anim.GetBool("Walk"));

        g.Stop();
        EngineHost.Step();
        Assert.False(anim.GetBool("Run") || anim.GetBool("Walk"));
    }

    [Fact]
    public void StartBehaviorPlaysABehaviorFile()
    {
        StartInVillage();
        Vector3 start = Grand.transform.position;
        Animator anim = Grand.GetComponent<Animator>();
        bool waved = false, danced = false;
        // This always returns false. It only latches waved and danced while RunUntil polls it.
        System.Func<bool> done = () =>
        {
            waved |= anim.GetCurrentAnimatorStateInfo(0).IsName("Wave");
            danced |= anim.GetCurrentAnimatorStateInfo(0).IsName("Dance");
            return false;
        };

        // Test_Patrol: walk 3 east, wave 1 s, a dance at 0% chance, idle 1 s, walk back.
        Grand.GetComponent<AIController>().StartBehavior("Test_Patrol", false);
        RunUntil(() => done() || Near(Grand, start + new Vector3(3, 0, 0)), 3);
        // The second stage waits for the wave, the idle and the walk back to the start.
        RunUntil(() => done() || waved && anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && Near(Grand, start), 8);
        // The behavior gives the dance a 0% chance, so it must never play.
        Assert.False(danced);
    }
}
