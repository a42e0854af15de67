/*
 * Checks how report items become printable reports. The constructor stores one item template chain
 * with a header band and a detail band, and links an item template and an involved template to
 * that chain. It also points the setting at the chain with two font pairs and saves one open item.
 * Each test prepares a report from this data and reads back texts, fonts and rich text, or removes
 * the involved template to reach the failure path.
 */
using System.Linq;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Printing;
using Xunit;

namespace Printing.Tests
{
    /// <summary>The header and the rows of report items.</summary>
    public class ReportItemTests : PrintingDatabase
    {
        private readonly ReportItem _item;

        public ReportItemTests()
        {
            // The header band binds to the two header label fields, and the detail band binds to
            // code, short text and RTF content, so a test can tell which band printed by checking
            // one control of each.
            var lChain = Add(new TemplateReportItemChain
            {
                IsPhenixTemplate = true,
                TemplateXML = Layout(
                    Band("ReportHeader", "ReportHeader", Control("Label", "xrLabelHeaderItem", "", "Text=[HeaderLabel_Item]"), Control("Label", "xrLabelHeaderText", "", "Text=[HeaderLabel_Text]")),
                    Band("Detail", "Detail", Control("Label", "xrLabelCode", "", "Text=[ReportItemCode]"), Control("Label", "xrLabelShort", "", "Text=[Short]"),
                        "<Control Type='RichText' Name='xrRichTextContent'><Binding Property='Rtf' Expression='[ContentRtf]'/></Control>"))
            });
            Add(new TemplateReportItem { TemplateReportItemChainID = lChain.TemplateReportItemChainID });
            Add(new TemplateInvolved { TemplateReportItemChainID = lChain.TemplateReportItemChainID });
            Setting.TemplateReportItemChainsID = lChain.TemplateReportItemChainID;
            // The main font pair is for top-level items and the sub item pair for items with a
            // parent; the pairs differ in both name and size, so a test can tell which one was
            // used.
            Setting.Font_ShortAndCode_FontName = "Verdana";
            Setting.Font_ShortAndCode_Size = 10;
            Setting.Font_SubItem_ShortAndCode_FontName = "Tahoma";
            Setting.Font_SubItem_ShortAndCode_Size = 8;

            var lStatus = Add(new ReportItemStatus { ReportCollectionID = Collection.ReportCollectionID, StatusType = ReportItemStatusType.Open });
            _item = Add(new ReportItem { ReportID = Report.ReportID, ItemStatusID = lStatus.ItemStatusID, ReportItemCode = "3", ReportItemShort = "Concrete works", ReportItemContentRTF = @"{\rtf1\ansi Pour on Monday}" });
        }

        [SQLiteFact]
        public void PrepareReportItemHeaderXtraReport_PrintsTheColumnHeaderOnly()
        {
            Assert.True(XControllerXtraReportLoad.PrepareReportItemHeaderXtraReport(Environment, Context, Setting, out XtraReport lReport, out string lMessage), lMessage);
            Assert.Equal("xrSubreport_ReportItemCurrentContent", lReport.Name);
            // The header report prints the localized version caption in the printing culture and
            // nothing from the detail band.
            Assert.Equal(new[] { ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelVersion", Setting.CultureInfoForPrinting) }, Printed(lReport, "xrLabelHeaderItem"));
            Assert.Empty(Printed(lReport, "xrLabelShort"));
        }

        [SQLiteFact]
        public void PrepareReportItemXtraReport_PrintsCodeShortTextAndContentInTheItemFont()
        {
            Assert.True(XControllerXtraReportLoad.PrepareReportItemXtraReport(Environment, Context, _item, Report, Setting, false, out XtraReport lReport, out string lMessage), lMessage);
            Assert.Empty(Printed(lReport, "xrLabelHeaderItem"));
            // The stored code is "3" but the printed one is "7.3", so the prepared report builds
            // the printed code from more than ReportItemCode alone.
            Assert.Equal(new[] { "7.3" }, Printed(lReport, "xrLabelCode"));
            Assert.Equal(new[] { "Concrete works" }, Printed(lReport, "xrLabelShort"));
            Assert.Equal(@"{\rtf1\ansi Pour on Monday}", ((XRRichText)lReport.FindControl("xrRichTextContent", false)).Rtf);
            Assert.Equal("Verdana", lReport.FindControl("xrLabelShort", false).Font.Name);

            // A sub item prints in the sub item font.
            var lSubItem = Add(new ReportItem { ReportID = Report.ReportID, ItemStatusID = _item.ItemStatusID, ParentReportItemID = _item.ReportItemID, ReportItemCode = "3.1", ReportItemShort = "Formwork" });
            // ParentReportItemID makes this a sub item, so its code prints in the sub item pair
            // Tahoma 8 rather than Verdana 10.
            Assert.True(XControllerXtraReportLoad.PrepareReportItemXtraReport(Environment, Context, lSubItem, Report, Setting, false, out lReport, out lMessage), lMessage);
            Assert.Equal(("Tahoma", 8f), (lReport.FindControl("xrLabelCode", false).Font.Name, lReport.FindControl("xrLabelCode", false).Font.Size));
        }

        [SQLiteFact]
        public void PrepareReportItemXtraReport_ChainWithoutInvolvedTemplate_FailsWithTemplateNotFound()
        {
            Context.TemplateInvolved.RemoveRange(Context.TemplateInvolved.ToList());
            // SaveChanges commits the removal, so the chain still has its item template but no
            // involved template when the preparation runs.
            Context.SaveChanges();
            Assert.False(XControllerXtraReportLoad.PrepareReportItemXtraReport(Environment, Context, _item, Report, Setting, false, out XtraReport lReport, out string lMessage));
            Assert.Equal(ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_TemplateNotFound"), lMessage);
        }
    }
}
