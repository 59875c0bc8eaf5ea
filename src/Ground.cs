/*
 * Computes a water landing point as this object's position plus a configured offset.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{

    public Vector2 deltaTrashThrowToWaterPos;

    public Vector2 GetThrowToWaterPos()
    {
        return new Vector2(transform.position.x + deltaTrashThrowToWaterPos.x, transform.position.y + deltaTrashThrowToWaterPos.y);
    }
}
