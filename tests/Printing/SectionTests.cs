/*
 * Checks the chapter, text block area and footer reports. Each test stores the template or rows it
 * needs, points the setting at them and prepares one section. It then checks the report name and
 * the printed texts, fonts or footer image, or the false result and message of a failing call. The
 * footer tests cover the layout used when no header-footer template is set and a layout driven by
 * a template.
 */
using System;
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
    /// <summary>Chapter, text block area, footer and footer image.</summary>
    public class SectionTests : PrintingDatabase
    {
        [SQLiteFact]
        public void PrepareChapterXtraReport_PrintsTheChapterTitle()
        {
            var lChapter = Add(new Chapter { ReportCollectionID = Collection.ReportCollectionID, ChapterShort = "1.2", ChapterLong = "Structure" });
            Setting.TemplateChapterID = Add(new TemplateChapter
            {
                TemplateXML = Layout(Band("Detail", "Detail", LocalizedLabel("xrLabelChapterCaption", "German=Kapitel"), Control("Label", "xrLabelChapter_ChapterComplete", "", "Text=[ChapterComplete]")))
            }).TemplateChapterID;

            Assert.True(XControllerXtraReportLoad.PrepareChapterXtraReport(Environment, Context, lChapter.ChapterID, Setting, out XtraReport lReport, out string lMessage), lMessage);
            Assert.Equal("xrSubreportChapter", lReport.Name);
            // The caption prints its German text, and ChapterComplete puts the short form in
            // parentheses before the long title, giving "(1.2) Structure".
            Assert.Equal(new[] { "Kapitel" }, Printed(lReport, "xrLabelChapterCaption"));
            Assert.Equal(new[] { "(1.2) Structure" }, Printed(lReport, "xrLabelChapter_ChapterComplete"));
            Assert.Equal(720, lReport.PageWidth);

            // A chapter that does not exist fails with the print engine's message.
            Assert.False(XControllerXtraReportLoad.PrepareChapterXtraReport(Environment, Context, lChapter.ChapterID + 1, Setting, out lReport, out lMessage));
            // Only one chapter was added, so ChapterID + 1 matches no row and the call returns
            // false with the content-table error string.
            Assert.Equal(ProLocalization.resManError.GetString("Status_PrintEngine_ErrorGettingContentDataTable"), lMessage);
        }

        [SQLiteFact]
        public void PrepareTextblockAreaXtraReport_PrintsTheTextBlocksOfThePosition()
        {
            // Local helper that stores a text block template whose name, plain text and RTF all
            // carry the same word, so printed rich text can be matched to its block.
            TextBlockTemplate Block(string aText) => Add(new TextBlockTemplate { TextBlockTemplateName = aText, ContentText = aText, ContentRTF = @"{\rtf1\ansi " + aText + "}" });
            Add(new ReportCollectionDefaultTextblock { ReportCollectionID = Collection.ReportCollectionID, TextBlockTemplateID = Block("Welcome").TextBlockTemplateID, ReportTextBlockPosition = TextblockPosition.Header });
            // The Body block belongs to the same collection but another position, so preparing the
            // Header area must leave it out.
            Add(new ReportCollectionDefaultTextblock { ReportCollectionID = Collection.ReportCollectionID, TextBlockTemplateID = Block("Closing").TextBlockTemplateID, ReportTextBlockPosition = TextblockPosition.Body });
            Setting.Font_TextAndHeader_FontName = "Times New Roman";
            Setting.Font_TextAndHeader_Size = 11;

            Assert.True(XControllerXtraReportLoad.PrepareTextblockAreaXtraReport(Environment, Context, Report, TextblockPosition.Header, Setting, false, out XtraReport lReport, out string lMessage), lMessage);
            Assert.Equal("xrSubreport_TextblockArea", lReport.Name);
            // Single() checks that exactly one brick was printed, and its ControlName leads back
            // to the rich text control that printed it.
            var lBlock = (XRRichText)lReport.FindControl(lReport.PrintingSystem.Document.Bricks.Single().ControlName, false);
            // Text and RTF come from the Welcome block, and the font comes from the TextAndHeader
            // setting pair.
            Assert.Equal(("Welcome", @"{\rtf1\ansi Welcome}", "Times New Roman", 11f), (lBlock.Text, lBlock.Rtf, lBlock.Font.Name, lBlock.Font.Size));
        }

        [SQLiteFact]
        public void PrepareFooterXtraReports_WithoutTemplate_LicenceLinePageNumberAndFooterImage()
        {
            // One blue PNG footer image for the collection, so the image report can be checked by
            // colour.
            Add(new ReportCollectionHeaderFooterImage { ReportCollectionID = Collection.ReportCollectionID, ImagePositionIsHeaderOrFooter = HeaderOrFooter.Footer, BinaryImage = new BinaryImage { OriginalImage = Png(Color.Blue) } });

            // The tuple means page 2 of 5, which the default page info prints as "2 / 5".
            Assert.True(XControllerXtraReportLoad.PrepareFooterXtraReports(Environment, Licence, Context, Report, Setting, Project, Tuple.Create(2, 5), false, out List<XtraReport> lReports, out string lMessage), lMessage);
            Assert.Equal(new[] { "xrSubReport_PageFooter", "xrSubReport_FooterImage" }, lReports.Select(s => s.Name));
            Assert.Equal(new[] { Licence.GetMandatoryLicenceString(Setting.CultureInfoForPrinting) }, Printed(lReports[0], "xrLabelFooter_Licence"));
            Assert.Contains("Lizenz: L-4711 Muster AG", Printed(lReports[0], "xrLabelFooter_Licence")[0]);
            Assert.Equal(new[] { "2 / 5" }, Printed(lReports[0], "xrPageInfoFooter"));
            // The top-left pixel of the single image brick is blue, showing that the stored footer
            // image reached the image report.
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)lReports[1].PrintingSystem.Document.Bricks.Single().Image).GetPixel(0, 0).ToArgb());

            // An unsaved copy of the setting still finds the image of the report's collection.
            Assert.True(XControllerXtraReportLoad.PrepareFooterXtraReports(Environment, Licence, Context, Report, ReportCollectionSetting.DeepCopy(Environment, Context, Setting.ReportCollectionSettingID), Project, Tuple.Create(2, 5), false, out lReports, out lMessage), lMessage);
            Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)lReports[1].PrintingSystem.Document.Bricks.Single().Image).GetPixel(0, 0).ToArgb());
        }

        [SQLiteFact]
        public void PrepareFooterXtraReports_WithTemplate_PageXOfY()
        {
            Setting.TemplateHeaderFooterID = Add(new TemplateHeaderFooter
            {
                IsPhenixTemplate = true,
                TemplateXML = Layout(Band("Detail", "Detail",
                    "<Control Type='PageInfo' Name='xrPageInfo' TextFormatString='Seite {0} von {1}'/>",
                    Control("Label", "xrLabelFooterLicence", "", "Text=[LicenceWithLeadingText]")))
            }).TemplateHeaderFooterID;

            Assert.True(XControllerXtraReportLoad.PrepareFooterXtraReports(Environment, Licence, Context, Report, Setting, Project, Tuple.Create(3, 4), false, out List<XtraReport> lReports, out string lMessage), lMessage);
            // No footer image was stored in this test, so only the page footer report comes back.
            Assert.Equal("xrSubReport_PageFooter", lReports.Single().Name);
            // The template's own format string replaces the default one, so page 3 of 4 prints as
            // "Seite 3 von 4".
            Assert.Equal(new[] { "Seite 3 von 4" }, Printed(lReports[0], "xrPageInfo"));
            Assert.Equal(new[] { Licence.GetMandatoryLicenceString(Setting.CultureInfoForPrinting) }, Printed(lReports[0], "xrLabelFooterLicence"));
        }
    }
}
