using System;
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

[Serializable]
public class Settings {
    public bool musicOn;
    public bool soundOn;
    public bool highQuality;
    public bool canBreak;
    public Language language;
}
