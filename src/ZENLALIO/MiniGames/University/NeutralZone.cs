/*
 * When a student enters, stops it from changing state and, if it has no gift, gives it a book
 * through SetBook.
 */
namespace ZENLALIO.MiniGames.University
{
using UnityEngine;

    public class NeutralZone : MonoBehaviour
    {
        void OnTriggerEnter2D (Collider2D Other)
        {
            if (Other.GetComponent<StudentController> () != null) {
                Other.GetComponent<StudentController> ().canChangeState = false;
                if (Other.GetComponent<StudentController> ().hasGift == false)
                    Other.GetComponent<StudentController> ().SetBook ();
            }
        }
    }
}
