// Stand-in for DevExpress.Data (DevExpress data library, not served by NuGet): only the members the GartetixX code calls.
namespace DevExpress.Data
{
    /// <summary>Gives the display names of a data source and of its fields (e.g. in a report designer's field list).</summary>
    public interface IDisplayNameProvider
    {
        string GetDataSourceDisplayName();
        string GetFieldDisplayName(string[] fieldAccessors);
    }
}
