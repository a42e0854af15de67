/*
 * Writes and removes the registry keys that mark a COM class as an ActiveX control under
 * HKCR\CLSID\{guid} of the given type. RegisterControl creates every key named in SubKeys, and
 * UnregisterControl deletes those same keys, so the two methods stay in step through the shared
 * array.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PMBB30ToolBox
{
    /// <summary>
    /// ActiveX control registration under HKCR\CLSID, called by regasm through the classes' [ComRegisterFunction]s.
    /// </summary>
    internal static class ComRegistration
    {
        /// <summary>
        /// RegisterControl takes the category key by index 4. A key added here is deleted on
        /// unregistering but is created only if RegisterControl is changed too.
        /// </summary>
        private static readonly string[] SubKeys = { "Control", "MiscStatus", "TypeLib", "Version", @"Implemented Categories\{40FC6ED4-2438-11CF-A3DB-080036F12502}" };

        public static void RegisterControl(Type t)
        {
            // CreateSubKey opens an existing class key, so registering twice overwrites the values
            // instead of failing.
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"CLSID\" + t.GUID.ToString("B")))
            {
                key.CreateSubKey("Control").Close();
                using (RegistryKey misc = key.CreateSubKey("MiscStatus")) misc.SetValue("", "131457");
                using (RegistryKey typeLib = key.CreateSubKey("TypeLib")) typeLib.SetValue("", Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));
                Version version = t.Assembly.GetName().Version;
                using (RegistryKey ver = key.CreateSubKey("Version")) ver.SetValue("", version.Major + "." + version.Minor);
                key.CreateSubKey(SubKeys[4]).Close();
            }
        }

        public static void UnregisterControl(Type t)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + t.GUID.ToString("B"), true))
            {
                // With no class key there is nothing to remove. The false flag of DeleteSubKeyTree
                // skips absent subkeys, so unregistering twice does not throw.
                if (key == null) return;
                foreach (string subKey in SubKeys)
                    key.DeleteSubKeyTree(subKey, false);
            }
        }
    }
}
