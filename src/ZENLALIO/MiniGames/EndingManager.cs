/*
 * Shows a sequence of pages one at a time, starting at currentPage, and advances on each click. A
 * click on the last page reports the mini game's end, and the ending flag ignores later clicks.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames {
    public class EndingManager : MiniGameManager {
        public GameObject[] pages;
        public int currentPage;
        bool ending;

        public override void MiniGameStart(MiniGameData data = null) {
            FixCameraAspectRatio();
            StartCoroutine(Skip());

            ChangePage(currentPage);
        }

        public override void MiniGameEnd() {
            ending = true;
            MiniGameResult result = new MiniGameResult();
            result.name = this.name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        private void Update() {
            if (Input.GetMouseButtonDown(0) && !ending) {
                // currentPage is incremented before the check. For example, with 3 pages, a click
                // on page index 2 makes it 3, which ends the game.
                if (++currentPage >= pages.Length) {
                    // press after the last one
                    MiniGameEnd();
                } else {
                    ChangePage(currentPage);
                }
            }
        }

        public void ChangePage(int index) {
            for (int i = 0; i < pages.Length; i++) {
                // Only the page at index stays active; an out-of-range index hides every page.
                pages[i].SetActive(i == index); 
            }
        }
    }

}
