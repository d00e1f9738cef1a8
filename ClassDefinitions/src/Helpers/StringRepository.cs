namespace PrivateLanguage.ComputerLanguage
{
    /// <summary>
    /// Stands where the program keeps some of its own strings hidden. The hidden strings are not
    /// decoded here: every call returns string.Empty, and this class exists only so that the code
    /// that asks for them compiles.
    /// </summary>
    public static class StringRepository
    {
        public static string GetString(object orr, int number)
        {
            return string.Empty;
        }
    }
}
