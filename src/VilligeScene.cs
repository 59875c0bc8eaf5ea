/*
 * Marks a scene prefab with the sceneName that OpenScene looks up.
 */
using UnityEngine;

public class VilligeScene : MonoBehaviour
{
    public string sceneName;
}
