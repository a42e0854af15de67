/*
 * Tests how XControllerXtraReportLoad prepares the page header, core-data and centre-image
 * subreports from the per-test database of PrintingDatabase. The constructor adds a core-data
 * layout flagged IsPhenixTemplate and a header layout that stores its title per language. It also
 * adds a red centre image for the project and points the shared collection setting at both
 * templates. Each test calls one of the Prepare methods and reads back what the resulting reports
 * printed through Printed. Where a case needs it, the test first changes the setting's language or
 * flags, or clears its template id.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Printing;
using Xunit;

namespace Printing.Tests
{
    /// <summary>Page header, core data and centre image.</summary>
    public class CoreDataAndHeaderTests : PrintingDatabase
    {
        public CoreDataAndHeaderTests()
        {
            // The meeting place label puts a label text before the value, and that text follows
            // the print language: "Ort" in German and "Lieu" in French in the tests below.
            var lCoreData = Add(new TemplateReportCoreData
            {
                IsPhenixTemplate = true,
                TemplateXML = Layout(Band("Detail", "Detail",
                    Control("Label", "xrLabelProject", "", "Text=[ProjectComplete]"),
                    Control("Label", "xrLabelMeetingPlace", "", "Text=[Label_MeetingPlace] + ' ' + [MeetingPlace]")))
            });
            // The header template is a Gartetix 7 one: its label texts are stored per language.
            var lHeader = Add(new TemplateHeaderFooter
            {
                TemplateXML = Layout(Band("Detail", "Detail",
                    LocalizedLabel("xrLabelHeaderTitle", "German=Protokoll", "English=Minutes"),
                    Control("Label", "xrLabelHeaderProject", "", "Text=[ProjectShortWithLeadingText]"),
                    Control("Label", "xrLabelHeaderSubject", "", "Text=[ReportSubject]"),
                    Control("Label", "xrLabelHeaderEmpty", "", "Text=[ReportStatus]")))
            });
            // The image is a 4 by 2 PNG filled with red, so any pixel of the printed picture can
            // be compared with Color.Red.
            Add(new ProjectHeaderFooterImage { ProjectID = Project.ProjectID, ImagePositionIsHeaderOrFooter = HeaderOrFooter.Center, BinaryImage = new BinaryImage { OriginalImage = Png(Color.Red) } });
            // The setting comes from PrintingDatabase with German as print language, so a test
            // that does not change it prints German texts.
            Setting.TemplateReportCoreDataID = lCoreData.TemplateReportCoreDataID;
            Setting.TemplateHeaderFooterID = lHeader.TemplateHeaderFooterID;
        }

        [SQLiteFact]
        public void PrepareCoreDataAndHeaderXtraReports_GivesHeaderCoreDataAndCentreImage()
        {
            // lMessage is passed as the assertion's message, so a failed preparation reports its
            // reason.
            Assert.True(XControllerXtraReportLoad.PrepareCoreDataAndHeaderXtraReports(Environment, Licence, Context, false, Report, Collection, Setting, Project,
                out List<XtraReport> lReports, out string lMessage), lMessage);

            // The reports come back as page header, core data and centre image. The names are
            // checked first because the indexes on the next line rely on that order.
            Assert.Equal(new[] { "xrSubReportCoreData_PageHeader", "xrSubReportCoreData", "xrSubReport_CenterImage" }, lReports.Select(s => s.Name));
            XtraReport lHeader = lReports[0], lCoreData = lReports[1], lImage = lReports[2];
            // ProjectComplete prints the project short and long names as "(P-100) Bridge".
            Assert.Equal(new[] { "(P-100) Bridge" }, Printed(lCoreData, "xrLabelProject"));
            Assert.Equal(new[] { "Ort Berlin" }, Printed(lCoreData, "xrLabelMeetingPlace"));
            Assert.Equal(new[] { "Protokoll" }, Printed(lHeader, "xrLabelHeaderTitle"));
            // ProjectShortWithLeadingText puts a German leading text before the short name.
            Assert.Equal(new[] { "Projekt: P-100" }, Printed(lHeader, "xrLabelHeaderProject"));
            Assert.Equal(new[] { "Site meeting" }, Printed(lHeader, "xrLabelHeaderSubject"));
            // Empty areas are not printed, so the header leaves out the empty status.
            Assert.Empty(Printed(lHeader, "xrLabelHeaderEmpty"));
            // The header gets the same page width as the core-data report.
            Assert.Equal(lCoreData.PageWidth, lHeader.PageWidth);
            // The picture brick's image is read back as a Bitmap and its corner pixel is compared
            // with red.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)lImage.PrintingSystem.Document.Bricks.Single(s => s.ControlName == "xrPictureBoxImage").Image).GetPixel(0, 0).ToArgb());
        }

        [SQLiteFact]
        public void PrepareHeaderAndCoreData_Separately()
        {
            // English as print language picks the English text stored in the header layout.
            Setting.PrintLanguage = PrintLanguage.English;
            Setting.DoNotPrintProjectImage = true;
            Assert.True(XControllerXtraReportLoad.PrepareHeaderXtraReport(Environment, Licence, Context, false, Report, Collection, Setting, Project, out XtraReport lHeader, out string lMessage), lMessage);
            Assert.Equal(new[] { "Minutes" }, Printed(lHeader, "xrLabelHeaderTitle"));
            Assert.Equal(1760, lHeader.PageWidth);

            Assert.True(XControllerXtraReportLoad.PrepareCoreDataXtraReports(Environment, Context, false, Report, Collection, Setting, Project, out List<XtraReport> lReports, out lMessage), lMessage);
            // Preparing the core data alone returns no page header, but the centre image report is
            // still returned.
            Assert.Equal(new[] { "xrSubReportCoreData", "xrSubReport_CenterImage" }, lReports.Select(s => s.Name));
            // The setting says not to print the project image.
            Assert.Empty(lReports[1].PrintingSystem.Document.Bricks);
        }

        [SQLiteFact]
        public void PrepareCoreData_InFrench_ResourceTextsInFrench()
        {
            Setting.PrintLanguage = PrintLanguage.French;
            Assert.True(XControllerXtraReportLoad.PrepareCoreDataXtraReports(Environment, Context, false, Report, Collection, Setting, Project, out List<XtraReport> lReports, out string lMessage), lMessage);
            // Only the label text follows the language; the meeting place value prints as stored.
            Assert.Equal(new[] { "Lieu Berlin" }, Printed(lReports[0], "xrLabelMeetingPlace"));
        }

        [SQLiteFact]
        public void PrepareCoreData_WithoutTemplate_FailsWithTemplateNotFound()
        {
            // With no core-data template chosen, the call fails, returns an empty list rather than
            // null, and gives the localized TemplateNotFound text.
            Setting.TemplateReportCoreDataID = null;
            Assert.False(XControllerXtraReportLoad.PrepareCoreDataXtraReports(Environment, Context, false, Report, Collection, Setting, Project, out List<XtraReport> lReports, out string lMessage));
            Assert.Empty(lReports);
            Assert.Equal(ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_TemplateNotFound"), lMessage);
        }
    }
}
