/*
 * Switches a door sprite between Closed and Opened. The Open and Close coroutines do it after a
 * short delay, and OpenInstantly and CloseInstantly do it at once; only OpenInstantly plays the
 * AudioSource.
 */
namespace ZENLALIO.MiniGames.University
{
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class GreyDoor : MonoBehaviour
    {
        public Sprite Closed, Opened;
        SpriteRenderer sr;
        float tmr;
        bool isCoroutine;
        // Use this for initialization
        void Start ()
        {
		
        }

        public IEnumerator Close ()
        {
            yield return new WaitForSeconds (0.2f);
            sr.sprite = Closed;
        }

        public IEnumerator Open ()
        {
            yield return new WaitForSeconds (0.3f);
            sr.sprite = Opened;
        }
        public void OpenInstantly()
        {
            // Start does not assign the renderer, so it is fetched here on first use.
            if(!sr)
            sr = this.GetComponent<SpriteRenderer>();
            sr.sprite = Opened;
            this.GetComponent<AudioSource>().Play();
        }
        public void CloseInstantly()
        {
            if (!sr)
                sr = this.GetComponent<SpriteRenderer>();
            sr.sprite = Closed;
        }
        // Update is called once per frame
        void Update ()
        {
            
        }
    }
}
