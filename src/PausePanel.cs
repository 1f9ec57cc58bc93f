/*
 * Pausing ends the run: the end button and the back button close the panel and restart the game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PausePanel : Panel 
{
	public void EndGamePressed () 
	{
		Close();
		Game.Instance.RestartGame();
	}
	
	public override void OnBackButtonPressed() 
	{
		EndGamePressed();
	}
}
