using System;
using System.Globalization;

namespace DigPilotIOMethods.FileReaders
{
    /// <summary>
    /// Conversions of text read from files that machines write.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Reads a number written with a point as the decimal separator, as in the XML exports.
        /// </summary>
        public static double ToDouble(this string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
