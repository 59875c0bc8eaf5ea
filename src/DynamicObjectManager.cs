using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps scene dynamic objects and their saved data in step, matched by Data.name.
/// </summary>
public class DynamicObjectManager : MonoBehaviour
{

    // [ ---------- Vars ---------- ]
    #region Vars

    private DynamicObject[] objects;
    private List<DynamicObject.Data> objectDatas;
    private static DynamicObjectManager current;

    #endregion Vars
    // [ ---------- End of point ---------- ]

    // [ ---------- Initialization ---------- ]
    #region Initialization

    private void Awake()
    {
        current = this;
    }

    #endregion Initialization
    // [ ---------- End of point ---------- ]

    public void Assign(List<DynamicObject.Data> datas)
    {
        objectDatas = datas;
    }

    /// <summary>
    /// Call after loading a scene. It swaps each scene object's data for the saved entry with the
    /// same name, adds objects without saved data to the list, and then shows each object's
    /// modification for its mod.
    /// </summary>
    public void ApplyModifications()
    {
        // Inactive objects are not found by FindObjectsOfType, so they keep their scene data and
        // are left out of the saved list.
        objects = FindObjectsOfType(typeof(DynamicObject)) as DynamicObject[];

        if (objectDatas == null)
        {
            objectDatas = new List<DynamicObject.Data>();
        }

        for (int i = 0; i < objects.Length; i++)
        {
            var found = false;

            for (int j = 0; j < objectDatas.Count; j++)
            {
                if (objects[i].data.name == objectDatas[j].name)
                {
                    // The object now shares the list's object, so later Modify calls are saved as
                    // well.
                    objects[i].data = objectDatas[j];
                    found = true;

                    break;
                }
            }

            if (found == false)
            {
                objectDatas.Add(objects[i].data);
            }

            objects[i].Modify(objects[i].data.mod);
        }
    }

    // [ ---------- Getters ---------- ]
    #region Getters

    public List<DynamicObject.Data> GetDynamicObjectDatas() { return objectDatas; }

    /// <summary>
    /// Returns null for an unknown name. Before ApplyModifications has run, objects is null and
    /// this throws.
    /// </summary>
    public DynamicObject GetObject(string name)
    {
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].data.name == name) { return objects[i]; }
        }

        return null;
    }

    public static DynamicObjectManager Get() { return current; }

    #endregion Getters
    // [ ---------- End of point ---------- ]
}
