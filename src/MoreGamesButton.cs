/*
 * Opens the web link for another game and reports the click to analytics with the game name. The
 * Android link is used on Android and the iOS link on every other platform, so SetGame must supply
 * both links before a click.
 */
using TorvaRa;
using UnityEngine;

public class MoreGamesButton : BetterButton
{
    private string game;
    private string websiteIOS;
    private string websiteAndroid;

    public void SetGame(string game, string websiteIOS, string websiteAndroid)
    {
        this.game = game;
        this.websiteIOS = websiteIOS;
        this.websiteAndroid = websiteAndroid;
    }

    public override void OnClick()
    {
        base.OnClick();

        OpenWebsite();

        MKAnalytics.MoreGamesClicked(game);
    }

    private void OpenWebsite()
    {
        string url = Application.platform == RuntimePlatform.Android ? websiteAndroid : websiteIOS;
        Application.OpenURL(url);
    }
}
