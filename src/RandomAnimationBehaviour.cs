/*
 * Animator state behaviour for idle variations. On entering the state it clears the random
 * parameter and, if IsIdle is set, starts a countdown. When the countdown expires it sets the
 * parameter to a number from 1 to randomChoices so transitions can pick a variant.
 */
using UnityEngine;

public class RandomAnimationBehaviour : StateMachineBehaviour
{
    [SerializeField]
    private float exitTimeMin = 5;
    [SerializeField]
    private float exitTimeMax = 7;
    [SerializeField]
    private string randomNumberParameter;
    [SerializeField]
    private string conditionParameter;
    [SerializeField]
    private int randomChoices;

    private float exitTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clearing it to 0 on every entry keeps a variant from replaying straight away.
        animator.SetInteger(randomNumberParameter, 0);

        if (animator.GetBool("IsIdle"))
        {
            // The float Random.Range includes both ends, so the wait lies between exitTimeMin and
            // exitTimeMax seconds.
            exitTime = Random.Range(exitTimeMin, exitTimeMax);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A countdown at or below zero means none is running.
        if (exitTime <= 0)
        {
            return;
        }

        exitTime -= Time.deltaTime;

        if (exitTime <= 0)
        {
            // The integer Random.Range excludes the maximum, so +1 gives 1 to randomChoices; for
            // example, 3 gives 1, 2 or 3.
            animator.SetInteger(randomNumberParameter, UnityEngine.Random.Range(0, randomChoices) + 1);
        }
    }
}
