/*
 * Step that completes itself as soon as it is prepared, so any effect comes from FTUManager, such
 * as skipping the menu at launch.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName= "New FTU.asset", menuName = "CutieCars/FTU/FTU Force Start Game")]
public class FTUForceStartGame : FTUStep
{
    public override void PrepareStep()
    {
        FTUManager.Instance.CompleteStep(this);
    }

    public override void CompleteStep()
    {
    }
}
