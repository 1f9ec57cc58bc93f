using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UTNotifications;

namespace TorvaRa
{
    public class MKNotificationManager : PersistentSingleton<MKNotificationManager>
    {
        // NOTE This script will not receive the notifications that can be recieved on app launch, as it will initialise after those events are fired.
        //	    This script can only recieve notifications received while the app is running.

        private static UTNotifications.Manager utNotificationManager;
        private static List<MKNotification> notifications;
        private static List<MKNotificationListener> notificationReceivedListeners;

        // Preferences that the player can change as opt-ins.
        private static Observable<bool> notificationOptIn;
        public static Observable<bool> NotificationOptIn { get { return notificationOptIn; } }

        /// <summary>
        /// If this is true then the player is registered for notifications. The reason for this flag
        /// instead of just checking the 'Registered' flag on the UT Manager class is that the player may
        /// have disabled notifications from the system settings screen without us knowing about it.
        /// </summary>
        public static bool IsRegisteredForNotifications
        {
            get
            {
                if (MKNotificationManager.Instance == null)
                {
                    return false;
                }
                return initialised && utNotificationsEnabled && notificationOptIn;
            }
        }

        public static void CreateInstance()
        {
            GameObject go = new GameObject("MKNotificationManager");
            go.AddComponent<MKNotificationManager>();
            Object.DontDestroyOnLoad(go);
        }

        protected override void Initialize()
        {
            base.Initialize();
            notificationReceivedListeners = new List<MKNotificationListener>();
            notificationOptIn = new ObservablePrefBool("MK_RegisteredForNotifications", true);
            notificationOptIn.AddObserver(OnNotificationsOptInChanged);
            notifications = Resources.LoadAll<MKNotification>("Notifications/").ToList();
            Setup();
        }

        private static bool initialised = false;

        static void Setup()
        {
            utNotificationManager = UTNotifications.Manager.Instance;

            bool registerForRemoteNotifications = false;

            utNotificationManager.OnNotificationClicked += OnNotificationClicked;
            if (registerForRemoteNotifications)
            {
                utNotificationManager.OnNotificationsReceived += OnNotificationsReceived;
            }

            utNotificationManager.Initialize(registerForRemoteNotifications, 0, false);
            initialised = true;
            utNotificationsEnabled = UTNotifications.Manager.Instance.NotificationsEnabled();

            // Reset the badge on startup
            utNotificationManager.SetBadge(0);

            // Reschedule notifications on launch if we're registered for notifications
            if (utNotificationsEnabled && notificationOptIn)
            {
                ScheduleNotificationsOnLaunch();
            }
        }

        protected void IncrementBadge()
        {
            UTNotifications.Manager.Instance.SetBadge(UTNotifications.Manager.Instance.GetBadge() + 1);
        }

        /// <summary>
        /// This will turn notifications on or off in the UT Notifications Manager instance.
        /// This method also checks whether notifications are really enabled in case the player
        /// has turned off notifications from the game itself.
        /// This is the important part of this method that actually turns notifications on/off in the 3rd
        /// party and dealing with the case whereby the player opt-outed of notifications in the options screen.
        /// </summary>
        protected static void SetNotificationsEnabled(bool enabled)
        {
            // Turn notifications on/off in Notification Manager instance
            UTNotifications.Manager.Instance.SetNotificationsEnabled(enabled);
            utNotificationsEnabled = UTNotifications.Manager.Instance.NotificationsEnabled();
        }

        /// <summary>
        /// This function is called whenever the player turns notifications on/off in the options screen
        /// </summary>
        static void OnNotificationsOptInChanged()
        {
            if (!initialised)
            {
                if (notificationOptIn)
                {
                    // Notifications not initialised, so change option back to false
                    notificationOptIn.Value = false;
                    Debug.Log("Notifications not initialised. Notifications will now be disabled.");
                }
                return;
            }

            SetNotificationsEnabled(NotificationOptIn);
            if (utNotificationsEnabled)
            {
                ScheduleNotificationsOnLaunch();
            }
            else
            {
                CancelAllNotifications();
            }
        }

        static bool utNotificationsEnabled = false;

        public static void ScheduleNotification(MKNotification notification)
        {
            if (!IsRegisteredForNotifications)
            {
                return;
            }
            const string titleOverride = "Callarix: Cutie Cars";

            if (notification.IsRepeating)
            {
                utNotificationManager.ScheduleNotificationRepeating(notification.TimeUntilNotification, notification.TimeInterval, titleOverride, notification.Text, (int)notification.Id);
            }
            else
            {
                utNotificationManager.ScheduleNotification(notification.TimeUntilNotification, titleOverride, notification.Text, (int)notification.Id);
            }
        }

        /// <summary>
        /// These notifications are resheduled on app launch.
        /// Notifications without repeating are also rescheduled because on Android
        /// when the app is force closed, the notifications stop. This means if they are not rescheduled
        /// we get into problems whereby you can never play the game again because the 
        /// notification never comes, as it was removed when the app closed.
        /// </summary>
        public static void ScheduleNotificationsOnLaunch()
        {
            // Reschedule notifications that reset on launch such as one-time "You haven't played the game for x days" etc.
            foreach (var item in notifications.Where(x => x.ResetOnLaunch))
            {
                ScheduleNotification(item);
            }
        }

        public static void CancelAllNotifications()
        {
            utNotificationManager.CancelAllNotifications();
            UTNotifications.Manager.Instance.SetBadge(0);
            receivedNotifications.Clear();
        }

        /// <summary>
        /// If the application was opened via a notification 'LastClickedNotification' will contain information about the particlar
        /// notification that opened it.
        /// </summary>
        public static bool ApplicationWasOpenedViaNotification { get { return clickedNotification != null; } }

        public static OpenedNotification LastClickedNotification
        {
            get
            {
                if (clickedNotification == null)
                {
                    return null;
                }
                return new OpenedNotification(clickedNotification.text, (NotificationID)clickedNotification.id);
            }
        }

        private static ReceivedNotification clickedNotification = null;

        protected static void OnNotificationClicked(ReceivedNotification notification)
        {
            clickedNotification = notification;
        }

        public static void CancelNotification(NotificationID notificationType)
        {
            utNotificationManager.CancelNotification((int)notificationType);
        }

        // Instant notification received listeners.
        static bool notificationListenersUpdated = false;
        static List<ReceivedNotification> receivedNotifications = new List<ReceivedNotification>();

        protected static void OnNotificationsReceived(IList<ReceivedNotification> receivedNotifications)
        {
            MKNotificationManager.receivedNotifications.AddRange(receivedNotifications);
        }

        public static void RegisterListener(MKNotificationListener listener)
        {
            if (listener != null && !notificationReceivedListeners.Contains(listener))
            {
                notificationReceivedListeners.Add(listener);
            }
        }

        public static void UnRegisterListener(MKNotificationListener listener)
        {
            notificationReceivedListeners.Remove(listener);
        }

        public static void UpdateNotificationReceievedListeners()
        {
            if (notificationListenersUpdated)
            {
                return;
            }

            foreach (var receivedNotification in receivedNotifications)
            {
                foreach (var listener in notificationReceivedListeners)
                {
                    listener.OnNotificationReceived((NotificationID)receivedNotification.id);
                }
            }

            receivedNotifications.Clear();
            notificationListenersUpdated = true;
        }
    }
}
