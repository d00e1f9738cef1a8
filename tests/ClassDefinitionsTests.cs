using System.Collections.Generic;
using System.IO;
using System.Text;
using ClassDefinitions;
using Xunit;

public class ClassDefinitionsTests
{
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

            Assert.True(imported.ImportFromCSV(File.ReadAllLines(path, Encoding.Default)));

            Assert.Equal(exported.CodeLists.Count, imported.CodeLists.Count);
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

        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge;R1;Line", "Pipe;\"Manhole;P7;Point" }));
        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge;R1;Hole" }));
        Assert.False(codeList.ImportFromCSV(new[] { "Road;Edge" }));
        Assert.Empty(codeList.CodeLists);
    }

    [Fact]
    public void PlansOfAFolderIncludeThoseOfItsSubFolders()
    {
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

        PlanClass[] found = structure.GetAllPlansInFolderAndSubFolder(structure.Folders[0], plans);

        Assert.Equal(new[] { "a", "b" }, PlanClass.GetStringArray(found));
        Assert.Equal(5, structure.GetNewFolderID());
    }
}
