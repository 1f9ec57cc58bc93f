// Stands in for the UTNotifications plug-in (the device's local notification centre): keeps the
// scheduled notifications (id, title, text, due time, repeat) and the app badge, so the host can
// list them; scheduling an id again replaces it, cancelling removes it, and while notifications
// are disabled nothing is kept.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    public class ReceivedNotification
    {
        public string title;
        public string text;
        public int id;
    }

    public class ScheduledNotification
    {
        public int id;
        public string title;
        public string text;
        public DateTime dueTime;
        public int repeatSeconds;
    }

    public class Manager
    {
        public static Manager Instance { get; } = new Manager();

        public event Action<ReceivedNotification> OnNotificationClicked;
        public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

        readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        bool enabled = true;

        public IEnumerable<ScheduledNotification> Scheduled { get { return scheduled; } }
        public int Badge { get; private set; }

        public void Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) { }

        public bool NotificationsEnabled() { return enabled; }

        public void SetNotificationsEnabled(bool enabled)
        {
            this.enabled = enabled;
            if (!enabled) CancelAllNotifications();
        }

        public int GetBadge() { return Badge; }

        public void SetBadge(int badge) { Badge = badge; }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id)
        {
            ScheduleNotificationRepeating(triggerInSeconds, 0, title, text, id);
        }

        public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id)
        {
            if (!enabled) return;
            CancelNotification(id);
            scheduled.Add(new ScheduledNotification { id = id, title = title, text = text, dueTime = DateTime.Now.AddSeconds(firstTriggerInSeconds), repeatSeconds = intervalSeconds });
        }

        public void CancelNotification(int id) { scheduled.RemoveAll(n => n.id == id); }

        public void CancelAllNotifications() { scheduled.Clear(); }
    }
}
