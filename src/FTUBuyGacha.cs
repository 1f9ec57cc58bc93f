/*
 * Tutorial step that adds to the inherited forced-garage setup: the HUD returns to normal and
 * gacha rolls go to forceCharacter, until completion restores the normal gacha and panel.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New FTU.asset", menuName = "CutieCars/FTU/FTU Buy Gacha")]
public class FTUBuyGacha : FTUGoToGarage
{
    [SerializeField]
    private CharacterObject forceCharacter;

    public override void PrepareStep()
    {
        base.PrepareStep();
        PanelManager.Instance.GetPanel<InGameHUDPanel>().ConfigureForNormal();
        GachaManager.Instance.ConfigureForFTU(forceCharacter);
    }

    public override void CompleteStep()
    {
        base.CompleteStep();
        GachaManager.Instance.ConfigureForNormal();
    }
}
