/*
 * Serializable snapshot of game state, location, dialogue and target marks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct GameStateData
{
    public GameState gameState;
    public string name;
    public string locationName;
    public bool isDialogueOn;
    public DialogueSaveData dialogData;

    public List<TargetMark> marks;
}
