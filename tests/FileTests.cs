/*
 * Tests of the FileSystem, FileBuilder and FileReader helpers against fresh temporary folders:
 * objects saved with or without a name read back by name or by extension, appended values read
 * back as lines, and a missing file reads as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class FileTests
{
    static string Folder()
    {
        // The GUID keeps each test's folder apart from the others; nothing deletes it afterwards.
        string dir = Path.Combine(Path.GetTempPath(), "darkchess-files-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void SavedObjectsReadBack()
    {
        string dir = Folder();
        FileSystem.SaveFile(new Dictionary<string, int> { { "wins", 4 } }, dir, "first");
        // The overload without a name still writes a .dat file, so two are found.
        FileSystem.SaveFile(dir, new Dictionary<string, int> { { "wins", 7 } });
        Assert.Equal(2, FileSystem.SearchFiles(dir, "dat").Length);
        Assert.Equal(4, FileSystem.ReadFile<Dictionary<string, int>>(dir, "first", "dat")["wins"]);
        // The order of ReadFiles is not relied on, so the values are sorted before comparing.
        Assert.Equal(new[] { 4, 7 }, FileSystem.ReadFiles<Dictionary<string, int>>(dir, "dat").Select(d => d["wins"]).OrderBy(w => w));
    }

    [Fact]
    public void BuiltLinesReadBack()
    {
        // The "new" subfolder does not exist yet, so FileBuilder has to create it.
        string dir = Path.Combine(Folder(), "new");
        var builder = new FileBuilder(dir, "moves", "log");
        builder.Append(new[] { 1, 2 });
        builder.Append("flip");
        builder.Finish();
        var reader = new FileReader(dir + "/moves.log");
        // Each Append writes one JSON value per line: the array as [1,2], the string in quotes.
        Assert.Equal(new List<string> { "[1,2]", "\"flip\"" }, reader.ReadAll());
        // Read, the file is free again.
        new FileStream(dir + "/moves.log", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        // Index 1 is the second line, which GetLine can still read after ReadAll.
        Assert.Equal("\"flip\"", reader.GetLine(1));
    }

    [Fact]
    public void AMissingFileReadsAsNothing()
    {
        Assert.Null(FileSystem.ReadFile<Dictionary<string, int>>(Folder(), "missing", "dat"));
    }
}
