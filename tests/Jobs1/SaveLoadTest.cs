/*
 * Checks that the save taken by AutoSave restores what was going on at the next start: a minigame,
 * an open dialog or a splash, plus the village state. Each pending callback must still run once
 * the player finishes the restored step. It also checks that unreadable save and settings files
 * are removed at load and defaults are used instead. The last test checks that the reset button in
 * the main-menu settings deletes the save and starts a first launch again. NextStart loads the
 * scene afresh on the same folder, so only what is on disk carries over.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 3, save and load: AutoSave with callbacks pending, the next start restores and
/// resumes, a corrupt file is dropped, reset and restart.</summary>
public class SaveLoadTest : Jobs1Test
{
    static bool MinigameOn(string name)
    {
        // Minigames are instances of prefabs, so their names end in "(Clone)" after the bracketed
        // minigame name.
        return Gm.currentMiniGame != null && Gm.currentMiniGame.name == "MG[" + name + "](Clone)";
    }

    [Fact]
    public void ASaveInTheOpeningResumesItAndItsPendingCallbackOpensDialogCS00()
    {
        LoadMainScene();
        Press("Btn_English");
        Press("Btn_StartFL");
        RunUntil(() => MinigameOn("Opening"), 2);
        Gm.AutoSave();
        GameData saved = Gm.LoadSave();
        Assert.Equal(GameState.MiniGame, saved.gameStateData.gameState);
        Assert.Equal("Opening", saved.gameStateData.name);
        // The callback that runs when the opening ends is saved along with the minigame. After the
        // restart, it is what opens CS_00.
        Assert.NotNull(saved.callBackData.currentMiniGameCallback);

        NextStart();
        Assert.True(Shown(Gm.mainMenu));
        // The paused main menu comes first; the minigame is not back until Continue is pressed.
        Assert.Null(Gm.currentMiniGame);
        Press("Btn_Continue");
        Assert.True(MinigameOn("Opening"));
        EngineHost.Tap(new Vector2(960, 540));
        EngineHost.Tap(new Vector2(960, 540));
        RunUntil(() => DialogShown, 3);
        Assert.Equal("CS_00", Gm.gameStateData.dialogData.name);
        Assert.Null(Gm.currentMiniGame);
    }

    [Fact]
    public void TheNextStartRestoresTheVillageAndReopensTheDialogWhoseCallbackStillRuns()
    {
        StartInVillage();
        // Each change below differs from the scene's start: position, dynamic object modification,
        // quest check, trigger 7's events and the mark. So the asserts after the restart can only
        // pass if the save carried each one.
        Player.GetPlayer().GetComponent<CharMovement>().Teleport(new Vector3(2, 0, -1));
        DynamicObject.GetDynamicObject("SevanFishing").Modify(1);
        Player.GetPlayer().data.questList.Check("Fishing");
        // Event 4: trigger 7 leads to event 2, a target mark there, dialog CS_01 whose end saves.
        EventManager.Get().ExecuteEvent(4);
        EngineHost.Step();
        Gm.AutoSave();

        NextStart();
        Assert.True(Shown(Gm.mainMenu));
        // The dialog that was open when saving is already shown again behind the paused menu,
        // before Continue.
        Assert.True(DialogShown);
        Press("Btn_Continue");
        Assert.Equal(new Vector3(2, 0, -1), Player.GetPlayer().transform.position);
        Assert.Single(Object.FindObjectsOfType<Character>(), c => c.data.name == "Grand");
        Assert.Equal(new[] { 2 }, TriggerManager.Get().GetTriggerByID(7).data.eventIDIndexes);
        var fishing = DynamicObject.GetDynamicObject("SevanFishing");
        Assert.False(Shown(fishing.modifications[0]));
        Assert.True(Shown(fishing.modifications[1]));
        Assert.True(Player.GetPlayer().data.questList.checklist["Fishing"]);
        Assert.Equal("GoToRichHouse", Gm.gameStateData.marks.Single().name);
        Assert.Equal(TriggerManager.Get().GetTriggerByID(7).transform.position, Gm.targetMarks.Single().transform.position);

        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
        EngineHost.Run(2);
        Press("Btn_DialogNext");
        Press("Btn_Option", 2);
        Press("Btn_Yes");
        Press("Btn_DialogNext");
        Assert.False(DialogShown);
        // Finishing CS_01 ends with a save, so the file now records no open dialog.
        Assert.False(Gm.LoadSave().gameStateData.isDialogueOn);
    }

    [Fact]
    public void ASaveOnASplashReopensItAndClosingItRunsThePendingCallback()
    {
        StartInVillage();
        Gm.OpenSplash(16, () => EventManager.Get().ExecuteEvent(4));
        // One second of play lets the splash come up before AutoSave records it.
        EngineHost.Run(1);
        Gm.AutoSave();

        NextStart();
        EngineHost.Run(1);
        Assert.True(Shown(Gm.splashUI));
        Press("Btn_Continue");
        Press("Btn_SplashClose");
        RunUntil(() => DialogShown, 2);
        Assert.False(Shown(Gm.splashUI));
        Assert.Equal("CS_01", Gm.gameStateData.dialogData.name);
    }

    [Fact]
    public void CorruptSaveAndSettingsFilesAreDeletedAndAFirstLaunchStarts()
    {
        // Text that cannot be read as either a save or a settings file.
        File.WriteAllText(SaveFile, "not a save");
        File.WriteAllText(SettingsFile, "not settings");
        LoadMainScene();
        Assert.False(File.Exists(SaveFile));
        Assert.False(File.Exists(SettingsFile));
        Assert.True(Shown(Gm.lang_select));
        Assert.True(Shown(Gm.mainMenuFL));
        Assert.False(Gm.isPaused);
        Assert.True(Gm.settings.musicOn && Gm.settings.soundOn && Gm.settings.highQuality);
        Assert.Equal(Language.English, Gm.settings.language);
    }

    [Fact]
    public void NewGameFromThePausedMainMenuDeletesTheSaveAndTheFirstLaunchRuns()
    {
        LoadMainScene();
        Press("Btn_English");
        Gm.AutoSave();
        NextStart();
        Assert.Equal(0, Time.timeScale);

        Press("Btn_MenuSettings");
        Press("Btn_MM_Reset");
        EngineHost.Step();
        Assert.False(File.Exists(SaveFile));
        Assert.True(Shown(Gm.mainMenuFL));
        Assert.False(Shown(Gm.mainMenu));
        Assert.Equal(1, Time.timeScale);
        Press("Btn_StartFL");
        RunUntil(() => MinigameOn("Opening"), 2);
    }
}
