using TorvaRa;
using System.Collections;
using TMPro;
using UnityEngine;

public class PostGameIAPCell : PostGameCell
{
    protected enum GroupNames
    {
        Ready,
        NeedCoins
    }

    [SerializeField]
    private TextMeshProUGUI IAPPrice;
    [SerializeField]
    private BetterButton IAPButton;

    private int minGamesUntilIAP;

    protected override void Init()
    {
        minGamesUntilIAP = 4; // This is set to 4 as the game over then after will count as the points at 1 which will show the dialogue
        IAPPrice.text = MKIAPManager.GetPriceForItem("flashy_fashionista_iap");
    }

    public override bool ShouldHideCompletely()
    {
        if (PlayerManager.Instance.HasDoubler)
        {
            return true;
        }

        if (minGamesUntilIAP > 0)
        {
            minGamesUntilIAP--;
            return true;
        }
        else
        {
            minGamesUntilIAP = 3;
            return false;
        }
    }

    protected override void PrepareCell()
    {
        // Set content groups to shown
        foreach (Animator anim in contentGroups)
        {
            anim.SetTrigger("ShowInstant");
        }

        CutieCarsAnalytics.PostGameIAPOfferShown();
    }

    public void IAPButtonPressed()
    {
        // Hide post game panel
        PanelManager.Instance.GetPanel<PostGamePanel>().ForceHide();

        // Restart game
        Game.Instance.RestartGame();

        // Set purchase character
        CharacterManager.Instance.SelectedIndex = CharacterManager.Instance.Characters.IndexOf(PlayerManager.Instance.FlashyFashionista);

        // Update main menu
        PanelManager.Instance.GetPanel<MainMenuPanel>().ChangeCharacter(0);

        // Restart game after slide
        CoroutineHelper.Instance.StartCoroutine(DelayPurchase());
    }

    private IEnumerator DelayPurchase()
    {
        MainMenuPanel panel = PanelManager.Instance.GetPanel<MainMenuPanel>();

        while (!panel.gameObject.activeSelf)
        {
            yield return null;
        }

        CutieCarsAnalytics.StoreItemClickThroughSource = "post_game_IAP_offer";
        panel.PlayPressed();
    }
}
