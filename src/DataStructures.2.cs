using System;
using UnityEngine;
using ZENLALIO.MiniGames;

// [ ---------- Type related ---------- ]
#region Type related

[Serializable]
public enum GameState
{
    /// <summary>
    /// The current top-level mode, saved in GameStateData.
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
/// Font and dialog text for each language.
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

/// <summary>
/// Phases of a screen fade.
/// </summary>
[Serializable]
public enum FadeState
{
    None,
    FadingIn,
    OnFade,
    FadingOut
}

/// <summary>
/// Callback type stored in CallBackData.
/// </summary>
public delegate void StateEvent();

public delegate void SplashDelegate();        

public delegate void EventFunction(params object[] args);

#endregion Misc
// [ ---------- End of point ---------- ]
