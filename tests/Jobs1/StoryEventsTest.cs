/*
 * Checks the story event system in the village. A trigger armed with an event runs it when Sevan
 * walks in and takes on its next event list. Events can run at once or after game seconds that do
 * not count while the game is paused. An unknown id is only logged. Two tests add scene objects
 * first: a lake trigger whose event 121 turns its water white, and the lab triggers and crystals
 * used to check that line CS_20_6 plays once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 4, story events: events run by id, now or later; triggers and interactables run
/// theirs; dynamic objects switch.</summary>
public class StoryEventsTest : Jobs1Test
{
    [Fact]
    public void AnArmedTriggerRunsItsEventWhenSevanWalksIn()
    {
        StartInVillage();

        // Trigger 7 armed with event 4: walking in opens CS_01 and puts a target mark there.
        Trigger trigger = TriggerManager.Get().GetTriggerByID(7);
        // Arming the trigger by hand replaces whatever events trigger 7 had at the start.
        trigger.data.eventIDIndexes = new[] { 4 };
        Assert.False(DialogShown);
        TapAt(trigger.transform.position);
        RunUntil(() => DialogShown, 6);
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
        Assert.Equal("GoToRichHouse", Gm.gameStateData.marks.Single().name);
        Assert.Equal(new[] { 2 }, trigger.data.eventIDIndexes);
    }

    [Fact]
    public void EventsRunByIdNowOrAfterGameSecondsThatAPauseHoldsBackAndAnUnknownIdIsLogged()
    {
        StartInVillage();
        EventManager.Get().ExecuteEvent(999);
        Assert.Contains("Error: No Event With ID 999 Found", EngineHost.Log);

        // Timing: 1 s runs before the pause, and the 3 s spent paused add nothing. After resuming,
        // 0.9 s makes 1.9 s of the 2 s delay, so no dialog yet; the next 0.2 s passes the delay.
        EventManager.Get().ExecuteEventDelayed(a => EventManager.Get().ExecuteEvent(4), 2);
        EngineHost.Run(1);
        Gm.PauseGame();
        EngineHost.Run(3);
        Assert.False(DialogShown);
        Gm.ResumeGame();
        EngineHost.Run(0.9f);
        Assert.False(DialogShown);
        EngineHost.Run(0.2f);
        Assert.True(DialogShown);
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
    }

    [Fact]
    public void ATriggerHandsItsTransformToItsEventsSoEvent121WhitensTheWaterItStandsOn()
    {
        StartInVillage(village =>
        {
            var lake = Make.Go("Lake", village, 0, 0, 4);
            Make.Box(lake, 0, 3, 2, 3, true);
            lake.AddComponent<Trigger>().data = new Trigger.Data { ID = 40, eventIDIndexes = new[] { 121 } };
            // The water sits on the same object as trigger 40. That is how event 121 finds it,
            // through the transform the trigger hands over.
            lake.AddComponent<LPWAsset.LowPolyWaterScript>();
        });
        var water = (LPWAsset.LowPolyWaterScript)Object.FindObjectOfType(typeof(LPWAsset.LowPolyWaterScript));
        Assert.NotEqual(Color.white, water.material.GetColor("_Color"));
        TapAt(water.transform.position);
        RunUntil(() => water.material.GetColor("_Color").Equals(Color.white), 5);
        // The event must also have run without any exception reaching the log.
        Assert.DoesNotContain("Exception", EngineHost.Log);
    }

    /// <summary>The lab's triggers 31 and 35 and the first and third crystals (picked:
    /// modification 1), put in the village.</summary>
    static void Lab(GameObject village)
    {
        foreach (int id in new[] { 31, 35 })
        {
            var trigger = Make.Go("Trigger_" + id, village, id == 31 ? -6 : 0, 0, 4);
            Make.Box(trigger, 0, 3, 2, 3, true);
            // Both lab triggers start with no events, so only the events run in the test arm them.
            trigger.AddComponent<Trigger>().data = new Trigger.Data { ID = id, eventIDIndexes = new int[0] };
        }
        foreach (int n in new[] { 0, 2 })
        {
            var crystal = Make.Go("CrystalPick_" + n, village, 3, 0, n);
            var dyn = crystal.AddComponent<DynamicObject>();
            dyn.data = new DynamicObject.Data { name = "CrystalPick_" + n };
            // Modification 0, the crystal, is shown; modification 1, the pedestal, starts hidden.
            dyn.modifications = new[] { Make.Go("Crystal", crystal), Make.Inactive(Make.Go("Pedestal", crystal)) };
        }
    }

    [Fact]
    public void TheLabLineCS20_6PlaysOnceAndLeavesTrigger31ToItsOwnLine()
    {
        StartInVillage(Lab);
        // The first crystal picked: trigger 31 leads to event 51 (CS_20_3); the third: trigger 35
        // to event 54 (CS_20_6).
        EventManager.Get().ExecuteEvent(45);
        EventManager.Get().ExecuteEvent(47);
        Vector3 trigger35 = TriggerManager.Get().GetTriggerByID(35).transform.position;
        TapAt(trigger35);
        RunUntil(() => DialogShown, 5);
        Assert.Equal("CS_20_6", Gm.gameStateData.dialogData.name);
        EngineHost.Run(2);
        Press("Btn_DialogNext");
        Assert.False(DialogShown);
        // Trigger 31 still holds event 51 after CS_20_6; the third crystal's line did not
        // overwrite it.
        Assert.Equal(new[] { 51 }, TriggerManager.Get().GetTriggerByID(31).data.eventIDIndexes);

        // Sevan walks out of trigger 35 toward z −1 and must end below z 1, so walking back in is
        // a fresh entry.
        TapAt(new Vector3(0, 0, -1));
        EngineHost.Run(3);
        Assert.True(Player.GetPlayer().transform.position.z < 1);
        TapAt(trigger35);
        RunUntil(() => DialogShown || Vector3.Distance(Player.GetPlayer().transform.position, trigger35) < 0.5f, 5);
        // The wait ends on either the dialog or arrival. The dialog must not open again, since
        // CS_20_6 plays only once.
        Assert.False(DialogShown);
    }
}
