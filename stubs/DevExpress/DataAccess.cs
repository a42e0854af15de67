// Stand-in for DevExpress.DataAccess (DevExpress data sources for reports).
// DevExpress is not served by NuGet; this file holds only the members the GartetixX code calls.
using System.ComponentModel;

namespace DevExpress.DataAccess.ObjectBinding
{
    /// <summary>A report data source over objects: DataSource is a type (design time) or the objects themselves.</summary>
    public class ObjectDataSource : Component, ISupportInitialize
    {
        public ObjectDataSource(IContainer container)
        {
            container?.Add(this);
        }

        public object DataSource { get; set; }

        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
