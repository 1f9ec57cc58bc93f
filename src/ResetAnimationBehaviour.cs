/*
 * When disabled, samples resetClip at time 0 so the object is back in that pose.
 */
using UnityEngine;

public class ResetAnimationBehaviour : MonoBehaviour
{
    [SerializeField]
    private AnimationClip resetClip;

    private void OnDisable()
    {
        resetClip.SampleAnimation(gameObject, 0);
    }
}
