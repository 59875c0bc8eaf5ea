/*
 * Tests the frame a minigame runs in when opened through Gm.OpenMiniGame. The screen fades to
 * black, the minigame is created while the village, its camera and the game UI are hidden, and the
 * fade then clears. The skip button appears after skipInterval, and skipping runs the callback
 * behind black with the village already back. Other cases cover an unknown name (logged, nothing
 * opened), the letterbox bars for a 4:3 and a wider screen, and the per-language skip button. The
 * helpers read the open minigame and its canvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZENLALIO.MiniGames;

/// <summary>Job 16: the frame every minigame runs in (GameManager and MiniGameManager), on the
/// example's Opening (Minigames/MG[Opening]).</summary>
public class MinigameFrameTests : Jobs4Test
{
    /// <summary>
    /// Null whenever no minigame is open; the ternary uses Unity's bool conversion, so a destroyed
    /// minigame also gives null.
    /// </summary>
    static MiniGameManager Minigame { get { return Gm.currentMiniGame ? Gm.currentMiniGame.GetComponent<MiniGameManager>() : null; } }

    /// <summary>
    /// True only when the location, the game camera and the game UI are all active.
    /// </summary>
    static bool VillageShown { get { return Gm.currentLocation.gameObject.activeInHierarchy && Gm.Cam.activeSelf && Gm.ui.gameObject.activeSelf; } }

    /// <summary>
    /// The true argument includes inactive children, so the button is found while still hidden;
    /// Single fails if the canvas holds any other Button.
    /// </summary>
    static Button SkipButton { get { return Minigame.canvas.GetComponentsInChildren<Button>(true).Single(); } }

    [Fact]
    public void AMinigameFadesInItsSkipButtonComesAfterSkipIntervalAndEndsItBackToTheVillage()
    {
        StartInVillage();
        bool called = false, blackAtCall = false;
        // The callback records whether, at that moment, the fader is fully opaque and the village
        // is visible again, proving the swap back happens behind black.
        Gm.OpenMiniGame("Opening", () => { called = true; blackAtCall = FaderColor.a == 1 && VillageShown; });
        // After one frame the fader is on but no minigame exists yet; creation waits for the fade.
        EngineHost.Step();
        Assert.True(Gm.fader.gameObject.activeSelf);
        Assert.Null(Minigame);

        RunUntil(() => Minigame != null, 2);
        float opened = Time.time;
        Assert.Equal(1, FaderColor.a);
        Assert.False(Gm.currentLocation.gameObject.activeInHierarchy || Gm.Cam.activeSelf || Gm.ui.gameObject.activeSelf);
        // With the game camera inactive, the minigame's own camera becomes Camera.main.
        Assert.Equal(Minigame.Camera, Camera.main);
        RunUntil(() => !Gm.fader.gameObject.activeSelf, 2);

        Assert.False(SkipButton.gameObject.activeSelf);
        RunUntil(() => SkipButton.gameObject.activeSelf, Minigame.skipInterval);
        // The button must appear within 0.05 s of skipInterval after the minigame was created.
        Assert.InRange(Time.time - opened, Minigame.skipInterval - 0.05f, Minigame.skipInterval + 0.05f);

        // The instance is kept so its destruction can be seen; mg == null uses Unity's overloaded
        // ==.
        var mg = Gm.currentMiniGame;
        SkipButton.onClick.Invoke();
        RunUntil(() => called, 2);
        Assert.True(blackAtCall);
        RunUntil(() => !Gm.fader.gameObject.activeSelf && mg == null, 2);
        Assert.Null(Gm.currentMiniGame);
        Assert.Equal(GameState.Game, Gm.gameStateData.gameState);
    }

    [Fact]
    public void AMissingMinigameIsLoggedAndTheVillageStays()
    {
        StartInVillage();
        bool called = false;
        Gm.OpenMiniGame("Nothing", () => called = true);
        RunUntil(() => Gm.fadeState == FadeState.None, 2);

        // An unknown name logs this error, leaves no minigame and the village on screen, and never
        // runs the callback.
        Assert.Contains("Error: No MiniGame with name 'Nothing' found", EngineHost.Log);
        Assert.Null(Gm.currentMiniGame);
        Assert.True(VillageShown);
        Assert.False(called);
    }

    [Fact]
    public void LetterboxBarsFillWhatA16To9PictureLeavesOfTheScreen()
    {
        EngineHost.SetScreen(1440, 1080);
        StartInVillage();
        Gm.OpenMiniGame("Opening");
        RunUntil(() => Minigame != null, 2);
        // 16:9 at 1440 wide is 810 high: bars of 135 above and below; the camera sees 4/3 as high.
        AssertBars(new Vector2(720, 67.5f), new Vector2(720, 1012.5f), new Vector2(1440, 135));
        // Example: 5 / 0.75 ≈ 6.667, which is 5 × 1080/810, the base size of 5 seen on the wider
        // screen.
        Assert.Equal(5 / 0.75f, Minigame.Camera.orthographicSize, 3);

        EngineHost.SetScreen(2560, 1080);
        var narrow = Gm.currentMiniGame;
        Gm.OpenMiniGame("Opening");
        // The minigame is opened again while one is open; the wait is for a different instance
        // than the one kept.
        RunUntil(() => Gm.currentMiniGame != narrow, 2);
        // 1080 high shows 1920 of 16:9: bars of 320 left and right, the height kept.
        AssertBars(new Vector2(160, 540), new Vector2(2400, 540), new Vector2(320, 1080));
        Assert.Equal(5, Minigame.Camera.orthographicSize);
    }

    /// <summary>The two bars are the canvas's first children, drawn under the rest.</summary>
    static void AssertBars(Vector2 at0, Vector2 at1, Vector2 size)
    {
        Transform canvas = Minigame.canvas;
        // The names are checked first so the position and size checks below compare the bars and
        // not other children.
        Assert.Equal(new[] { "blocker_0", "blocker_1" }, new[] { canvas.GetChild(0).name, canvas.GetChild(1).name });
        Assert.Equal(at0, (Vector2)canvas.GetChild(0).position);
        Assert.Equal(at1, (Vector2)canvas.GetChild(1).position);
        Assert.All(new[] { 0, 1 }, i => Assert.Equal(size, ((RectTransform)canvas.GetChild(i)).sizeDelta));
    }

    [Fact]
    public void TheSkipButtonIsTheLanguages()
    {
        StartInVillage();
        // The enum is cast to int because ChangeLanguage takes its index.
        Gm.ChangeLanguage((int)Language.Armenian);
        Gm.OpenMiniGame("Opening");
        RunUntil(() => Minigame != null, 2);
        // The "(Clone)" suffix shows the button is instantiated from a prefab chosen by language.
        Assert.Equal("Skip-Arm(Clone)", SkipButton.name);
    }
}
