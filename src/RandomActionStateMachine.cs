using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = System.Object;

/// <summary>
/// StateMachineBehaviour is component that allows to observe and respond to 
/// state machine transitions and state updates. 
/// This script will select and play animation on Enter of the state.
/// </summary>
public class RandomActionStateMachine : StateMachineBehaviour
{
    //Hash map for actionType id. Help us to resolve the name only one time, and after that work with int value all time, 
    //because setting and getting values through int is much faster as string.
    private int actionType;
    public int actionsCount = 1;

    public RandomActionStateMachine() { }

    void OnEnable()
    {
        // The hash is computed once per enable.
        actionType = Animator.StringToHash("ActionType");
        Debug.Log("actionType " + actionType);
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // The upper bound is exclusive, giving 0 to actionsCount-1. An actionsCount of 1 always
        // gives 0.
        animator.SetInteger(actionType, Random.Range(0, actionsCount));
        // Logs on every state machine enter.
        Debug.Log("OnStateMachineEnter");
    }
}
