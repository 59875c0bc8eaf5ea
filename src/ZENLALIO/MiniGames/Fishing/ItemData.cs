/*
 * Describes one fishing item: its id, type, normal sprite and blurred sprite. GetItemDataByID is a
 * linear search that returns the first entry with the id, or null if there is none.
 */
using UnityEngine;
using System;

namespace ZENLALIO.MiniGames.Fishing
{
    [Serializable]
    public class ItemData
    {
        public int itemID;
        public ItemType itemType;
        public Sprite itemSprite;
        public Sprite itemBlurSprite;

        #region Util
        public static ItemData GetItemDataByID(ItemData[] itemCollection, int id)
        {
            for (int i = 0; i < itemCollection.Length; ++i)
            {
                if (itemCollection[i].itemID == id)
                {
                    return itemCollection[i];
                }
            }

            return null;
        }
        #endregion
    }
}
