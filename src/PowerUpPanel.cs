/*
 * Tells what the selected car's boosts do: the active one (seconds) and the passive one (a
 * fraction), each with its icon, name and value at the car's level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PowerUpPanel : Panel {

	[SerializeField] private Image activeBoostImage;
	[SerializeField] private TextMeshProUGUI activeBoostName;
	[SerializeField] private TextMeshProUGUI activeBoostValue;
	[SerializeField] private Image passiveBoostImage;
	[SerializeField] private TextMeshProUGUI passiveBoostName;
	[SerializeField] private TextMeshProUGUI passiveBoostValue;

	protected override void OnShow() {
		CharacterObject character = CharacterManager.Instance.SelectedCharacter;
		int level = (int)character.Level;
		activeBoostImage.sprite = character.ActiveBoost.UISprite;
		activeBoostName.text = character.ActiveBoost.BoostName;
		activeBoostValue.text = character.ActiveBoost.CalculateBoostValue(level) + "s";
		passiveBoostImage.sprite = character.PassiveBoost.UISprite;
		passiveBoostName.text = character.PassiveBoost.BoostName;
		passiveBoostValue.text = character.PassiveBoost.CalculateBoostValue(level).ToString("0%");
	}
}
