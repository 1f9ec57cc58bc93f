using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New FTU.asset", menuName = "CutieCars/FTU/FTU Claim First Gift")]
public class FTUClaimFirstGift : FTUStep
{
    public override void PrepareStep()
    {
        PostGamePanel postGamePanel = Singleton<PanelManager>.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForFreeCoins();
    }

    public override void CompleteStep()
    {
        PostGamePanel postGamePanel = Singleton<PanelManager>.Instance.GetPanel<PostGamePanel>();
        postGamePanel.ConfigureForNormal();
    }
}
