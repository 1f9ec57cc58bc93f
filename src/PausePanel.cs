using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PausePanel : Panel 
{
	public void EndGamePressed () 
	{
		Close();
		Singleton<Game>.Instance.RestartGame();
	}
	
	public override void OnBackButtonPressed() 
	{
		EndGamePressed();
	}
}
