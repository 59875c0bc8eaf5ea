/*
 * A base class for mini-games: subclasses override MiniGameStart, MiniGameEnd and MiniGamePause
 * and call the shared helpers. Skip loads a language-specific skip button from Resources, puts it
 * under the canvas and repeatedly plays its fade-in after skipInterval seconds and its fade-out 10
 * seconds later; clicking the button ends the current game with an empty result.
 * FixCameraAspectRatio keeps a 16:9 view. On narrower screens it enlarges the orthographic size
 * and adds black bars top and bottom; on wider screens it adds bars left and right. MiniGameResult
 * and MiniGameData carry values between games and GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


namespace ZENLALIO.MiniGames {
    public class MiniGameManager : MonoBehaviour {
        #region Fields

        public string miniGameName;
        public Camera Camera;
        public Transform canvas;
        /// <summary>
        /// The interval is in scaled seconds, since Skip uses WaitForSeconds, so it stalls while
        /// Time.timeScale is 0.
        /// </summary>
        public float skipInterval;

        #endregion

        #region Methods

        public virtual void MiniGameStart(MiniGameData data = null) {

        }

        public virtual void MiniGameEnd() {

        }

        public virtual void MiniGamePause() {

        }

        #endregion


        #region Additional

        /// <summary>
        /// The loop never exits by itself; it ends only through StopAllCoroutines or when the
        /// object is destroyed.
        /// </summary>
        public IEnumerator Skip() {

            string skipPath;
            // Every language other than Armenian falls back to the English button.
            switch (GameManager.Get().settings.language)
            {
                case Language.Armenian:
                    skipPath = "Skip/Skip-Arm";
                    break;
                case Language.English:
                    skipPath = "Skip/Skip-Eng";
                    break;
                default:
                    skipPath = "Skip/Skip-Eng";
                    break;
            }
 
            // The prefab must exist at this Resources path and carry a Button and an Animator.
            GameObject skipButton = Resources.Load(skipPath) as GameObject;
           
            skipButton = Instantiate(skipButton, canvas);
            // RemoveAllListeners clears only listeners added at runtime; persistent listeners set
            // in the Inspector stay.
            skipButton.GetComponent<Button>().onClick.RemoveAllListeners();
            skipButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                // The empty result leaves name null and result false.
                GameManager.Get().CurrentMiniGameEnd(new MiniGameResult());
            });
            // The button stays hidden until the first skipInterval has passed.
            skipButton.SetActive(false);
            while (true) {

                yield return new WaitForSeconds(skipInterval);
                skipButton.GetComponent<Animator>().Play("SkipFadeIn");

                skipButton.SetActive(true);

                skipButton.GetComponent<Button>().enabled = true;

                yield return new WaitForSeconds(10);

                skipButton.GetComponent<Animator>().Play("SkipFadeOut");
            }
        }

        // Fixing camera view
        public void FixCameraAspectRatio() {

            float targetAspect = 16.0f / 9.0f;

            float windowaspect = (float)Screen.width / (float)Screen.height;
            // Example: on 1920x1200 the aspect is 1.6, so scaleheight is 0.9 and orthographicSize
            // grows by about 11% so the full 16:9 width fits.
            float scaleheight = windowaspect / targetAspect;

            if (scaleheight < 1.0f) {

                Camera.orthographicSize /= scaleheight;
                if (canvas != null)
                {
                    // The bars use a 2x2 black texture built in code at 100 pixels per unit, so no
                    // asset is needed.
                    Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                    texture.SetPixel(0, 0, Color.black);
                    texture.SetPixel(1, 0, Color.black);
                    texture.SetPixel(0, 1, Color.black);
                    texture.SetPixel(1, 1, Color.black);
                    texture.Apply();

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.one / 2,100);


                    GameObject blocker0 = new GameObject("blocker_0");

                    GameObject blocker1 = new GameObject("blocker_1");
                    blocker0.transform.SetParent(canvas);
                    blocker1.transform.SetParent(canvas);

                    // Moving blocker1 and then blocker0 to the front leaves blocker0 at index 0
                    // and blocker1 at index 1, so both draw behind the existing canvas children.
                    blocker1.transform.SetAsFirstSibling();
                    blocker0.transform.SetAsFirstSibling();

                    blocker0.AddComponent<Image>().sprite = sprite;
                    blocker1.AddComponent<Image>().sprite = sprite;


                    // With raycastTarget off, the bars never swallow clicks meant for the UI.
                    blocker0.GetComponent<Image>().raycastTarget = false;
                    blocker1.GetComponent<Image>().raycastTarget = false;

                    // Example: on 1920x1200, a 16:9 frame at full width is 1080 px tall, leaving
                    // bars of 60 px top and bottom.
                    float barSize = (Screen.height - ((Screen.width * 9f) / 16f)) / 2;

                    // Positions and sizes here are in screen pixels. The integer division drops
                    // half a pixel on odd widths.
                    blocker0.GetComponent<RectTransform>().position = new Vector3((float)(Screen.width / 2), barSize / 2.0f, 0f);

                    blocker1.GetComponent<RectTransform>().position = new Vector3((float)(Screen.width / 2), Screen.height - barSize / 2.0f, 0f);

                    // A new RectTransform has centred anchors, so sizeDelta equals the bar's
                    // actual size.
                    blocker0.GetComponent<RectTransform>().sizeDelta = new Vector2((float)Screen.width, barSize);
                    blocker1.GetComponent<RectTransform>().sizeDelta = new Vector2((float)Screen.width, barSize);
                }
            } 
            else {
                // This branch also covers exactly 16:9. The camera size is left alone because
                // height already fits, and only the side bars are added.
                if (canvas != null)
                {
                    Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                    texture.SetPixel(0, 0, Color.black);
                    texture.SetPixel(1, 0, Color.black);
                    texture.SetPixel(0, 1, Color.black);
                    texture.SetPixel(1, 1, Color.black);
                    texture.Apply();

                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), Vector2.one / 2, 100);


                    GameObject blocker0 = new GameObject("blocker_0");

                    GameObject blocker1 = new GameObject("blocker_1");
                    blocker0.transform.SetParent(canvas);
                    blocker1.transform.SetParent(canvas);

                    blocker1.transform.SetAsFirstSibling();
                    blocker0.transform.SetAsFirstSibling();

                    blocker0.AddComponent<Image>().sprite = sprite;
                    blocker1.AddComponent<Image>().sprite = sprite;


                    blocker0.GetComponent<Image>().raycastTarget = false;
                    blocker1.GetComponent<Image>().raycastTarget = false;

                    // On 2560x1080, 16:9 needs 1920 px, so each side bar is 320 px wide; at
                    // exactly 16:9, barSize is 0 and the bars are empty.
                    float barSize = (Screen.width - ((Screen.height * 16f) / 9f)) / 2;

                    blocker0.GetComponent<RectTransform>().position = new Vector3(barSize/2f, (float)(Screen.height / 2), 0f);

                    blocker1.GetComponent<RectTransform>().position = new Vector3(Screen.width - barSize/2f,  (float)(Screen.height / 2), 0f);

                    blocker0.GetComponent<RectTransform>().sizeDelta = new Vector2(barSize ,(float)Screen.height);
                    blocker1.GetComponent<RectTransform>().sizeDelta = new Vector2(barSize, (float)Screen.height);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// This is serializable, so Unity can show and store it in the Inspector.
    /// </summary>
    [System.Serializable]
    public class MiniGameResult
    {
        public string name;
        public bool result;
        public MiniGameCallBack callBack;
    }

    /// <summary>
    /// Base type for per-game start data such as GearsData, passed to MiniGameStart.
    /// </summary>
    [System.Serializable]
    public class MiniGameData
    {
        public MiniGameCallBack callBack;
    }
}
