using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DigPilotTimeAndPlace.TimeDP;

namespace ClassDefinitions
{
    /// <summary>
    /// A company's list of codes that operators pick from when they document work on a site. It
    /// is written to and read from CSV files with one code a line and the fields Category,
    /// Description, Code, TypeOfDocumentation and UserComments, separated by semicolons.
    /// </summary>
    public class CodeListClass
    {
        /// <summary>
        /// One code of a code list.
        /// </summary>
        public class SingleCodeList
        {
            public string Category { get; set; } = string.Empty;

            public string Description { get; set; } = string.Empty;

            public string Code { get; set; } = string.Empty;

            public TypeOfDocumentation TypeOfDocumentation { get; set; }

            public string UserComments { get; set; } = string.Empty;
        }

        /// <summary>
        /// What is measured when a code is documented.
        /// </summary>
        public enum TypeOfDocumentation
        {
            Point,
            Line,
            Surface
        }

        private const char Separator = ';';
        private const char Quote = '"';

        /// <summary>
        /// The ID of a code list that is not stored, and of "no code list" on a site.
        /// </summary>
        public static long IdWhenNotSet { get; set; } = -1;

        public CodeListClass(long id)
        {
            ID = id;
            CodeLists = new List<SingleCodeList>();
        }

        public long ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// True for an entry that only stands in a list (such as "no code list"), not a stored
        /// code list.
        /// </summary>
        public bool OnlyForList { get; set; }

        public DateTimeDP LastChanged { get; set; }

        public List<SingleCodeList> CodeLists { get; set; }

        public void Add(SingleCodeList[] allCodes)
        {
            CodeLists.AddRange(allCodes);
        }

        public void ClearCodeList()
        {
            CodeLists.Clear();
        }

        /// <summary>
        /// Writes the codes to the file at path, in the system's ANSI code page, which is how
        /// CodeListEntryForm reads a file back. A field holding a semicolon or a quote is quoted.
        /// </summary>
        public void ExportToCSV(string path)
        {
            List<string> lines = new List<string>();
            foreach (SingleCodeList code in CodeLists)
            {
                lines.Add(string.Join(Separator.ToString(), new string[]
                {
                    ToField(code.Category),
                    ToField(code.Description),
                    ToField(code.Code),
                    code.TypeOfDocumentation.ToString(),
                    ToField(code.UserComments)
                }));
            }
            File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
        }

        /// <summary>
        /// Adds the codes read from the lines of a CSV file. Blank lines are skipped; the
        /// UserComments field may be left out. The file is refused, and nothing is added, when it
        /// holds no code, a line has another number of fields, a quote is not closed or a type of
        /// documentation is unknown.
        /// </summary>
        public bool ImportFromCSV(string[] lines)
        {
            List<SingleCodeList> codes = new List<SingleCodeList>();
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                List<string> fields = SplitLine(line);
                if (fields == null || fields.Count < 4 || fields.Count > 5)
                {
                    return false;
                }
                TypeOfDocumentation type;
                if (!Enum.TryParse(fields[3].Trim(), true, out type) || !Enum.IsDefined(typeof(TypeOfDocumentation), type))
                {
                    return false;
                }
                SingleCodeList code = new SingleCodeList();
                code.Category = fields[0];
                code.Description = fields[1];
                code.Code = fields[2];
                code.TypeOfDocumentation = type;
                if (fields.Count == 5)
                {
                    code.UserComments = fields[4];
                }
                codes.Add(code);
            }
            if (codes.Count == 0)
            {
                return false;
            }
            CodeLists.AddRange(codes);
            return true;
        }

        /// <summary>
        /// Shows the name where the code list is an item of a combo box.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private static string ToField(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            if (text.IndexOf(Separator) < 0 && text.IndexOf(Quote) < 0)
            {
                return text;
            }
            return Quote + text.Replace(Quote.ToString(), new string(Quote, 2)) + Quote;
        }

        /// <summary>
        /// The fields of one line, or null when a quoted field is not closed or is followed by
        /// anything but a separator.
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            int i = 0;
            while (true)
            {
                if (i < line.Length && line[i] == Quote)
                {
                    i++;
                    while (true)
                    {
                        if (i >= line.Length)
                        {
                            return null;
                        }
                        if (line[i] == Quote)
                        {
                            if (i + 1 < line.Length && line[i + 1] == Quote)
                            {
                                field.Append(Quote);
                                i += 2;
                                continue;
                            }
                            i++;
                            break;
                        }
                        field.Append(line[i]);
                        i++;
                    }
                    if (i < line.Length && line[i] != Separator)
                    {
                        return null;
                    }
                }
                else
                {
                    while (i < line.Length && line[i] != Separator)
                    {
                        field.Append(line[i]);
                        i++;
                    }
                }
                fields.Add(field.ToString());
                field.Clear();
                if (i >= line.Length)
                {
                    return fields;
                }
                i++;
            }
        }
    }
}
