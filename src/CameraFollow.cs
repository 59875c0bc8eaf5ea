/*
 * Eases the camera toward a target plus an offset on each unpaused frame. Focus instead glides it
 * to a fixed point while easing the orthographic size, and disables both zoom components. UnFocus
 * re-enables them and resumes following.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour
{
    public GameObject target;
    public float speed;
    public Vector3 offset;
    /// <summary>
    /// Holds SmoothDamp's velocity state, which following and focusing share so that switching
    /// between them keeps the motion continuous.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    private float sizeVelocity;
    private bool isFocusing = false;

    private Camera cam;

	void Start ()
    {
        cam = this.GetComponent<Camera>();
	}
	
	void Update ()
    {
        if (GameManager.Get().isPaused) { return; }
        if (target && !isFocusing)
        {
            transform.position = Vector3.SmoothDamp(transform.position,
                target.transform.position + offset, ref velocity, speed);
        }
	}

    /// <summary>
    /// Snaps straight to the target without smoothing.
    /// </summary>
    public void Positionate()
    {
        if (target)
        {
            transform.position = target.transform.position + offset;
        }
    }

    public void Focus(Vector3 position, float size, StateEvent OnFocus = null)
    {
        isFocusing = true;
        GetComponent<MobileZoom>().enabled = false;
        GetComponent<MouseZoom>().enabled = false;
        StartCoroutine(Focusing(position, size, OnFocus));
    }

    IEnumerator Focusing(Vector3 position, float size, StateEvent OnFocus = null)
    {
        while(true)
        {
            // Focusing uses three times the follow smoothing time, so it moves more slowly.
            transform.position = Vector3.SmoothDamp(transform.position, position + offset, ref velocity, speed * 3);
            cam.orthographicSize = Mathf.SmoothDamp(cam.orthographicSize, size, ref sizeVelocity, speed * 3);
            // Ends once both position and size are within 0.1 and calls OnFocus once. isFocusing
            // stays true, so following stays off until UnFocus.
            if (Vector3.Distance(transform.position, position + offset) < 0.1f && Mathf.Abs(cam.orthographicSize - size) < 0.1f)
            {
                if (OnFocus != null) { OnFocus(); }
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void UnFocus()
    {
        // Stops any focus still in progress, so its OnFocus callback is never called.
        StopAllCoroutines();
        GetComponent<MobileZoom>().enabled = true;
        GetComponent<MouseZoom>().enabled = true;
        isFocusing = false;
    }
}
