/*
 * Vehicle used only for display in the garage. It keeps Default layer and no tag even while
 * flashing, empties Update and OnSpawn so the base behaviour never runs, idles the animator when a
 * rig is set, and forwards animation triggers only while the animator is active.
 */
using UnityEngine;

public class GaragePlayer : Vehicle
{
    protected override int DefaultLayer { get { return Layer.Default; } }
    protected override string DefaultTag { get { return "Untagged"; } }
    protected override int FlashingLayer { get { return Layer.Default; } }

    protected override void OnSetRig()
    {
        base.OnSetRig();

        if (animator != null && animator.isActiveAndEnabled)
        {
            animator.SetBool("IsIdle", true);
        }
    }

    /// <summary>
    /// Left empty on purpose, so the base per-frame logic does not run in the garage.
    /// </summary>
    protected override void Update()
    {
    }

    public override void OnSpawn()
    {
    }

    public void TriggerAnimation(string animationTrigger)
    {
        if (animator != null && animator.isActiveAndEnabled)
        {
            animator.SetTrigger(animationTrigger);
        }
    }
}
