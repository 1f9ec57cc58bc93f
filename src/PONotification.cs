/*
 * Maps a backend "Notification" record onto typed properties and turns its free-text type field
 * into an enum value. Each property reads and writes the field named in its ParseFieldName
 * attribute through the base object's property store, so renaming a backend field means changing
 * the attribute, not the property name. GetNotification only starts the fetch, and the caller must
 * await or poll the returned task. ParseController registers this subclass, and that must happen
 * before a query can return records as this type.
 */
using System.Threading.Tasks;
using Parse;

/// <summary>
/// This name must match the backend class exactly, since queries for this type target that class.
/// </summary>
[ParseClassName("Notification")]
public class PONotification : ParseObject
{
    /// <summary>
    /// Types of notifications that can be
    /// displayed to the player.
    /// </summary>
    [System.Flags]
    public enum NotificationType
    {
        /// <summary>
        /// None is the zero value and the result for any type text that GetType does not recognise.
        /// </summary>
        None,
        CrossPromotion,
        Disclaimer,
        LimitedOffer
    };

    #region properties

    /// <summary>
    /// The title of this notification.
    /// </summary>
    [ParseFieldName("title")]
    public string Title
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// The message content displayed for this notification.
    /// </summary>
    [ParseFieldName("message")]
    public string Message
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// When applicable, the name of this notification's promoted game.
    /// </summary>
    [ParseFieldName("gameName")]
    public string GameName
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// When applicable, the app store link
    /// for this notification's promoted game.
    /// </summary>
    [ParseFieldName("appStoreLink")]
    public string AppStoreLink
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// When applicable, the play store link
    /// for this notification's promoted game.
    /// </summary>
    [ParseFieldName("playStoreLink")]
    public string PlayStoreLink
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// When applicable, the date when this promotion will go live.
    /// </summary>
    [ParseFieldName("promotionStartDate")]
    public System.DateTime PromotionStartDate
    {
        get { return GetProperty<System.DateTime>(); }
        set { SetProperty<System.DateTime>(value); }
    }

    /// <summary>
    /// When applicable, the date when this promotion will end.
    /// </summary>
    [ParseFieldName("promotionEndDate")]
    public System.DateTime PromotionEndDate
    {
        get { return GetProperty<System.DateTime>(); }
        set { SetProperty<System.DateTime>(value); }
    }

    /// <summary>
    /// The minimum version of this game in which this notification will be displayed.
    /// </summary>
    [ParseFieldName("minVersion")]
    public string MinVersion
    {
        // Versions are stored as strings, and nothing in this class compares them with the running
        // game's version.
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// The maximum version of this game in which this notification will be displayed.
    /// </summary>
    [ParseFieldName("maxVersion")]
    public string MaxVersion
    {
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }

    /// <summary>
    /// Determines the style this notification will appear in.
    /// Valid inputs: CrossPromotion, Cross Promotion, CP, Disclaimer, D, LimitedOffer, Limited Offer, LO
    /// </summary>
    [ParseFieldName("type")]
    public string Type
    {
        // This is free text edited on the backend, and GetType is the only place it is
        // interpreted.
        get { return GetProperty<string>(); }
        set { SetProperty<string>(value); }
    }
    #endregion

    /// <summary>
    /// Matches the stored text exactly and case-sensitively: "Limited Offer" and "LO" both give
    /// LimitedOffer, but "limited offer", a trailing space or a missing field (null) all fall to
    /// None.
    /// </summary>
    public NotificationType GetType()
    {
        switch (Type)
        {
            case "CrossPromotion":
            case "Cross Promotion":
            case "CP":
                return NotificationType.CrossPromotion;
            case "Disclaimer":
            case "D":
                return NotificationType.Disclaimer;
            case "LimitedOffer":
            case "Limited Offer":
            case "LO":
                return NotificationType.LimitedOffer;
            default:
                return NotificationType.None;
        }
    }

    /// <summary>
    /// Runs an unfiltered query and takes its first result, so the backend decides which
    /// notification comes back. With no records, the task faults with Parse's ObjectNotFound error
    /// rather than yielding null.
    /// </summary>
    public static Task<PONotification> GetNotification()
    {
        var query = new ParseQuery<PONotification>();
        return query.FirstAsync();
    }
}
