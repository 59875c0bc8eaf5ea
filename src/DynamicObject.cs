using UnityEngine;

/// <summary>
/// A scene object with several states, one GameObject per state in modifications. data.mod says
/// which one is shown; data is saved and matched to the scene object by data.name.
/// </summary>
public class DynamicObject : MonoBehaviour
{
    public Data data;
    public GameObject[] modifications;

    /// <summary>
    /// Serialized part of a dynamic object that goes into GameData.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        /// <summary>
        /// The key that DynamicObjectManager matches saved data and lookups by.
        /// </summary>
        public string name;
        public int mod;
    }

    /// <summary>
    /// Hides every modification, then shows modifications[n]. The shown one is switched off and on
    /// again, so its enable handling (an effect, for example) runs once more.
    /// </summary>
    public void Modify(int n)
    {
        data.mod = n;

        for (int i = 0; i < modifications.Length; i++)
        {
            modifications[i].SetActive(false);
        }

        modifications[n].SetActive(true);
    }

    public static DynamicObject GetDynamicObject(string name)
    {
        return DynamicObjectManager.Get().GetObject(name);
    }
}
