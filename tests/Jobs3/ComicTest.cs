/*
 * Launches with a language button, opens Comic_1 through GameManager.OpenComic, and drags across
 * the screen to turn its pages. Shown collects the Socket(Clone) images under the comic's content
 * in order, and X reads their anchored x, so page positions are checked as numbers: 0 is in view,
 * 1920 is next, and -1920 is turned away. The first test checks the language's text sprites, the
 * Comic game state, the close button on the last page and a callback that waits for the fade. The
 * second checks a short drag, a drag before the first page and a reopened comic.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 10: a comic (Resources/Cutscene/Comic_1: two pages, their texts per language)
/// opened as GameManager.OpenComic; a drag turns the pages, the close button comes on the last.</summary>
public class ComicTest : Jobs3Test
{
    static Comic Comic { get { return Gm.comic.GetComponent<Comic>(); } }

    /// <summary>The pages and text overlays shown (the socket clones), in order.</summary>
    static Image[] Shown()
    {
        // Other images under the content are filtered out by name.
        return Comic.content.GetComponentsInChildren<Image>().Where(i => i.name == "Socket(Clone)").ToArray();
    }

    static float X(Image i) { return i.GetComponent<RectTransform>().anchoredPosition.x; }

    void Open(string languageButton, StateEvent callback = null)
    {
        Launch(languageButton);
        // An empty delegate replaces a null callback.
        Gm.OpenComic("Comic_1", callback ?? delegate { });
        // The wait ends when the comic becomes active, and one more step passes before anything is
        // read.
        RunUntil(() => Gm.comic.gameObject.activeSelf);
        EngineHost.Step();
    }

    [Fact]
    public void OpenComicShowsThePagesAndTextsOfTheLanguageADragTurnsThemAndCloseRunsTheCallback()
    {
        bool ended = false;
        Open("Btn_Armenian", () => ended = true);

        Assert.Equal(new[] { "Page_1", "Text_1_Arm", "Page_2", "Text_2_Arm" }, Shown().Select(i => i.sprite.texture.name));
        Assert.Equal(GameState.Comic, Gm.gameStateData.gameState);
        Assert.False(Gm.ui.gameObject.activeSelf);
        Assert.False(Comic.closeButton.activeSelf);

        // A 1500 px drag to the left turns to the second page.
        Drag(new Vector2(1700, 540), new Vector2(200, 540));
        EngineHost.Run(0.5f);

        // Positions are rounded because the slide may stop a fraction short: the first page and
        // its text are at -1920, and the second is in view.
        Assert.Equal(new[] { -1920f, -1920, 0, 0 }, Shown().Select(i => (float)System.Math.Round(X(i))));
        Assert.True(Comic.closeButton.activeSelf);
        Press("Btn_ComicClose");
        // The close button starts a fade, and the callback runs only after it.
        Assert.False(ended);                                     // the callback waits for the fade
        RunUntil(() => ended);
        Assert.False(Gm.comic.gameObject.activeSelf);
        Assert.Equal(GameState.Game, Gm.gameStateData.gameState);
        Assert.True(Gm.ui.gameObject.activeSelf);
        // Closing removes the socket clones.
        Assert.Empty(Shown());
    }

    [Fact]
    public void AShortDragSpringsBackADragBeforeTheFirstPageIsRefusedAndAReopenedComicStartsAfresh()
    {
        Open("Btn_English");

        // A 600 px drag is too short, so the pages spring back to 0 and 1920.
        Drag(new Vector2(1200, 540), new Vector2(600, 540));
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { 0f, 0, 1920, 1920 }, Shown().Select(i => (float)System.Math.Round(X(i))));
        Assert.False(Comic.closeButton.activeSelf);

        EngineHost.MouseDown(new Vector2(200, 540));
        EngineHost.Step();
        EngineHost.MouseMove(new Vector2(1700, 540));
        EngineHost.Step();
        // Dragging right on the first page does not move anything, even mid-drag.
        Assert.Equal(new[] { 0f, 0, 1920, 1920 }, Shown().Select(i => (float)System.Math.Round(X(i))));
        EngineHost.MouseUp(new Vector2(1700, 540));
        EngineHost.Step();

        Drag(new Vector2(1700, 540), new Vector2(200, 540));
        Press("Btn_ComicClose");
        RunUntil(() => !Gm.comic.gameObject.activeSelf);
        // Opened again without a callback, it must start on the first page with the close button
        // off.
        Gm.OpenComic("Comic_1");
        RunUntil(() => Gm.comic.gameObject.activeSelf);
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { 0f, 0, 1920, 1920 }, Shown().Select(i => (float)System.Math.Round(X(i))));
        Assert.False(Comic.closeButton.activeSelf);
    }
}
