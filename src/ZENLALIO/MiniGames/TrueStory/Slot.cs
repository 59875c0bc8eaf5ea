/*
 * Forwards mouse events on a slot to its TrueStoryManager, but only while playing is true. Hover
 * sets or clears the hovered slot, dragging moves the slot's image under the cursor, and release
 * asks the manager to place it.
 */
namespace ZENLALIO.MiniGames.TrueStory
{
    using UnityEngine;

    public class Slot : MonoBehaviour
    {
        public Transform image;
        [HideInInspector]
        public int index;
        [HideInInspector]
        public TrueStoryManager trueStoryManager;

        void OnMouseEnter ()
        {
            if (trueStoryManager.playing == true) {
                trueStoryManager.Hover (index);
            }
        }

        void OnMouseExit ()
        {
            if (trueStoryManager.playing == true) {
                trueStoryManager.Hover (-1);
            }
        }

        void OnMouseDrag ()
        {
            if (trueStoryManager.playing == true) {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
                // Pins z at -15 instead of using the converted camera depth; images at rest sit at
                // -10.
                mousePos.z = -15.0f;
                image.position = mousePos;
            }
        }

        void OnMouseUp ()
        {
            if (trueStoryManager.playing == true) {
                trueStoryManager.Place (index);
            }
        }
    }
}
