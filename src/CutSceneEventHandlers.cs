/*
 * Receives string arguments from cut scene animation events and acts on objects in the hierarchy
 * below this object. Most handlers split their argument on ':' into an object name and further
 * values, find the object with a breadth-first name search, and drive its Animator. StartDialog
 * loads two characters and opens a dialog. CutSceneEnded tears the cut scene down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CutSceneEventHandlers : MonoBehaviour
{
    private GameObject GetGameObjectByName(string name)
    {
        List<UnityEngine.Transform> parents = new List<UnityEngine.Transform>();
        List<UnityEngine.Transform> tmpParents = new List<UnityEngine.Transform>();
        parents.Add(this.transform);

        // Searches one depth level per pass. Find checks each parent's direct children by name,
        // and only children that have children of their own are queued, since childless ones were
        // already checked. The first and shallowest match wins; the method returns null if nothing
        // matches.
        while (parents.Count > 0)
        {
            for (int j = 0; j < parents.Count; j++)
            {
                UnityEngine.Transform found = parents[j].Find(name);
                if (found)
                {
                    return found.gameObject;
                }
                for (int i = 0; i < parents[j].childCount; i++)
                {
                    if (parents[j].GetChild(i).childCount != 0)
                    {
                        tmpParents.Add(parents[j].GetChild(i));
                    }
                }
            }
            parents = tmpParents;
            tmpParents = new List<UnityEngine.Transform>();
        }
        return null;
    }

    public void StartHumanoidAnim(string obj_anim)
    {
        // The argument is "object:state". The state is played on that object's Animator; nothing
        // happens when this has no children or the object or Animator is missing.
        string[] obj_animArray = obj_anim.Split(new char[1] { ':' });
        if (this.transform.childCount == 0)
            return;

        GameObject obj = GetGameObjectByName(obj_animArray[0]);
        if (obj)
        {
            Animator anim = obj.GetComponent<Animator>();
            if (anim)
            {
                anim.Play(obj_animArray[1]);
            }
        }
    }

    public void EndHumanoidAnim(string obj_anim)
    {
        string[] obj_animArray = obj_anim.Split(new char[1] { ':' });
        if (this.transform.childCount == 0)
            return;

        GameObject obj = GetGameObjectByName(obj_animArray[0]);
        if (obj)
        {
            Animator anim = obj.GetComponent<Animator>();
        }
    }

    public void SetAnimBoolParam(string obj_anim)
    {
        string[] obj_animArray = obj_anim.Split(new char[1] { ':' });

        // Expects exactly "object:parameter:value"; any other number of parts is ignored.
        if (obj_animArray.Length != 3)
            return;

        GameObject obj = GetGameObjectByName(obj_animArray[0]);
        if (obj)
        {
            Animator anim = obj.GetComponent<Animator>();
            if (anim)
            {
                // Convert.ToBoolean accepts only "true" or "false", in any letter case, and throws
                // FormatException for anything else.
                anim.SetBool(obj_animArray[1], Convert.ToBoolean(obj_animArray[2]));
            }
        }
    }

    public void StartDialog(string id_charNames)
    {
        // The argument is "dialogId:firstCharacter:secondCharacter". Each character is read from
        // CharacterFiles/<name>.txt under the project's Resources folder, and the first matching
        // file is used, so both names must have a file there.
        string[] id_charNamesArray = id_charNames.Split(':');

        if (id_charNamesArray.Length != 3)
            return;

        DirectoryInfo folder = new DirectoryInfo(Application.dataPath + "/Resources/CharacterFiles");
        List<FileInfo[]> characters = new List<FileInfo[]>();

        SerializableCharacter[] serChars = new SerializableCharacter[2];
        for (int i = 0; i < 2; i++)
        {
            characters.Add(folder.GetFiles(id_charNamesArray[i+1] + ".txt"));
            string resourceLoadPath = Binary.AbsolutePathToResource(characters[i][0].ToString().Replace("\\", "/"));
            serChars[i] = Binary.ReadFromBinaryFile<SerializableCharacter>(resourceLoadPath, true);
        }

        GameManager.Get().OpenDialog(id_charNamesArray[0], serChars);
    }

    public void CutSceneEnded()
    {
        // GetComponentInParent also checks this object itself. The instance is destroyed before
        // GameManager is told that the cut scene ended.
        Destroy(this.GetComponentInParent<CutScene>().currentCutScenePrefab);
        GameManager.Get().EndCutScene();
    }
}
