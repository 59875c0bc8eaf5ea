/*
 * Draws expanding, fading ripple sprites under a target. SpawnRippleSpriteUpdate drops a ripple at
 * the tracked point on a real-time interval. UpdateRippleSpriteProps runs every frame: it grows
 * and fades each ripple over rippleSpriteDestroyTime, destroys expired ones, and shortens the
 * spawn interval as the tracked point moves faster. SetActive starts or stops only the spawner, so
 * ripples already on screen always finish fading. PlayWaterRippleEffect pins the tracked point to
 * a snapshot and turns spawning on for a set time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ZENLALIO.MiniGames.Fishing {
    public class WaterRippleEffect : MonoBehaviour {
        /// <summary>
        /// Pairs one ripple object with its age in seconds, which drives both its scale and its
        /// opacity.
        /// </summary>
        public class RippleData {
            public GameObject rippleGameObject;
            public float rippleDestroyCounter;
        }

        public GameObject target;
        public Sprite[] rippleSprites;

        private Vector3 targetPos;
        private Vector3 previousFrameTargetPos;

        /// <summary>
        /// The handle lets SetActive stop exactly this coroutine and avoid starting a second
        /// spawner while one runs.
        /// </summary>
        private Coroutine spawnRippleSpriteUpdate;
        private List<RippleData> rippleDatas = new List<RippleData>();

        private int numOfSpawnedRipples = 0;

        public float rippleSpriteStartSpawnTime = 2f;
        /// <summary>
        /// This is negative, so the spawn interval shrinks by 0.1 s for each unit per second of
        /// target speed.
        /// </summary>
        public float rippleSpriteDeltaSpawnTime = -0.1f;
        public float rippleSpriteDestroyTime = 2f;
        public float rippleSpriteMinScale = 0.1f;
        public float rippleSpriteMaxScale = 0.2f;
        public float rippleSpriteMaxOpacity = 1f;
        /// <summary>
        /// The first pass of UpdateRippleSpriteProps overwrites this before the first wait, because
        /// Start launches that coroutine before the spawner.
        /// </summary>
        public float rippleSpriteCurrentSpawnTime = 0.01f;

        private bool isActive = true;
        /// <summary>
        /// When true, ripples appear at the live target position; when false, they appear at the
        /// fixed targetPos snapshot.
        /// </summary>
        private bool isFollowToTarget = true;

        /// <summary>
        /// Only spawning is toggled; the update coroutine keeps ageing and destroying the existing
        /// ripples either way.
        /// </summary>
        public void SetActive(bool active) {
            isActive = active;

            if (isActive) {
                if (spawnRippleSpriteUpdate == null) {
                    spawnRippleSpriteUpdate = StartCoroutine(SpawnRippleSpriteUpdate());
                }
            } else {
                if (spawnRippleSpriteUpdate != null) {
                    StopCoroutine(spawnRippleSpriteUpdate);
                    spawnRippleSpriteUpdate = null;
                }
            }
        }

        private void Start() {
            previousFrameTargetPos = target.transform.position;
            StartCoroutine(UpdateRippleSpriteProps());

            if (isActive) {
                spawnRippleSpriteUpdate = StartCoroutine(SpawnRippleSpriteUpdate());
            }
        }

        private IEnumerator SpawnRippleSpriteUpdate() {
            while (true) {
                SpawnRippleSprite();
                // The interval is read anew on each loop, so a change in speed takes effect after
                // the current wait ends.
                yield return new WaitForSecondsRealtime(rippleSpriteCurrentSpawnTime);
            }
        }

        private IEnumerator UpdateRippleSpriteProps() {
            while (true) {
                // The loop walks backwards so that RemoveAt does not shift the not-yet-visited
                // entries.
                for (int i = rippleDatas.Count - 1; i >= 0; i--) {
                    rippleDatas[i].rippleDestroyCounter += Time.deltaTime;

                    // Example: with a destroy time of 2 s and an age of 0.5 s, the fraction is
                    // 0.25, giving scale 0.125 with the default limits and alpha 0.75.
                    float lifeFraction = rippleDatas[i].rippleDestroyCounter / rippleSpriteDestroyTime;
                    float scale = Mathf.Lerp(rippleSpriteMinScale, rippleSpriteMaxScale, lifeFraction);

                    rippleDatas[i].rippleGameObject.transform.localScale = new Vector3(scale, scale, scale);
                    // Alpha falls by the life fraction, so with the default maximum of 1 it
                    // reaches 0 exactly when the ripple expires.
                    rippleDatas[i].rippleGameObject.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, rippleSpriteMaxOpacity - lifeFraction);

                    if (rippleDatas[i].rippleDestroyCounter >= rippleSpriteDestroyTime) {
                        Destroy(rippleDatas[i].rippleGameObject);
                        rippleDatas.RemoveAt(i);
                    }
                }

                Vector3 deltaPos;

                if (isFollowToTarget) {
                    // The delta covers one frame; in fixed mode targetPos never changes, so after
                    // the first frame speed is 0 and the interval returns to the start value.
                    deltaPos = target.transform.position - previousFrameTargetPos;
                    previousFrameTargetPos = target.transform.position;
                } else {
                    deltaPos = targetPos - previousFrameTargetPos;
                    previousFrameTargetPos = targetPos;
                }

                // Speed in units per second; for example, moving 0.05 units in a 0.02 s frame
                // gives 2.5. A frame with no time passing (paused) counts as still.
                float speed = Time.deltaTime > 0f ? deltaPos.magnitude * (1f / Time.deltaTime) : 0f;

                // Example: start 2 s, delta -0.1 and speed 2.5 give 1.75 s; any speed of 19.5 or
                // more reaches the 0.05 s floor.
                rippleSpriteCurrentSpawnTime = rippleSpriteStartSpawnTime + rippleSpriteDeltaSpawnTime * speed;
                if (rippleSpriteCurrentSpawnTime < 0.05f) {
                    rippleSpriteCurrentSpawnTime = 0.05f;
                }
                
                yield return new WaitForEndOfFrame();
            }
        }

        private void SpawnRippleSprite() {
            GameObject sprite = new GameObject("rippleSprite");
            sprite.transform.SetParent(transform, false);

            if (isFollowToTarget) {
                sprite.transform.position = target.transform.position;
            } else {
                sprite.transform.position = targetPos;
            }
            
            sprite.AddComponent<SpriteRenderer>();
            // The index is fixed for a given array length, e.g. 2 for three sprites and 0 for
            // five, so every ripple uses the same sprite.
            sprite.GetComponent<SpriteRenderer>().sprite = rippleSprites[5 %rippleSprites.Length];
            sprite.GetComponent<SpriteRenderer>().sortingOrder = 1;

            // The ripple starts invisible until the next props pass sets it to the minimum scale.
            sprite.transform.localScale = new Vector3(0f, 0f, 0f);

            RippleData rippleData = new RippleData();
            rippleData.rippleGameObject = sprite;
            rippleDatas.Add(rippleData);

            numOfSpawnedRipples++;
        }

        /// <summary>
        /// The switch to the snapshot position is permanent, since nothing sets isFollowToTarget
        /// back to true.
        /// </summary>
        public static void PlayWaterRippleEffect(GameObject target, float playTime) {
            WaterRippleEffect rippleEffect = FishingManager.Get().GetRippleEffectByTarget(target);
            rippleEffect.targetPos = target.transform.position;
            rippleEffect.isFollowToTarget = false;

            // The coroutine runs on the looked-up effect, so it lives and dies with that object
            // rather than the caller.
            rippleEffect.StartCoroutine(rippleEffect.PlayWaterRippleEffectCoroutine(playTime));
        }

        /// <summary>
        /// Spawning stops after playTime even if it was already active before the call.
        /// </summary>
        private IEnumerator PlayWaterRippleEffectCoroutine(float playTime) {
            SetActive(true);

            yield return new WaitForSecondsRealtime(playTime);

            SetActive(false);
        }

    }
}
