using System.Collections.Generic;
using UnityEngine;

namespace TorvaRa
{
    /// <summary>
    /// Sends the game's analytics events as custom events with their parameters.
    /// </summary>
    public static class MKAnalytics
    {
        public static class Session
        {
            static ObservablePrefInt sessionCount;

            /// <summary>
            /// How many times the game has been launched, this launch included.
            /// </summary>
            public static int SessionCount { get { return sessionCount; } }

            [RuntimeInitializeOnLoadMethod]
            static void CountLaunch()
            {
                sessionCount = new ObservablePrefInt("MKAnalytics/SessionCount", 0);
                sessionCount.Value++;
            }
        }

        public static void TutorialStart(string tutorial)
        {
            Send("tutorial_start", "tutorial", tutorial);
        }

        public static void TutorialComplete(string tutorial)
        {
            Send("tutorial_complete", "tutorial", tutorial);
        }

        public static void MoreGamesClicked(string game)
        {
            Send("more_games_clicked", "game", game);
        }

        /// <summary>
        /// Sends an event; parameters come as name, value, name, value...
        /// </summary>
        public static void Send(string eventName, params object[] parameters)
        {
            var data = new Dictionary<string, object>();
            for (int i = 0; i < parameters.Length; i += 2)
                data[(string)parameters[i]] = parameters[i + 1];
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
        }
    }
}
