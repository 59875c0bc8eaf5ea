/*
 * Steers an object around a rectangle each frame. It turns away from the last known hook point
 * when within dangerDistanceFromHook, turns back when within 2 units of an edge, and otherwise
 * switches to a random turn every few seconds. The turn state ramps currentTurnAcceleration toward
 * targetTurnAcceleration and bends direction along its clockwise perpendicular; the object then
 * moves along direction and faces it. Hook points arrive through UpdateHookPos after a realtime
 * delay. Stop and StartFromRandPos toggle movement together with the matching ripple effect from
 * FishingManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames
{
    namespace Fishing
    {

        public class SwimmingItem : MonoBehaviour
        {

            public int id;

            public float speed = 1;
            public float dangerSpeed = 1.5f;
            public float targetTurnAcceleration = 1.0f;
            public float currentTurnAcceleration;
            public float accelerationValue = 1.0f;
            public float dangerAccelerationValue = 1.0f;
            public float cornerAccelerationValue = 2.0f;
            public float dangerDistanceFromHook = 2;
            public float turnSwapMinTime = 1.0f;
            public float turnSwapMaxTime = 5.0f;
            public float turnSwapTime;
            /// <summary>
            /// Realtime seconds before a reported hook point takes effect.
            /// </summary>
            public float hookPosUpdateTime = 1.0f;

            public Vector2 direction;
            public Vector2 minBounds;
            public Vector2 maxBounds;
            /// <summary>
            /// Point avoided by the danger check; it holds its inspector value until the first
            /// delayed update lands.
            /// </summary>
            public Vector2 hookPos;

            private bool isInDanger;
            private bool isNearToCorners;
            private bool isMove = true;

            public void SetBounds(Vector2 _minBounds, Vector2 _maxBounds)
            {
                minBounds = _minBounds;
                maxBounds = _maxBounds;
            }

            public void UpdateHookPos(Vector2 newHookPos)
            {
                StartCoroutine(UpdateHookPosCoroutine(newHookPos));
            }

            private IEnumerator UpdateHookPosCoroutine(Vector2 newHookPos)
            {
                // Each call runs its own coroutine, and since every delay is equal, successive
                // clicks are applied in click order.
                yield return new WaitForSecondsRealtime(hookPosUpdateTime);

                hookPos = newHookPos;
            }

            public void StartFromRandPos()
            {
                isMove = true;
                // Only the position is randomized; direction and turn state carry over from before
                // the stop.
                transform.position = new Vector3(Random.Range(minBounds.x, maxBounds.x), Random.Range(minBounds.y, maxBounds.y), 0);
                WaterRippleEffect rippleEffect = FishingManager.Get().GetRippleEffectByTarget(gameObject);
                if (rippleEffect)
                    rippleEffect.SetActive(true);
            }

            public void Stop()
            {
                isMove = false;
                WaterRippleEffect rippleEffect = FishingManager.Get().GetRippleEffectByTarget(gameObject);
                if (rippleEffect)
                    rippleEffect.SetActive(false);

            }

        // Update is called once per frame
        void Update() {
                if (!isMove)
                    return;

                Vector2 hookDir = new Vector2(hookPos.x - transform.position.x, hookPos.y - transform.position.y);
                float distance = hookDir.magnitude;
                if (distance <= dangerDistanceFromHook)
                {
                    if (!isInDanger)
                    {
                        // The turn side is chosen once on entering the danger radius and kept
                        // while inside it.
                        isInDanger = true;

                        // A positive cross z means the hook is counterclockwise of direction, and
                        // a target of +1 turns clockwise, away from it.
                        if (Vector3.Cross(direction, hookDir).z > 0)
                            targetTurnAcceleration = 1.0f;
                        else
                            targetTurnAcceleration = -1.0f;
                    }
                }
                else
                {
                    isInDanger = false;
                }

                if(!isInDanger)
                {
                    Vector2 currentPos = transform.position;
                    // Edges are tested right, left, top, bottom, and the first one within 2 units
                    // wins; this is re-evaluated every frame. Facing up (0,1) near the right edge,
                    // Cross(up, right).z is -1, so the target is -1 and the object turns
                    // counterclockwise, away from that edge.
                    if (currentPos.x + 2 >= maxBounds.x)
                    {
                        isNearToCorners = true;
                        if (Vector3.Cross(direction, Vector2.right).z > 0)
                            targetTurnAcceleration = 1.0f;
                        else
                            targetTurnAcceleration = -1.0f;
                    }
                    else if (currentPos.x - 2 <= minBounds.x)
                    {
                        isNearToCorners = true;
                        if (Vector3.Cross(direction, Vector2.left).z > 0.0f)
                            targetTurnAcceleration = 1.0f;
                        else
                            targetTurnAcceleration = -1.0f;
                    }
                    else if (currentPos.y + 2 >= maxBounds.y)
                    {
                        isNearToCorners = true;
                        if (Vector3.Cross(direction, Vector2.up).z > 0)
                            targetTurnAcceleration = 1.0f;
                        else
                            targetTurnAcceleration = -1.0f;
                    }
                    else if (currentPos.y - 2 <= minBounds.y)
                    {
                        isNearToCorners = true;
                        if (Vector3.Cross(direction, Vector2.down).z > 0)
                            targetTurnAcceleration = 1.0f;
                        else
                            targetTurnAcceleration = -1.0f;
                    }
                    else
                    {
                        isNearToCorners = false;
                    }
                }

                // A new random turn is rolled only in open water once the timer runs out. The
                // timer keeps counting down in danger or near edges, so a roll can happen on the
                // first free frame.
                if (!isInDanger && !isNearToCorners && turnSwapTime <= 0)
                {
                    turnSwapTime = Random.Range(turnSwapMinTime, turnSwapMaxTime);
                    float prevTargetTurnAcceleration = targetTurnAcceleration;
                    do
                    {
                        // The integer overload excludes its maximum, giving -1, 0 or 1, and the
                        // loop rerolls until the result differs from the previous target.
                        targetTurnAcceleration = Random.Range(-1, 2);
                    } while (prevTargetTurnAcceleration == targetTurnAcceleration); // target turn acceleration may not be equal with previous one
                    currentTurnAcceleration = 0.0f;
                }
                else
                {
                    turnSwapTime -= Time.deltaTime;
                }

                // Ramps toward the target by one unit per second; going from 0 to -1 takes one
                // second of frames, then the value snaps to the target. A target of 0 skips this
                // branch, so the division by its magnitude never sees zero.
                if (Mathf.Abs(currentTurnAcceleration) < Mathf.Abs(targetTurnAcceleration))
                    currentTurnAcceleration += targetTurnAcceleration / Mathf.Abs(targetTurnAcceleration) * Time.deltaTime;
                else
                    currentTurnAcceleration = targetTurnAcceleration;

                float offsetedAccelerationValue;
                if (isInDanger)
                {
                    offsetedAccelerationValue = dangerAccelerationValue;
                } else if (isNearToCorners)
                {
                    offsetedAccelerationValue = cornerAccelerationValue;
                }
                else
                {
                    offsetedAccelerationValue = accelerationValue;
                }

                // Clockwise perpendicular of direction, scaled by the turn state and the current
                // mode's turn strength; positive turn values bend the path clockwise.
                Vector2 turnDir = new Vector2(direction.y, -direction.x) * currentTurnAcceleration * offsetedAccelerationValue;

                // Direction is weighted by speed before the turn is added, so a higher speed makes
                // the same turn bend less. Danger and edges both use dangerSpeed here, while the
                // move below uses it only in danger.
                direction = (direction * ((isInDanger || isNearToCorners) ? dangerSpeed : speed) + turnDir * Time.deltaTime).normalized;
                Vector2 deltaMove = direction * ((isInDanger) ? dangerSpeed : speed) * Time.deltaTime;

                transform.position += new Vector3(deltaMove.x, deltaMove.y, 0);
                // Rotates the object so its up axis points along the motion.
                transform.up = direction;
            }
        }

    }
}
