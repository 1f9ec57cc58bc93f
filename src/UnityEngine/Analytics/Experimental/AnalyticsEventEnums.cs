/*
 * Lists the category values used when describing analytics events about acquisitions, sign-in
 * networks, sharing and store kinds.
 */
namespace UnityEngine.Analytics.Experimental
{
    /// <summary>
    /// None is zero, so an unset source reads as None and not as Store.
    /// </summary>
    public enum AcquisitionSource
    {
        None,
        Store,
        Earned,
        Promotion,
        Gift,
        RewardedAd,
        TimedReward,
        SocialReward
    }

    /// <summary>
    /// AcquisitionType and StoreType both use Soft = 0 and Premium = 1, but they are separate
    /// types, so passing one as the other needs an explicit cast.
    /// </summary>
    public enum AcquisitionType
    {
        Soft,
        Premium
    }

    public enum AuthorizationNetwork
    {
        None,
        Internal,
        Facebook,
        Twitter,
        Google,
        GameCenter
    }

    public enum ShareType
    {
        None,
        TextOnly,
        Image,
        Video,
        Invite,
        Achievement
    }

    /// <summary>
    /// OK_ru uses an underscore because a C# identifier cannot contain a dot.
    /// </summary>
    public enum SocialNetwork
    {
        None,
        Facebook,
        Twitter,
        Instagram,
        GooglePlus,
        Pinterest,
        WeChat,
        Weibo,
        QQ,
        Zhihu,
        VK,
        OK_ru
    }

    public enum StoreType
    {
        Soft,
        Premium
    }
}
