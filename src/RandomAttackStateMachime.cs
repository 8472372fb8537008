using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = System.Object;

/// <summary>
/// StateMachineBehaviour is component that allows to observe and respond to 
/// state machine transitions and state updates. 
/// This script will select and play animation on Enter of the state.
/// </summary>
public class RandomAttackStateMachime : StateMachineBehaviour
{
    //Hash map for attackType id. Help us to resolve the name only one time, and after that work with int value all time, 
    //because setting and getting values through int is much faster as string.
    private int attackType;

    public RandomAttackStateMachime() { }

    void OnEnable()
    {
        // The hash is computed once per enable.
        attackType = Animator.StringToHash("AttackType");
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // The upper bound is exclusive, so the result is 0, 1 or 2.
        animator.SetInteger(attackType, Random.Range(0, 3));
    }
}
