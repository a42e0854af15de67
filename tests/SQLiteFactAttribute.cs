using System.Runtime.InteropServices;
using Xunit;

/// <summary>A test that needs the database stand-in. System.Data.SQLite 1.0.115.5 ships its native
/// SQLite.Interop.dll for x86/x64 only, so on Arm the test is skipped, saying why. Shared by the test
/// projects on the SQLite stand-in (Data, Printing, Controls).</summary>
public sealed class SQLiteFactAttribute : FactAttribute
{
    public SQLiteFactAttribute()
    {
        if (RuntimeInformation.ProcessArchitecture == Architecture.Arm || RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
        {
            Skip = "Skipped on Arm: the SQLite stand-in's native SQLite.Interop.dll (System.Data.SQLite 1.0.115.5) exists for x86/x64 only.";
        }
    }
}
