using System;

namespace Utilities
{
    /// <summary>
    /// Progress/status notifications that a host application can listen to.
    /// </summary>
    public static class Event
    {
        /// <summary>Raised by Throw with (title, message, percentage 0-100).</summary>
        public static event Action<string, string, int> Thrown;

        public static void Throw(string title, string message, int percentage)
        {
            Action<string, string, int> handler = Thrown;
            if (handler != null)
            {
                handler(title, message, percentage);
            }
        }
    }
}
