/*
 * Stores serializable diary state as the active page index, which starts at 0.
 */
using UnityEngine;

[System.Serializable]
public class SerializableDiary
{
    public int activePageIndex = 0;
}
