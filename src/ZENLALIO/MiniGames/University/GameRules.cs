/*
 * Runs a mm:ss countdown and tracks the highest gift count that doors report. SetMaxGift keeps the
 * maximum. At half of CriticalGiftNum it turns on LevelModifier and every PieceController's
 * falling pieces, and at CriticalGiftNum it restarts the main level. Update ends the mini-game
 * when both minutes and seconds reach zero.
 */
namespace ZENLALIO.MiniGames.University
{
using UnityEngine;

    public class GameRules : MonoBehaviour
    {

        public TextMesh timeMesh;
        public Vector2 GameLength;
        public float seconds, minutes;
        string time;
        int MaxGift;
        public int CriticalGiftNum;

        public void SetMaxGift(int giftCount)
        {
            if (giftCount > MaxGift)
            {
                MaxGift = giftCount;
            }

            // Integer division: with CriticalGiftNum 5, this stage starts at 2 gifts.
            if (MaxGift >= CriticalGiftNum / 2 ) {
                this.GetComponent<LevelModifier> ().SetSeekAndDestroy (true);
                PieceController[] objects = FindObjectsOfType<PieceController>();

                foreach (PieceController item in objects) {
                    item.SeekAndDestroy (true);
                }
            }

            if (MaxGift >= CriticalGiftNum)
            {
                UniversityManger.Get().RestartMainLevel();
            }
        }

        // Use this for initialization
        void Start ()
        {
            minutes = GameLength.x;
            seconds = GameLength.y;


        }
	
        // Update is called once per frame
        void Update ()
        {
            seconds -= Time.deltaTime;
            if (minutes <= 0 && seconds <= 0)
            {
                UniversityManger.Get().MiniGameEnd();
            }
            if (seconds <= 0)
            {
                // Borrows a minute by refilling seconds and dropping minutes by one.
                seconds = 60;
                minutes--;
            }

            // Pads each part to two digits, so 3 minutes and 7.8 seconds show as 03:07.
            string minutesText = ((int)minutes < 10) ? "0" + (int)minutes : string.Empty + (int)minutes;
            string secondsText = ((int)seconds < 10) ? "0" + (int)seconds : string.Empty + (int)seconds;
            time = minutesText + ":" + secondsText;
            timeMesh.text = time;
        }
    }
}
