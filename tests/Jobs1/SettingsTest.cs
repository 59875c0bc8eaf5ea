/*
 * Checks the language and settings toggles. Each press changes the settings, switches the sprites
 * of the menu buttons (named by language and on/off state) and sets the mute of the audio sources.
 * The toggles also write Settings.sd, which the next start reads back even without a game save.
 * SpriteOf reads the sprite name of a menu child's Image, so the asserts can check which variant
 * is showing.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 2, settings and language: the toggles, the language change, Settings.sd.</summary>
public class SettingsTest : Jobs1Test
{
    static string SpriteOf(Transform menu, string child)
    {
        // A missing child, Image or sprite throws here, which fails the test.
        return menu.Find(child).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void TogglesAndLanguageChangeTheMenusAndSourcesAndTheNextStartReadsThem()
    {
        LoadMainScene();
        // The English sprites show before any language button has been pressed.
        Assert.Equal("Btn_StartFL_Eng", SpriteOf(Gm.mainMenuFL, "Btn_StartFL"));
        Press("Btn_Armenian");
        Assert.False(Shown(Gm.lang_select));
        Assert.Equal(Language.Armenian, Gm.settings.language);
        Assert.Equal("Title_Arm", SpriteOf(Gm.mainMenuFL, "Title"));
        Assert.Equal("Btn_StartFL_Arm", SpriteOf(Gm.mainMenuFL, "Btn_StartFL"));
        Assert.Equal("Btn_StartFL_Arm_Pressed", Gm.mainMenuFL.Find("Btn_StartFL").GetComponent<Button>().spriteState.pressedSprite.name);
        Assert.Equal("Btn_Continue_Arm", SpriteOf(Gm.mainMenu, "Btn_Continue"));

        Press("Btn_FL_Settings");
        Assert.Equal("Btn_MM_Music_On", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Music"));
        Press("Btn_MM_Music");
        Press("Btn_MM_Sound");
        Press("Btn_MM_Quality");
        Assert.False(Gm.settings.musicOn || Gm.settings.soundOn || Gm.settings.highQuality);
        Assert.True(AudioManager.Get().musicSource.mute);
        Assert.True(AudioManager.Get().fxSource.mute);
        Assert.Equal("Btn_MM_Music_Off", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Music"));
        Assert.Equal("Btn_MM_Sound_Off", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Sound"));
        Assert.Equal("Btn_MM_Quality_Off", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Quality"));
        // The toggles write the settings file themselves; AutoSave has not run yet.
        Assert.True(File.Exists(SettingsFile));

        Gm.AutoSave();
        NextStart();
        Assert.False(Shown(Gm.lang_select));
        Assert.Equal(Language.Armenian, Gm.settings.language);
        Assert.Equal("Btn_Continue_Arm", SpriteOf(Gm.mainMenu, "Btn_Continue"));
        Assert.True(AudioManager.Get().musicSource.mute);
        Assert.True(AudioManager.Get().fxSource.mute);
        Press("Btn_MenuSettings");
        Assert.Equal("Btn_MM_Music_Off", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Music"));
        Assert.Equal("Btn_MM_Quality_Off", SpriteOf(Gm.mainMenu_settings, "Btn_MM_Quality"));

        Press("Btn_MM_Music");
        Assert.True(Gm.settings.musicOn);
        Assert.False(AudioManager.Get().musicSource.mute);
        // LoadSettings reads the file back, so the music toggle was saved as soon as it was
        // pressed.
        Assert.True(Gm.LoadSettings().musicOn);
    }

    [Fact]
    public void AStartWithoutASaveShowsTheFirstLaunchMenuInTheSavedLanguageWithTheSourcesMuted()
    {
        LoadMainScene();
        Press("Btn_Armenian");
        Press("Btn_FL_Settings");
        Press("Btn_MM_Music");
        Press("Btn_MM_Sound");
        NextStart();
        // Only the settings file exists, yet it alone carries the language and both mutes into the
        // next start.
        Assert.False(File.Exists(SaveFile));
        Assert.Equal("Btn_StartFL_Arm", SpriteOf(Gm.mainMenuFL, "Btn_StartFL"));
        Assert.True(AudioManager.Get().musicSource.mute);
        Assert.True(AudioManager.Get().fxSource.mute);
    }
}
