namespace ClassDefinitions
{
    /// <summary>
    /// Number formats shared by the lists that show measured values.
    /// </summary>
    public static class CommonMethods
    {
        /// <summary>
        /// Format of sizes, thresholds and benchmark coordinates: up to three decimals.
        /// </summary>
        public static string FloatParams { get; set; } = "0.###";

        /// <summary>
        /// Format of measured offsets: always three decimals (millimetres when the unit is metres).
        /// </summary>
        public static string LocationParams { get; set; } = "0.000";
    }
}
