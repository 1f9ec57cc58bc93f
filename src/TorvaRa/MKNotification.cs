/*
 * Asset describing a local notification: its text, optionally treated as a localization key, an
 * id, the delay before the first show and an optional repeat interval with a reset-on-launch flag.
 * Title is always empty. OpenedNotification is a plain pair of text and id.
 */
using I2.Loc;
using UnityEngine;

namespace TorvaRa
{
    [CreateAssetMenu(fileName = "Notification", menuName = "CydeVelTest/Notification", order = 1)]
    public class MKNotification : ScriptableObject
    {
        [Header("Message")]
        [SerializeField] private string text;
        [SerializeField] private bool isLocalized;

        [Header("Notication Data")]
        [SerializeField] private NotificationID id;
        [SerializeField] private int timeUntilNotification;

        //Optional
        [Header("Optional (For Repeating Messages)")]
        [SerializeField] private bool resetOnLaunch;
        [SerializeField] private int timeInterval;

        /// <summary>
        /// The delay and interval are copied as given; resetOnLaunch is left false here.
        /// </summary>
        public MKNotification(string text, NotificationID id, int firstTriggerInSeconds, int intervalSeconds = 0, bool localized = false)
        {
            this.text = text;
            this.timeUntilNotification = firstTriggerInSeconds;
            this.timeInterval = intervalSeconds;
            this.id = id;
            this.isLocalized = localized;
        }

        public string Text
        {
            // When localized, text holds a term that ScriptLocalization.Get resolves.
            get { return isLocalized ? ScriptLocalization.Get(text) : text; }
        }

        public bool IsLocalized
        {
            get { return isLocalized; }
        }

        public string Title
        {
            get { return ""; }
        }

        public NotificationID Id
        {
            get { return id; }
        }

        public int TimeUntilNotification
        {
            get { return timeUntilNotification; }
        }

        public bool ResetOnLaunch
        {
            get { return resetOnLaunch; }
        }

        public int TimeInterval
        {
            get { return timeInterval; }
        }

        public bool IsRepeating
        {
            // A zero interval, the default, makes a one-shot notification.
            get { return timeInterval > 0; }
        }
    }

	public class OpenedNotification
	{
		public string text;
		public NotificationID Id;


		public OpenedNotification(string text, NotificationID Id)
		{
			this.text = text;
			this.Id = Id;
		}

	}
}
