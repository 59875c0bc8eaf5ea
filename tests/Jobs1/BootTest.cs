/*
 * Drives the boot job through the example's main scene. A first launch with no save shows the
 * language and first-launch menus over event 0. Once a save exists, F12 opens the paused main
 * menu, and Continue leaves it. A second test checks that F12 from a paused settings screen brings
 * time back to running.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Job 1, boot: a first launch, a start with a save, Continue, F12.</summary>
public class BootTest : Jobs1Test
{
    [Fact]
    public void FirstLaunchStartsANewGameAndASaveOpensThePausedMainMenuThatContinueResumes()
    {
        LoadMainScene();
        Assert.True(Shown(Gm.lang_select));
        Assert.True(Shown(Gm.mainMenuFL));
        Assert.False(Shown(Gm.mainMenu));
        Assert.Equal(GameState.Game, Gm.gameStateData.gameState);
        Assert.Empty(Gm.playerData.questList.checklist);
        // Event 0: the camera on Sevan fishing, behind the first-launch menu.
        var fishing = DynamicObject.GetDynamicObject("SevanFishing");
        Assert.Same(fishing.gameObject, Gm.Cam.GetComponent<CameraFollow>().target);
        Assert.True(Shown(fishing.modifications[0]));
        // The first launch writes no save file. The save that AutoSave writes below is what makes
        // F12 land on the paused main menu.
        Assert.False(File.Exists(SaveFile));

        Press("Btn_English");
        Gm.AutoSave();
        PressF12();
        Assert.False(Shown(Gm.lang_select));
        Assert.False(Shown(Gm.mainMenuFL));
        Assert.True(Shown(Gm.mainMenu));
        Assert.True(Gm.isPaused);
        Assert.Equal(0, Time.timeScale);

        Press("Btn_Continue");
        Assert.False(Shown(Gm.mainMenu));
        Assert.True(Shown(Gm.ui));
        Assert.False(Gm.isPaused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void F12FromAPausedGameRestartsItRunning()
    {
        LoadMainScene();
        Press("Btn_English");
        Press("Btn_StartFL");
        Press("Btn_Settings");
        // Opening settings from the running game pauses it, so the time scale is 0 before the
        // restart.
        Assert.Equal(0, Time.timeScale);
        PressF12();
        Assert.Equal(1, Time.timeScale);
    }
}
