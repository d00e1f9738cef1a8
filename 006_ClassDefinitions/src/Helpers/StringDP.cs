using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
            byte[] file = new byte[512];
            using (FileStream stream = File.OpenRead(fileName))
            {
                if (stream.Read(file, 0, file.Length) < file.Length || BitConverter.ToUInt64(file, 0) != 0xE11AB1A1E011CFD0)
                {
                    return null;
                }
            }
            file = File.ReadAllBytes(fileName);
            int sectorSize = 1 << BitConverter.ToUInt16(file, 0x1E);
            List<int> fatSectors = Enumerable.Range(0, 109).Select(i => BitConverter.ToInt32(file, 0x4C + 4 * i)).ToList();
            for (int difat = BitConverter.ToInt32(file, 0x44); difat >= 0; difat = BitConverter.ToInt32(file, (difat + 2) * sectorSize - 4))
            {
                fatSectors.AddRange(Enumerable.Range(0, sectorSize / 4 - 1).Select(i => BitConverter.ToInt32(file, (difat + 1) * sectorSize + 4 * i)));
            }
            int[] fat = fatSectors.Take(BitConverter.ToInt32(file, 0x2C))
                .SelectMany(sector => Enumerable.Range(0, sectorSize / 4).Select(i => BitConverter.ToInt32(file, (sector + 1) * sectorSize + 4 * i))).ToArray();
            Func<byte[], int, int[], int, int, byte[]> readChain = (source, start, chain, size, unit) =>
            {
                MemoryStream stream = new MemoryStream();
                for (int sector = start; sector >= 0 && stream.Length < size; sector = chain[sector])
                {
                    int offset = unit == 64 ? sector * 64 : (sector + 1) * sectorSize;
                    stream.Write(source, offset, Math.Min(size - (int)stream.Length, Math.Min(unit, source.Length - offset)));
                }
                return stream.ToArray();
            };
            byte[] directory = readChain(file, BitConverter.ToInt32(file, 0x30), fat, int.MaxValue, sectorSize);
            byte[] miniFatBytes = readChain(file, BitConverter.ToInt32(file, 0x3C), fat, BitConverter.ToInt32(file, 0x40) * sectorSize, sectorSize);
            int[] miniFat = Enumerable.Range(0, miniFatBytes.Length / 4).Select(i => BitConverter.ToInt32(miniFatBytes, 4 * i)).ToArray();
            byte[] miniStream = readChain(file, BitConverter.ToInt32(directory, 0x74), fat, BitConverter.ToInt32(directory, 0x78), sectorSize);
            const string nameCharacters = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz._";
            Dictionary<string, byte[]> streams = new Dictionary<string, byte[]>();
            for (int entry = 0; entry + 128 <= directory.Length; entry += 128)
            {
                if (directory[entry + 0x42] != 2)
                {
                    continue;
                }
                StringBuilder name = new StringBuilder();
                foreach (char c in Encoding.Unicode.GetString(directory, entry, Math.Max(0, BitConverter.ToUInt16(directory, entry + 0x40) - 2)))
                {
                    if (c >= 0x3800 && c < 0x4800)
                    {
                        name.Append(nameCharacters[(c - 0x3800) & 0x3F]).Append(nameCharacters[((c - 0x3800) >> 6) & 0x3F]);
                    }
                    else if (c >= 0x4800 && c <= 0x4840)
                    {
                        name.Append(c == 0x4840 ? '!' : nameCharacters[c - 0x4800]);
                    }
                    else
                    {
                        name.Append(c);
                    }
                }
                int start = BitConverter.ToInt32(directory, entry + 0x74), size = BitConverter.ToInt32(directory, entry + 0x78);
                streams[name.ToString()] = size < BitConverter.ToInt32(file, 0x38)
                    ? readChain(miniStream, start, miniFat, size, 64)
                    : readChain(file, start, fat, size, sectorSize);
            }
            if (!streams.ContainsKey("!_StringPool") || !streams.ContainsKey("!_StringData") || !streams.ContainsKey("!Property"))
            {
                return null;
            }
            byte[] pool = streams["!_StringPool"], data = streams["!_StringData"], table = streams["!Property"];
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
