using UnityEngine;

namespace TorvaRa
{
    public static class MKLog
    {
        /// <summary>
        /// Logs the message, in the rich-text colour given (e.g. "red"), or plain for null.
        /// </summary>
        public static void Log(string message, string colour)
        {
            Debug.Log(colour == null ? message : "<color=" + colour + ">" + message + "</color>");
        }
    }
}
