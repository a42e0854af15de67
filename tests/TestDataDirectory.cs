using System;
using System.Data.SQLite;
using System.IO;

/// <summary>The folder of a test's own database on the SQLite stand-in, whose App.config names the file
/// |DataDirectory|GartetixX.db. Shared by the test projects on the stand-in (Data, Printing, Controls).</summary>
internal static class TestDataDirectory
{
    /// <summary>Makes a new folder in the temp path and sets it as the DataDirectory.</summary>
    public static string Create(string aPrefix)
    {
        string lFolder = Path.Combine(Path.GetTempPath(), aPrefix + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(lFolder);
        AppDomain.CurrentDomain.SetData("DataDirectory", lFolder);
        return lFolder;
    }

    /// <summary>Closes the pooled connections, which keep the database file open, and deletes the folder.</summary>
    public static void Delete(string aFolder)
    {
        SQLiteConnection.ClearAllPools();
        Directory.Delete(aFolder, true);
    }
}
