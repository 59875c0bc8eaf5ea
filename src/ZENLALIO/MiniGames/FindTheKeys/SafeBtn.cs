/*
 * A button that runs on mouse release and switches the view. isOpenSafe set opens the safe room;
 * otherwise it returns to the first room.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.FindTheKeys
{
    public class SafeBtn : MonoBehaviour
    {
        public bool isOpenSafe; // Btn에 대한 구분.

        void OnMouseUp()
        {
            if (isOpenSafe)
            {
                FindTheKeysManager.Get().SwitchToSafeRoom();
            }
            else
            {
                FindTheKeysManager.Get().SwitchToCurrentRoom();
            }
        }
    }
}
