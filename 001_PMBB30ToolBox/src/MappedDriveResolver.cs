/*
 * Translates a path that begins with a mapped drive letter into its UNC form by asking the Windows
 * networking API in mpr.dll for the drive's remote name, and returns any path it cannot translate
 * unchanged.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;


namespace PMBB30ToolBox
{
    public static class MappedDriveResolver
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
             [MarshalAs(UnmanagedType.LPTStr)] string localName,
             [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

        /// <summary>
        /// Only paths longer than two characters, with an ASCII letter and then ':' at the start,
        /// are looked up; a local drive or any API error falls through. Example: with Z: mapped to
        /// \\server\share, "Z:\docs\a.txt" keeps "docs\a.txt" after its root and becomes
        /// "\\server\share\docs\a.txt".
        /// </summary>
        public static string GetUNCPath(string originalPath)
        {
            StringBuilder sb = new StringBuilder(512);
            int size = sb.Capacity;

            // look for the {LETTER}: combination ...
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                // don't use char.IsLetter here - as that can be misleading
                // the only valid drive letters are a-z && A-Z.
                char c = originalPath[0];
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    int error = WNetGetConnection(originalPath.Substring(0, 2),
                        sb, ref size);
                    if (error == 0)
                    {
                        DirectoryInfo dir = new DirectoryInfo(originalPath);
                        string path = Path.GetFullPath(originalPath)
                            .Substring(Path.GetPathRoot(originalPath).Length);
                        return Path.Combine(sb.ToString().TrimEnd(), path);
                    }
                }
            }

            return originalPath;
        }
    }

}
