using System;
using System.Text;

namespace ClassDefinitions
{
    /// <summary>
    /// Helpers for the licences of positioning computers.
    /// </summary>
    public static class LicensingMethods
    {
        /// <summary>
        /// Shows a computer's unique identifier, a MAC address, as six pairs of upper-case hex
        /// digits joined by dashes ("001a2b3c4d5e" and "00:1A:2B:3C:4D:5E" both give
        /// "00-1A-2B-3C-4D-5E"). An identifier that does not hold exactly twelve hex digits is
        /// shown as it is.
        /// </summary>
        public static string GetMacAddressDisplayed(string uniqueidentifier)
        {
            if (uniqueidentifier == null)
            {
                return string.Empty;
            }
            StringBuilder digits = new StringBuilder();
            foreach (char c in uniqueidentifier)
            {
                if (Uri.IsHexDigit(c))
                {
                    digits.Append(char.ToUpperInvariant(c));
                }
                else if (c != ':' && c != '-' && c != ' ')
                {
                    return uniqueidentifier;
                }
            }
            if (digits.Length != 12)
            {
                return uniqueidentifier;
            }
            StringBuilder displayed = new StringBuilder();
            for (int i = 0; i < 12; i += 2)
            {
                if (i > 0)
                {
                    displayed.Append('-');
                }
                displayed.Append(digits[i]).Append(digits[i + 1]);
            }
            return displayed.ToString();
        }
    }
}
