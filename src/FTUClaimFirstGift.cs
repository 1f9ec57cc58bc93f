/*
 * Tutorial step that sets the post-game panel to offer free coins while active and restores the
 * normal panel on completion.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New FTU.asset", menuName = "CutieCars/FTU/FTU Claim First Gift")]
public class FTUClaimFirstGift : FTUStep
{
    public override void PrepareStep()
    {
        PostGamePanel postGamePanel = PanelManager.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForFreeCoins();
    }

    public override void CompleteStep()
    {
        PostGamePanel postGamePanel = PanelManager.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForNormal();
    }
}
