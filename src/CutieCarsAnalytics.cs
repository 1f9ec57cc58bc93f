using TorvaRa;

/// <summary>
/// The game's own analytics events, sent through MKAnalytics.
/// </summary>
public static class CutieCarsAnalytics
{
    static string storeItemClickThroughSource;

    /// <summary>
    /// Where the player went to a store item from; setting it reports the click-through.
    /// </summary>
    public static string StoreItemClickThroughSource
    {
        get { return storeItemClickThroughSource; }
        set
        {
            storeItemClickThroughSource = value;
            MKAnalytics.Send("store_item_click_through", "source", value);
        }
    }

    public static void CharacterUnlocked(string characterName, int level)
    {
        MKAnalytics.Send("character_unlocked", "character", characterName, "level", level);
    }

    public static void TutorialStep(string tutorial, string stepId, int stepIndex)
    {
        MKAnalytics.Send("tutorial_step", "tutorial", tutorial, "step_id", stepId, "step_index", stepIndex);
    }

    public static void AdOffer()
    {
        MKAnalytics.Send("ad_offer");
    }

    public static void AdStart()
    {
        MKAnalytics.Send("ad_start");
    }

    public static void AdComplete()
    {
        MKAnalytics.Send("ad_complete");
    }

    public static void PostGameIAPOfferShown()
    {
        MKAnalytics.Send("post_game_iap_offer_shown");
    }
}
