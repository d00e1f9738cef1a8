using System;
using System.Diagnostics;

namespace DigPilotStringMethods
{
    /// <summary>
    /// Small string helpers for messages, form names and version numbers.
    /// </summary>
    public static class StringDP
    {
        public const string CompanyForm = "CompanyForm";

        public const string EditCompaniesForm = "EditCompaniesForm";

        public const string EndSentenceWithColonForScreen = ": ";

        /// <summary>
        /// Puts "Re: " in front of a subject unless it already starts with "Re:" in any case, so
        /// a reply to a reply does not get a second one.
        /// </summary>
        public static string AddReIfNecessary(string subject)
        {
            if (subject.StartsWith("Re:", StringComparison.OrdinalIgnoreCase))
            {
                return subject;
            }

            return "Re: " + subject;
        }

        /// <summary>
        /// Whether value occurs in text; an empty value occurs in every text. The comparison is
        /// ordinal, so callers lower both sides to ignore case.
        /// </summary>
        public static bool Contains(string text, string value)
        {
            return text.Contains(value);
        }

        /// <summary>
        /// The file version of a program or library, e.g. 2.1.0.17; a file without version
        /// information gives 0.0.0.0.
        /// </summary>
        public static Version GetFileVersion(string fileName)
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileName);
            return new Version(fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart,
                fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
        }

        /// <summary>
        /// A version without its last part, the build counter: 2.1.0.17 gives 2.1.0. A version of
        /// three parts or fewer is returned as it is.
        /// </summary>
        public static string GetFileVersionWithoutCounter(string productVersion)
        {
            string[] parts = productVersion.Split('.');
            if (parts.Length > 3)
            {
                return string.Join(".", parts, 0, 3);
            }

            return productVersion;
        }
    }
}
