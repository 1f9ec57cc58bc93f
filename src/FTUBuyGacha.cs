using UnityEngine;

[CreateAssetMenu(fileName = "New FTU.asset", menuName = "CutieCars/FTU/FTU Buy Gacha")]
public class FTUBuyGacha : FTUGoToGarage
{
    [SerializeField]
    private CharacterObject forceCharacter;

    public override void PrepareStep()
    {
        base.PrepareStep();
        Singleton<PanelManager>.Instance.GetPanel<InGameHUDPanel>().ConfigureForNormal();
        Singleton<GachaManager>.Instance.ConfigureForFTU(forceCharacter);
    }

    public override void CompleteStep()
    {
        base.CompleteStep();
        Singleton<GachaManager>.Instance.ConfigureForNormal();
    }
}
