/*
 * Runs a story-ordering puzzle. StartGame numbers the slots and images, then deals the images to
 * slots in random order. Slots report hover and drop; Place swaps the dragged slot's image with
 * the hovered slot's image, or snaps it back when no slot is hovered. Submit ends the mini-game
 * when every slot holds the image with its own index. Otherwise it hides the canvas and plays the
 * CagedSevan animation, and the animation's end calls EndAnimate to reshuffle and show the canvas
 * again.
 */
namespace ZENLALIO.MiniGames
{
    using System.Collections.Generic;
    using UnityEngine;

    public class TrueStoryManager : MiniGameManager
    {
        public Transform[] slots;
        public Transform[] images;
        public ZENLALIO.MiniGames.TrueStory.CagedSevan cagedSevan;
        public bool playing = true;
        /// <summary>
        /// -1 means no slot is under the cursor; Slot.OnMouseExit resets it to this value.
        /// </summary>
        private int hoveringSlotIndex = -1;
        public AudioSource audioSource;

        public override void MiniGameStart(MiniGameData data = null)
        {
            FixCameraAspectRatio();
            StartCoroutine(Skip());
            Debug.Log("Start");
            StartGame();

        }

        public void StartGame()
        {
            // The sound setting is checked on each StartGame, including reshuffles after a wrong
            // answer.
            if (!GameManager.Get().settings.soundOn)
            {
                audioSource.enabled = false;
            }
            playing = true;
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().index = i;
                // Gives each slot the back-reference that its mouse handlers use.
                slots[i].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().trueStoryManager = GetComponent<TrueStoryManager>();
            }

            for (int i = 0; i < images.Length; i++)
            {
                images[i].GetComponent<ZENLALIO.MiniGames.TrueStory.TSImage>().index = i;
            }
            // Shuffles by drawing without replacement, so no image goes to two slots; slots must
            // not outnumber images. With three images: slot 0 draws position 1 of [0,1,2] and gets
            // image 1, slot 1 draws position 0 of [0,2] and gets image 0, and slot 2 gets image 2.
            List<int> indexes = new List<int>();
            for (int i = 0; i < images.Length; i++)
            {
                indexes.Add(i);
            }
            for (int i = 0; i < slots.Length; i++)
            {
                int chosenIndex = Random.Range(0, indexes.Count);
                int index = indexes[chosenIndex];
                slots[i].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image = images[index];
                Vector3 position = slots[i].transform.position;
                // -10 is the resting depth for images; the drag handler uses -15.
                position.z = -10.0f;
                images[index].position = position;
                indexes.RemoveAt(chosenIndex);
            }
        }

        public override void MiniGameEnd()
        {
            Debug.Log("END");
            MiniGameResult result = new MiniGameResult();
            result.name = this.name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        public void Hover(int index)
        {
            hoveringSlotIndex = index;
        }

        public void Place(int index)
        {
            // Dropped outside any slot, so the image returns to its own slot's position.
            if (hoveringSlotIndex == -1)
            {
                Vector3 position = slots[index].transform.position;
                position.z = -10.0f;
                slots[index].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image.transform.position = position;
            }
            else
            {
                // Swaps the two slots' images, then moves each image to its new slot at z -10. If
                // the hovered slot is the dragged slot itself, the swap changes nothing and the
                // image just snaps back.
                Transform hoveredImage = slots[hoveringSlotIndex].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image;
                slots[hoveringSlotIndex].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image = slots[index].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image;
                slots[index].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image = hoveredImage;
                Vector3 position = slots[hoveringSlotIndex].transform.position;
                position.z = -10.0f;
                slots[hoveringSlotIndex].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image.transform.position = position;
                position = slots[index].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().transform.position;
                position.z = -10.0f;
                slots[index].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image.transform.position = position;
            }
            // The place sound plays for both a swap and a snap-back.
            PlayPlaceSound();
        }

        bool CheckSequance()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Returns at the first slot whose index differs from the TSImage index of the
                // image it holds.
                if (slots[i].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().index != slots[i].GetComponent<ZENLALIO.MiniGames.TrueStory.Slot>().image.GetComponent<ZENLALIO.MiniGames.TrueStory.TSImage>().index)
                {
                    return false;
                }
            }
            return true;
        }

        void PlayPlaceSound()
        {
            audioSource.Play();
        }

        public void Submit()
        {
            if (CheckSequance() == true)
            {
                MiniGameEnd();
            }
            else
            {
                // Setting playing to false makes Slot ignore the mouse until EndAnimate calls
                // StartGame again.
                cagedSevan.gameObject.SetActive(true);
                canvas.gameObject.SetActive(false);
                cagedSevan.Activate();
                playing = false;
            }
        }

        public void EndAnimate()
        {
            // StartGame reshuffles the images and sets playing back to true.
            StartGame();
            cagedSevan.gameObject.SetActive(false);
            canvas.gameObject.SetActive(true);
        }
    }
}
