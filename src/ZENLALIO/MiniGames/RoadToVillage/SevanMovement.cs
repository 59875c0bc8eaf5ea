/*
 * Each frame a screen point is picked, converted through the main camera and clamped, and only
 * this object's x changes; with no touch and no held button, nothing moves.
 */
namespace ZENLALIO.MiniGames.RoadToVillage
{
using UnityEngine;

    /// <summary>
    /// Moves Sevan along x under the player's finger or mouse, kept between the manager's LBorder
    /// and RBorder.
    /// </summary>
    public class SevanMovement : MonoBehaviour
    {
        /// <summary>
        /// Set on the frame the left button goes down and cleared on the frame it goes up, so mouse
        /// dragging works between them.
        /// </summary>
        bool held;

        void Update ()
        {
            if (Input.GetMouseButtonDown (0))
                held = true;
            if (Input.GetMouseButtonUp (0))
                held = false;

            Vector3 screenPoint;
            // A touch wins over the mouse: while any touch is down, the first touch's position is
            // used.
            if (Input.touchCount > 0)
                screenPoint = Input.GetTouch (0).position;
            else if (held)
                screenPoint = Input.mousePosition;
            else
                return;

            RoadToVillageManager manager = RoadToVillageManager.Get ();
            float x = Camera.main.ScreenToWorldPoint (screenPoint).x;
            x = Mathf.Clamp (x, manager.LBorder.position.x, manager.RBorder.position.x);
            transform.position = new Vector3 (x, transform.position.y, transform.position.z);
        }
    }
}
