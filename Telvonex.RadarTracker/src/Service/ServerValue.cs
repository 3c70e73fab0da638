using System;
using System.Diagnostics.CodeAnalysis;

namespace Telvonex.RadarTracker.Service
{
    /// <summary>
    /// Data class that represents a value with a limited life span on the server
    /// </summary>
    [Serializable]
    [SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Public API, Serializable members")]
    public class ServerValue
    {
        /// <summary>
        /// Local time from DateTime.Now, so a clock change or a daylight saving shift moves the
        /// expiry.
        /// </summary>
        private DateTime timestamp;

        /// <summary>
        /// MaxValue means no life span limit; TimeToExpire is then MaxValue and the value never
        /// expires.
        /// </summary>
        public ServerValue() : this(TimeSpan.MaxValue)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerValue"/> class.
        /// </summary>
        public ServerValue(TimeSpan lifeSpan)
        {
            LifeSpan = lifeSpan;
            // The life span starts counting at construction.
            timestamp = DateTime.Now;
        }

        /// <summary>
        /// Gets or sets the life span.
        /// </summary>
        /// <value>
        /// The life span of the event on the server.
        /// </value>
        public TimeSpan LifeSpan { get; set; }

        /// <summary>
        /// Gets the time to expire.
        /// </summary>
        /// <value>
        /// The time left before App removes control group from server value list
        /// </value>
        public TimeSpan TimeToExpire => LifeSpan == TimeSpan.MaxValue ? TimeSpan.MaxValue : timestamp + LifeSpan - DateTime.Now;

        /// <summary>
        /// Gets a value indicating whether [has expired].
        /// </summary>
        /// <value>
        /// <c>true</c> if [has expired]; otherwise, <c>false</c>.
        /// </value>
        public bool HasExpired => TimeToExpire.Ticks < 0;

        /// <summary>
        /// Sets the timestamp.
        /// </summary>
        public void SetTimestamp()
        {
            // Resets the countdown, which lets a value stay alive.
            timestamp = DateTime.Now;
        }
    }
}
