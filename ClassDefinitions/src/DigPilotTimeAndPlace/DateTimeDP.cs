using System;

namespace DigPilotTimeAndPlace.TimeDP
{
    /// <summary>
    /// A point in time, kept in UTC and shown in the local time of this computer.
    /// </summary>
    public class DateTimeDP : IComparable
    {
        private readonly DateTime universalDateTime;

        /// <summary>
        /// Takes a local or a UTC time; a time of unspecified kind counts as local.
        /// </summary>
        public DateTimeDP(DateTime dateTime)
        {
            universalDateTime = dateTime.ToUniversalTime();
        }

        /// <summary>
        /// The time in the local time zone.
        /// </summary>
        public DateTime LocalDateTime
        {
            get { return universalDateTime.ToLocalTime(); }
        }

        /// <summary>
        /// Orders by the moment in time, whatever the kind it was given in.
        /// </summary>
        public int CompareTo(object other)
        {
            return universalDateTime.CompareTo(((DateTimeDP)other).universalDateTime);
        }
    }
}
