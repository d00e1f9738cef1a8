namespace ClassDefinitions
{
    /// <summary>
    /// Stands in for the program's hidden strings so that the code compiles. It decodes nothing:
    /// every number gives an empty string, and no text is kept here.
    /// </summary>
    public static class StringDecoder
    {
        /// <summary>
        /// Always returns string.Empty.
        /// </summary>
        public static string GetString(int number)
        {
            return string.Empty;
        }
    }
}
