/*
 * Tests the page-turning minigames Opening, Ending_0 and Ending_1. TurnAllPages waits for a
 * minigame to be open and unfaded, checks that only the current page is active, taps it, and then
 * waits for the manager to be destroyed. One case chains Ending_1 from Ending_0's callback; the
 * other checks the page sprite for the language.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZENLALIO.MiniGames;

/// <summary>Ending_0, Ending_1 and Opening (shared/minigames.md §2, §11): pages turned by clicks.</summary>
public class EndingTests : MinigameTest1
{
    [Fact]
    public void EachClickTurnsThePageAndTheLastEndsIt()
    {
        GameManager.Get().OpenMiniGame("Opening", () => ended = true);
        TurnAllPages();
        Assert.True(ended);

        // As event 41: Ending_1 opens from Ending_0's callback, while the screen is still black.
        ended = false;
        GameManager.Get().OpenMiniGame("Ending_0", () => GameManager.Get().OpenMiniGame("Ending_1", () => ended = true));
        TurnAllPages();
        // Ending_0's callback opened Ending_1 instead of setting `ended`, so a second pass is
        // needed.
        Assert.False(ended);
        TurnAllPages();
        Assert.True(ended);
    }

    void TurnAllPages()
    {
        RunUntil(() => Current != null && !Fading);
        var m = Current.GetComponent<EndingManager>();
        for (int i = 0; i < m.pages.Length; i++)
        {
            // Before each tap, exactly page i is the active one.
            Assert.Equal(new[] { i }, Enumerable.Range(0, m.pages.Length).Where(p => m.pages[p].activeSelf));
            EngineHost.Tap(At(m.pages[i]));
        }
        // m == null relies on Unity's overloaded == to detect that the manager was destroyed.
        RunUntil(() => m == null);
    }

    [Fact]
    public void PagesShowThePictureOfTheLanguage()
    {
        // The language is set before opening, so the pages load their Armenian pictures.
        GameManager.Get().settings.language = Language.Armenian;
        var m = Open<EndingManager>("Ending_0");
        Assert.Equal("MG[Ending_0]_Arm_0", m.pages[0].GetComponent<SpriteRenderer>().sprite.name);
    }
}
