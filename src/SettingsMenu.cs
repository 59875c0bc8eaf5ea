/*
 * Refresh translates the icons through Menu, then sets the music, sound and quality toggles to
 * match GameManager's settings.
 */
using UnityEngine;

public class SettingsMenu : Menu
{
    public SpriteSwitcher music;
    public SpriteSwitcher sound;
    public SpriteSwitcher quality;

    public override void Refresh()
    {
        base.Refresh();

        music.Switch(GameManager.Get().settings.musicOn);
        sound.Switch(GameManager.Get().settings.soundOn);
        quality.Switch(GameManager.Get().settings.highQuality);
    }
}
