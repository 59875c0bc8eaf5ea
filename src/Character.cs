/*
 * Holds a character's saved state in a nested Data object and copies its position and rotation
 * into that Data every frame. TalkTo opens a dialog through GameManager: the active dialogue if
 * one is set, otherwise a random passive one. It then pauses this character's movement and turns
 * the two characters to face each other. ChangeLocation records another location's exit in Data
 * and destroys this object, so the scene instance has to be rebuilt from Data later. Also declares
 * the arrival callback delegate that movement uses.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Character : MonoBehaviour 
{
    /// <summary>
    /// CharacterManager assigns the same object it keeps in its list, so writes here persist after
    /// this GameObject is destroyed.
    /// </summary>
    public Character.Data data;
    public bool uninteruptable;
    public string iconPath = string.Empty;

    [System.Serializable]
    public class Data
    {
        public int idIndex;
        public string name;
        public CharacterStatus status;
        public string existanceLocation;
        [System.NonSerialized]
        public Character instance;
        public bool isBusy;
        public SerializableVector3 position;
        public SerializableQuaternion rotation;
        public SerializableMovementData movementData;
        public string activeDialogueName;
        /// <summary>
        /// -1 means no event. TalkTo attaches an event callback only when this is 0 or more.
        /// </summary>
        public int activeDialogueEventID = -1;
        public string[] passiveDialogueNames;
        public WanderData wanderData;
        public Dictionary<string, object> memory = new Dictionary<string, object>();
    }

    public static Character GetCharacterByID(int idIndex)
    {
        return CharacterManager.Get().GetCharacterByID(idIndex);
    }
    public static Character GetCharacter(string characterName)
    {
        return CharacterManager.Get().GetCharacter(characterName);
    }

    private void Start()
    {
        // Start replaces position and rotation with new objects built from the transform. Update
        // then writes into those same objects every frame.
        data.position = new SerializableVector3(transform.position);
        data.rotation = new SerializableQuaternion(transform.rotation);
    }
    private void Update()
    {
        data.position.SetValue(transform.position);
        data.rotation.SetValue(transform.rotation);
    }

    public bool TalkTo(Character character)
    {
        // Refused when the other character is busy or this one is uninteruptable; no dialog opens
        // and false is returned.
        if (character.data.isBusy || uninteruptable)
            return false;

        SerializableCharacter[] participants = new SerializableCharacter[2];
        // When the other character is the player, the player goes first in the participant array;
        // otherwise this character leads.
        if (character.IsPlayer())
        {
            participants[0] = ToSerializableCharacter(character);
            participants[1] = ToSerializableCharacter(this);
        }
        else
        {
            participants[0] = ToSerializableCharacter(this);
            participants[1] = ToSerializableCharacter(character);
        }

        bool success = false;
        // An active dialogue takes precedence over passive ones; the name "_" is treated the same
        // as null or empty.
        if (data.activeDialogueName != null && data.activeDialogueName != string.Empty && data.activeDialogueName != "_")
        {
            // The lambda captures this object, so activeDialogueEventID is read when the dialog's
            // event runs, not when the dialog opens.
            if (data.activeDialogueEventID >= 0)
                GameManager.Get().OpenDialog(data.activeDialogueName, new StateEvent(() => { EventManager.Get().ExecuteEvent(data.activeDialogueEventID); }), participants);
            else
                GameManager.Get().OpenDialog(data.activeDialogueName, participants);
            success = true;
        }
        else if (data.passiveDialogueNames.Length > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so with three names it
            // picks index 0, 1 or 2.
            GameManager.Get().OpenDialog(data.passiveDialogueNames[Random.Range(0, data.passiveDialogueNames.Length)], participants);
            success = true;
        }

        if (success)
        {
            // A wandering character has its wander loop paused, which keeps wanderData, and its
            // current move stopped, so it stands still for the talk.
            if (data.wanderData.isWandering)
            {
                GetComponent<AIController>().PauseWander();
                GetComponent<CharMovement>().Stop();
            }
            // dir points from the other character to this one, flattened to the ground plane. The
            // other character turns along dir to face this one, and this one turns along -dir to
            // face back.
            Vector3 dir = transform.position - character.transform.position;
            dir.y = 0;
            // Only this character's movement is paused here; the other character's movement keeps
            // running.
            GetComponent<CharMovement>().Pause();
            character.GetComponent<CharMovement>().Turn(dir);
            GetComponent<CharMovement>().Turn(-dir);
        }
        // Returns true whenever the talk was not refused, even when neither an active nor a
        // passive dialogue was opened.
        return true;
    }
    /// <summary>
    /// Opens the named dialog directly and skips the active/passive choice. It pauses the movement
    /// of both characters before turning them.
    /// </summary>
    public bool TalkTo(Character character, string dialogName, StateEvent callback = null)
    {
        if (character.data.isBusy || uninteruptable)
            return false;

        // Only the wander loop is paused here. The current move is held by Pause below rather than
        // stopped.
        if(data.wanderData.isWandering)
            GetComponent<AIController>().PauseWander();

        Vector3 dir = transform.position - character.transform.position;
        dir.y = 0;
        GetComponent<CharMovement>().Pause();
        character.GetComponent<CharMovement>().Pause();
        character.GetComponent<CharMovement>().Turn(dir);
        GetComponent<CharMovement>().Turn(-dir);

        SerializableCharacter[] participants = new SerializableCharacter[2];
        if (character.IsPlayer())
        {
            participants[0] = ToSerializableCharacter(character);
            participants[1] = ToSerializableCharacter(this);
        }
        else
        {
            participants[0] = ToSerializableCharacter(this);
            participants[1] = ToSerializableCharacter(character);
        }

        GameManager.Get().OpenDialog(dialogName, callback, participants);
        return true;
    }

    public void ChangeLocation(string name, int enteranceKey)
    {
        // Finds the exit whose enteranceKey matches. With no match it logs an error and leaves the
        // character unchanged.
        Location loc = GameManager.Get().GetLocation(name).GetComponent<Location>();
        int index = -1;
        for (int i = 0; i < loc.locationExits.Length; i++)
        {
            if (loc.locationExits[i].enteranceKey == enteranceKey)
            {
                index = i;
                break;
            }
        }

        if (index == -1)
        {
            Debug.LogError("No Location Enterance With Key " + enteranceKey + " Found");
            return;
        }

        // Only the Data changes persist, because the GameObject is destroyed next.
        // InstantiateCharacters reads the new location and the exit position when that location
        // loads; the rotation is left as it was.
        data.existanceLocation = name;
        data.position = new SerializableVector3(loc.locationExits[index].transform.position);

        Destroy(gameObject);
    }

    /// <summary>
    /// Copies only the fields a dialog needs. A null passive-name array becomes an empty list.
    /// </summary>
    public static SerializableCharacter ToSerializableCharacter(Character character)
    {
        return new SerializableCharacter
        {
            idIndex = character.data.idIndex,
            name = character.data.name,
            iconPath = character.iconPath,
            activeDialogueName = character.data.activeDialogueName,
            passiveDialogueNames = new List<string>(character.data.passiveDialogueNames ?? new string[0])
        };
    }

    public bool IsPlayer()
    {
        // A character counts as the player when its GameObject has a Player component.
        return transform.gameObject.GetComponent<Player>() != null;
    }

    public Sprite GetAvatar()
    {
        // Wraps the whole texture in a sprite whose pivot is the bottom-left corner. Returns null
        // when the path loads nothing.
        Texture2D tex = Resources.Load<Texture2D>(iconPath);
        if (tex)
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2());
        else
            return null;
    }
}

/// <summary>
/// Returning true ends a move. MovementUpdate calls a callback that returns false again every half
/// second until it returns true.
/// </summary>
[System.Serializable]
public delegate bool ArrivalCallback(params object[] args);

public enum BehaviorActionType { Idle, Animate, Move }
