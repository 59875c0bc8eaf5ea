/*
 * A bin in the fishing game that accepts one ItemType. Clicking it while the dragged item is
 * shown, and while the manager allows it, drops that item onto the bucket. A matching item
 * increments the count, updates the number sprite and shows the matching preset object. Dropping a
 * fish triggers ThrowAllTrash: the bucket then reuses the manager's single dragging item to throw
 * its contents back into the water one at a time, and finally closes the screen.
 */
using UnityEngine;
using System.Collections;

namespace ZENLALIO.MiniGames.Fishing
{
    public class Bucket : MonoBehaviour
    {
        public ItemType bucketType;
        public int maxNumOfTrashes = 3;
        /// <summary>
        /// Maps each item id to a preset object inside the bucket, shown when that item lands and
        /// hidden when it is thrown out.
        /// </summary>
        public ItemInfo[] itemsInBucket;
        public GameObject numberSprite;
        /// <summary>
        /// Used as an index into FishingManager.numbers, so numbers needs an entry for every count
        /// the bucket can reach.
        /// </summary>
        public int numOfTrashes; // current num of trashes in bucket.
        public Vector2 deltaTrashThrowStartPos;
        [SerializeField]
        public Vector2 deltaTrashThrowTargetPos;

        public DraggingItem DO;

        #region Util
        /// <summary>
        /// The landing point in the water, placed by deltaTrashThrowTargetPos relative to the
        /// bucket.
        /// </summary>
        public Vector2 GetThrowToWaterPos()
        {
            return new Vector2(transform.position.x + deltaTrashThrowTargetPos.x, transform.position.y + deltaTrashThrowTargetPos.y);
        }

        [System.Serializable]
        public class ItemInfo
        {
            public int id;
            public GameObject item;

            /// <summary>
            /// Returns the object of the first entry with the id, or null if there is none.
            /// </summary>
            public static GameObject GetItemByID(ItemInfo[] collection, int id)
            {
                for (int i = 0; i < collection.Length; ++i)
                {
                    if (collection[i].id == id)
                    {
                        return collection[i].item;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Interaction Method
        void OnMouseDown()
        {
            if (DO.gameObject.activeSelf && FishingManager.Get().canClickToBucket)
            {
                DO.DropOnBucket(this);
            }
        }

        public void AddTrash(DraggingItem item)
        {
            // Requires an itemsInBucket entry for item.id; otherwise the lookup returns null and
            // SetActive throws.
            ++numOfTrashes; // 숫자일 업데이트.
            numberSprite.GetComponent<SpriteRenderer>().sprite = FishingManager.Get().numbers[numOfTrashes];
            ItemInfo.GetItemByID(itemsInBucket, item.id).SetActive(true);

            // Blocks further bucket clicks until the manager enables them again.
            FishingManager.Get().canClickToBucket = false;

            FishingManager.Get().AddedTrashToBucket(item.id);
        }

        /// <summary>
        /// Takes an index into itemsInBucket, not an item id.
        /// </summary>
        public void RemoveTrash(int index)
        {
            -- numOfTrashes; // 숫자일 업데이트.
            numberSprite.GetComponent<SpriteRenderer>().sprite = FishingManager.Get().numbers[ numOfTrashes ];
            itemsInBucket[index].item.SetActive(false);

            FishingManager.Get().RemovedTrashFromBucket(itemsInBucket[index].id);
        }
            
        public void ThrowAllTrash()
        {
            FishingManager.Get().StopTrashToBucketScreenCountdown();
            StartCoroutine(ThrowAllTrashUpdate());
        }
        #endregion

        #region Item Effect Update
        /// <summary>
        /// After 2 realtime seconds, throws each shown item from the start offset toward the water.
        /// It waits throwToWaterTime + 1 seconds between items because ThrowToWater ignores calls
        /// while a throw is running. For example, with 2 items and a throw time of 1, the screen
        /// closes about 6 seconds after the call.
        /// </summary>
        IEnumerator ThrowAllTrashUpdate()
        {
            FishingManager manager = FishingManager.Get();
            DraggingItem draggingItem = manager.draggingItem.GetComponent<DraggingItem>();

            yield return new WaitForSecondsRealtime(2);

            for (int i = 0; i < itemsInBucket.Length; ++i)
            {
                if (!itemsInBucket[i].item.activeSelf) continue;

                draggingItem.gameObject.SetActive(true);
                draggingItem.type = bucketType;
                draggingItem.transform.position = transform.position + new Vector3(deltaTrashThrowStartPos.x, deltaTrashThrowStartPos.y);
                draggingItem.GetComponent<SpriteRenderer>().sprite = ItemData.GetItemDataByID(manager.itemCollection, itemsInBucket[i].id).itemSprite;
                // Thrown from the bucket, and the screen is left open so the remaining items can
                // follow.
                draggingItem.ThrowToWater(GetThrowToWaterPos(), true, false);

                RemoveTrash(i);

                yield return new WaitForSecondsRealtime(draggingItem.throwToWaterTime + 1);
            }

            manager.DeactivateTrashToBucketScreen();
        }
        #endregion
    }
}
