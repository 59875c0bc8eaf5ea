/*
 * Keeps the Data of every known character, including characters outside the current location, and
 * builds scene objects from it. InstantiateCharacters spawns the characters whose saved location
 * matches and then restores their movement and wander. It then turns each remaining
 * CharacterPlaceholder into a new character loaded from its file and adds that character to the
 * list. Assign must run before any method that reads the list. Get returns the instance that last
 * ran Awake, and lookups by name or ID return the first match.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour {

    /// <summary>
    /// Holds the same Data objects that spawned Characters hold, so a change made on either side is
    /// seen by both.
    /// </summary>
    private List<Character.Data> characters;
    private static CharacterManager current;

    private void Awake()
    {
        // The last instance to run Awake wins; Get returns null until some instance has run Awake.
        current = this;
    }

    public void Assign(List<Character.Data> cd)
    {
        characters = cd;
        // A null list becomes an empty one so the loops below can run.
        if (cd == null)
            characters = new List<Character.Data>();
    }

    public void InstantiateCharacters(string locationName)
    {
        List<CharacterPlaceholder> placeholders = new List<CharacterPlaceholder>((CharacterPlaceholder[])FindObjectsOfType(typeof(CharacterPlaceholder)));
        //Instantiate Characters
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].existanceLocation == locationName)
            {
                InstantiateCharacter(characters[i]);
            }

            // A placeholder is removed for every character already in the list, even one that
            // lives in another location, so a known character is never spawned a second time from
            // a marker. Only the first placeholder with a matching name is removed per character.
            for (int j = 0; j < placeholders.Count; j++)
            {
                if (placeholders[j].characterName == characters[i].name)
                {
                    Destroy(placeholders[j].gameObject);
                    placeholders.RemoveAt(j);
                    break;
                }
            }
        }

        //Restore Behaviors
        for (int i = 0; i < characters.Count; i++)
        {
            // Done in a second pass, after every matching character has an instance.
            if (characters[i].existanceLocation == locationName)
            {
                if (characters[i].movementData != null)
                {
                    // Move is called instead of MoveTo, so the saved move resumes without stopping
                    // anything first. If a target-type move's character has no instance, the
                    // target is null and MovementUpdate ends the move on its first pass.
                    characters[i].instance.GetComponent<CharMovement>().Move(characters[i].movementData.ToMovementData());
                }
                
                // Wander is rebuilt from the saved settings through StartWander, which rewrites
                // the same wanderData and sets isWandering again.
                if(characters[i].wanderData.isWandering)
                {
                    if (characters[i].instance.GetComponent<AIController>())
                    {
                        if (characters[i].wanderData.wanderMode == WanderMode.Origin)
                        {
                            characters[i].instance.GetComponent<AIController>().StartWander(characters[i].wanderData.origin, characters[i].wanderData.radius);
                        }
                        else if (characters[i].wanderData.wanderMode == WanderMode.WayPoint)
                        {
                            Vector3[] wayPointArray = new Vector3[characters[i].wanderData.waypoints.Length];
                            for (int j = 0; j < characters[i].wanderData.waypoints.Length; j++)
                            {
                                wayPointArray[j] = characters[i].wanderData.waypoints[j].GetVector3();
                            }
                            characters[i].instance.GetComponent<AIController>().StartWander(wayPointArray);
                        }
                    }
                }
            }
        }

        //Instantiate Chartacters Inside CharacterPlaceholders
        for (int i = 0; i < placeholders.Count; i++)
        {
            // The placeholders left at this point name characters not yet in the list. Each is
            // loaded from its character file and placed at the marker's position and rotation.
            SerializableCharacter sc = LoadCharacter(placeholders[i].characterName);
            Character inst = InstantiateCharacter(sc, locationName, placeholders[i].transform.position, placeholders[i].transform.rotation);
            // Origin mode centers the wander on the marker itself. WayPoint mode copies the
            // waypoint transforms' current positions, so moving those transforms later has no
            // effect.
            if (placeholders[i].wanderAtStart)
            {
                if (inst.GetComponent<AIController>())
                {
                    if (placeholders[i].mode == WanderMode.Origin)
                    {
                        inst.GetComponent<AIController>().StartWander(placeholders[i].transform.position, placeholders[i].radius);
                    }
                    else if (placeholders[i].mode == WanderMode.WayPoint)
                    {
                        Vector3[] wayPointArray = new Vector3[placeholders[i].wayPoints.Length];
                        for (int j = 0; j < placeholders[i].wayPoints.Length; j++)
                        {
                            wayPointArray[j] = placeholders[i].wayPoints[j].position;
                        }
                        inst.GetComponent<AIController>().StartWander(wayPointArray);
                    }
                }
            }

            //Add New Character To Instantiated Character List
            characters.Add(inst.data);

            Destroy(placeholders[i].gameObject);
        }
    }
    /// <summary>
    /// Respawns a character from existing Data. It reuses that object rather than copying it, so
    /// the list entry and the new instance share state.
    /// </summary>
    private Character InstantiateCharacter(Character.Data data)
    {
        SerializableCharacter sc = LoadCharacter(data.name);
        string prefabPath = sc.prefabFilePath;

        // The prefab path comes from the character file, looked up by name, not from Data.
        GameObject charGo = Instantiate(Resources.Load(prefabPath) as GameObject);
        //Disable NavMeshAgent For Instantiation
        charGo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        charGo.transform.SetParent(GetComponent<GameManager>().currentLocation.transform);
        Character character = charGo.GetComponent<Character>();
        // Renames the GameObject, for example to "Character[Guard]".
        character.name = "Character[" + data.name + "]";
        // Position and rotation are set while the NavMeshAgent is off, so the agent starts from
        // the placed pose once it is turned back on.
        charGo.transform.position = data.position.GetVector3();
        charGo.transform.rotation = data.rotation.GetQuaternion();
        character.iconPath = sc.iconPath;
        data.instance = character;
        character.data = data;
        //Reenable Nav Mesh AGent
        charGo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

        return character;
    }
    /// <summary>
    /// Creates new Data from a character file. When the file yielded no character, it logs an error
    /// and returns null.
    /// </summary>
    private Character InstantiateCharacter(SerializableCharacter schar, string locationName, Vector3 position, Quaternion rotation)
    {
        if (schar != null)
        {
            Character.Data data = CreateCharacterData(schar, locationName, position, rotation);
            GameObject charGo = Instantiate(Resources.Load(schar.prefabFilePath) as GameObject, position, rotation);
            //Disable NavMeshAgent For Instantiation
            charGo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            charGo.transform.position = position;
            //Reenable Nav Mesh AGent
            charGo.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
            charGo.transform.SetParent(GetComponent<GameManager>().currentLocation.transform);
            Character character = charGo.GetComponent<Character>();
            character.iconPath = schar.iconPath;
            character.name = "Character[" + schar.name + "]";
            character.data = data;
            character.data.instance = character;

            return character;
        }
        else
        {
            Debug.LogError("Character not found");
            return null;
        }
    }
    /// <summary>
    /// Builds new Data with wandering off and no saved movement. The file's passive names are
    /// copied into an array.
    /// </summary>
    private Character.Data CreateCharacterData(SerializableCharacter schar, string locationName, Vector3 position, Quaternion rotation)
    {
        Character.Data data = new Character.Data();
        data.activeDialogueName = schar.activeDialogueName;
        data.activeDialogueEventID = schar.activeDialogueEventID;
        data.name = schar.name;
        data.wanderData = new WanderData();
        data.wanderData.isWandering = false;
        data.idIndex = schar.idIndex;
        data.passiveDialogueNames = schar.passiveDialogueNames.ToArray();
        data.position = new SerializableVector3(position);
        data.rotation = new SerializableQuaternion(rotation);
        data.existanceLocation = locationName;

        return data;
    }

    public void SetActiveAll(bool active)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            // Skips entries that have no instance, meaning characters not spawned.
            if(characters[i].instance != null)
                characters[i].instance.gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// Destroys the spawned objects but keeps every Data in the list, so the characters can be
    /// spawned again later.
    /// </summary>
    public void RemoveCharacters()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].instance != null)
            {
                Destroy(characters[i].instance.gameObject);
            }
        }
    }
    /// <summary>
    /// Adds a character by name. An existing entry with no instance is moved and spawned; an
    /// existing entry that is already spawned logs an error and returns null.
    /// </summary>
    public Character.Data AddCharacter(string name, string locationName, Vector3 position, Quaternion rotation) 
    {
        bool exists = false;
        int k = 0;
        for (; k < characters.Count; k++)
        {
            if (characters[k].name == name)
            {
                exists = true;
                break;
            }
        }
        if (exists) 
        {
            if (characters[k].instance == null)
            {
                characters[k].existanceLocation = locationName;
                characters[k].position = new SerializableVector3(position);
                characters[k].rotation = new SerializableQuaternion(rotation);
                return InstantiateCharacter(characters[k]).data;
            }
            else
            {
                Debug.LogError("This Character is already existing");
                return null;
            }
        }

        SerializableCharacter schar = LoadCharacter(name);
        // A new character is spawned only when it belongs to the current location. Otherwise only
        // its Data is stored, and it is spawned when that location loads.
        if (GameManager.Get().currentLocation.locationName == locationName)
        {
            Character inst = InstantiateCharacter(schar, locationName, position, rotation);
            if (inst == null)
                return null;
            characters.Add(inst.data);
            return inst.data;
        }
        else
        {
            Character.Data cd = CreateCharacterData(schar, locationName, position, rotation);
            characters.Add(cd);
            return cd;
        }
    }
    public void DeleteCharacter(Character character)
    {
        if (character)
        {
            // The Data stays in the list but its location becomes "void", so InstantiateCharacters
            // spawns it only for a location with that name.
            character.data.existanceLocation = "void";
            character.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
            Destroy(character.gameObject);
        }
    }

    public List<Character.Data> GetCharacters()
    {
        return characters;
    }
    /// <summary>
    /// Returns the first match's instance, which is null when that character is not spawned.
    /// </summary>
    public Character GetCharacter(string characterName)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].name == characterName)
            {
                return characters[i].instance;
            }
        }
        return null;
    }
    public Character GetCharacterByID(int id)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].idIndex == id)
            {
                return characters[i].instance;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the Data even for characters that are not in the scene.
    /// </summary>
    public Character.Data GetCharacterData(string characterName)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].name == characterName)
            {
                return characters[i];
            }
        }
        return null;
    }
    public Character.Data GetCharacterDataByID(int id)
    {
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].idIndex == id)
            {
                return characters[i];
            }
        }
        return null;
    }

    public static SerializableCharacter LoadCharacter(string name)
    {
        // Reads from the path "CharacterFiles/" plus the name, for example "CharacterFiles/Guard".
        return Binary.ReadFromBinaryFile<SerializableCharacter>("CharacterFiles/" + name, true);
    }

    public static CharacterManager Get()
    {
        return current;
    }
}
