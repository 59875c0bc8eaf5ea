/*
 * Replays the first chapter as a player would, through presses, screen taps and runs of frames,
 * and checks the scene state after each story step. It then reads the save and starts the program
 * again on the same folder. After Continue it checks that Sevan, Grand, the Fishing quest and the
 * target mark are all back. TapObject and NextSplash hold the repeated steps: tapping a named
 * object where the camera now shows it, and closing a splash after checking its number.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The README's session: the first chapter from a first launch through the example's
/// scene, then a new start on the same save folder.</summary>
public class FirstChapterTest : Jobs1Test
{
    static readonly Vector2 Centre = new Vector2(960, 540);

    static void TapObject(string name)
    {
        // Matches the exact name only, so a cloned object carrying "(Clone)" is not found. First
        // throws if nothing matches, which fails the test.
        Transform t = Object.FindObjectsOfType<Transform>().First(o => o.name == name);
        TapAt(t.position);
    }

    static void NextSplash(int shown)
    {
        // The open splash is recorded in gameStateData.name as its number, so NextSplash(16) fails
        // unless splash 16 is the one showing. The two seconds after the close let the next step
        // come up.
        Assert.Equal(shown.ToString(), Gm.gameStateData.name);
        Press("Btn_SplashClose");
        EngineHost.Run(2);
    }

    [Fact]
    public void FromAFirstLaunchToTheVillageAndBackThroughTheMainMenu()
    {
        LoadMainScene();
        Press("Btn_English");
        Press("Btn_StartFL");
        EngineHost.Run(2);
        Assert.Equal("MG[Opening](Clone)", Gm.currentMiniGame.name);
        EngineHost.Tap(Centre);
        EngineHost.Tap(Centre);
        EngineHost.Run(2);
        Assert.Equal("CS_00", Gm.gameStateData.dialogData.name);
        Press("Btn_DialogNext");
        Press("Btn_DialogNext");
        EngineHost.Run(2);
        Assert.False(DialogShown);
        Assert.True(Shown(Gm.splashUI));
        NextSplash(0);
        NextSplash(16);
        NextSplash(17);

        Assert.Equal("MG[Fishing](Clone)", Gm.currentMiniGame.name);
        Assert.Equal(GameState.MiniGame, Gm.LoadSave().gameStateData.gameState);
        TapObject("Trash_1");
        EngineHost.Run(1.2f);
        TapObject("Bucket_Plastic");
        EngineHost.Run(2);
        Assert.Null(Gm.currentMiniGame);
        NextSplash(1);

        Assert.Equal("MG_01", Gm.gameStateData.dialogData.name);
        Assert.True(Player.GetPlayer().data.questList.checklist["Fishing"]);
        Press("Btn_DialogNext");
        Press("Btn_DialogNext");
        EngineHost.Run(2);
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
        Press("Btn_DialogNext");
        // The 2 picks the second active button named Btn_Option.
        Press("Btn_Option", 2);
        Press("Btn_Yes");
        Press("Btn_DialogNext");
        EngineHost.Run(1);
        Assert.False(DialogShown);
        Assert.True(Shown(Gm.ui));
        Vector3 start = Player.GetPlayer().transform.position;
        // With the game UI back, a tap to the right of the centre sends Sevan walking. Three
        // seconds later he must no longer be where he started.
        EngineHost.Tap(new Vector2(1500, 540));
        EngineHost.Run(3);
        Assert.NotEqual(start, Player.GetPlayer().transform.position);

        Assert.Equal("GoToRichHouse", Gm.gameStateData.marks.Single().name);
        Assert.Equal(TriggerManager.Get().GetTriggerByID(7).transform.position, Gm.targetMarks.Single().transform.position);
        GameData saved = Gm.LoadSave();
        Assert.Equal(GameState.Game, saved.gameStateData.gameState);
        Assert.False(saved.gameStateData.isDialogueOn);
        Assert.True(saved.playerData.questList.checklist["Fishing"]);
        Assert.Equal(new[] { 2 }, saved.triggersData.Single(t => t.ID == 7).eventIDIndexes);
        // Sevan's saved position is kept so that, after the restart, Continue must put him back
        // exactly there.
        Vector3 sevanSaved = saved.charactersData.Single(c => c.name == "Sevan").position.GetVector3();

        NextStart();
        Assert.True(Shown(Gm.mainMenu));
        Assert.True(Gm.isPaused);
        Press("Btn_Continue");
        Assert.True(Shown(Gm.ui));
        Assert.Equal(sevanSaved, Player.GetPlayer().transform.position);
        Assert.NotNull(Character.GetCharacter("Grand"));
        Assert.True(Player.GetPlayer().data.questList.checklist["Fishing"]);
        Assert.Equal("GoToRichHouse", Gm.gameStateData.marks.Single().name);
    }
}
