using System.Collections.Generic;
using System.Globalization;

namespace DigPilotTimeAndPlace.Countries
{
    /// <summary>
    /// Countries as the regions known to the .NET cultures, named in the language of the user
    /// interface and stored by their two-letter ISO code.
    /// </summary>
    public static class CountryMethods
    {
        /// <summary>
        /// One country as shown in a list: its display name and its two-letter ISO code.
        /// </summary>
        public class CountryInformation
        {
            public string DisplayName { get; set; }

            public string TwoLetterISORegionName { get; set; }
        }

        /// <summary>
        /// The region of this computer's current culture.
        /// </summary>
        public static RegionInfo CurrentRegionInfo
        {
            get { return RegionInfo.CurrentRegion; }
        }

        /// <summary>
        /// Every country of the specific cultures once, sorted by display name; regions that are
        /// not countries (codes like 029 for the Caribbean) are left out.
        /// </summary>
        public static CountryInformation[] GetCountriesToDisplay()
        {
            SortedDictionary<string, CountryInformation> countries = new SortedDictionary<string, CountryInformation>();
            foreach (CultureInfo cultureInfo in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo regionInfo = new RegionInfo(cultureInfo.Name);
                if (regionInfo.TwoLetterISORegionName.Length == 2 && !countries.ContainsKey(regionInfo.DisplayName))
                {
                    countries.Add(regionInfo.DisplayName,
                        new CountryInformation
                        {
                            DisplayName = regionInfo.DisplayName,
                            TwoLetterISORegionName = regionInfo.TwoLetterISORegionName
                        });
                }
            }

            CountryInformation[] countryInformationArray = new CountryInformation[countries.Count];
            countries.Values.CopyTo(countryInformationArray, 0);
            return countryInformationArray;
        }

        /// <summary>
        /// The display name of a country given by its two-letter ISO code.
        /// </summary>
        public static string GetDisplayName(string country)
        {
            return new RegionInfo(country).DisplayName;
        }
    }
}
