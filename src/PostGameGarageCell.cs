/*
 * Post-game cell that shows either a ready garage button or how many coins remain before the
 * 100-coin threshold. It is never hidden. After the one-time Init it follows every change to the
 * player's coins, and each enable re-checks instantly. Pressing the button records a
 * first-time-user trigger, restarts the game and opens the gacha purchase panel.
 */
using TMPro;
using UnityEngine;

public class PostGameGarageCell : PostGameCell
{
    protected enum GroupNames
    {
        Ready,
        NeedCoins
    }

    [SerializeField]
    private TextMeshProUGUI coinsRequiredText;
    [SerializeField]
    private BetterButton garageButton;

    protected override void Init()
    {
        // Registered only once, because Initialize guards Init, so coin changes update this cell
        // from then on.
        PlayerManager.Instance.PlayerCoins.AddObserver(CoinAmountChanged);
    }

    private void CoinAmountChanged()
    {
        CalculateGarageStatus();
    }

    public override bool ShouldHideCompletely()
    {
        return false;
    }

    protected override void PrepareCell()
    {
        // Set content groups to hidden
        foreach (Animator anim in contentGroups)
        {
            // Every group is hidden first because SelectContentGroup only triggers the old and the
            // new group, and other groups could otherwise stay visible.
            anim.SetTrigger("HideInstant");
        }

        CalculateGarageStatus(true);
    }

    /// <summary>
    /// With firstCheck true the switch is instant; later coin changes animate it.
    /// </summary>
    private void CalculateGarageStatus(bool firstCheck = false)
    {
        if (PlayerManager.Instance.PlayerCoins >= 100)
        {
            SelectContentGroup((int)GroupNames.Ready, firstCheck);
            garageButton.Pulsing = true;
        }
        else
        {
            // For example, 65 coins gives "35 to go!" followed by a coin sprite.
            coinsRequiredText.text = (100 - PlayerManager.Instance.PlayerCoins) + " to go! <sprite name=\"Coin\">";

            SelectContentGroup((int)GroupNames.NeedCoins, firstCheck);
        }
    }

    public void GarageButtonPressed()
    {
        FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.GarageButtonPressed);

        Game.Instance.RestartGame();

        PanelManager.Instance.ShowPanel<GachaPurchasePanel>();
    }

    /// <summary>
    /// Lets other code turn the pulse on or off regardless of the coin state.
    /// </summary>
    public void ForceHighlightGarageButton(bool highlight)
    {
        Debug.Log("FORCE HIGHLIGHT GARAGE: " + highlight);
        garageButton.Pulsing = highlight;
    }
}
