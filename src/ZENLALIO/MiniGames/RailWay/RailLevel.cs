/*
 * Stores a railway level's slot grid in a flat array; GetSlot(x, y) reads index levelSize*x + y,
 * e.g. 13 for (2, 3) at size 5.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RailWay {
    public class RailLevel : MonoBehaviour {
        public Slot[] map;
        public Slot startSlot;
        public Slot endSlot;

        public Slot GetSlot(int x,int y) {
            return map[RailWayManager.levelSize*x + y];
        }

    }
}
