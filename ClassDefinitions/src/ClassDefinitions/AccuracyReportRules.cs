namespace ClassDefinitions
{
    /// <summary>
    /// How and when one user is told about the benchmark tests on a site.
    /// </summary>
    public class AccuracyReportRules
    {
        /// <summary>
        /// When a report is sent; Disabled sends none.
        /// </summary>
        public enum WhenToSendReportEnum
        {
            Disabled,
            EveryTest,
            Daily,
            Weekly
        }

        public string UserName { get; set; }

        public WhenToSendReportEnum WhenToSendReport { get; set; }

        public bool SendByEmail { get; set; }

        public bool SendByDigPilotOffice { get; set; }

        public bool WarnIfFailed { get; set; }
    }
}
