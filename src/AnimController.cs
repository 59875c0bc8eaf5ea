/*
 * Keeps a character's Animator in step with its NavMeshAgent each frame by setting the Walk and
 * Run booleans from the agent's speed. Other code can also play a named state on layer 0, and
 * optionally return to Idle after a delay. Awake caches both components, so it must run before
 * Update or either overload is used.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class AnimController : MonoBehaviour
{
    private NavMeshAgent navMeshAgent;
    private Animator animator;

    void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponentInChildren<Animator>();        
    }

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        float speed = navMeshAgent.velocity.magnitude;
        // Speeds up to 0.1 count as standing and speeds above 10 count as running, so a speed of 4
        // sets Walk true and Run false.
        if (speed > 0.1f)
        {            
            if (speed > 10.0f)
            {
                animator.SetBool("Run", true);
                animator.SetBool("Walk", false);
            } else
            {
                animator.SetBool("Walk", true);
                animator.SetBool("Run", false);
            }
        } else
        {
            animator.SetBool("Run", false);
            animator.SetBool("Walk", false);
        }
    }

    public void PlayAnimation(string name)
    {
        animator.Play(name, 0);
    }

    public void PlayAnimation(string name, float duration)
    {
        animator.Play(name, 0);
        StartCoroutine(AnimationIdle(duration));
    }

    private IEnumerator AnimationIdle(float t)
    {
        yield return new WaitForSeconds(t);
        animator.Play("Idle", 0);
    }
}
