using System;
using System.Globalization;
using DigPilotLanguage.Properties;

namespace DigPilotLanguage
{
    /// <summary>
    /// Turns values into words of the current UI culture, and lists the cultures the program knows.
    /// </summary>
    public static class LanguageMethods
    {
        /// <summary>
        /// The cultures that ship words: the neutral resources (English) and Norwegian Bokmål
        /// (WordsDP.nb-NO.resx).
        /// </summary>
        private static readonly string[] CultureNamesInProgram = { "", "nb-NO" };

        /// <summary>
        /// The cultures hardware setup names are entered in: Swedish, English, German and Norwegian.
        /// </summary>
        private static readonly string[] CultureNamesToDisplay = { "sv-SE", "en-GB", "de-DE", "nb-NO" };

        /// <summary>
        /// Yes for true, No for false.
        /// </summary>
        public static string GetString(bool value)
        {
            return value ? WordsDP.Yes : WordsDP.No;
        }

        /// <summary>
        /// The word named like the enum value; the value's name itself where there is no such word.
        /// </summary>
        public static string GetString(Enum value)
        {
            string name = value.ToString();
            string word = WordsDP.ResourceManager.GetString(name, WordsDP.Culture);
            return word ?? name;
        }

        /// <summary>
        /// The mark of a ticked cell in a list: "X" for true, empty for false.
        /// </summary>
        public static string GetXIfTrue(bool value)
        {
            return value ? "X" : string.Empty;
        }

        public static CultureInfo[] GetAllCulturesInProgram()
        {
            return GetCultures(CultureNamesInProgram);
        }

        /// <summary>
        /// Every specific culture (language and country) that the system knows.
        /// </summary>
        public static CultureInfo[] GetAllCulturesInSystem()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures);
        }

        public static CultureInfo[] GetCulturesToDisplay()
        {
            return GetCultures(CultureNamesToDisplay);
        }

        /// <summary>
        /// The culture's name in its own language, e.g. "norsk bokmål (Norge)" for nb-NO.
        /// </summary>
        public static string GetNativeName(string cultureName)
        {
            return new CultureInfo(cultureName).NativeName;
        }

        /// <summary>
        /// The unit put after a length, with its leading space (" m").
        /// </summary>
        public static string GetShortForLengthMeasuringUnit()
        {
            return WordsDP.ShortForMeter;
        }

        /// <summary>
        /// The number part of a length typed with or without its unit: "12.5 m" and "12.5m" give "12.5".
        /// </summary>
        public static string RemoveShortForLength(string length)
        {
            return length.Replace(GetShortForLengthMeasuringUnit().Trim(), string.Empty).Trim();
        }

        /// <summary>
        /// True for Norwegian in any form: Bokmål (nb), Nynorsk (nn) or plain Norwegian (no).
        /// </summary>
        public static bool IsNorwegian(CultureInfo culture)
        {
            string language = culture.TwoLetterISOLanguageName;
            return language == "nb" || language == "nn" || language == "no";
        }

        private static CultureInfo[] GetCultures(string[] cultureNames)
        {
            CultureInfo[] cultures = new CultureInfo[cultureNames.Length];
            for (int i = 0; i < cultureNames.Length; i++)
            {
                cultures[i] = new CultureInfo(cultureNames[i]);
            }
            return cultures;
        }
    }
}
