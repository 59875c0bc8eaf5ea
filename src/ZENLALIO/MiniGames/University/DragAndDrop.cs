/*
 * Lets the player drag a student that has a gift and no book. Mouse down tells StudentController
 * it is being dragged, and dragging follows the cursor at z -5. On release, the colliders under
 * the student are checked against the drop targets from UniversityStatics. A drop onto a target
 * spawns OutSound under UniversityManger and destroys the student; Dropped is then called with the
 * id that Dragged returned.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections.Generic;
using UnityEngine;

    public class DragAndDrop : MonoBehaviour {
        int draggedID;
        List<Transform> DropTargets = new List<Transform>();
        void OnMouseDrag()
        {
            if (GetComponent<StudentController>().hasGift && !GetComponent<StudentController>().hasBook)
            {
                DropTargets = UniversityStatics.Get().dropTargets;
                transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, -5);
            }
        }

        void OnMouseDown()
        {
            if (GetComponent<StudentController>().hasGift && !GetComponent<StudentController>().hasBook)
                draggedID = GetComponent<StudentController>().Dragged();
        }

        void OnMouseUp()
        {
            if (GetComponent<StudentController>().hasGift && !GetComponent<StudentController>().hasBook)
            {
                Collider2D[] cols = Physics2D.OverlapPointAll(transform.position);
                foreach (Collider2D col in cols)
                {
                    for (int i = 0; i < DropTargets.Count; i++)
                    {
                        if (col.gameObject == DropTargets[i].gameObject)
                        {
                            Instantiate(UniversityStatics.Get().OutSound,UniversityManger.Get().transform);
                            // Destroy takes effect at the end of the frame, so the Dropped call
                            // below still runs on this object.
                            Destroy(gameObject);
                        }
                    }
                }
                GetComponent<StudentController>().Dropped(draggedID);
            }
        }
    }
}
