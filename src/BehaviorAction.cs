/*
 * Describes one Behavior step, where type decides which of time, name or position is read.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorAction
{
    public bool random;
    public float chance;
    public BehaviorActionType type;

    public float time;

    public string name;

    public SerializableVector3 position = new SerializableVector3(0, 0, 0);
}
