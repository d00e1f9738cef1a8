namespace DigPilotLanguage
{
    /// <summary>
    /// Characters put between words and after numbers; the same in every language.
    /// </summary>
    public static class Chars
    {
        /// <summary>
        /// Put after a size in megabytes.
        /// </summary>
        public static string SizeInMb
        {
            get { return " MB"; }
        }

        /// <summary>
        /// The space between two words of a column heading.
        /// </summary>
        public static string Spacing
        {
            get { return " "; }
        }
    }
}
