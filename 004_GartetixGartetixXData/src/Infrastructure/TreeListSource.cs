using System.ComponentModel;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A node of a tree list data source. A new node adds itself to the children of its parent.
    /// </summary>
    public class TreeListSource
    {
        public TreeListSource(TreeListSource aParent, string[] aValues, string aName)
        {
            Parent = aParent;
            Values = aValues;
            Name = aName;
            aParent?.Children.Add(this);
        }

        public TreeListSource Parent { get; }

        public BindingList<TreeListSource> Children { get; } = new BindingList<TreeListSource>();

        public string[] Values { get; }

        public string Name { get; }
    }

    /// <summary>
    /// A coordination server of the server list setting (stored as JSON).
    /// </summary>
    public class TConf_Server
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }

    /// <summary>
    /// Options of the running application.
    /// </summary>
    public class Settings
    {
        public static Settings CurrentSettings { get; } = new Settings();

        public bool AutoSpellChecker { get; set; }
    }
}
