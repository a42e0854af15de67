// Stand-in for DevExpress.LookAndFeel (DevExpress skins, not served by NuGet): only the members the GartetixX code calls.
namespace DevExpress.LookAndFeel
{
    /// <summary>The application's look and feel: remembers the skin chosen for all controls.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        public string ActiveSkinName { get; private set; } = "DevExpress Style";

        public void SetSkinStyle(string skinName)
        {
            ActiveSkinName = skinName;
        }
    }
}
