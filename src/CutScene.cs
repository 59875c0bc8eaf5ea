/*
 * Plays a cut scene by index. It instantiates that entry's prefab under this object and keeps the
 * instance in currentCutScenePrefab for later destruction. It then plays the Animator state named
 * by the entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CutScene : MonoBehaviour
{
    [System.Serializable]
    public struct CutSceneData
    {
        public string name;
        public GameObject prefab;
    }

    public GameObject currentCutScenePrefab;
    public List<CutSceneData> cutSceneDatas = new List<CutSceneData>();

    public void StartCutScene(int cutSceneIndex)
    {
        currentCutScenePrefab = Instantiate(cutSceneDatas[cutSceneIndex].prefab);
        currentCutScenePrefab.transform.parent = this.transform;
        currentCutScenePrefab.GetComponent<Animator>().Play(cutSceneDatas[cutSceneIndex].name);
    }
}
