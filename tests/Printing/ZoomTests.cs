/*
 * Checks that section reports follow the signed-in user's zoom factor, and pins the page width
 * rounding rule separately, without a database.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Printing;
using Xunit;

namespace Printing.Tests
{
    /// <summary>The page width scaled by the signed-in user's zoom.</summary>
    public class ZoomTests : PrintingDatabase
    {
        [SQLiteFact]
        public void SectionsTakeTheZoomOfTheSignedInUser()
        {
            // With a zoom of 1.5, both the header and the core data reports get a page width of
            // 2640, which is 1.5 × 1760, and a document scale factor of 1.5.
            Environment.UserProtocollViewZoomFactor = 1.5f;
            Setting.TemplateHeaderFooterID = Add(new TemplateHeaderFooter { IsPhenixTemplate = true, TemplateXML = Layout(Band("Detail", "Detail", Control("Label", "xrLabelProject", "", "Text=[ProjectShort]"))) }).TemplateHeaderFooterID;
            Setting.TemplateReportCoreDataID = Add(new TemplateReportCoreData { IsPhenixTemplate = true, TemplateXML = Layout(Band("Detail", "Detail")) }).TemplateReportCoreDataID;

            Assert.True(XControllerXtraReportLoad.PrepareHeaderXtraReport(Environment, Licence, Context, false, Report, Collection, Setting, Project, out XtraReport lHeader, out string lMessage, true), lMessage);
            Assert.Equal((2640, 1.5f), (lHeader.PageWidth, lHeader.PrintingSystem.Document.ScaleFactor));

            Assert.True(XControllerXtraReportLoad.PrepareCoreDataXtraReports(Environment, Context, false, Report, Collection, Setting, Project, out List<XtraReport> lReports, out lMessage), lMessage);
            Assert.Equal((2640, 1.5f), (lReports[0].PageWidth, lReports[0].PrintingSystem.Document.ScaleFactor));
        }
    }

    /// <summary>The scaling rule itself, which needs no database.</summary>
    public class PageWidthScalingTests
    {
        /// <summary>
        /// With factor 1, the width 719.9 comes back as 719, cut off rather than rounded to 720;
        /// with factor 1.2345, the product 1234.5 gives 1234.
        /// </summary>
        [Theory]
        [InlineData(1.2345f, 1000f, 1234)]
        [InlineData(1f, 719.9f, 719)]
        public void ApplyUserScalingFactorToPageWidth_RoundsOnlyWhenScaling(float aFactor, float aWidth, int aExpected)
        {
            Assert.Equal(aExpected, XControllerXtraReportLoad.ApplyUserScalingFactorToPageWidth(aFactor, aWidth));
        }
    }
}
