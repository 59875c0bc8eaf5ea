/*
 * Serializable data types for saves, settings, dialogue and splash screens, plus enums and
 * delegate types used across the game. GameData is the save root: it gathers player, character,
 * trigger and dynamic-object data, the game state and the state callbacks. Splash maps a language
 * to a sprite name through its LocalizedSplash entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ZENLALIO.MiniGames;

// [ ---------- Character related structs ---------- ]
#region Character related structs

[Serializable]
public struct TargetMark
{
    public string name;
    public string locationName;
    /// <summary>
    /// Stored as a SerializableVector3 built from the Vector3 passed to the constructor.
    /// </summary>
    public SerializableVector3 position;

    public TargetMark(string name, string locationName, Vector3 position)
    {
        this.name = name;
        this.locationName = locationName;
        this.position = new SerializableVector3(position);
    }
}

#endregion Character related structs
// [ ---------- End of point ---------- ]

// [ ---------- Dialogue related structs ---------- ]
#region Dialogue related

[Serializable]
public class DialogueSaveData
{
    public string name;
    /// <summary>
    /// The params array is kept as given, so DialogueSaveData("x") holds an empty array.
    /// </summary>
    public SerializableCharacter[] talkers;

    public DialogueSaveData(string name, params SerializableCharacter[] chars)
    {
        this.name = name;
        talkers = chars;
    }
}

#endregion Dialogue related
// [ ---------- End of point ---------- ]

// [ ---------- Misc ---------- ]
#region Misc

internal class SplashData
{
    /// <summary>
    /// Pairs a splash id with the delegate kept for when that splash closes.
    /// </summary>
    public int id;
    public SplashDelegate splashCloseCallback;

    public SplashData(int _id, SplashDelegate _splashCloseCallback)
    {
        id = _id;
        splashCloseCallback = _splashCloseCallback;
    }
}

[Serializable]
public class Splash
{
    public LocalizedSplash[] localizedSplashes;

    /// <summary>
    /// Returns the sprite name of the first entry for the language, or null when no entry matches.
    /// </summary>
    public string GetSplashSpriteByLanguage(Language language)
    {
        for (var i = 0; i < localizedSplashes.Length; i++)
        {
            if (localizedSplashes[i].language == language)
            {
                return localizedSplashes[i].spriteName;
            }
        }
        return null;
    }
}

[Serializable]
public class LocalizedSplash
{
    public Language language;
    public string spriteName;
}

#endregion Misc
// [ ---------- End of point ---------- ]

// [ ---------- Settings ---------- ]
#region Settings

[Serializable]
public class Settings
{
    public bool highQuality;
    public bool soundOn;
    public bool musicOn;
    public bool canBreak;
    public Language language;

    /// <summary>
    /// Defaults: high quality, sound and music on, English; canBreak stays false.
    /// </summary>
    public Settings()
    {
        highQuality = true;
        soundOn = true;
        musicOn = true;
        language = Language.English;
    }
}

#endregion Settings
// [ ---------- End of point ---------- ]

// [ ---------- Game Save ---------- ]
#region Game Save

[Serializable]
public struct CallBackData
{
    /// <summary>
    /// One StateEvent slot for each game subsystem, kept with the save data.
    /// </summary>
    public StateEvent currentMiniGameCallback;
    public StateEvent currentComicCallback;
    public StateEvent currentCutSceneCallback;
    public StateEvent currentDialogCallback;
    public StateEvent currentSplashCallback;
}

[Serializable]
public class GameData
{
    /// <summary>
    /// Root save object; the per-object lists hold Data records, not components.
    /// </summary>
    public string saveVersion;
    public Player.Data playerData;
    public List<Character.Data> charactersData;
    public GameStateData gameStateData;
    public CallBackData callBackData;
    public List<DynamicObject.Data> dynamicObjectsData;
    public List<Trigger.Data> triggersData;
}

#endregion Game Save
// [ ---------- End of point ---------- ]

// [ ---------- Type related ---------- ]
#region Type related

[Serializable]
public enum GameState
{
    /// <summary>
    /// Game is normal play; the other values are the subsystems that take over from it.
    /// </summary>
    Game,

    // Game subsytem 
    MiniGame,

    // Game sybsystem
    Comic,

    // Game subsystem
    CutScene,

    Splash
}

#endregion Type related
// [ ---------- End of point ---------- ]

// [ ---------- Misc ---------- ]
#region Misc

[Serializable]
public enum Language
{
    English,
    Armenian
}

/// <summary>
/// Per-language font, font size, line spacing and confirm/reject labels.
/// </summary>
[Serializable]
public struct LanguagePref
{
    public Language language;
    public Font font;
    public int FontSize;
    public float LineSpacing;
    public string ConfirmText;
    public string RejectText;
}

[Serializable]
public enum FadeState
{
    None,
    FadingIn,
    OnFade,
    FadingOut
}

public delegate void StateEvent();

public delegate void SplashDelegate();        

/// <summary>
/// Takes any number of untyped arguments.
/// </summary>
public delegate void EventFunction(params object[] args);

#endregion Misc
// [ ---------- End of point ---------- ]
