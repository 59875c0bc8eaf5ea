/*
 * Holds the same zoom-stage and speed settings as MobileZoom, and CameraFollow disables and
 * re-enables it around a focus.
 */
using UnityEngine;

public class MouseZoom : MonoBehaviour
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
    public float inStageSpeed = 10.0f;
    public float outStageSpeed = 50.0f;
}
