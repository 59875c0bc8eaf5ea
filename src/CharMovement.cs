using UnityEngine;
using System.Collections;

/// <summary>
/// Moves the character with the NavMeshAgent. The running move is mirrored in data.movementData so
/// it can be restarted after a location reload.
/// </summary>
public class CharMovement : MonoBehaviour
{
    public float walkSpeed;
    public float runSpeed;
    public float runDistance;
    public float stopDistance;
    public float minDistance;
    public float acceleration;
    private Vector3 goTo;
    private float distance;
    private UnityEngine.AI.NavMeshAgent navMeshAgent;
    /// <summary>
    /// While paused, the loop neither updates the destination nor checks for arrival. The agent's
    /// current path is not reset.
    /// </summary>
    private bool movementIsPaused;
    private Animator animator;
    private Character character;

    private void Awake()
    {
        navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        animator = GetComponentInChildren<Animator>();
        character = GetComponent<Character>();
    }

    /// <summary>
    /// Moves Character To A Certain Position.
    /// Automatically Starts Coroutine.
    /// </summary>
    /// <param name="position"> Target Position. </param>
    /// <param name="run"> Will the Character Run? </param>
    /// <param name="callBack"> Callback after reaching end. </param>
    /// <param name="args"> Callback Parameters. </param>
    /// <returns></returns>
    public Coroutine MoveTo(Vector3 position, bool run, ArrivalCallback callBack = null, params object[] args)
    {
        // Clears any pause. Stop then cancels every coroutine on this component before the new
        // move starts.
        movementIsPaused = false;
        Stop();
        return Move(new MovementData(position, run, callBack, args));
    }
    /// <summary>
    /// Moves Character To A Certain Transform.
    /// Automatically Starts Coroutine.
    /// </summary>
    /// <param name="target"> Target Transform. </param>
    /// <param name="run"> Will the Character Run? </param>
    /// <param name="callBack"> Callback after reaching end. </param>
    /// <param name="args"> Callback Parameters. </param>
    /// <returns></returns>
    public Coroutine MoveTo(Transform target, bool run, ArrivalCallback callBack = null, params object[] args)
    {
        movementIsPaused = false;
        Stop();
        return Move(new MovementData(target, run, false, callBack, args));
    }

    public Coroutine MoveTo(Transform target, bool run, int arrivalEvent)
    {
        movementIsPaused = false;
        Stop();
        // The callback returns true, so the move ends after the event runs once.
        return Move(new MovementData(target, run, false, args =>
        {
            EventManager.Get().ExecuteEvent(arrivalEvent);
            return true;
        }));
    }

    /// <summary>
    /// Follows Transform Constantly.
    /// </summary>
    /// <param name="target"> Target Transform </param>
    /// <returns></returns>
    public Coroutine Follow(Transform target)
    {
        movementIsPaused = false;
        Stop();
        return Move(new MovementData(target, false, true));
    }
    /// <summary>
    /// Teleports Character to a certain position.
    /// </summary>
    /// <param name="position"> Target Position </param>
    public void Teleport(Vector3 position)
    {
        Stop();
        // The agent is off while the transform is moved. data.position is updated at once instead
        // of on the next Character.Update.
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        transform.position = position;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        GetComponent<Character>().data.position.SetValue(transform.position);
    }
    public void Teleport(Vector3 position, Quaternion rotation)
    {
        Stop();
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        transform.position = position;
        transform.rotation = rotation;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        GetComponent<Character>().data.position.SetValue(transform.position);
    }

    /// <summary>
    /// Stops Character From Moving And Resets NavMeshAgent.
    /// </summary>
    public void Stop()
    {
        // Cleared first, so a save never resumes a move that was stopped.
        character.data.movementData = null;
        // This also ends any Turning coroutine on this component.
        StopAllCoroutines();
        // ResetPath needs an enabled agent. Teleport and the spawners disable it for a moment.
        if (GetComponent<UnityEngine.AI.NavMeshAgent>().enabled)
            navMeshAgent.ResetPath();
    }
    /// <summary>
    /// Pauses Coroutine To Allow Resuming.
    /// </summary>
    public void Pause()
    {
        movementIsPaused = true;
    }
    /// <summary>
    /// Resumes Coroutine.
    /// </summary>
    public void Resume()
    {
        movementIsPaused = false;
    }

    /// <summary>
    /// Sets Destination Of NavMeshAgent.
    /// </summary>
    /// <param name="position"> Target Position. </param>
    private void SetDestination(Vector3 position)
    {
        navMeshAgent.SetDestination(position);
    }

    /// <summary>
    /// Executes Movement.
    /// </summary>
    /// <param name="data"> Moving Data. </param>
    /// <returns></returns>
    public Coroutine Move(MovementData data)
    {
        // Stored before starting, so a reload can rebuild the same move through ToMovementData.
        // Move does not stop earlier coroutines; MoveTo and Follow call Stop first.
        character.data.movementData = new SerializableMovementData(data);
        return StartCoroutine(MovementUpdate(data));
    }

    /// <summary>
    /// Coroutine for Movement.
    /// </summary>
    /// <param name="data"> Target Data For Movement </param>
    /// <returns></returns>
    public IEnumerator MovementUpdate(MovementData data)
    {
        // Ticks every 0.5 s. The move ends when the target transform is gone, or, for Position and
        // Target moves, once inside minDistance with a null callback or one that returns true. A
        // callback returning false is asked again next tick. Follow never ends by itself.
        bool forceBreak = false;

        while (!forceBreak)
        {
            if (!movementIsPaused)
            {
                //Update Speed Of NavAgent
                if (data.run)
                {
                    navMeshAgent.speed = runSpeed;
                }
                else
                {
                    navMeshAgent.speed = walkSpeed;
                }

                Vector3 target = new Vector3();
                //If to go Target = position else target = target transform
                if (data.type == MovementType.Position)
                {
                    target = data.position;
                }
                else
                {
                    if (data.target == null)
                    {
                        forceBreak = true;
                        target = Vector3.zero;
                    }
                    else
                        target = data.target.position;
                }

                if (!forceBreak)
                {
                    // Outside minDistance the destination is refreshed every tick, so a moving
                    // target is tracked.
                    if (Vector3.Distance(transform.position, target) > minDistance)
                    {
                        //If Target Cant Be Reached Move To Nearest Point.
                        if (navMeshAgent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathPartial)
                        {
                            // On a partial path the agent keeps heading for the nearest reachable
                            // point it already chose.
                            target = navMeshAgent.destination;
                        }
                        //Update Destination
                        SetDestination(target);
                    }
                    else
                    {
                        if (data.type == MovementType.Follow)
                        {
                            // Inside minDistance, Follow parks the agent on its own position and
                            // keeps looping.
                            SetDestination(transform.position);
                        }
                        else
                        {
                            if (data.callBack == null || (data.callBack != null && data.callBack(data.args)))
                                forceBreak = true;
                        }
                    }
                }

            }
                // Also runs while paused. Without it, a paused loop would never yield.
                yield return new WaitForSeconds(0.5f);
        }

        // Clears movementData once the move is over, as Stop does, but leaves a turn that the
        // arrival callback started running. (A new move from the callback has stopped this one.)
        character.data.movementData = null;
        if (navMeshAgent.enabled)
            navMeshAgent.ResetPath();
    }

    /// <summary>
    /// Overrides Function To Turn Toward Direction.
    /// Automatically Starts Coroutine.
    /// </summary>
    /// <param name="direction"> Target Direction. </param>
    public void Turn(Vector3 direction)
    {
        StartCoroutine(Turning(direction));
    }

    /// <summary>
    /// Coroutine To Turn Toward Direction.
    /// </summary>
    /// <param name="direction"> Target Direction. </param>
    private IEnumerator Turning(Vector3 direction)
    {
        Quaternion lookRotation = Quaternion.LookRotation(direction);

        //Turn Toward Direction WIth Precicion = 5
        while (transform.rotation != lookRotation)
        {
            // Each frame covers deltaTime*5 of the remaining angle, about 0.083 at 60 fps. The
            // loop ends because Quaternion != compares with a small tolerance.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5);
            yield return null;
        }
    }

    private void OnDrawGizmos()
    {
        if (navMeshAgent)
        {
            Gizmos.DrawSphere(navMeshAgent.destination, 0.25f);
        }
    }
}

/// <summary>
/// Movement Data Class.
/// </summary>
public class MovementData
{
    /// <summary>
    /// type decides which field is read: position for Position, target for Target and Follow.
    /// </summary>
    public Vector3 position;
    public Transform target;
    public bool run;
    public ArrivalCallback callBack;
    public object[] args;
    public MovementType type;

    /// <summary>
    /// Constructor For Specifing Position.
    /// </summary>
    /// <param name="position"> Target Position </param>
    /// <param name="run"> Shoud Character Run </param>
    public MovementData(Vector3 position, bool run, ArrivalCallback callBack = null, params object[] args)
    {
        this.position = position;
        this.run = run;
        this.callBack = callBack;
        this.args = args;
        type = MovementType.Position;
    }
    /// <summary>
    /// Constructor For Specifing Target.
    /// </summary>
    /// <param name="target"> Target Transform </param>
    /// <param name="run"> Shoud Character Run </param>
    /// <param name="follow"> Will the Character constantly Follow the given Transform </param>
    public MovementData(Transform target, bool run, bool follow, ArrivalCallback callBack = null, params object[] args)
    {
        // position is unused for transform targets.
        position = Vector3.zero;
        this.target = target;
        this.run = run;
        this.callBack = callBack;
        this.args = args;

        if (follow)
            type = MovementType.Follow;
        else
            type = MovementType.Target;
    }
}

/// <summary>
/// Stores the target as the target character's Data, so it can be linked again after that character
/// respawns. callBack and args are kept as references.
/// </summary>
[System.Serializable]
public class SerializableMovementData
{
    public SerializableVector3 position;
    public SerializableMovementTarget target;
    public bool run;
    public ArrivalCallback callBack;
    public object[] args;
    public MovementType type;

    public SerializableMovementData(MovementData data)
    {
        position = new SerializableVector3(data.position);
        target = new SerializableMovementTarget(data.target);
        run = data.run;
        callBack = data.callBack;
        args = data.args;
        type = data.type;
    }

    public MovementData ToMovementData()
    {
        if (type == MovementType.Position)
        {
            return new MovementData(position.GetVector3(), run, callBack, args);
        }
        else
        {
            // If the target character is not spawned, GetTransform returns null and the rebuilt
            // move ends on its first tick.
            return new MovementData(target.GetTransform(), run, type == MovementType.Follow, callBack, args);
        }
    }
}

[System.Serializable]
public class SerializableMovementTarget
{
    /// <summary>
    /// Only character targets are remembered. Any other transform becomes a null target after
    /// reload.
    /// </summary>
    private Character.Data characterData;

    public SerializableMovementTarget(Transform target)
    {
        if (target == null)
            return;
        if (target.GetComponent<Character>())
        {
            characterData = target.GetComponent<Character>().data;
        }
    }

    public Transform GetTransform()
    {
        if (characterData != null && characterData.instance != null)
            return characterData.instance.GetComponent<Transform>();
        else
            return null;
    }
}
