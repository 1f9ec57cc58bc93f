/*
 * Tutorial step asset holding an id, the trigger that completes it and whether it skips the menu
 * at launch. PrepareStep and CompleteStep do nothing here, and subclasses override them for panel
 * setup and cleanup.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New FTU.asset", menuName = "CutieCars/FTU/FTU State")]
public class FTUStep : ScriptableObject
{
    [SerializeField]
    private string stepId;
    public string StepId { get { return stepId; } }

    [SerializeField]
    private FTUManager.FTUTriggers ftuTrigger;

    [SerializeField]
    private bool skipMenuOnLaunch;
    public bool SkipMenuOnLaunch { get { return skipMenuOnLaunch; } }

    public virtual void PrepareStep()
    {

    }

    public bool CanReceiveTrigger(FTUManager.FTUTriggers trigger)
    {
        return ftuTrigger == trigger;
    }

    public virtual void CompleteStep()
    {
    }
}
