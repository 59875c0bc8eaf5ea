/*
 * Scene marker that names a character to spawn, with optional starting wander settings.
 */
using UnityEngine;

public class CharacterPlaceholder : MonoBehaviour
{
    [HideInInspector]
    public string characterName;
    public WanderMode mode;
    public bool wanderAtStart;
    public float radius;
    public Transform[] wayPoints;
}
