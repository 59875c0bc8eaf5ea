/*
 * Runs the fishing mini-game and holds the shared state that other fishing components reach
 * through Get. MiniGameStart registers the instance, totals bucket capacity and hands the sea
 * bounds to the swimming items and to hook_new. Each frame, unless the catch screen is up, it
 * tests for a catch at hook while hook_new is not flying. A click throws hook_new and sends the
 * point to every swimming item. A catch opens the screen, stops the swimming items and starts a
 * countdown that throws the item back to the water. Bucket drops adjust a counter that changes the
 * sea sprite and ends the game at full capacity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZENLALIO.MiniGames.Fishing;

namespace ZENLALIO.MiniGames
{
    public class FishingManager : MiniGameManager
    {

        public float hookMoveSpeed = 10f;
        public float hookThrowTime = 1f;
        public float hookGetBackTime = 2f;
        public int trashToBucketScreenTime = 3;

        public GameObject sea;
        public GameObject fishingLine;
        public GameObject hook;
        public GameObject hook_new;
        public GameObject rippleEffect;
        public GameObject trashToBucketScreen;
        public GameObject trashToBucketScreenCountdown;
        public GameObject draggingItem;
        public GameObject trashManager;
        public GameObject[] swimmingItems;
        public GameObject[] buckets;
        public Sprite[] seaSprites;

        public Vector2 seaMinBounds;
        public Vector2 seaMaxBounds;
        public ItemData[] itemCollection;

        public GameObject SoundinBucket;
        public GameObject SoundFindItem;
        public GameObject ThrowSound;
        public GameObject SoundSea;

        public Sprite[] numbers;

        private static FishingManager instance;

        private int numOfTrashesOnBuckets;
        private int maxNumOfTrashesOnBuckets;

        private bool isHookThrown;
        private bool isTrashToBucketScreenActivated;
        private bool isPrevCatchedWasFish;

        public bool canClickToBucket;

        private Coroutine hookThrowCoroutine;
        private Coroutine trashToBucketScreenTimeCoroutine;

        public static FishingManager Get()
        {
            return instance;
        }

        public override void MiniGameStart(MiniGameData data = null)
        {
            if (GameManager.Get().settings.soundOn)
                Instantiate(SoundSea, transform);

            base.MiniGameStart();

            // Registered after base.MiniGameStart and the sea sound, and Get returns null until
            // this point.
            instance = this;
            FixCameraAspectRatio();

            StartCoroutine(Skip());

            // Adds each bucket's capacity onto the running field; reaching this total ends the
            // game.
            for (int i = 0; i < buckets.Length; i++)
                maxNumOfTrashesOnBuckets += buckets[i].GetComponent<Bucket>().maxNumOfTrashes;

            for (int i = 0; i < swimmingItems.Length; i++)
                swimmingItems[i].GetComponent<SwimmingItem>().SetBounds(seaMinBounds, seaMaxBounds);
            
            hook_new.GetComponent<Hook>().SetBounds(seaMinBounds, seaMaxBounds);
            
            // A ripple effect targeting draggingItem must exist on rippleEffect, or this call
            // throws.
            GetRippleEffectByTarget(draggingItem).SetActive(false);
        }

        public override void MiniGameEnd()
        {
            base.MiniGameEnd();

            MiniGameResult result = new MiniGameResult();
            result.name = name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        private void Update()
        {
            if (!isTrashToBucketScreenActivated)
            {
                // Catches are only tested while hook_new is not in flight, and they are tested at
                // the position of hook.
                if (!hook_new.GetComponent<Hook>().IsThrowing())
                    CheckForTheCatch();

                Camera camera = Camera.GetComponent<Camera>();

                if (Input.GetMouseButtonDown(0))
                {
                    // The world point becomes a Vector2 in the calls below, which drops its z.
                    Vector3 target = camera.ScreenToWorldPoint(Input.mousePosition);
                    hook_new.GetComponent<Hook>().ThrowHook(target);
                    // The swimming items receive the point even when ThrowHook refuses the throw.
                    for (int i = 0; i < swimmingItems.Length; i++)
                        swimmingItems[i].GetComponent<SwimmingItem>().UpdateHookPos(target);
                }
            }
        }

        public void AddedTrashToBucket(int itemID)
        {
            numOfTrashesOnBuckets++;

            trashManager.GetComponent<TrashManager>().TrashDroppedIntoBucket(itemID);

            UpdateSeaStateAndCheckIsWinned();

            if (GameManager.Get().settings.soundOn)
                Instantiate(SoundinBucket, transform);

        }

        
        public void RemovedTrashFromBucket(int itemID)
        {
            // Undoes the count from AddedTrashToBucket and returns the entry to TrashManager's
            // hidden set.
            numOfTrashesOnBuckets--;

            trashManager.GetComponent<TrashManager>().TrashDroppedIntoSea(itemID);

            if (GameManager.Get().settings.soundOn)
                Instantiate(ThrowSound, transform);

            UpdateSeaStateAndCheckIsWinned();
        }

        private void UpdateSeaStateAndCheckIsWinned()
        {
            // Equality with total capacity ends the game; the sprite update below still runs after
            // MiniGameEnd.
            if (numOfTrashesOnBuckets == maxNumOfTrashesOnBuckets)
                MiniGameEnd();

            int spriteCount = seaSprites.Length;
            // Integer division: 10 trashes over 4 sprites gives step 2, so sprites 0..3 cover
            // counts 1..8 and counts 9 or 10 change nothing; with a step of 0 (fewer trashes
            // than sprites) no count matches.
            int step = maxNumOfTrashesOnBuckets / spriteCount;
            int currentSprite = 0;
            for (int i = step; i <= maxNumOfTrashesOnBuckets && currentSprite < spriteCount; i += step)
            {
                // Sprite k covers counts above k*step up to (k+1)*step, so with a step of 2 a
                // count of 3 shows sprite 1.
                if (numOfTrashesOnBuckets > i - step && numOfTrashesOnBuckets <= i)
                    sea.GetComponent<SpriteRenderer>().sprite = seaSprites[currentSprite];

                currentSprite++;
            }
        }

        public void CheckForTheCatch()
        {
            // All colliders at the hook point are read, and the first one carrying a SwimmingItem
            // or Trash decides the catch.
            Collider2D[] hitColliders = Physics2D.OverlapPointAll(hook.transform.position);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                SwimmingItem item = hitColliders[i].GetComponent<SwimmingItem>();
                if (item != null)
                {
                    ItemData itemData = ItemData.GetItemDataByID(itemCollection, item.id);
                    ActivateTrashToBucketScreen(itemData, false);
                    break;
                }

                Trash trash = hitColliders[i].GetComponent<Trash>();
                if (trash != null)
                {
                    ItemData itemData = ItemData.GetItemDataByID(itemCollection, trash.id);
                    ActivateTrashToBucketScreen(itemData, true);
                    // Only trash is reported to TrashManager; a caught swimming item is simply
                    // stopped along with the rest.
                    trashManager.GetComponent<TrashManager>().TrashCatched(trash.id);
                    break;
                }
            }
        }

        public WaterRippleEffect GetRippleEffectByTarget(GameObject target)
        {
            // Ripple effects are components on one object, matched by their target field; the
            // method returns null when none matches.
            WaterRippleEffect[] rippleEffects = rippleEffect.GetComponents<WaterRippleEffect>();
            for (int i = 0; i < rippleEffects.Length; i++)
            {
                if (rippleEffects[i].target == target)
                    return rippleEffects[i];
            }

            return null;
        }

        public void ActivateTrashToBucketScreen(ItemData itemData, bool isTrash)
        {
            // While this flag is set, Update ignores clicks and catch checks.
            isTrashToBucketScreenActivated = true;
            trashToBucketScreen.SetActive(true);

            draggingItem.SetActive(true);
            DraggingItem item = draggingItem.GetComponent<DraggingItem>();
            item.SetItemData(itemData);

            // The handle is kept so StopTrashToBucketScreenCountdown can cancel the countdown.
            trashToBucketScreenTimeCoroutine = StartCoroutine(TrashToBucketScreenTimeUpdate());

            for (int i = 0; i < swimmingItems.Length; i++)
                swimmingItems[i].GetComponent<SwimmingItem>().Stop();
        }

        private IEnumerator TrashToBucketScreenTimeUpdate()
        {
            // numbers is indexed by seconds left, so it needs trashToBucketScreenTime + 1 sprites.
            // With 3, it shows 3, 2, 1 and 0 one real second apart, unaffected by time scale.
            trashToBucketScreenCountdown.GetComponent<SpriteRenderer>().sprite = numbers[trashToBucketScreenTime];
            for (int i = trashToBucketScreenTime - 1; i >= 0; i--)
            {
                yield return new WaitForSecondsRealtime(1);
                trashToBucketScreenCountdown.GetComponent<SpriteRenderer>().sprite = numbers[i];
            }


            // When the countdown runs out, the item is thrown back to the water from where it is
            // being dragged.
            draggingItem.GetComponent<DraggingItem>().ThrowToWater(draggingItem.transform.position, false, true);

            if (GameManager.Get().settings.soundOn)
                Instantiate(ThrowSound, transform);
        }

        public void DeactivateTrashToBucketScreen()
        {
            StopTrashToBucketScreenCountdown();
            isTrashToBucketScreenActivated = false;
            trashToBucketScreen.SetActive(false);

            // Swimming items restart at random positions, not where they stopped.
            for (int i = 0; i < swimmingItems.Length; i++)
                swimmingItems[i].GetComponent<SwimmingItem>().StartFromRandPos();
        }

        public void StopTrashToBucketScreenCountdown()
        {
            // Clearing the handle makes repeat calls do nothing.
            if (trashToBucketScreenTimeCoroutine != null)
            {
                StopCoroutine(trashToBucketScreenTimeCoroutine);
                trashToBucketScreenTimeCoroutine = null;
            }
        }
    }
}
