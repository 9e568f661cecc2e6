using System;

namespace ClientCore
{
    /// <summary>
    /// The game clock: Unix time in milliseconds, read from the system clock once and then
    /// advanced by the main loop, so it runs with the game's frames.
    /// </summary>
    public class SystemTime : TSingleton<SystemTime>
    {
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private long m_serverTime;

        private SystemTime()
        {
            m_serverTime = (long)(DateTime.UtcNow - s_epoch).TotalMilliseconds;
        }

        public static SystemTime instance
        {
            get { return TSingleton<SystemTime>.Singleton; }
        }

        public long ServerTime
        {
            get { return m_serverTime; }
        }

        /// <summary>
        /// The local calendar day of ServerTime, counted from 1970-01-01; it changes at midnight.
        /// </summary>
        public int Day
        {
            get { return (int)(ToLocalTime(m_serverTime).Date - new DateTime(1970, 1, 1)).TotalDays; }
        }

        public void Tick(long ms)
        {
            if (ms > 0)
            {
                m_serverTime += ms;
            }
        }

        /// <summary>
        /// The local time of ServerTime, as DateTime.ToString writes it (Convert.ToDateTime reads it
        /// back).
        /// </summary>
        public string GetNowTime()
        {
            return ToLocalTime(m_serverTime).ToString();
        }

        /// <summary>
        /// Whole calendar days from the day of a ServerTime value to today; 0 for the same day or a
        /// later time.
        /// </summary>
        public int GetDaysBetweenCurrent(long time)
        {
            int days = (int)(ToLocalTime(m_serverTime).Date - ToLocalTime(time).Date).TotalDays;
            return Math.Max(0, days);
        }

        /// <summary>
        /// Seconds as minutes and seconds, "mm:ss": 1200 gives "20:00", 75 gives "01:15".
        /// </summary>
        public static string GetTimeMinFormat(uint seconds)
        {
            return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }

        private static DateTime ToLocalTime(long ms)
        {
            return s_epoch.AddMilliseconds(ms).ToLocalTime();
        }
    }
}
