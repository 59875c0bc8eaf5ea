/*
 * Tracks one horizontal drag in the canvas's local units: touch on Android and iPhone, left mouse
 * button elsewhere. Update should run once per frame. It clears the press and release flags and
 * xDelta, then sets them from input, so the getters report only the latest Update. lastPos at
 * (-1,-1) means no previous sample, so the first sample of a drag gives a delta of zero.
 */
using UnityEngine;

public class ScrollHandler
{
    private Vector2 lastPos = new Vector2(-1, -1);
    private Vector2 newPos = new Vector2(-1, -1);

    private float xDelta = 0;
    private bool interactable = true;

    /// <summary>
    /// Pixels per second of the last step; 12 units in 0.02 s gives 600.
    /// </summary>
    private float velocity;
    public bool touched;

    private float disabledTime;
    private float disabledTimeDelta;

    private Canvas canvas;

    private bool buttonDown;
    private bool buttonUp;

    public ScrollHandler(Canvas c)
    {
        canvas = c;

    }

    /// <summary>
    /// Returns to the untouched state with no motion and turns interaction back on.
    /// </summary>
    public void reset()
    {
        buttonDown = false;
        buttonUp = false;
        disabledTime = 0;
        disabledTimeDelta = 0;
        interactable = true;
        lastPos = new Vector2(-1, -1);
        newPos = new Vector2(-1, -1);
        xDelta = 0;
        velocity = 0;
        touched = false;
    }

    public void Update(float deltaTime)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UpdateMobile(deltaTime);
        }
        else
        {
            UpdatePC(deltaTime);
        }
    }

    private void UpdateMobile(float deltaTime)
    {
        buttonDown = false;
        buttonUp = false;

        xDelta = 0;
        // Press is flagged only on the update where a touch appears after none; release only when
        // the touch count drops to zero.
        if (Input.touchCount >= 1 && touched == false)
        {
            buttonDown = true;
        }

        if (Input.touchCount == 0 && touched == true)
        {
            buttonUp = true;
        }

        if (Input.touchCount >= 1)
        {
            touched = true;
        }
        else
        {
            touched = false;
            // Forgetting the last point stops the next touch from jumping by the distance from the
            // old finger position.
            lastPos = new Vector2(-1, -1);
        }

        if (touched == true && interactable == true)
        {
            // Only the first touch is followed, converted to canvas local space with the canvas's
            // world camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.touches[0].position, canvas.worldCamera, out newPos);

            if (lastPos.x == -1 && lastPos.y == -1)
            {
                lastPos = newPos;
            }

            xDelta = newPos.x - lastPos.x;
            velocity = xDelta / deltaTime;
            lastPos = newPos;
        }
    }

    private void UpdatePC(float deltaTime)
    {
        buttonDown = false;
        buttonUp = false;
        xDelta = 0;
        // On PC, touched is set by the press event and cleared by the release event rather than
        // polled.
        if (Input.GetMouseButtonDown(0))
        {
            buttonDown = true;
            touched = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            buttonUp = true;
            touched = false;
            lastPos = new Vector2(-1, -1);
        }

        if (touched == true && interactable == true)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out newPos);

            if (lastPos.x == -1 && lastPos.y == -1)
            {
                lastPos = newPos;
            }

            xDelta = newPos.x - lastPos.x;
            velocity = xDelta / deltaTime;
            lastPos = newPos;
        }
    }

    public bool getButtonDown()
    {
        return buttonDown;
    }

    public bool getButtonUp()
    {
        return buttonUp;
    }

    public float getVelocity()
    {
        return velocity;
    }

    public void resetVelocity()
    {
        velocity = 0;
    }

    public float getXDelta()
    {
        return xDelta;
    }

    /// <summary>
    /// While disabled, touched and the press and release flags still update, but xDelta stays 0 and
    /// velocity keeps its last value.
    /// </summary>
    public void disableInteraction()
    {
        interactable = false;
    }

    public void enableInteraction()
    {
        interactable = true;
    }
}
