/*
 * Holds a rotation as four plain floats for saving: the constructor and SetValue copy a
 * Quaternion's components in, and GetQuaternion builds a new Quaternion from them.
 */
using UnityEngine;

/// <summary>
/// Plain float fields, because BinaryFormatter rejects Unity's Quaternion as not serializable.
/// </summary>
[System.Serializable]
public class SerializableQuaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    public SerializableQuaternion(Quaternion quaternion)
    {
        this.x = quaternion.x;
        this.y = quaternion.y;
        this.z = quaternion.z;
        this.w = quaternion.w;
    }

    public Quaternion GetQuaternion()
    {
        return new Quaternion(this.x, this.y, this.z, this.w);
    }

    /// <summary>
    /// Overwrites this instance in place rather than making a new one.
    /// </summary>
    public void SetValue(Quaternion quaternion)
    {
        this.x = quaternion.x;
        this.y = quaternion.y;
        this.z = quaternion.z;
        this.w = quaternion.w;
    }
}
