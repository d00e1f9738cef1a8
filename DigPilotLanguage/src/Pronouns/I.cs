namespace DigPilotLanguage.Pronouns
{
    /// <summary>
    /// Sentences in the first person, said by the program.
    /// </summary>
    public static class I
    {
        /// <summary>
        /// The title of the wait box while the program works.
        /// </summary>
        public static string Am
        {
            get { return "I am working..."; }
        }
    }
}
