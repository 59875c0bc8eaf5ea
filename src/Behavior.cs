/*
 * Holds a serializable, ordered script of NPC actions that the Behave coroutine plays out. Each
 * action idles, plays an animation for a set time, or walks the NPC to a point and waits for
 * arrival, and then the NPC returns to Idle. currentAction records progress, so a later run starts
 * from the action last reached. Behaviors are loaded by name from binary files under Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Behavior
{
    public int id;
    public string name;
    public List<BehaviorAction> ActionList;

    public bool movementRelativeness = false;
    public int currentAction;
    public bool isInterruptable = true;

    public IEnumerator Behave(AIController npc, bool loop, bool resume = true)
    {
        // Captured once per run, so relative moves are offsets from where the NPC stood when
        // Behave began, not from where earlier moves left it.
        Vector3 anchorPosition = npc.transform.position;
        bool isActive = true;

        int startAction = currentAction;
        while(isActive)
        {
            for (int i = startAction; i < ActionList.Count; i++ )
            {
                currentAction = i;
                // chance is a percentage: with chance 30, a roll of 55 exceeds it and the action
                // is skipped, so the action runs about 30 percent of the time.
                if (ActionList[i].random && (Random.value * 100.0f) > ActionList[i].chance) { continue; } // is under chance
                if (ActionList[i].type == BehaviorActionType.Idle)
                {
                    npc.GetComponent<AnimController>().PlayAnimation("Idle");
                    yield return new WaitForSeconds(ActionList[i].time);
                }
                else if (ActionList[i].type == BehaviorActionType.Animate)
                {
                    npc.GetComponent<AnimController>().PlayAnimation(ActionList[i].name);
                    yield return new WaitForSeconds(ActionList[i].time);
                }
                else if (ActionList[i].type == BehaviorActionType.Move)
                {
                    Vector3 pos;
                    if (movementRelativeness)
                    {
                        pos = anchorPosition + ActionList[i].position.GetVector3();
                    } else
                    {
                        pos = ActionList[i].position.GetVector3();
                    }
                    bool arrive = false;
                    // The WaitUntil below holds the coroutine until CharMovement invokes this
                    // callback and sets arrive to true.
                    ArrivalCallback callback = delegate (object[] a)
                    {
                        arrive = true;
                        return true;
                    };
                    npc.GetComponent<CharMovement>().MoveTo(pos, false, callback);
                    yield return new WaitUntil(() => arrive);

                }
                npc.GetComponent<AnimController>().PlayAnimation("Idle");

            }
            // Only the first pass resumes at the saved action; every later loop pass starts from
            // action 0.
            startAction = 0;
            if(!loop) { isActive = false;  }
        }
    }

    public static Behavior GetBehavior(string name)
    {
        return Binary.ReadFromBinaryFile<Behavior>("BehaviorFiles/" + name);
    }
}
