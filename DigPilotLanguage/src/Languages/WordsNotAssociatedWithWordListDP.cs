namespace DigPilot.Languages
{
    /// <summary>
    /// Window names that are not in the word list (WordsDP) and so are the same in every language.
    /// </summary>
    public static class WordsNotAssociatedWithWordListDP
    {
        public static string ListOfUsersForm
        {
            get { return "List of users"; }
        }

        public static string SelectHardwareSetupForSite
        {
            get { return "Select hardware setup for site"; }
        }
    }
}
