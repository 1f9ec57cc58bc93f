/*
 * Shows the name of the selected character's active boost and fills a bar with the remaining share
 * of a powerup's timer. Only powerups whose timer is counting are recorded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerupTimer : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI powerupName;
    [SerializeField]
    private TextMeshProUGUI powerupTimeText;
    [SerializeField]
    private Image powerupBarImage;

    private Boost activeBoost;
    private Powerup activePowerup;

    public void PowerupTimerActivated(Powerup powerup)
    {
        if (powerup.Timer.Counting)
        {
            activePowerup = powerup;
            activeBoost = CharacterManager.Instance.SelectedCharacter.ActiveBoost;
            powerupName.text = activeBoost.BoostName;
        }
    }

    void Update()
    {
        // NormalizedTimeLeft drives the Image fill from full to empty as the timer runs out.
        powerupBarImage.fillAmount = activePowerup.Timer.NormalizedTimeLeft;
    }
}
