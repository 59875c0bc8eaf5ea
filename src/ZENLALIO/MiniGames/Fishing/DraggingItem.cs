/*
 * The single item the player drags in the trash-to-bucket screen. While held it follows the
 * pointer; otherwise it moves back toward startPos. Dropped on a Bucket, a matching type goes into
 * it, a fish is thrown away and empties the bucket, and any other type is thrown into the water.
 * ThrowToWaterUpdate moves and shrinks the item, plays a ripple, returns it to startPos, reports
 * its id to TrashManager and deactivates it. isThrowingToWater blocks dragging and a second throw.
 */
using UnityEngine;
using System.Collections;

namespace ZENLALIO.MiniGames.Fishing
{
    public class DraggingItem : MonoBehaviour
    {
        #region Serialized Fields
        public int id;
        public ItemType type;
        #endregion

        #region Unity Methods
        void OnDisable()
        {
            // Clears the drag so a re-enabled item doesn't stick to the pointer.
            isDragging = false;
        }

        void Start()
        {
            // Captured once, so later returns and resets always go to the position held on the
            // first Start.
            startPos = (Vector2)transform.position;
        }

        void Update()
        {
            UpdatePos();
        }
        #endregion

        #region Interaction Methods
        void OnMouseDown()
        {
            isDragging = true;
        }

        /// <summary>
        /// Same outcome as releasing over a bucket, used when the bucket itself is clicked. A null
        /// bucket does nothing.
        /// </summary>
        public void DropOnBucket(Bucket bucket)
        {
            if (bucket != null)
            {
                Debug.Log("bucket is not null");
                if (type == bucket.bucketType)
                {
                    Debug.Log("Right");
                    StartCoroutine(TrashToBucket(bucket));
                }
                else if (type == ItemType.Fish)
                {
                    Debug.Log("Fish");
                    ThrowToWater(bucket.GetThrowToWaterPos(), true, false);
                    bucket.ThrowAllTrash();
                }
                else
                {
                    Debug.Log("Wrong");
                    ThrowToWater(bucket.GetThrowToWaterPos(), true, true);
                }
            }
        }

        void OnMouseUp()
        {
            // A release during a throw is ignored, so the flight isn't interrupted.
            if (isThrowingToWater) return;

            isDragging = false;

            Vector3 curWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Every bucket under the pointer gets the drop.
            Collider2D[] resultCols = Physics2D.OverlapPointAll(curWorldPos);

            for (int i = 0; i < resultCols.Length; ++i)
            {
                Bucket bucket = resultCols[i].GetComponent<Bucket>();

                if (bucket != null)
                {
                    if (type == bucket.bucketType)
                    {
                        StartCoroutine(TrashToBucket(bucket));
                    }
                    else if (type == ItemType.Fish)
                    {
                        ThrowToWater(bucket.GetThrowToWaterPos(), true, false);
                        bucket.ThrowAllTrash();
                    }
                    else
                    {
                        // Wrong type: the default closeScreenWhenFinished closes the screen after
                        // the throw.
                        ThrowToWater(bucket.GetThrowToWaterPos(), true);
                    }
                }
            }
        }
        #endregion

        #region Item Effect Update
        /// <summary>
        /// Each frame, moves at most moveSpeed units toward startPos, not scaled by time. For
        /// example, with moveSpeed 1 and a remaining gap of (0.4, 0.3), the 0.5 gap is smaller than
        /// the step, so the item lands exactly on startPos.
        /// </summary>
        void UpdatePos()
        {
            if (isThrowingToWater) return;

            if (isDragging)
            {
                Vector3 curWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                transform.position = new Vector3(curWorldPoint.x, curWorldPoint.y);
            }
            else
            {
                Vector2 curPos = new Vector2(transform.position.x, transform.position.y);
                Vector2 deltaPos = startPos - curPos;

                Vector2 normalDeltaPos = deltaPos.normalized;
                Vector2 veloc = normalDeltaPos * moveSpeed;
                if (veloc.magnitude > deltaPos.magnitude)
                {
                    veloc = deltaPos;
                }

                transform.position += new Vector3(veloc.x, veloc.y, 0);
            }
        }
        #endregion

        #region Interfacing Script (There is no connection between objects)
        public void SetItemData(ItemData itemData)
        {
            id = itemData.itemID;
            type = itemData.itemType;
            GetComponent<SpriteRenderer>().sprite = itemData.itemSprite;
        }
        #endregion

        #region Throw To Water Method & Update
        public float moveSpeed = 1.0f;
        public float throwToWaterTime = 1.0f;
        public float successTime = 2f;
        public float waterRippleEffectTime = 1.0f;
        private bool isDragging = false;
        private bool isThrowingToWater = false;
        private Vector2 startPos; // original screen position

        #region Method
        /// <summary>
        /// Does nothing while a throw is already running.
        /// </summary>
        public void ThrowToWater(Vector2 destination, bool isTrownFromBucket, bool closeScreenWhenFinished = true)
        {
            if (!isThrowingToWater)
            {
                StartCoroutine(ThrowToWaterUpdate(destination, isTrownFromBucket, closeScreenWhenFinished));
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// When not thrown from a bucket, the destination becomes the first Ground under the
        /// pointer, if there is one. Speed is distance divided by throwToWaterTime, so the item
        /// arrives on time: a displacement of (3, 4) with a time of 1 gives 5 units per second.
        /// Scale falls linearly from 1 toward 0.
        /// </summary>
        IEnumerator ThrowToWaterUpdate(Vector2 destination, bool isTrownFromBucket, bool closeScreenWhenFinished)
        {
            FishingManager.Get().StopTrashToBucketScreenCountdown();
            isThrowingToWater = true;

            float throwToWaterTimeCounter = 0f;

            // get destination
            if (!isTrownFromBucket)
            {
                Vector3 curWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Collider2D[] resultCols = Physics2D.OverlapPointAll(curWorldPoint);
                for (int i = 0; i < resultCols.Length; ++i)
                {
                    Ground ground = resultCols[i].GetComponent<Ground>();
                    if (ground != null)
                    {
                        destination = ground.GetThrowToWaterPos();
                        break;
                    }
                }
            }

            Vector2 displacement = destination - new Vector2(transform.position.x, transform.position.y);
            Vector2 velocity = displacement.normalized * (displacement.magnitude / throwToWaterTime);

            while (true)
            {
                yield return new WaitForEndOfFrame();

                // deltaTime is read after WaitForEndOfFrame, so each step adds one frame's time.
                throwToWaterTimeCounter += Time.deltaTime;

                if (throwToWaterTimeCounter >= throwToWaterTime)
                {
                    WaterRippleEffect.PlayWaterRippleEffect(gameObject, waterRippleEffectTime);

                    if (closeScreenWhenFinished)
                    {
                        FishingManager.Get().DeactivateTrashToBucketScreen();
                    }
                    // Scale is restored before deactivating, so the next use starts at full size.
                    transform.localScale = new Vector3(1, 1, 1);

                    isThrowingToWater = false;
                    transform.position = startPos;
                    // A trash thrown back goes back to the hidden pool, to be launched again.
                    FishingManager.Get().trashManager.GetComponent<TrashManager>().TrashDroppedIntoSea(id);
                    gameObject.SetActive(false);
                    break;
                }

                Vector2 deltaMove = velocity * Time.deltaTime;
                transform.position += new Vector3(deltaMove.x, deltaMove.y, 0);

                float scale = 1 - (throwToWaterTimeCounter / throwToWaterTime);
                transform.localScale = new Vector3(scale, scale, scale);
            }
        }
        #endregion
        #endregion

        #region Trash To Bucket Method & Update
        #region Update
        /// <summary>
        /// Stops the screen countdown and adds the item to the bucket. The sprite is cleared so
        /// only the bucket's copy is visible. After successTime realtime seconds, the screen closes
        /// and the item is deactivated.
        /// </summary>
        IEnumerator TrashToBucket(Bucket bucket)
        {
            FishingManager.Get().StopTrashToBucketScreenCountdown();
            bucket.AddTrash(this);
            GetComponent<SpriteRenderer>().sprite = null;

            yield return new WaitForSecondsRealtime(successTime);

            // 전체 창 닫기
            FishingManager.Get().DeactivateTrashToBucketScreen();

            gameObject.SetActive(false);
        }
        #endregion
        #endregion
    }
}
