using UnityEngine;
using System.Collections;

/// <summary>
/// Runs wandering and named behaviors on top of CharMovement. Wander settings live in
/// c.data.wanderData so InstantiateCharacters can restart them after a reload.
/// </summary>
public class AIController : CharController {

    public Transform target;
    /// <summary>
    /// CharMovement from Character
    /// </summary>
    private CharMovement cm;
    private Character c;
    public CharacterState state;
    private Behavior behavior;
    private IEnumerator behaviorCoroutine;
    private Coroutine wanderCoroutine;
    private bool pausedLoop;

    private void Awake()
    {
        c = GetComponent<Character>();
        cm = GetComponent<CharMovement>();
    }

    /// <summary>
    /// Moves Character Around Origin Point With Radius.
    /// </summary>
    public void StartWander()
    {
        // Uses whatever wanderData already holds and does nothing when it is null. A wander
        // already running is stopped first, so only one loop steers the character.
        if (c.data.wanderData != null)
        {
            PauseWander();
            c.data.wanderData.isWandering = true;
            wanderCoroutine = StartCoroutine(Wander());
        }
    }

    public void StartWander(Vector3 origin, float radius)
    {
        //Setup Wander Data
        if(c.data.wanderData == null)
            c.data.wanderData = new WanderData();
        // Sets mode, origin and radius and leaves any old waypoints in place.
        c.data.wanderData.wanderMode = WanderMode.Origin;
        c.data.wanderData.origin = new SerializableVector3(origin);
        c.data.wanderData.radius = radius;
        //Start Wander
        StartWander();
    }
    public void StartWander(Vector3[] points)
    {
        //Setup Wander Data
        if(c.data.wanderData == null)
            c.data.wanderData = new WanderData();
        c.data.wanderData.wanderMode = WanderMode.WayPoint;
        // The points are copied, so later edits to the array do not change the route.
        c.data.wanderData.waypoints = new SerializableVector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            c.data.wanderData.waypoints[i] = new SerializableVector3(points[i]);
        }
        //Start Wander
        StartWander();
    }

    private IEnumerator Wander()
    {
        cm = GetComponent<CharMovement>();
        if (c.data.wanderData.wanderMode == WanderMode.Origin || c.data.wanderData.wanderMode == WanderMode.WayPoint)
        {
            // Each round first calls Stop, which cancels a move left running by an earlier round
            // and clears movementData.
            while (true)
            {
                //TRUE - Wait ;;; FALSE - Move
                bool shouldWait = Random.value > 0.65f;
                //Stop Walking And Chill
                cm.Stop();
                // Random.value > 0.65 means about 35% of rounds wait 2 to 7 s and the rest walk.
                if (shouldWait)
                {
                    float time = Random.Range(2f, 7f);
                    yield return new WaitForSeconds(time);
                }
                //Go To Random Direction/WayPoint
                else
                {
                    //If Mode Is Origin
                    Vector3 pos;
                    if (c.data.wanderData.wanderMode == WanderMode.Origin)
                    {
                        //Generate Random Point Within Range
                        Vector2 pos2d = Random.insideUnitCircle * c.data.wanderData.radius;
                        // The unit-circle point is scaled by radius onto X and Z, keeping the
                        // origin's height. Origin (10,0,5) with radius 3 gives x in 7..13 and z in
                        // 2..8. In WayPoint mode, waypoints must not be empty.
                        pos = c.data.wanderData.origin;
                        pos.x += pos2d.x;
                        pos.z += pos2d.y;
                    }
                    else
                    {
                        pos = c.data.wanderData.waypoints[Random.Range(0, c.data.wanderData.waypoints.Length)];
                    }
                    //Start Movement
                    cm.MoveTo(pos, false);
                    Debug.DrawLine(pos, transform.position, Color.red, 10f);
                    //Wait Until Character Reaches Minimum Distance To Destination Point
                    float startTime = Time.time;
                    // Gives up after 60 s so an unreachable point cannot stall wandering.
                    while (Vector3.Distance(transform.position, pos) > cm.minDistance)
                    {
                        //Stop if 60sec passed
                        if (Time.time - startTime > 60)
                        {
                            break;
                        }
                        //Wait
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stops Wander And Resets Wander Data
    /// </summary>
    public void StopWander()
    {
        // isWandering is only cleared when a wander coroutine was running.
        if (wanderCoroutine != null)
        {
            StopCoroutine(wanderCoroutine);
            wanderCoroutine = null;
            GetComponent<Character>().data.wanderData.isWandering = false;
        }
    }
    /// <summary>
    /// Stops Wander Without Resetting Wander Data
    /// </summary>
    public void PauseWander()
    {
        // isWandering stays true, so a reload restarts the wander. Any move already started by
        // CharMovement keeps running.
        if (wanderCoroutine != null)
        {
            StopCoroutine(wanderCoroutine);
            wanderCoroutine = null;
        }
    }

    /// <summary>
    /// Starts Behavior Corotuine And Sets Variables
    /// </summary>
    /// <param name="name">Name Of Behavior</param>
    /// <param name="loop">Indicates Loop</param>
    public void StartBehavior(string name, bool loop)
    {
        pausedLoop = loop;
        behavior = Behavior.GetBehavior(name);
        if (behavior == null)
            return;
        // A behavior still running is stopped, so the two do not compete for the character.
        if (behaviorCoroutine != null)
            StopCoroutine(behaviorCoroutine);
        behaviorCoroutine = behavior.Behave(this, loop, true);
        StartCoroutine(behaviorCoroutine);
    }
}

/// <summary> Wander Data -> Stores All Wander Relevant Information </summary>
[System.Serializable]
public class WanderData
{
    //Is AI Wandering?
    public bool isWandering;
    //Mode
    public WanderMode wanderMode;
    //Mode = Origin
    public SerializableVector3 origin;
    /// <summary>
    /// World units. Points are picked anywhere inside the circle, not only on its edge.
    /// </summary>
    public float radius;
    //Mode = WayPoint
    public SerializableVector3[] waypoints;
    //Mode = StrictBehavior
    public Behavior behavior;
}
