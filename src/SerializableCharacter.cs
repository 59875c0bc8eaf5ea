/*
 * Stores a serializable record of a character's name, prefab and icon paths and dialogue state,
 * where empty strings and an event ID of -1 are the defaults.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializableCharacter
{
    public string name = string.Empty;
    public string prefabFilePath = string.Empty;
    public string iconPath = string.Empty;

    public string activeDialogueName = string.Empty;
    public int activeDialogueEventID = -1;
    public int idIndex;
    public List<string> passiveDialogueNames;
}
