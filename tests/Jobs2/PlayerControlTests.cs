/*
 * Taps the screen through EngineHost, either at a world point via TapAt or at a raw screen
 * position, and checks how PlayerController moves Sevan. A tap on open ground walks there and
 * shows the target mark. Two taps make him run only when they are close in time and place and the
 * location allows running, which is read back from the NavMeshAgent speed. Taps on a character, an
 * entrance or an interactable act at once when Sevan is near, and otherwise after he walks there.
 * Taps over blocking UI, and taps while the player is blocked or the game is paused, leave
 * movementData null.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Job 5: the player's taps on the world (PlayerController).</summary>
public class PlayerControlTests : VillageTest
{
    static readonly Vector3 Open = new Vector3(1, 0, 0);   // ground with nothing in front of it on screen

    [Fact]
    public void TapOnGroundWalksThereAndShowsThePointer()
    {
        StartInVillage();
        TapAt(Open);

        Assert.True(Gm.playerTargetMark.gameObject.activeSelf);
        Assert.True(Flat(Gm.playerTargetMark.transform.position, Open) < 0.05f);
        // A single tap applies the walk speed to the agent.
        Assert.Equal(Sevan.GetComponent<CharMovement>().walkSpeed, Sevan.GetComponent<NavMeshAgent>().speed);
        RunUntil(() => Near(Sevan, Open), 4);
    }

    [Fact]
    public void DoubleTapRunsOnlyWhenQuickCloseAndAllowedHere()
    {
        StartInVillage();
        CharMovement move = Sevan.GetComponent<CharMovement>();
        NavMeshAgent agent = Sevan.GetComponent<NavMeshAgent>();
        Vector2 p = ScreenOf(Open);

        EngineHost.Tap(p);
        // Two taps in the same frame are a double tap, so the agent gets the run speed.
        EngineHost.Tap(p);
        Assert.Equal(move.runSpeed, agent.speed);

        // One second between cases keeps each pair of taps from combining with the one before.
        EngineHost.Run(1);
        EngineHost.Tap(p);
        // 120 px is more than the 77 px limit, so these taps walk.
        EngineHost.Tap(p + new Vector2(120, 0));    // farther than 32 px scaled to 1080 high (77 px)
        Assert.Equal(move.walkSpeed, agent.speed);

        EngineHost.Run(1);
        EngineHost.Tap(p);
        EngineHost.Run(1);                          // slower than 0.75 s
        EngineHost.Tap(p);
        Assert.Equal(move.walkSpeed, agent.speed);

        // With running disallowed here, a quick double tap still only walks.
        Gm.currentLocation.allowedRunning = false;
        EngineHost.Run(1);
        EngineHost.Tap(p);
        EngineHost.Tap(p);
        Assert.Equal(move.walkSpeed, agent.speed);
    }

    [Fact]
    public void TapOnCharacterTalksAfterWalkingThereWhenFar()
    {
        StartInVillage();
        Vector3 grand = Grand.transform.position;
        // Sevan must start farther than 2 units away, so the first tap has to walk before talking.
        Assert.True(Flat(Sevan.transform.position, grand) > 2);

        TapAt(grand + Vector3.up);
        // Right after the tap no dialog is open yet; it opens on arrival.
        Assert.False(Gm.gameStateData.isDialogueOn);
        RunUntil(() => Gm.gameStateData.isDialogueOn, 3);
        Assert.Equal("MG_01", Gm.gameStateData.dialogData.name);   // Grand's passive dialogue
        Assert.True(Near(Sevan, grand));

        FinishDialog();
        TapAt(grand + Vector3.up);                  // near: at once
        Assert.True(Gm.gameStateData.isDialogueOn);
    }

    [Fact]
    public void TapOnEntranceChangesLocationAfterWalkingThereWhenFar()
    {
        StartInVillage();
        Transform door = Gm.currentLocation.locationExits[0].transform;   // Door_House

        TapAt(door.position + Vector3.up);
        // The change is complete once the location is House and the player has respawned.
        RunUntil(() => Gm.currentLocation.locationName == "House" && Player.GetPlayer() != null, 6);
        EngineHost.Run(1);
        Transform back = Gm.currentLocation.locationExits[0].transform;   // Door_Village, key 0
        // Sevan arrives on the first exit of the house.
        Assert.True(Near(Sevan, back.position, 0.05f));

        TapAt(back.position + Vector3.up);          // standing on it: at once
        RunUntil(() => Gm.currentLocation.locationName == "Village" && Player.GetPlayer() != null, 3);
        EngineHost.Step();
        // Returning puts Sevan back on the village door he left by.
        Assert.True(Near(Sevan, door.position, 0.05f));
    }

    [Fact]
    public void TapOnInteractableRunsItsEventsAfterWalkingThereWhenFar()
    {
        StartInVillage();
        Interactable well = (Interactable)Object.FindObjectOfType(typeof(Interactable));
        // The interactable's events are replaced so the result can be seen as an open dialog.
        well.interactionEvents = new[] { 4 };       // event 4: dialog CS_01 and a target mark

        TapAt(well.transform.position + Vector3.up);
        Assert.False(Gm.gameStateData.isDialogueOn);
        RunUntil(() => Gm.gameStateData.isDialogueOn, 5);
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
        Assert.True(Near(Sevan, well.transform.position));

        FinishDialog();
        TapAt(well.transform.position + Vector3.up);   // near: Interact() at once
        Assert.True(Gm.gameStateData.isDialogueOn);
    }

    [Fact]
    public void TapOverUiBlockDoesNothing()
    {
        StartInVillage();
        // A screen position on the 1080-high layout, not a world point.
        var diaryButton = new Vector2(1820, 980);   // Btn_Diary, on the UI_block layer, over the ground

        EngineHost.Tap(diaryButton);
        Assert.Null(Sevan.data.movementData);
        Assert.False(Gm.playerTargetMark.gameObject.activeSelf);

        // Once the game UI is hidden, the same tap reaches the ground and walks.
        Gm.ToggleGameUI(false);
        EngineHost.Tap(diaryButton);
        Assert.NotNull(Sevan.data.movementData);
        Assert.True(Gm.playerTargetMark.gameObject.activeSelf);
    }

    [Fact]
    public void BlockedOrPausedPlayerIgnoresTaps()
    {
        StartInVillage();
        Gm.BlockPlayer();
        TapAt(Open);
        Assert.Null(Sevan.data.movementData);

        Gm.UnBlockPlayer();
        TapAt(Open);
        Assert.NotNull(Sevan.data.movementData);
        Gm.BlockPlayer();                           // hides the pointer
        Assert.False(Gm.playerTargetMark.gameObject.activeSelf);

        Gm.UnBlockPlayer();
        // Stopping first clears movementData, so the null check below tests the pause alone.
        Sevan.GetComponent<CharMovement>().Stop();
        Gm.PauseGame();
        TapAt(Open);
        Assert.Null(Sevan.data.movementData);
        Gm.ResumeGame();
        // One step after resuming lets taps be handled again.
        EngineHost.Step();
        TapAt(Open);
        Assert.NotNull(Sevan.data.movementData);
    }
}
