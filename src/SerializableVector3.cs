/*
 * Provides float-field copies of Unity's Vector2 and Vector3 that are marked [Serializable] so
 * BinaryFormatter can save them. Behavior actions store their Move targets this way. Values
 * convert back to Unity vectors by constructing new ones from the fields.
 */
using UnityEngine;

[System.Serializable]
public class SerializableVector2
{
    public float x;
    public float y;

    public SerializableVector2(float x = 0, float y = 0)
    {
        this.x = x;
        this.y = y;
    }

    public void Fill(Vector2 v2)
    {
        this.x = v2.x;
        this.y = v2.y;
    }

    public Vector2 V2
    {
        get { return new Vector2(this.x, this.y); }
    }
}

[System.Serializable]
public class SerializableVector3
{
    public float x;
    public float y;
    public float z;

    public SerializableVector3(float x = 0, float y = 0, float z = 0)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public SerializableVector3(Vector3 vector)
    {
        this.x = vector.x;
        this.y = vector.y;
        this.z = vector.z;
    }

    public Vector3 GetVector3()
    {
        return new Vector3(this.x, this.y, this.z);
    }

    public void SetValue(Vector3 vector)
    {
        this.x = vector.x;
        this.y = vector.y;
        this.z = vector.z;
    }
    
    /// <summary>
    /// Lets a SerializableVector3 be used wherever a Vector3 is expected. A null reference throws
    /// here, because GetVector3 is called on it.
    /// </summary>
    public static implicit operator Vector3(SerializableVector3 v)
    {
        return v.GetVector3();
    }
}
