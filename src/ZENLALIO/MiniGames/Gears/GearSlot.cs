/*
 * Gear sizes, and a Target linking a Slot to its wire sprites.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.Gears
{
    public enum GearSize { Big, Medium, Small }

    [System.Serializable]
    public struct Target
    {
        public Slot slot;
        public SpriteRenderer[] wires;
    }
}
