/*
 * Moves an item along a random straight path inside the sea bounds that avoids the hook, fading it
 * in and out, and reports its index when the path ends. Launch picks a start point at least
 * minLaunchDistanceFromHook from the hook, plus a random distance and speed. It then rerolls the
 * direction until the end point is in bounds and a temporary collider strip along the path does
 * not contain the hook. MoveCoroutine runs the motion and calls the handler, and OnCatched stops
 * it early so the handler never runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.Fishing
{
    public class Trash : MonoBehaviour
    {
        public float minLaunchDistanceFromHook = 2;
        public float minAlpha = 0.0f;
        public float maxAlpha = 1.0f;

        public bool isCatched;
        public int id;

        public Vector2 direction;
        public float minDistance;
        public float maxDistance;
        public float minSpeed;
        public float maxSpeed;

        private Vector2 minBounds;
        private Vector2 maxBounds;
        private float distance;
        private float speed;
        private Coroutine moveCoroutine;
        private PolygonCollider2D polyCollider;

        public void SetBounds(Vector2 _minBounds, Vector2 _maxBounds)
        {
            minBounds = _minBounds;
            maxBounds = _maxBounds;
        }

        public delegate void PathEnded(int trashIndex);

        public void Launch(PathEnded onPathEndedHandler = null, int trashIndex = -1)
        {
            // The collider is added on the first launch and reused afterwards; it stays disabled
            // between launches, so it only matters for the path test.
            if (polyCollider == null)
                polyCollider = gameObject.AddComponent<PolygonCollider2D>();

            Vector3 hookPos = FishingManager.Get().hook.transform.position;
            // The bounds must leave room for a point this far from the hook, or this loop never
            // ends.
            do
            {
                transform.position = new Vector3(Random.Range(minBounds.x, maxBounds.x), Random.Range(minBounds.y, maxBounds.y), 0);
            } while ((transform.position - hookPos).magnitude < minLaunchDistanceFromHook); // trashes may not be near to new hook

            distance = Random.Range(minDistance, maxDistance);
            speed = Random.Range(minSpeed, maxSpeed);
            Vector2 newPos;
            Collider2D hitCollider;

            polyCollider.enabled = true;
            do
            {
                direction = Random.insideUnitCircle.normalized;

                Vector2 currPos = transform.position;
                Vector2 leftDir = new Vector2(-direction.y, direction.x);
                Vector2 rightDir = new Vector2(direction.y, -direction.x);
                float colliderWidth = 1.5f;

                // A strip 1.5 units to each side of the path and three times the path's length, in
                // the object's local space, reaching ahead from its start.
                polyCollider.SetPath(0, new Vector2[] {
                    leftDir * colliderWidth,
                    rightDir * colliderWidth,
                    rightDir * colliderWidth + direction * distance * 3,
                    leftDir * colliderWidth + direction * distance * 3
                });
                hitCollider = Physics2D.OverlapPoint(hookPos);

                newPos = currPos + direction * distance;
            } while (hitCollider == polyCollider //hook may not lie on the path
                    || (newPos.x < minBounds.x || newPos.x > maxBounds.x || newPos.y < minBounds.y || newPos.y > maxBounds.y)); // final position must lie in field
            // Disabled again because otherwise the catch check at the hook point would find this
            // Trash through the strip.
            polyCollider.enabled = false;

            moveCoroutine = StartCoroutine(MoveCoroutine(onPathEndedHandler, trashIndex));
        }

        private IEnumerator MoveCoroutine(PathEnded onPathEndedHandler, int trashIndex)
        {
            // Direction is unit length, so this is distance divided by speed; a speed of zero
            // would make the path never end.
            float finishTime = (direction * distance).magnitude / speed;
            float finishTimeCounter = 0;
            float half = finishTime / 2f;
            
            // The color is read once, so only alpha changes while the item moves.
            Color color = GetComponent<SpriteRenderer>().color;


            while (true)
            {
                yield return new WaitForEndOfFrame();
                finishTimeCounter += Time.deltaTime;
                if (finishTimeCounter >= finishTime)
                {
                    // The handler runs once, on the frame the path time runs out, and that frame
                    // takes no step.
                    if (onPathEndedHandler != null)
                        onPathEndedHandler(trashIndex);
                    moveCoroutine = null;
                    break;
                }

                float delta = Mathf.Abs(finishTimeCounter - half);
                // Alpha follows a triangle, with minAlpha at both ends and maxAlpha at the
                // midpoint. For a 4-second path at 1 second, delta is 1 and the factor (2 - 1) / 2
                // is 0.5.
                float alpha = Mathf.Lerp(minAlpha, maxAlpha, (half - delta) / half);
                GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, alpha);

                Vector2 deltaMove = direction * speed * Time.deltaTime;
                // Caps the step at distance units per second when speed is greater than distance.
                if(deltaMove.magnitude > (direction * distance * Time.deltaTime).magnitude)
                    deltaMove = direction * distance * Time.deltaTime;

                transform.position += new Vector3(deltaMove.x, deltaMove.y, 0);
            }
        }

        public void OnCatched()
        {
            if(moveCoroutine != null)
                StopCoroutine(moveCoroutine);
        }
    }
}
