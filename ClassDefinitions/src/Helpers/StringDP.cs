using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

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
        /// The file version of a program or library, e.g. 2.1.0.17, or the ProductVersion of a
        /// Windows Installer package (.msi); a file without version information gives 0.0.0.0.
        /// </summary>
        public static Version GetFileVersion(string fileName)
        {
            string productVersion = GetMsiProperty(fileName, "ProductVersion");
            if (productVersion != null)
            {
                return new Version(productVersion);
            }
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(fileName);
            return new Version(fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart,
                fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
        }

        /// <summary>
        /// The value of a property in the Property table of a Windows Installer package: the
        /// package is a compound file whose table streams have encoded names; the table holds, column
        /// after column, references into the string pool (_StringPool lengths, _StringData text).
        /// Null for a file that is no such package or lacks the property.
        /// </summary>
        private static string GetMsiProperty(string fileName, string property)
        {
            byte[] pool, data, table;
            try
            {
                using (OpenMcdf.RootStorage package = OpenMcdf.RootStorage.OpenRead(fileName))
                {
                    Func<string, byte[]> readTable = tableName =>
                    {
                        const string nameCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz._";
                        StringBuilder name = new StringBuilder("\u4840");
                        for (int i = 0; i < tableName.Length; i += 2)
                        {
                            name.Append(i + 1 < tableName.Length
                                ? (char)(0x3800 + nameCharacters.IndexOf(tableName[i]) + (nameCharacters.IndexOf(tableName[i + 1]) << 6))
                                : (char)(0x4800 + nameCharacters.IndexOf(tableName[i])));
                        }
                        OpenMcdf.CfbStream stream;
                        if (!package.TryOpenStream(name.ToString(), out stream))
                        {
                            return null;
                        }
                        using (stream)
                        {
                            MemoryStream bytes = new MemoryStream();
                            stream.CopyTo(bytes);
                            return bytes.ToArray();
                        }
                    };
                    pool = readTable("_StringPool");
                    data = readTable("_StringData");
                    table = readTable("Property");
                }
            }
            catch (Exception exception) when (exception is OpenMcdf.FileFormatException || exception is EndOfStreamException)
            {
                return null;
            }
            if (pool == null || data == null || table == null)
            {
                return null;
            }
            List<string> strings = new List<string> { null };
            for (int i = 4, offset = 0; i + 4 <= pool.Length; i += 4)
            {
                int length = BitConverter.ToUInt16(pool, i);
                if (length == 0 && BitConverter.ToUInt16(pool, i + 2) != 0 && i + 8 <= pool.Length)
                {
                    length = (BitConverter.ToUInt16(pool, i + 6) << 16) | BitConverter.ToUInt16(pool, i + 4);
                    i += 4;
                }
                strings.Add(Encoding.UTF8.GetString(data, offset, length));
                offset += length;
            }
            int referenceSize = (BitConverter.ToUInt16(pool, 2) & 0x8000) != 0 ? 3 : 2;
            int rows = table.Length / (2 * referenceSize);
            Func<int, int> reference = at => table[at] | (table[at + 1] << 8) | (referenceSize == 3 ? table[at + 2] << 16 : 0);
            for (int row = 0; row < rows; row++)
            {
                if (strings[reference(row * referenceSize)] == property)
                {
                    return strings[reference((rows + row) * referenceSize)];
                }
            }
            return null;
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
