/*
 * Declares the notification IDs a listener receives and the callback interface that gets them.
 */
namespace TorvaRa
{
    public interface MKNotificationListener
    {
        void OnNotificationReceived(NotificationID notification);
    }

    public enum NotificationID
    {
        Default = 0,
        Test = 1,
        FreeGift = 2,
        /// <summary>
        /// The retention IDs are 1000 plus the day in their names, so they stay apart from the
        /// low-numbered IDs.
        /// </summary>
        RetentionDay0 = 1000,
        RetentionDay3 = 1003,
        RetentionDay7 = 1007
    }
}
