/*
 * Whenever the object is enabled, it turns on the fishing manager's canClickToBucket flag and
 * plays the find-item sound if sound is on.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.Fishing
{
    public class ItemToScreenSound : MonoBehaviour
    {

        public GameObject FindItemSound;

        private void OnEnable()
        {
            FishingManager.Get().canClickToBucket = true;
            if (GameManager.Get().settings.soundOn)
                Instantiate(FindItemSound, FishingManager.Get().transform);
        }
    }
}
