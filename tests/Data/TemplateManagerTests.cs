/*
 * Tests the static TemplateManager look-ups against template data deserialized from a JSON string,
 * its font builder and caches, and how ReloadTemplates fails when the external tool cannot start.
 * Before each test the constructor replaces the static TemplateData and gives every built-in
 * default its own id. The Show string therefore tells whether a look-up result came from the
 * stored data or from a default. The look-up tests compare Show strings and then read the stored
 * columns back to see the in-place colour conversion. The font test empties the static caches
 * first. The reload test runs ReloadTemplates with a written configuration and checks the batch
 * file it leaves and the error log.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.Data;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 7, jobs 3 and 4: the legacy template look-up on TemplateData loaded from the JSON the export tool
    /// writes, the template fonts, and ReloadTemplates failing without the Windows tool.</summary>
    public class TemplateManagerTests : SettingsTestBase
    {
        /// <summary>Participant list 10 with its variant 11 and header 15, participant list 12 without LEvw_i13, participant
        /// list 20 and chapter 31 flagged as "use the built-in default", chapter 30, report item 40 with header 41, and their
        /// columns.</summary>
        private const string LegacyJson = @"{""Templates"":[
{""LEvw_ID"":10,""LEvw_Code"":""TV"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":1,""LEvw_Zuo3"":2,""LEvw_i02"":0,""LEvw_i13"":0},
{""LEvw_ID"":11,""LEvw_Code"":""TV-B"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":1,""LEvw_Zuo3"":2,""LEvw_i11"":10,""LEvw_i13"":0},
{""LEvw_ID"":12,""LEvw_Code"":""TV-C"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":1,""LEvw_Zuo3"":2,""LEvw_i02"":0},
{""LEvw_ID"":15,""LEvw_Code"":""TV-H"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":1,""LEvw_Zuo3"":1,""LEvw_i11"":10,""LEvw_i12"":5},
{""LEvw_ID"":20,""LEvw_Code"":""RMT"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":1,""LEvw_Zuo3"":2,""LEvw_i02"":-1,""LEvw_i13"":0},
{""LEvw_ID"":30,""LEvw_Code"":""K"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":2,""LEvw_Zuo3"":1},
{""LEvw_ID"":31,""LEvw_Code"":""K-RMT"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":2,""LEvw_Zuo3"":1,""LEvw_i02"":-1},
{""LEvw_ID"":40,""LEvw_Code"":""P"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":2,""LEvw_Zuo3"":3},
{""LEvw_ID"":41,""LEvw_Code"":""P-H"",""LEvw_Zuo1"":2,""LEvw_Zuo2"":2,""LEvw_Zuo3"":2,""LEvw_i11"":40}],
""TemplateInhalt"":[
{""LEih_ID"":100,""LEih_vw_ID"":10,""LEih_Schriftart"":""Arial"",""LEih_d01"":4.5,""LEih_i01"":-1,""LEih_i02"":0,""LEih_i03"":-1},
{""LEih_ID"":150,""LEih_vw_ID"":15,""LEih_d03"":-2147483640,""LEih_d04"":-2147483643},
{""LEih_ID"":300,""LEih_vw_ID"":30,""LEih_Zuo1"":2,""LEih_Zuo2"":2,""LEih_Zuo3"":1},
{""LEih_ID"":301,""LEih_vw_ID"":30,""LEih_Zuo1"":1,""LEih_Zuo2"":1,""LEih_Zuo3"":1},
{""LEih_ID"":400,""LEih_vw_ID"":40,""LEih_Zuo1"":2,""LEih_Zuo2"":2,""LEih_Zuo3"":3,""LEih_d03"":-2147483640},
{""LEih_ID"":410,""LEih_vw_ID"":41,""LEih_Zuo1"":2,""LEih_Zuo2"":2,""LEih_Zuo3"":2}]}";

        public TemplateManagerTests()
        {
            // TemplateManager keeps this as static state. xUnit builds a new instance for each
            // test, so each test starts from a freshly deserialized copy. The records added by one
            // test and the colour values it changes do not reach the next.
            TemplateManager.TemplateData = JsonSerializer.Deserialize<LegacyTemplateData>(LegacyJson);
            // The built-in defaults are the caller's to set.
            TemplateManager.DefaultContentTemplateTeilnehmerverteiler = Template(900);
            // Each default gets its own id: 900–906 for templates and 9000–9060 for columns. An
            // expected string such as "902:9020" then tells exactly which default a look-up fell
            // back to.
            TemplateManager.DefaultContentTemplateInhaltTeilnehmerverteiler = Columns(9000);
            TemplateManager.DefaultContentHeaderTemplateTeilnehmerverteiler = Template(901);
            TemplateManager.DefaultContentHeaderTemplateInhaltTeilnehmerverteiler = Columns(9010);
            TemplateManager.DefaultHeaderTemplateTeilnehmerverteiler = Template(902);
            // The default header column is a single model, not a list. Its LEih_d03 of
            // int.MinValue + 8 equals the -2147483640 stored in column 150, so the test at 89 can
            // check that the default gets the same conversion as the stored columns.
            TemplateManager.DefaultHeaderTemplateInhaltTeilnehmerVerteiler = new BBLEih_Inhalt_Model { LEih_ID = 9020, LEih_d03 = int.MinValue + 8 };
            TemplateManager.DefaultTemplateKapitel = Template(903);
            TemplateManager.DefaultTemplateInhaltKapitel = Columns(9030);
            TemplateManager.DefaultContentTemplatePunkt = Template(904);
            TemplateManager.DefaultContentTemplateInhaltPunkt = Columns(9040);
            TemplateManager.DefaultHeaderTemplatePunkt = Template(905);
            TemplateManager.DefaultHeaderTemplateInhaltPunkt = Columns(9050);
            TemplateManager.DefaultHeaderTemplatePunktEN = Template(906);
            TemplateManager.DefaultHeaderTemplateInhaltPunktEN = Columns(9060);
        }

        /// <summary>
        /// Only LEvw_ID shows up in Show. The code built from the id is never checked here.
        /// </summary>
        private static BBLEvw_Verwaltung_Model Template(int aId) => new BBLEvw_Verwaltung_Model { LEvw_ID = aId, LEvw_Code = "RMT" + aId };

        /// <summary>
        /// A one-column list whose single column id identifies the default it belongs to.
        /// </summary>
        private static List<BBLEih_Inhalt_Model> Columns(int aId) => new List<BBLEih_Inhalt_Model> { new BBLEih_Inhalt_Model { LEih_ID = aId } };

        /// <summary>
        /// Turns template/column pairs into "templateId:columnId,columnId" items joined by spaces,
        /// so one string comparison covers order, ids and column sets. A template without columns
        /// prints as "11:" and a null result as "null", so a null is told apart from an empty list.
        /// </summary>
        private static string Show(IEnumerable<Tuple<BBLEvw_Verwaltung_Model, IEnumerable<BBLEih_Inhalt_Model>>> aPairs)
        {
            return aPairs == null ? "null" : string.Join(" ", aPairs.Select(p => p.Item1.LEvw_ID + ":" + string.Join(",", p.Item2.Select(c => c.LEih_ID))));
        }

        [SQLiteFact]
        public void LegacyTemplates_ParticipantChapterAndReportItemTemplatesById()
        {
            // List 10 comes with its variant 11 (LEvw_i11 10, no columns) and its header 15
            // (LEvw_i11 10, LEvw_i12 5) with column 150, in that order.
            Assert.Equal("10:100 11: 15:150", Show(TemplateManager.GetParticipantTemplate(10)));
            // a list without LEvw_i13
            Assert.Equal("12: 902:9020", Show(TemplateManager.GetParticipantTemplate(12)));
            // Column 301 also points at template 30 but is left out; it differs from column 300
            // only in its LEih_Zuo values (1,1,1 against 2,2,1).
            Assert.Equal("30:300", Show(new[] { TemplateManager.GetChapterTemplate(30) }));
            // Report item 40 is followed by 41, whose LEvw_i11 points back to 40.
            Assert.Equal("40:400 41:410", Show(TemplateManager.GetReportItemTemplate(40)));

            // System colour codes in the columns become black text on white.
            BBLEih_Inhalt_Model lHeaderColumn = TemplateManager.TemplateData.TemplateInhalt.Single(c => c.LEih_ID == 150);
            // The look-ups above changed the stored columns in place. Column 150 starts with
            // -2147483640 and -2147483643 in LEih_d03 and LEih_d04 and is read back as 0 and
            // 16777215.
            Assert.Equal((0d, 16777215d), (lHeaderColumn.LEih_d03.Value, lHeaderColumn.LEih_d04.Value));
            // Column 400 of a report item is converted too, not only participant columns.
            Assert.Equal(0d, TemplateManager.TemplateData.TemplateInhalt.Single(c => c.LEih_ID == 400).LEih_d03);
        }

        [SQLiteFact]
        public void LegacyTemplates_IdZeroOrFlaggedGiveTheDefaults_UnknownIdGivesNull()
        {
            // Id 0 gives the three participant defaults in the order content, content header,
            // header.
            Assert.Equal("900:9000 901:9010 902:9020", Show(TemplateManager.GetParticipantTemplate(0)));
            // List 20 has LEvw_i02 set to -1, so it resolves exactly like id 0 although it exists
            // in the data.
            Assert.Equal("900:9000 901:9010 902:9020", Show(TemplateManager.GetParticipantTemplate(20)));
            // The full dictionary still holds list 20 as stored, with no columns and the default
            // header appended. The LEvw_i02 flag changes the single look-up but not this entry.
            Assert.Equal("20: 902:9020", Show(TemplateManager.GetAllParticipantTemplates()[20]));
            // The default header column was converted like the stored ones: int.MinValue + 8 is
            // read back as 0.
            Assert.Equal(0d, TemplateManager.DefaultHeaderTemplateInhaltTeilnehmerVerteiler.LEih_d03);
            // An id with no template at all returns null, not the defaults.
            Assert.Null(TemplateManager.GetParticipantTemplate(99));

            // Chapter 31 is still a key even though its LEvw_i02 flag makes the single look-up
            // below return the default.
            Assert.Equal(new[] { 30, 31 }, TemplateManager.GetAllChapterTemplates().Keys);
            Assert.Equal("903:9030", Show(new[] { TemplateManager.GetChapterTemplate(31) }));
            Assert.Equal("903:9030", Show(new[] { TemplateManager.GetChapterTemplate(0) }));
            Assert.Null(TemplateManager.GetChapterTemplate(99));

            // Only 40 is a key. Header 41 (LEvw_Zuo3 2) is not listed on its own and shows up only
            // after its parent, as at 75.
            Assert.Equal(new[] { 40 }, TemplateManager.GetAllReportItemTemplates().Keys);
            // The report item defaults come as content, header and English header.
            Assert.Equal("904:9040 905:9050 906:9060", Show(TemplateManager.GetReportItemTemplate(0)));
            Assert.Null(TemplateManager.GetReportItemTemplate(99));
        }

        [SQLiteFact]
        public void LegacyTemplates_RecordsWithoutIdAreSkipped_AGroupWithoutParentGetsTheDefaultHeader()
        {
            // The first two records have no LEvw_ID but match the chapter and report item kinds by
            // their LEvw_Zuo values. Record 16 is a participant header whose LEvw_i11 is 0. None
            // of them may change the results below.
            TemplateManager.TemplateData.Templates.AddRange(new[] { new BBLEvw_Verwaltung_Model { LEvw_Code = "K-X", LEvw_Zuo1 = 2, LEvw_Zuo2 = 2, LEvw_Zuo3 = 1 },
                new BBLEvw_Verwaltung_Model { LEvw_Code = "P-X", LEvw_Zuo1 = 2, LEvw_Zuo2 = 2, LEvw_Zuo3 = 3 },
                new BBLEvw_Verwaltung_Model { LEvw_ID = 16, LEvw_Code = "H-0", LEvw_i11 = 0, LEvw_i12 = 5 } });

            // These results are the same as in the first test, so the records without an id joined
            // neither chapter 30 nor report item 40.
            Assert.Equal("30:300", Show(new[] { TemplateManager.GetChapterTemplate(30) }));
            Assert.Equal("40:400 41:410", Show(TemplateManager.GetReportItemTemplate(40)));
            // the variant 11 is no parent, so its group has none and the header 16 with LEvw_i11 0 is not its own
            Assert.Equal("11: 902:9020", Show(TemplateManager.GetParticipantTemplate(11)));
        }

        [SQLiteFact]
        public void TemplateFont_SizeInMillimetresWithTheFlaggedStyles_CachedPerColumn()
        {
            // Both font caches are static and shared with the other tests, so they are emptied
            // before the assertions that rely on what this test puts in.
            ReportPaintingTools.gTemplateFonts.Clear();
            ReportPaintingTools.gCoreDataTemplateFonts.Clear();
            BBLEih_Inhalt_Model lColumn = TemplateManager.TemplateData.TemplateInhalt.Single(c => c.LEih_ID == 100);

            // Column 100 has LEih_i01 and LEih_i03 at -1 and LEih_i02 at 0. It gets Bold and
            // Underline, sized 4.5 from LEih_d01, in millimetres.
            Font lFont = TemplateManager.gTemplate_Font(lColumn);
            Assert.Equal((4.5f, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Millimeter), (lFont.Size, lFont.Style, lFont.Unit));
            // A second call for the same column returns the cached instance rather than a new
            // Font.
            Assert.Same(lFont, TemplateManager.gTemplate_Font(lColumn));
            // The extra 6f overrides the column's LEih_d01 of 4.5. With only LEih_i02 at -1 the
            // style is Italic alone.
            Font lFixed = TemplateManager.gTemplate_Font(new BBLEih_Inhalt_Model { LEih_ID = 101, LEih_Schriftart = "Arial", LEih_d01 = 4.5, LEih_i02 = -1 }, 6f);
            Assert.Equal((6f, FontStyle.Italic), (lFixed.Size, lFixed.Style));

            // The core-data field overload takes its size from DBiDf_s02. With DBiDf_i06 and
            // DBiDf_i08 at -1 and DBiDf_i05 at 0 it gives Italic and Underline.
            Font lCoreData = TemplateManager.gTemplate_Font(new BBDBiDf_Felder { DBiDf_ID = 100, DBiDf_x30_03 = "Arial", DBiDf_s02 = 3f, DBiDf_i05 = 0, DBiDf_i06 = -1, DBiDf_i08 = -1 });
            Assert.Equal((3f, FontStyle.Italic | FontStyle.Underline, GraphicsUnit.Millimeter), (lCoreData.Size, lCoreData.Style, lCoreData.Unit));
            // Both caches are keyed by the id as a string. Column 100 and field 100 both use the
            // key "100" without clashing because each kind has its own dictionary.
            Assert.Same(lCoreData, ReportPaintingTools.gCoreDataTemplateFonts["100"]);
            Assert.Same(lFont, ReportPaintingTools.gTemplateFonts["100"]);
        }

        [SQLiteFact]
        public void ReloadTemplates_WithoutTheWindowsTool_LogsAndKeepsTheTemplateData()
        {
            // The program's configuration names the legacy template database; the tool's batch file is written (the
            // connection string with its password goes to the tool through the environment, not into the file), but
            // neither cmd.exe nor LPTool\GartetixXLTTool.exe exists here, so starting it fails.
            string lLogFile = Path.Combine(Folder, "error.log");
            // Copies the test host's configuration and adds appSettings before the closing tag.
            // The &quot; entities in the attribute become plain quotes in the connection string.
            string lConfig = Path.Combine(Folder, "program.config");
            File.WriteAllText(lConfig, File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("</configuration>",
                "<appSettings><add key=\"OldTemplateDatabaseConnectionString\" value=\"Data Source=&quot;templates.mdb&quot;;Password=50%\" />"
                + "<add key=\"OldTemplateDatabaseType\" value=\"2\" /><add key=\"ErrorLogFile\" value=\"" + lLogFile + "\" /></appSettings></configuration>"));

            // The lambda runs under lConfig and hands everything back as one newline-separated
            // string: the kept-data flag, the batch file path, then the batch content.
            string lResult = InProgramDomain(() =>
            {
                string lToolFolder = Path.Combine(Path.GetTempPath(), "GartetixX", "LPTool");
                // The batch files already in the tool folder are recorded first, so the one
                // ReloadTemplates writes can be told apart from files left by earlier runs.
                var lOld = new HashSet<string>(Directory.Exists(lToolFolder) ? Directory.GetFiles(lToolFolder, "*.bat") : new string[0]);
                var lPrevious = new LegacyTemplateData();
                // A fresh, empty object whose reference is compared after the call, to show that
                // the failed reload left TemplateData as it was.
                TemplateManager.TemplateData = lPrevious;

                TemplateManager.ReloadTemplates();

                // Single fails the test if the call wrote no new batch file or more than one.
                string lBatchFile = Directory.GetFiles(lToolFolder, "*.bat").Single(f => !lOld.Contains(f));
                string lBatch = File.ReadAllText(lBatchFile);
                // Deleting the file keeps the next run's before-and-after comparison down to its
                // own batch file.
                File.Delete(lBatchFile);
                return (TemplateManager.TemplateData == lPrevious) + "\n" + lBatchFile + "\n" + lBatch;
            }, lConfig);

            string[] lLines = lResult.Split('\n');
            Assert.Equal("True", lLines[0]);
            // The tool's output path is the batch file's path with its extension changed to
            // .legacy.
            string lTempPath = Path.ChangeExtension(lLines[1], ".legacy");
            // The batch sets EXE_PATH under the program's LPTool folder, ID from
            // OldTemplateDatabaseType (2) and TMP_PATH, leaves a blank line, and refers to
            // CONN_STRING only as a variable. TrimEnd('\r') lets the lines compare whether the
            // file ends them with CR LF or LF.
            Assert.Equal(new[] { "@echo off", "set \"EXE_PATH=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LPTool", "GartetixXLTTool.exe") + "\"",
                "set \"ID=2\"", "set \"TMP_PATH=" + lTempPath + "\"", "",
                "\"%EXE_PATH%\" \"%CONN_STRING%\" %ID% \"%TMP_PATH%\"" }, lLines.Skip(2).Select(l => l.TrimEnd('\r')));
            // The failed start is written as a FATAL entry with the Win32Exception to the file
            // named by ErrorLogFile.
            string lLog = File.ReadAllText(lLogFile);
            Assert.Contains("FATAL TemplateManager.ReloadTemplates: Error Reloading Templates.", lLog);
            Assert.Contains("Win32Exception", lLog);
        }
    }
}
