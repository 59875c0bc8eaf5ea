/*
 * Flies a hook object in a straight line to a clicked point inside a rectangle, one throw at a
 * time, while aiming the hands and the fishing line at it. ThrowHook checks the isThrowing guard
 * and the bounds, then starts HookCoroutine. The coroutine moves the hook every frame for
 * hookThrowTime seconds and clears the guard when it ends. Each frame, the hook's signed angle
 * from the hands' up axis picks the line anchor and the hands' facing. Once that angle passes 20
 * degrees, the hands also rotate toward the hook. The hook stays where the flight ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENLALIO.MiniGames
{

    namespace Fishing
    {

        public class Hook : MonoBehaviour {
            
            public float hookGetBackTime = 3;
            /// <summary>
            /// Flight duration in seconds; it also divides the distance to give the flight speed.
            /// </summary>
            public float hookThrowTime = 1;
            public float hookGetBackAngle = 20;
            public float handsRotateSpeed = 1f;
            public GameObject hands_Target;
            public GameObject hands;
            public GameObject hook;
            public GameObject hook_target_left;
            public GameObject hook_target_right;
            public GameObject fishingLine_Target;
            public GameObject fishingLine;
            /// <summary>
            /// Inclusive rectangle that throw targets must lie in; set through SetBounds.
            /// </summary>
            public Vector2 minBounds;
            public Vector2 maxBounds;

            public GameObject HookSound;

            /// <summary>
            /// True from an accepted ThrowHook until its coroutine finishes, and further throws are
            /// refused meanwhile.
            /// </summary>
            private bool isThrowing;
            
            public void SetBounds(Vector2 _minBounds, Vector2 _maxBounds)
            {
                minBounds = _minBounds;
                maxBounds = _maxBounds;
            }

            /* Hook may only be in fishing area
             * so if this function retrns false, 
             * then new hook does not thrown
             **/
            private bool IsPointInBounds(Vector2 point)
            {
                if (point.x >= minBounds.x && point.x <= maxBounds.x && point.y >= minBounds.y && point.y <= maxBounds.y)
                    return true;

                return false;
            }

            public bool IsThrowing()
            {
                return isThrowing;
            }

            public bool ThrowHook(Vector2 target)
            {
                if (isThrowing || !IsPointInBounds(target))
                    return false;

                if (GameManager.Get().settings.soundOn)
                    Instantiate(HookSound, FishingManager.Get().transform);

                // Set before the coroutine starts, so a second call in the same frame is already
                // refused.
                isThrowing = true;

                Vector2 fromDir = hook.transform.position - hands_Target.transform.position;
                Vector2 toDir = target - new Vector2(hands_Target.transform.position.x, hands_Target.transform.position.y);
                float angle = Vector2.Angle(Vector3.right, Vector3.forward);
                float getBackDirectionFlag = (toDir.x > 0) ? 1 : -1;

                StartCoroutine(HookCoroutine(target, getBackDirectionFlag));
                return true;
            }

            private IEnumerator HookCoroutine(Vector2 targetPos, float getBackDirection)
            {
                float counter = 0.0f;
                LineRenderer line = fishingLine.GetComponent<LineRenderer>();
                Vector2 hands_TargetPos = hands_Target.transform.position;
                // The flight starts from wherever the hook currently is, so each throw continues
                // from where the previous one ended.
                Vector2 start = hook.transform.position;
                Vector2 displacement = targetPos - start;
                // Constant speed that covers the whole displacement in hookThrowTime; for example,
                // 6 units over 1 second moves 6 units per second. A hookThrowTime of zero ends the
                // loop on its first pass without moving.
                float speed = displacement.magnitude / hookThrowTime;


                while (true)
                {
                    yield return new WaitForEndOfFrame();
                    counter += Time.deltaTime;
                    // The frame that reaches hookThrowTime ends the flight without a final step,
                    // so the hook stops within one frame's step of the target.
                    if (counter >= hookThrowTime)
                        break;


                    Vector2 deltaMove = displacement.normalized * speed * Time.deltaTime;
                    hook.transform.position += new Vector3(deltaMove.x, deltaMove.y, 0);
                    Vector2 hookPos = hook.transform.position;

                    // The hands' up axis is read live, so rotations applied in earlier frames
                    // shift the angle, while the origin stays at the hands' start position.
                    Vector2 from = hands_Target.transform.up;
                    Vector2 to = hookPos - hands_TargetPos;
                    
                    
                    float angle = Vector2.Angle(from, to);
                    Vector3 cross = Vector3.Cross(from, to);
                    // Vector2.Angle is unsigned; a positive cross z means the hook is
                    // counterclockwise of up, and that side is made negative.
                    if (cross.z > 0)
                        angle *= -1;

                    if (angle > 0) 
                        line.SetPosition(1, hook_target_left.transform.position);
                    else
                        line.SetPosition(1, hook_target_right.transform.position);

                    hands.transform.localRotation = Quaternion.Euler(0, (angle > 0) ? 180 : 0, 0);
                    
                    // Only the part beyond 20 degrees is turned. With up (0,1) and a hook offset
                    // of (1,1), the angle is 45, so the hands rotate 25 degrees clockwise and
                    // leave the hook 20 degrees off their up axis.
                    float deltaAngle = Mathf.Abs(angle) - 20;
                    if (deltaAngle > 0)
                    {
                        Vector3 eulerAngles = hands_Target.transform.eulerAngles;

                        hands_Target.transform.rotation = Quaternion.Euler(eulerAngles + new Vector3(0, 0, (angle > 0) ? -deltaAngle : deltaAngle));
                    }
                    
                    // The line's start point is refreshed every frame so it follows the rotated
                    // hands.
                    line.SetPosition(0, fishingLine_Target.transform.position);
                }


                if (GameManager.Get().settings.soundOn)
                    Instantiate(HookSound, FishingManager.Get().transform);

                // Cleared only after the landing sound, which allows the next throw.
                isThrowing = false;
            }
        }

    }
}
