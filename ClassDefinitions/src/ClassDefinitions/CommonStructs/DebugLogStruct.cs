using System;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions.CommonStructs
{
    /// <summary>
    /// A debug log uploaded from a machine.
    /// </summary>
    public struct DebugLogStruct : IComparable
    {
        public long ID { get; set; }

        public long MachineID { get; set; }

        public string Message { get; set; }

        public DateTimeDP TimeUpLoaded { get; set; }

        /// <summary>
        /// Orders the logs as the program's other log lists are shown: the newest upload first.
        /// </summary>
        public int CompareTo(object other)
        {
            return ((DebugLogStruct)other).TimeUpLoaded.CompareTo(TimeUpLoaded);
        }
    }
}
