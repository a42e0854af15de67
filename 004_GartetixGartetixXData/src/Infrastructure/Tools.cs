using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace Gartetix.GartetixX.Tools
{
    public static class StringTools
    {
        /// <summary>
        /// How an employee's long name is built: one digit each for title, first name, last name
        /// and post title (0 = normal, 1 = bold, 2 = left out), e.g. "0000".
        /// </summary>
        public static string LongNameSetting { get; set; }

        /// <summary>
        /// Settings for administrators only are named with the suffix "_Admin".
        /// </summary>
        public static bool CheckIfAdminSetting(string aSettingName)
        {
            return aSettingName != null && aSettingName.EndsWith("_Admin", StringComparison.Ordinal);
        }

        /// <summary>
        /// Settings whose value is JSON carry "_JSon" in their name.
        /// </summary>
        public static bool checkIfJSonSetting(string aSettingName)
        {
            return aSettingName != null && aSettingName.IndexOf("_JSon", StringComparison.Ordinal) >= 0;
        }
    }

    public static class FileTools
    {
        /// <summary>
        /// Creates the folder GartetixX/aSubFolder in the user's temp folder and returns the path
        /// of a new, unique file in it: aNamePrefix, a unique part and aExtension. With
        /// aCreateFile the empty file is created as well.
        /// </summary>
        public static string CreateGartetixXTempFolder(string aSubFolder, bool aCreateFile, string aExtension, string aNamePrefix)
        {
            string lFolder = Path.Combine(Path.GetTempPath(), "GartetixX", aSubFolder ?? "");
            Directory.CreateDirectory(lFolder);
            string lPath = Path.Combine(lFolder, aNamePrefix + "_" + Guid.NewGuid().ToString("N") + aExtension);
            if (aCreateFile)
            {
                File.WriteAllBytes(lPath, new byte[0]);
            }
            return lPath;
        }
    }

    /// <summary>
    /// The kind of database a SQL text is written for.
    /// </summary>
    public enum DatabaseType
    {
        SqlServer,
        SqlServerCompact
    }

    public static class SqlTools
    {
        /// <summary>
        /// Returns a date as a complete SQL literal, quotes included, to be put into a SQL text;
        /// NULL for no date. SQL Server gets the ISO 8601 form, which it reads the same under any
        /// language setting; SQL Server Compact gets "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string GenerateDateTimeStringForDb(DateTime? aDateTime, DatabaseType aDatabaseType)
        {
            if (!aDateTime.HasValue)
            {
                return "NULL";
            }

            string lFormat = aDatabaseType == DatabaseType.SqlServerCompact ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-ddTHH:mm:ss";
            return "'" + aDateTime.Value.ToString(lFormat, CultureInfo.InvariantCulture) + "'";
        }
    }

    public static class DataTools
    {
        /// <summary>
        /// Returns a table with the same columns that holds the first row of aTable for each value
        /// of column aColumnName, in the original order.
        /// </summary>
        public static DataTable RemoveDuplicateRowsFromDataTable(DataTable aTable, string aColumnName)
        {
            DataTable lResult = aTable.Clone();
            var lSeen = new System.Collections.Generic.HashSet<object>();
            foreach (DataRow lRow in aTable.Rows)
            {
                if (lSeen.Add(lRow[aColumnName]))
                {
                    lResult.ImportRow(lRow);
                }
            }
            return lResult;
        }
    }

    public static class DpiTools
    {
        private static float? _dpiScaling;

        /// <summary>
        /// The screen's scaling against 96 dpi; 1 when there is no screen to ask.
        /// </summary>
        public static float DpiScaling
        {
            get
            {
                if (!_dpiScaling.HasValue)
                {
                    try
                    {
                        using (Graphics lGraphics = Graphics.FromHwnd(IntPtr.Zero))
                        {
                            _dpiScaling = lGraphics.DpiX / 96f;
                        }
                    }
                    catch (Exception)
                    {
                        _dpiScaling = 1f;
                    }
                }
                return _dpiScaling.Value;
            }
        }
    }

    public static class SynchronizedInvokeExtension
    {
        /// <summary>
        /// Runs aAction on the thread that owns aTarget: through Invoke when called from another
        /// thread, else directly.
        /// </summary>
        public static void SynchronizedInvoke(this ISynchronizeInvoke aTarget, Action aAction)
        {
            if (aTarget.InvokeRequired)
            {
                aTarget.Invoke(aAction, null);
            }
            else
            {
                aAction();
            }
        }
    }
}
