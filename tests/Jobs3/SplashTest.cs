using UnityEngine.UI;
using Xunit;

/// <summary>Job 9: a splash shows its picture in the current language; its close button hides it
/// and runs the callback.</summary>
public class SplashTest : Jobs3Test
{
    [Fact]
    public void TheSplashOfTheLanguageShowsAndClosingItRunsItsCallback()
    {
        Launch("Btn_Armenian", true);
        bool closed = false;

        Gm.OpenSplash(0, () => closed = true);
        RunUntil(() => Gm.splashUI.parent.gameObject.activeSelf);

        Assert.Equal("Splash_0_Arm", Gm.splashUI.GetComponent<Image>().sprite.name);
        Assert.Equal(GameState.Splash, Gm.gameStateData.gameState);
        Press("Btn_SplashClose");
        Assert.False(closed);
        RunUntil(() => closed);
        Assert.False(Gm.splashUI.parent.gameObject.activeSelf);
        Assert.Null(Gm.splashUI.GetComponent<Image>().sprite);
        Assert.Equal(GameState.Game, Gm.gameStateData.gameState);
        Assert.True(Gm.ui.gameObject.activeSelf);
    }
}
