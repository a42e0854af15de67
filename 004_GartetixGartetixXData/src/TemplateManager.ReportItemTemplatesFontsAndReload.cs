/*
 * Collects report item templates from the loaded legacy template data, builds cached fonts for
 * template content and core-data fields, and reloads that data by running an external tool and
 * reading its JSON output. GetAllReportItemTemplates groups every report template with the header
 * templates that point to it, and GetReportItemTemplate picks one group or falls back to the
 * built-in Punkt defaults. Both read the static TemplateData, which ReloadTemplates replaces, so
 * results reflect whatever the last successful reload produced. The font methods share caches in
 * ReportPaintingTools keyed by the record ID as a string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.Coop;
using Gartetix.GartetixX.Log;
using Gartetix.GartetixX.Tools;

namespace Gartetix.GartetixX.Data
{
    public static partial class TemplateManager
    {
        //Ergibt ein Dictionary, wobei der Key die LEvw_ID (PK) des Templates ist. 
        //Als Value hat das Dictionary eine Liste aus einem Tuple
        //Tuple.Item1 = Report/CoreData-Header
        //Tuple.Item2 = Report/CoreData-Header-Content
        public static Dictionary<int, IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>> GetAllReportItemTemplates()
        {
            #region Parameter und Defines

            // Each value list starts with the report template's own tuple, followed by one tuple
            // per header template whose LEvw_i11 equals that report's ID.
            Dictionary<int, IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>> lFinalDictinary =
                new Dictionary<int, IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>>();
            List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> lDataSetList = null;

            var lReportTemplates = TemplateData.Templates.Where(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 2 && s.LEvw_Zuo3 == 3 && s.LEvw_ID.HasValue);

            #endregion

            if (lReportTemplates.Any())
            {
                // Distinct IDs keep the later Add from throwing on a duplicate key when the
                // template list holds the same ID twice.
                foreach (int rTemplateID in lReportTemplates.Select(s => s.LEvw_ID.Value).Distinct())
                {
                    lDataSetList = new List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>();

                    var rTemplate = TemplateData.Templates.FirstOrDefault(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 2 && s.LEvw_Zuo3 == 3 && s.LEvw_ID == rTemplateID);
                    // This is a deferred query stored in the tuple, so it runs again against
                    // TemplateData whenever the caller enumerates it.
                    var rTemplateInhalt = TemplateData.TemplateInhalt.Where(s => s.LEih_vw_ID == rTemplateID && s.LEih_Zuo1 == 2 && s.LEih_Zuo2 == 2 && s.LEih_Zuo3 == 3);

                    // Content entries whose d03 or d04 holds these exact constants are rewritten
                    // to 0 and 16777215 before being handed out; all other values pass through
                    // unchanged.
                    rTemplateInhalt.Where(s => s.LEih_d03 == -2147483640).ToList().ForEach(s => s.LEih_d03 = 0);
                    rTemplateInhalt.Where(s => s.LEih_d04 == -2147483643).ToList().ForEach(s => s.LEih_d04 = 16777215);

                    lDataSetList.Add(new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(rTemplate, rTemplateInhalt));

                    // A header belongs to a report when its LEvw_i11 holds the report's ID;
                    // headers differ from reports by Zuo3 being 2 instead of 3.
                    var rHeaderTemplates = TemplateData.Templates.Where(s => s.LEvw_Zuo1 == 2 && s.LEvw_Zuo2 == 2 && s.LEvw_Zuo3 == 2 && s.LEvw_i11 == rTemplateID && s.LEvw_ID.HasValue);
                    List<BBLEih_Inhalt_Model> rHeaderTemplateInhalt = null;

                    foreach (var item in rHeaderTemplates)
                    {
                        rHeaderTemplateInhalt = new List<BBLEih_Inhalt_Model>();
                        // Unlike the report content above, header content is matched on Zuo1 and
                        // Zuo2 only, and is materialised into a list at this point.
                        rHeaderTemplateInhalt = TemplateData.TemplateInhalt.Where(s => s.LEih_vw_ID == item.LEvw_ID.Value && s.LEih_Zuo1 == 2 && s.LEih_Zuo2 == 2).ToList();
                        rHeaderTemplateInhalt.Where(s => s.LEih_d03 == -2147483640).ToList().ForEach(s => s.LEih_d03 = 0);
                        rHeaderTemplateInhalt.Where(s => s.LEih_d04 == -2147483643).ToList().ForEach(s => s.LEih_d04 = 16777215);
                        lDataSetList.Add(new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(item, rHeaderTemplateInhalt));
                    }

                    lFinalDictinary.Add(rTemplateID, lDataSetList);
                }
            }
            return lFinalDictinary;
        }
        /// <summary>
        /// Returns null when a nonzero ID matches no report template, for example ID 5 with no
        /// template 5 loaded.
        /// </summary>
        public static IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> GetReportItemTemplate(int aTemplateId)
        {
            #region Parameter und Defines

            bool isPunkt = false;
            IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> lFinalList = null;

            #endregion

            if (aTemplateId == 0)
            {
                isPunkt = true;
            }
            else
            {
                // The whole dictionary is rebuilt on every call, so each lookup scans all
                // templates again.
                lFinalList = GetAllReportItemTemplates().FirstOrDefault(s => s.Key == aTemplateId).Value;
                if (lFinalList != null)
                {
                    // First() cannot fail here because every list built above begins with the
                    // report template's tuple.
                    if (lFinalList.First().Item1.LEvw_i02 == -1)
                    {
                        isPunkt = true;
                    }
                }
            }
            // ID 0 or a report template whose i02 is -1 both yield the three default Punkt tuples:
            // content, header and English header, in that order.
            if (isPunkt)
            {
                lFinalList = new List<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>>()
                {
                    new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(DefaultContentTemplatePunkt, DefaultContentTemplateInhaltPunkt),
                    new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(DefaultHeaderTemplatePunkt, DefaultHeaderTemplateInhaltPunkt),
                    new Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>(DefaultHeaderTemplatePunktEN, DefaultHeaderTemplateInhaltPunktEN),
                };
            }
            return lFinalList;
        }
        public static Font gTemplate_Font(BBLEih_Inhalt_Model aTemplate, float aFixedFontSize = 0)
        {
            Font lFont = null;
            // The cache key is the ID alone, so a font built with one fixed size is returned
            // unchanged to later calls asking for another size.
            ReportPaintingTools.gTemplateFonts.TryGetValue(aTemplate.LEih_ID.ToString(), out lFont);
            if (lFont == null)
            {
                // Size is in millimetres; passing 0 as the fixed size uses the template's d01
                // value, which must then be non-null.
                lFont = new Font(aTemplate.LEih_Schriftart, aFixedFontSize == 0 ? (float)aTemplate.LEih_d01.Value : aFixedFontSize, GraphicsUnit.Millimeter);
                // Each flag equal to -1 adds one style; XOR sets the bit because the font starts
                // from the family's default style, and the replaced font is disposed once the new
                // one exists.
                if (aTemplate.LEih_i01.HasValue) { if (aTemplate.LEih_i01.Value == -1) { Font lOld = lFont; lFont = new Font(lOld, lOld.Style ^ FontStyle.Bold); lOld.Dispose(); } }
                if (aTemplate.LEih_i02.HasValue) { if (aTemplate.LEih_i02.Value == -1) { Font lOld = lFont; lFont = new Font(lOld, lOld.Style ^ FontStyle.Italic); lOld.Dispose(); } }
                if (aTemplate.LEih_i03.HasValue) { if (aTemplate.LEih_i03.Value == -1) { Font lOld = lFont; lFont = new Font(lOld, lOld.Style ^ FontStyle.Underline); lOld.Dispose(); } }
                // The returned font is the cached instance, so a caller that disposes it breaks
                // later lookups for the same ID.
                ReportPaintingTools.gTemplateFonts.Add(aTemplate.LEih_ID.ToString(), lFont);
            }
            return lFont;
        }
        public static Font gTemplate_Font(BBDBiDf_Felder aTemplate)
        {
            Font lFont = null;
            ReportPaintingTools.gCoreDataTemplateFonts.TryGetValue(aTemplate.DBiDf_ID.ToString(), out lFont);
            if (lFont == null)
            {
                // Same caching scheme as the content overload, but size comes from s02 and the
                // bold, italic and underline flags are i05, i06 and i08.
                lFont = new Font(aTemplate.DBiDf_x30_03, aTemplate.DBiDf_s02.Value, GraphicsUnit.Millimeter);
                if (aTemplate.DBiDf_i05.HasValue) { if (aTemplate.DBiDf_i05.Value == -1) { lFont = new Font(lFont, lFont.Style ^ FontStyle.Bold); } }
                if (aTemplate.DBiDf_i06.HasValue) { if (aTemplate.DBiDf_i06.Value == -1) { lFont = new Font(lFont, lFont.Style ^ FontStyle.Italic); } }
                if (aTemplate.DBiDf_i08.HasValue) { if (aTemplate.DBiDf_i08.Value == -1) { lFont = new Font(lFont, lFont.Style ^ FontStyle.Underline); } }
                ReportPaintingTools.gCoreDataTemplateFonts.Add(aTemplate.DBiDf_ID.ToString(), lFont);
            }

            return lFont;
        }
        public static void ReloadTemplates()
        {
            try
            {
                string ExePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LPTool", "GartetixXLTTool.exe");
                // The batch file is derived from this path, for example a temp file named x.legacy
                // yields x.bat in the same folder.
                string TempPath = FileTools.CreateGartetixXTempFolder("LPTool", false, ".legacy", "GartetixXLTTool");
                // Double quotes become single quotes because the value sits inside a double-quoted
                // argument, and line breaks are removed so the command stays on one line. The value
                // reaches the batch file through the environment, so it is never written to disk.
                string ConnectionString = Coop.Coop.Instance.OldTemplateDatabaseConnectionString.Replace("\"", "'").Replace("\r", "").Replace("\n", "");
                var BatchFile = Path.Combine(Path.GetDirectoryName(TempPath), Path.GetFileNameWithoutExtension(TempPath) + ".bat");

                // The tool receives the connection string, the database type ID and the output
                // path, and is expected to write its JSON to that path.
                string batchContent = $@"@echo off
set ""EXE_PATH={ExePath}""
set ""ID={Coop.Coop.Instance.OldTemplateDatabaseType}""
set ""TMP_PATH={TempPath}""

""%EXE_PATH%"" ""%CONN_STRING%"" %ID% ""%TMP_PATH%""";

                try
                {
                    System.IO.File.WriteAllText(BatchFile, batchContent);
                }

                catch (Exception)
                {
                    ErrorLogger.StaticLogger.Log(ErrorLogLevel.FATAL, nameof(TemplateManager) + "." + nameof(ReloadTemplates), "Error Writing bat-File.");
                    throw;
                }

                ProcessStartInfo psi = new ProcessStartInfo()
                {
                    FileName = BatchFile,
                    UseShellExecute = false,
                };
                // Setting EnvironmentVariables requires UseShellExecute to be false; cmd expands
                // %CONN_STRING% from this inherited environment.
                psi.EnvironmentVariables["CONN_STRING"] = ConnectionString;
                using (var process = new System.Diagnostics.Process { StartInfo = psi })
                {
                    process.Start();

                    // Waiting is needed because the JSON file is read right after; the exit code
                    // is not examined.
                    process.WaitForExit();
                }
                try
                {
                    // TemplateData is only replaced when deserialization succeeds, otherwise the
                    // previous data stays in place.
                    TemplateData = JsonSerializer.Deserialize<Gartetix.GartetixX.Data.LegacyTemplateData>(System.IO.File.ReadAllText(TempPath));
                }
                catch (Exception)
                {
                    ErrorLogger.StaticLogger.Log(ErrorLogLevel.FATAL, nameof(TemplateManager) + "."+ nameof(ReloadTemplates), "Error reading and deserializing JSon.");
                    throw;
                }
              
            }
            catch (Exception lException)
            {
                // Inner handlers log and rethrow, and this outer handler logs again with the
                // exception and swallows it, so callers get no signal that the reload failed.
                ErrorLogger.StaticLogger.Log(ErrorLogLevel.FATAL, nameof(TemplateManager) + "." + nameof(ReloadTemplates), "Error Reloading Templates.", lException);
            }
        }
    }
}
