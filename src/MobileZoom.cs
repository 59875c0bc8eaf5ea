/*
 * Turns a two-finger pinch into a target orthographic size. It forces that target out of the gaps
 * between the configured zoom stages and clamps it to the outer stages and to the current
 * location's limits. On every unpaused frame it then eases the main camera toward the target.
 */
using UnityEngine;

public class MobileZoom : MonoBehaviour
{
    [System.Serializable]
    public class ZoomStage
    {
        public float start;
        public float end;
    }
    public ZoomStage[] zoomStages;    

    private float zoom;
    private float velocity;


    private int level = 1;
    public float currentSpeed = 0;

    private Camera targetCamera;

    // Zoom control variables
    public float orthoZoomSpeed = 0.5f;
    public float touchMotionScale = 1.0f;
    public float inStageSpeed = 10.0f;
    public float outStageSpeed = 50.0f;

    // Use this for initialization
    void Start ()
    {
        targetCamera = Camera.main;
        // Starts the target at the camera's current size so the first frame does not jump.
        zoom = targetCamera.orthographicSize;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Skips frames with near-zero deltaTime, since the smooth time below scales with
        // deltaTime.
        if(GameManager.Get().isPaused || Time.deltaTime < 0.001f) { return; }
		if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer together, which raises zoom and so the
            // orthographic size.
            float difference = prevMagnitude - currentMagnitude;

            zoom += difference * touchMotionScale;
            currentSpeed = inStageSpeed;

            // A zoom inside a gap between stage i's end and stage i+1's start jumps to one of its
            // edges and switches to the faster outStageSpeed. With stages [2,4] and [6,8] and zoom
            // 5, spreading the fingers (negative difference) gives 6 and pinching gives 4.
            for(int i = 0; i < zoomStages.Length - 1; i++)
            {                
                if (zoom > zoomStages[i].end && zoom < zoomStages[i + 1].start)
                {
                    currentSpeed = outStageSpeed;
                    if (difference < 0)
                    {
                        zoom = zoomStages[i + 1].start;
                        level = i + 2;
                    }
                    else if (difference > 0)
                    {
                        zoom = zoomStages[i].end;
                        level = i + 1;
                    }
                }
            }
            if (zoom < zoomStages[0].start)
            {
                zoom = zoomStages[0].start;
            }
            else if (zoom > zoomStages[zoomStages.Length - 1].end)
            {
                zoom = zoomStages[zoomStages.Length - 1].end;
            }
            zoom = Mathf.Clamp(zoom, GameManager.Get().currentLocation.minZoom, GameManager.Get().currentLocation.maxZoom);
        }
        // The smooth time is 300/currentSpeed times deltaTime. At inStageSpeed 10 and 60 fps, that
        // is 30 × 0.0167, about 0.5 seconds.
        targetCamera.orthographicSize = Mathf.SmoothDamp(targetCamera.orthographicSize, zoom, ref velocity, ((1.0f / currentSpeed) * 300.0f) * Time.deltaTime);
    }
}
