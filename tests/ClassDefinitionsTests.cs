/*
 * Round-trips code lists through CSV files, checks that bad CSV is refused, checks that the plans
 * of a folder include those of every folder below it, and checks that an installer package's
 * version is read as its ProductVersion. The CSV and installer tests write uniquely named
 * temporary files and delete them in finally blocks, so a failed assertion still cleans up. None
 * of these tests touch the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ClassDefinitions;
using DigPilotStringMethods;
using Xunit;

public class ClassDefinitionsTests
{
    /// <summary>
    /// Builds one code entry from its five fields so the export test can list entries inline.
    /// </summary>
    private static CodeListClass.SingleCodeList Code(string category, string description, string code, CodeListClass.TypeOfDocumentation type, string comments)
    {
        CodeListClass.SingleCodeList single = new CodeListClass.SingleCodeList();
        single.Category = category;
        single.Description = description;
        single.Code = code;
        single.TypeOfDocumentation = type;
        single.UserComments = comments;
        return single;
    }

    [Fact]
    public void CodeListExportedToCsvImportsAsTheSameCodes()
    {
        CodeListClass exported = new CodeListClass(CodeListClass.IdWhenNotSet);
        // The first entry puts the separator inside the description and quotes inside the comment,
        // and the second has an empty comment, so the round trip passes only if export quotes and
        // escapes fields and import undoes that exactly.
        exported.Add(new[]
        {
            Code("Road", "Edge; left", "R1", CodeListClass.TypeOfDocumentation.Line, "say \"kerb\""),
            Code("Pipe", "Manhole", "P7", CodeListClass.TypeOfDocumentation.Point, string.Empty)
        });
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
        try
        {
            exported.ExportToCSV(path);
            CodeListClass imported = new CodeListClass(CodeListClass.IdWhenNotSet);

            // The file is read back as lines with Encoding.Default and handed to the importer,
            // which reports success as a bool.
            Assert.True(imported.ImportFromCSV(File.ReadAllLines(path, Encoding.Default)));

            Assert.Equal(exported.CodeLists.Count, imported.CodeLists.Count);
            // Entries are compared by position, so import must keep the exported order.
            for (int i = 0; i < exported.CodeLists.Count; i++)
            {
                Assert.Equal(exported.CodeLists[i].Category, imported.CodeLists[i].Category);
                Assert.Equal(exported.CodeLists[i].Description, imported.CodeLists[i].Description);
                Assert.Equal(exported.CodeLists[i].Code, imported.CodeLists[i].Code);
                Assert.Equal(exported.CodeLists[i].TypeOfDocumentation, imported.CodeLists[i].TypeOfDocumentation);
                Assert.Equal(exported.CodeLists[i].UserComments, imported.CodeLists[i].UserComments);
            }
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void MalformedCsvIsRefusedAndAddsNothing()
    {
        CodeListClass codeList = new CodeListClass(CodeListClass.IdWhenNotSet);

        // Each call has one fault: a quote opened and never closed in the second line, an unknown
        // documentation type, and too few fields. The first call also holds a well-formed line, so
        // the empty list at the end shows that a refused import adds none of its lines.
        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge;R1;Line", "Pipe;\"Manhole;P7;Point" }));
        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge;R1;Hole" }));
        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge" }));
        Assert.Empty(codeList.CodeLists);
    }

    [Fact]
    public void PlansOfAFolderIncludeThoseOfItsSubFolders()
    {
        // Folders 1 and 4 sit at the top, 2 sits under 1, and 3 sits under 2, so folder 1 reaches
        // folder 3 only through folder 2.
        FolderStructureClass structure = new FolderStructureClass(1);
        long top = FolderStructureClass.TopLevelID;
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 1, ParentID = top, Name = "Roads" });
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 2, ParentID = 1, Name = "North" });
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 3, ParentID = 2, Name = "Drains" });
        structure.Folders.Add(new FolderStructureClass.FolderStructure { ID = 4, ParentID = top, Name = "Pipes" });
        PlanClass[] plans =
        {
            new PlanClass { Name = "a", FolderID = 1 },
            new PlanClass { Name = "b", FolderID = 3 },
            new PlanClass { Name = "c", FolderID = 4 },
            new PlanClass { Name = "d", FolderID = top }
        };

        // Starting at folder 1, plan a is found directly and plan b two levels down. Plan c lies
        // under sibling folder 4 and plan d at the top level, so both stay out.
        PlanClass[] found = structure.GetAllPlansInFolderAndSubFolder(structure.Folders[0], plans);

        Assert.Equal(new[] { "a", "b" }, PlanClass.GetStringArray(found));
        // With IDs 1 to 4 taken, the next folder ID is expected to be 5.
        Assert.Equal(5, structure.GetNewFolderID());
    }

    /// <summary>
    /// A Windows Installer package made by msibuild with only a Property table, ProductVersion 2.3.4.0 (gzip, base64).
    /// </summary>
    private const string InstallerPackage =
        "H4sICMmhH2sCA3RpbnkubXNpALtwXvDBwo1SDxnQgB0DM8O//5wMbEhijEDMDOMIMDAwQcX+/f//HyTECsT/R8GQAgFF+QWpRSWVYYk5palATk" +
        "ppcklYalFxZn6ekZ6xnomeAQNBwAFMFazAlMAHxOzgFEE8+PcflG6YMMRBpjxonf/pp3+GwOqJHAza6ptvgpzyAWwfJO15QNNcBhCzA3EDEHMC" +
        "8QQg5gPiA0DMD8QnIMmV4QIQCwHxDSCWA2IxIPbMKy5JzMlJLAF6WMElsSQxKbE4FSrPj5BPLdJR8A32hIiD8oS1oYGxMVSdOhBXW5iZGBuaGB" +
        "roulmYWOiauJgb6TpamLnpGhi4ubkZGDtamrgY1ULyzwmkfASj5aBuzMlMyi3OVADipNLMnBSC4cfMwMJACWAEwQamBkZgiHqsZegnXf8oGMoA" +
        "VHaDMCgdskDzExuSOAyPguEJghjygbCEQYHBlSEPSBcxVJKUfsQYWBlhZoHSTosAD1j8AETaDZe+BmiR7+Bhb1/umuOSZf3EVcWD9PQrwMAEtp" +
        "8J2vYgVp8SA5r9dptc9Cmwn5kE+0FlpgyUzcoQzFDKkAuEieCw9wTGQhowRorAIiUMmUB2Hh6zNKD2wwAx9oPCSoER5v9I108uGa7m7uSVHzxQ" +
        "+xlJ8D87tKyBhr/1J2cLl42ulNnPRoL9HNC6FmJ/vX2Ko76TmQdl9rOQYD8nNA4GA2BEKutZoOy/o8XiiAEAmB9ubQAOAAA=";

    [Fact]
    public void TheVersionOfAnInstallerPackageIsItsProductVersion()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".msi");
        try
        {
            // The package is decompressed from the constant into a temporary .msi file, because
            // the version is read from a path.
            using (GZipStream package = new GZipStream(new MemoryStream(Convert.FromBase64String(InstallerPackage)), CompressionMode.Decompress))
            using (FileStream file = File.Create(path))
            {
                package.CopyTo(file);
            }

            Assert.Equal(new Version(2, 3, 4, 0), StringDP.GetFileVersion(path));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
