/*
 * Clickable spot that passes its index to the WoodKeeper manager on mouse down; the manager fills
 * both fields at game start.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.WoodKeeper
{
    public class CutPlace : MonoBehaviour
    {
        [HideInInspector]
        public int index;
        [HideInInspector]
        public WoodKeeperManager woodKeeperManager;

        private void OnMouseDown()
        {
            if (woodKeeperManager != null)
            {
                woodKeeperManager.GetCheck(index);
            }
        }
    }
}
