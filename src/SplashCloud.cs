/*
 * Drifts a UI cloud sideways. It moves for moveTime seconds and rests for pauseTime seconds,
 * switching by Invoke on Switch.
 */
using UnityEngine;

public class SplashCloud : MonoBehaviour
{
    private Vector2 moveVec;
    private int sign;

    public float speed;
    public float pauseTime;
    public float moveTime;

    private bool move = true;

    void Start()
    {
        // Random direction; the Vector2 drops z before normalizing.
        moveVec = Random.insideUnitSphere;
        moveVec.Normalize();
        // Range over ints excludes 2, so sign is -1 or 1 and fixes the turning sense.
        sign = Random.Range(0, 2) * 2 - 1;

        Invoke("Switch", moveTime);
    }

    void Update()
    {
        if (move == true)
        {
            Vector2 speedDelta = speed * moveVec / 40;
            speedDelta.y = 0;
            GetComponent<RectTransform>().anchoredPosition += speedDelta;
            // Turns 0 to 2 degrees each frame, always in the same sense, so the horizontal speed
            // varies as it rotates.
            moveVec = Quaternion.AngleAxis(sign * Random.Range(0f, 2f), Vector3.forward)*moveVec;
        }
    }

    void Switch()
    {
        if (move == true)
        {
            Invoke("Switch", pauseTime);
        }
        else
        {
            Invoke("Switch", moveTime);
        }
        move = !move;
    }
}
