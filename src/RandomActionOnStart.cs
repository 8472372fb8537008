/*
 * On Start it sets the Animator's ActionType integer to a random value in [0, actionsCount) and
 * fires ActionTrigger, so each instance plays one randomly chosen action.
 */
using UnityEngine;


public class RandomActionOnStart : MonoBehaviour {
    public int actionsCount = 1;

    int actionType;
    int actionTrigger;
    Animator animator;

    void Awake() {
        actionType = Animator.StringToHash("ActionType");
        actionTrigger = Animator.StringToHash("ActionTrigger");
        animator = GetComponent<Animator>();
    }

    void Start() {
        // Integer Random.Range excludes its max, so actionsCount 1 always gives 0.
        animator.SetInteger(actionType, Random.Range(0, actionsCount));
        animator.SetTrigger(actionTrigger);
    }

}
