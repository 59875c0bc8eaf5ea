/*
 * Runs the chase mini game. Ground, three background layers and obstacles scroll left, tiles are
 * recycled to the right, and obstacles are spawned and destroyed. A distance counter falls over
 * time and grows on hits. The flow is MiniGameStart, then the intro cutscene, then StartRun, then
 * per-frame Update. When distance reaches minDistance, EndRun hands over to the outro cutscene,
 * which finally calls MiniGameEnd. While isGame is true, groundSpeed follows difficultyCurve at
 * the current distance. Outside it, groundSpeed keeps its last value or is driven by the cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZENLALIO.MiniGames.CatchUran;

namespace ZENLALIO.MiniGames {
    public class CatchUranManager : MiniGameManager {
        /// <summary>
        /// The tile lists are kept ordered so that the last element is the rightmost tile; a
        /// recycled tile is placed after it.
        /// </summary>
        public List<Transform> grounds, background0s, background1s, background2s, obstacleInstances;
        public Transform[] obstacles;
        int currentGroundIndex;
        public float groundSize = 16;
        public float baseGroundSpeed;
        public float groundSpeed, backgroundSpeed0, backgroundSpeed1, backgroundSpeed2;
        public float backgroundSize = 16;
        float cameraHalfWidth;
        public float distance, maxDistance, minDistance, startDistance;
        public AnimationCurve difficultyCurve;
        public AnimationCurve fallBackPenaltyCurve;
        public float approachingSpeed;
        public Transform mCounter;
        public Text dist;
        public Vignette vignette;
        public Animator bruno;
        public bool isGame;
        string meter;

        public override void MiniGameStart(MiniGameData data = null) {
            FixCameraAspectRatio();
            StartCoroutine(Skip());

            // Screens narrower than 16:9 use their own width; wider ones are capped at 16:9.
            if ((float)Screen.width / Screen.height < 16f / 9f) {
                // For example, with orthographicSize 5, a 4:3 screen gives 5 × 4/3 ≈ 6.67, and a
                // 21:9 screen is capped at 5 × 16/9 ≈ 8.89.
                cameraHalfWidth = Camera.orthographicSize * Screen.width / Screen.height;
            } else {
                cameraHalfWidth = Camera.orthographicSize * 16f / 9f;
            }

            GameStart();
            mCounter.gameObject.SetActive(false);
            // The ground scrolls at the starting pace during the intro, before isGame turns on.
            groundSpeed = baseGroundSpeed * difficultyCurve.Evaluate(startDistance);

            // This is the unit suffix for the counter; any language other than Armenian uses "m".
            switch (GameManager.Get().settings.language) {
                case Language.Armenian:
                    meter = "մ";
                    break;

                case Language.English:
                    meter = "m";
                    break;

                default:
                    meter = "m";
                    break;
            }

        }

        void GameStart() {
            canvas.gameObject.SetActive(true);
            // The run starts only when the intro cutscene completes.
            GetComponent<CutSceneController>().ExecuteStartAnimation(() =>{
                StartRun();
            });
        }
        

        public override void MiniGameEnd() {
            StopAllCoroutines();
            MiniGameResult result = new MiniGameResult();
            result.name = this.name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        void StartRun() {
            StartCoroutine(ObstacleSpawner());
            // distance is reset to startDistance at each run start.
            distance = startDistance;
            mCounter.gameObject.SetActive(true);
            isGame = true;
        }

        void EndRun() {
            // Stopping coroutines halts the spawner and any pending penalty, so distance stops
            // changing. Clearing isGame leaves groundSpeed to the cutscene's StopGround.
            StopAllCoroutines();
            isGame = false;

            mCounter.gameObject.SetActive(false);
            // The callback is empty; the game ends from the cutscene's portal sequence.
            GetComponent<CutSceneController>().ExecuteEndAnimation(() =>{
            });
        }

        private void Update() {
            if (isGame) { groundSpeed = baseGroundSpeed * difficultyCurve.Evaluate(distance); }

            // The layers scroll at 1/2, 1/3 and 1/4 of the ground speed, which gives the parallax
            // effect.
            backgroundSpeed0 = groundSpeed / 2f;
            backgroundSpeed1 = groundSpeed / 3f;
            backgroundSpeed2 = groundSpeed / 4f;

            // The loop runs backward so that a tile moved to the end is never visited twice, and
            // tiles shifted down by RemoveAt were already handled.
            for (int i = grounds.Count-1; i >= 0; i--) {
                Vector3 pos = grounds[i].position;
                // Speed is in hundredths of a unit per sixtieth of a second. For example, a
                // groundSpeed of 10 moves the tiles 6 units per second at any frame rate.
                pos.x -= groundSpeed * Time.deltaTime * 60f * .01f;
                grounds[i].position = pos;
                // A tile is recycled once its right edge passes the left camera edge. For example,
                // with size 16 and half width 8.89, a tile at x = -16.9 has its edge at -8.9 and
                // moves to 16 units right of the last tile.
                if (pos.x + groundSize / 2f < -cameraHalfWidth) {
                    Transform current = grounds[i];
                    pos = grounds[grounds.Count - 1].position;
                    pos.x += groundSize;
                    current.position = pos;
                    grounds.RemoveAt(i);
                    grounds.Add(current);
                }
            }
            for (int i = background0s.Count-1; i >= 0; i--) {
                Vector3 pos = background0s[i].position;
                pos.x -= backgroundSpeed0 * Time.deltaTime * 60f * .01f;
                background0s[i].position = pos;
                if (pos.x + backgroundSize / 2f < -cameraHalfWidth) {
                    Transform current = background0s[i];
                    pos = background0s[background0s.Count - 1].position;
                    pos.x += backgroundSize;
                    current.position = pos;
                    background0s.RemoveAt(i);
                    background0s.Add(current);
                }
            }
            for (int i = background1s.Count-1; i >= 0; i--) {
                Vector3 pos = background1s[i].position;
                pos.x -= backgroundSpeed1 * Time.deltaTime * 60f * .01f;
                background1s[i].position = pos;
                if (pos.x + backgroundSize / 2f < -cameraHalfWidth) {
                    Transform current = background1s[i];
                    pos = background1s[background1s.Count - 1].position;
                    pos.x += backgroundSize;
                    current.position = pos;
                    background1s.RemoveAt(i);
                    background1s.Add(current);
                }
            }
            for (int i = background2s.Count-1; i >= 0; i--) {
                Vector3 pos = background2s[i].position;
                pos.x -= backgroundSpeed2 * Time.deltaTime * 60f * .01f;
                background2s[i].position = pos;
                if (pos.x + backgroundSize / 2f < -cameraHalfWidth) {
                    Transform current = background2s[i];
                    pos = background2s[background2s.Count - 1].position;
                    pos.x += backgroundSize;
                    current.position = pos;
                    background2s.RemoveAt(i);
                    background2s.Add(current);
                }
            }

            // Obstacles are destroyed 2 units past the left edge. The i-- keeps the element that
            // shifts into slot i from being skipped.
            for (int i = 0; i < obstacleInstances.Count; i++) {
                Vector3 pos = obstacleInstances[i].position;
                pos.x -= groundSpeed * Time.deltaTime * 60f * .01f;
                obstacleInstances[i].position = pos;
                if (pos.x < -(cameraHalfWidth + 2f)) {
                    Destroy(obstacleInstances[i].gameObject);
                    obstacleInstances.RemoveAt(i);
                    i--;
                }
            }

            // Counter
            if (isGame) {
                // The run ends once distance comes within 0.01 of minDistance.
                if (distance < minDistance + .01f) {
                    EndRun();

                } else {
                    // The speed is jittered by a factor between 0.6 and 1.4. For example, an
                    // approachingSpeed of 2 lowers distance by 1.2 to 2.8 per second, and the
                    // counter shows the truncated integer.
                    distance -= approachingSpeed * (.6f + Random.value * .8f) * Time.deltaTime;
                    dist.text = ((int)distance).ToString() + meter;
                }
            }
        }

        public void Hit() {
            bruno.Play("Bruno");
            vignette.Animate();
            // Each hit starts its own penalty coroutine, so overlapping hits add up.
            StartCoroutine(FallBack());
        }

        IEnumerator ObstacleSpawner() {
            // The first obstacle appears one real second after the run starts.
            yield return new WaitForSecondsRealtime(1f);

            while (true) {
                GameObject obstacle = Instantiate( obstacles[Random.Range(0, obstacles.Length)].gameObject);
                obstacle.transform.SetParent(transform);
                obstacle.SetActive(true);
                Vector3 pos = obstacle.transform.localPosition;
                // The obstacle appears 2 units beyond half a ground tile, in this object's local
                // space.
                pos.x = groundSize / 2f + 2f;
                obstacle.transform.localPosition = pos;
                obstacleInstances.Add(obstacle.transform);

                // For example, a groundSpeed of 10 gives 0.95 × (1.8 + 0.25) ≈ 1.95 s, times a
                // random 0.4 to 1.6, so the gap is about 0.78 to 3.12 s. Faster ground shortens
                // the gaps.
                yield return new WaitForSecondsRealtime(.95f * (1.8f + 2.5f / groundSpeed) * (Random.value * 1.2f + .4f));
            }
        }

        IEnumerator FallBack() {
            float startTime = Time.time, dur = fallBackPenaltyCurve.keys[fallBackPenaltyCurve.length-1].time;

            while(true) {
                // For example, a curve value of 5 held for one second adds about 20 to distance.
                // The total is capped at maxDistance.
                float addition = fallBackPenaltyCurve.Evaluate(Time.time - startTime) * Time.deltaTime * 4f;
                if (distance + addition > maxDistance) {
                    distance = maxDistance;
                } else {
                    distance += addition;
                }

                // The sample taken on the frame that passes dur is still added before the
                // coroutine exits.
                if (Time.time - startTime < dur) {
                    yield return new WaitForEndOfFrame();
                } else {
                    yield break;
                }
            }
        }
    }
}
