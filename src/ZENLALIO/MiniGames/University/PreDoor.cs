/*
 * When a student enters the trigger, shows the linked Door's opened sprite and plays the sound on
 * its gift text object.
 */
namespace ZENLALIO.MiniGames.University
{
using UnityEngine;

    public class PreDoor : MonoBehaviour
    {
        public Door dr;
        void OnTriggerEnter2D(Collider2D other)
        {
            if(other.gameObject.GetComponent<StudentController>()!=null)
            {
                dr.gameObject.GetComponent<SpriteRenderer>().sprite = dr.Opened;
                dr.GiftTM.GetComponent<AudioSource>().Play();
            }
        }
    }
}
