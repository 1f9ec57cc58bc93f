/*
 * Tutorial step that puts the post-game panel in its forced-garage configuration while active and
 * restores the normal panel on completion.
 */
using UnityEngine;

public class FTUGoToGarage : FTUStep
{
    public override void PrepareStep()
    {
        PostGamePanel postGamePanel = PanelManager.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForForcedGarage();
    }

    public override void CompleteStep()
    {
        PostGamePanel postGamePanel = PanelManager.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForNormal();
    }
}
