using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// One check of a machine against a benchmark, with the offsets found and how they rate.
    /// </summary>
    public class BenchmarkTestClass
    {
        /// <summary>
        /// How the offsets compare with the accuracy limits; UnknownDevices when the measuring
        /// devices could not be told.
        /// </summary>
        public enum AccuracyResultEnum
        {
            Approved,
            Questionable,
            Failed,
            UnknownDevices
        }

        public BenchmarkClass Benchmark { get; set; }

        public BenchmarkAccuracyClass BenchMarkAccuracy { get; set; }

        public AccuracyResultEnum AccuracyResult { get; set; }

        public long LastUnitID { get; set; }

        public long UserID { get; set; }

        public string MachineControlMachineName { get; set; }

        public string MachineControlBucketName { get; set; }

        public double OffsetHorisontalInMeters { get; set; }

        public double OffsetVerticalInMeters { get; set; }

        public DateTimeDP TimeTaken { get; set; }
    }
}
