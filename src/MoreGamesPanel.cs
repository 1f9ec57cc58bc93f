/*
 * Fills each more-games button from serialized arrays indexed by the MoreGames enum, so button i
 * gets enum value i with its iOS and Android links.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class MoreGamesPanel : Panel
{
    [SerializeField, EnumList(typeof(MoreGames))]
    private MoreGamesButton[] buttons;
    [SerializeField, EnumList(typeof(MoreGames))]
    private string[] websitesIOS;
    [SerializeField, EnumList(typeof(MoreGames))]
    private string[] websitesAndroid;

    public void SetGameForButton(MoreGamesButton button, MoreGames game)
    {
        // Both link arrays must cover every enum value that is used.
        button.SetGame(game.ToString(), websitesIOS[(int)game], websitesAndroid[(int)game]);
    }

    private void Start()
    {
        for(int i = 0; i < buttons.Length; i++)
        {
            SetGameForButton(buttons[i], (MoreGames)i);
        }
    }
}
