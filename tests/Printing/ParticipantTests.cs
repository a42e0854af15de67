/*
 * Tests how the participant subreport is prepared and printed from ParticipantMailingItem rows,
 * for a layout flagged Gartetix7Template and for layouts flagged IsPhenixTemplate. The constructor
 * adds three participants that share sorting number 1, one of them absent with a substitute. It
 * loads them with their substitute entity and sets the participant font and salutation on the
 * shared setting. Prepare stores a template, points the setting at it and runs
 * PrepareParticipantXtraReport; each test then compares printed texts, images and fonts. The last
 * two tests build the subreport directly without a setting, and feed a layout that cannot be read.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Printing;
using Xunit;

namespace Printing.Tests
{
    /// <summary>The participant list through SubReport_Participants.</summary>
    public class ParticipantTests : PrintingDatabase
    {
        /// <summary>
        /// Loaded once in the constructor with SubstituteEmployeeProjectData included, so the
        /// substitute's short name is at hand when the comment row prints.
        /// </summary>
        private readonly List<ParticipantMailingItem> _participants;

        public ParticipantTests()
        {
            // Employee XY is the employee record of all three participants and also Baum's
            // substitute.
            var lCompany = Add(new CompanyProjectData { ProjectID = Project.ProjectID, CompanyShort = "ACME" });
            var lSubstitute = Add(new EmployeeProjectData { ProjectID = Project.ProjectID, CompanyProjectDataID = lCompany.CompanyProjectDataID, EmployeeShort = "XY" });
            ParticipantMailingItem Participant(string aShortName, Gender aGender, int aSortingNumber, bool aPresent, int? aSubstituteId = null) =>
                Add(new ParticipantMailingItem
                {
                    ReportID = Report.ReportID, EmployeeProjectDataID = lSubstitute.EmployeeProjectDataID, ParticipantShortName = aShortName, ParticipantGender = aGender,
                    SortingNumber = aSortingNumber, Present = aPresent, SubstituteEmployeeProjectDataID = aSubstituteId
                });
            // All three share sorting number 1, so the printed order falls to the short name:
            // Adam, Baum, Meier.
            Participant("Meier", Gender.Male, 1, true);
            Participant("Adam", Gender.Unknown, 1, true);
            // Baum is absent and is substituted by XY, which gives the "vertreten durch: XY"
            // comment and the empty bullet.
            Participant("Baum", Gender.Female, 1, false, lSubstitute.EmployeeProjectDataID);
            _participants = Context.ParticipantMailingItems.Include(s => s.SubstituteEmployeeProjectData).ToList();
            Setting.Font_ParticipantMailing_FontName = "Arial";
            Setting.Font_ParticipantMailing_Size = 9;
            // The Hr_Fr salutation shows up only with the Gartetix7Template layout. The
            // IsPhenixTemplate tests print names without it or with the template's own salutation
            // texts.
            Setting.SalutationForGartetix7Participants = SalutationForGartetix.Hr_Fr;
        }

        private XtraReport Prepare(TemplateParticipant aTemplate)
        {
            // Add saves the template first, so its generated TemplateParticipantID exists when the
            // setting is pointed at it.
            Setting.TemplateParticipantsID = Add(aTemplate).TemplateParticipantID;
            Assert.True(XControllerXtraReportLoad.PrepareParticipantXtraReport(Environment, Context, _participants, Setting, out XtraReport lReport, out string lMessage), lMessage);
            // The prepared report has this name for both layout kinds tested here.
            Assert.Equal("xrSubreport_Participants", lReport.Name);
            return lReport;
        }

        [SQLiteFact]
        public void Gartetix7Template_LocalizedLabelsSalutationsBulletsAndSubstitutes()
        {
            // The header label has only an English text, ShortName has German and English, and
            // Present has none. With German printing, the layout supplies only the ShortName text.
            var lReport = (SubReport_Participants)Prepare(new TemplateParticipant
            {
                Gartetix7Template = true,
                DefaultTemplate = true,
                TemplateXML = Layout(
                    Band("ReportHeader", "ReportHeader", LocalizedLabel("xrLabelParticipantHeaderRow_HeaderText", "English=Participants")),
                    Band("Detail", "Detail", LocalizedLabel("xrLabelParticipantHeaderRow_ShortName", "German=Kürzel", "English=Short"), LocalizedLabel("xrLabelParticipantHeaderRow_Present")),
                    "<Band Kind='DetailReport' Name='DetailReportParticipants'>" + Band("Detail", "DetailParticipants",
                        Control("Label", "xrLabelParticipantContentRow_ShortName", "", "Text=[ParticipantShortName]"),
                        Control("PictureBox", "xrLabelParticipantContentRow_Present"),
                        Control("Label", "xrLabelParticipantContentRow_Comment", "-")) + "</Band>")
            });

            // German texts from the layout, else from the resources of the print culture.
            Assert.Equal("Teilnehmer", lReport.TableHeaderText);
            // Only the German texts count: Kürzel from the layout and Anwesend from the resources.
            Assert.Equal(new Dictionary<string, string> { ["xrLabelParticipantHeaderRow_ShortName"] = "Kürzel", ["xrLabelParticipantHeaderRow_Present"] = "Anwesend" }, lReport.TableRowHeaderTexts);
            // The table header is printed at size 11, while the participant rows use the 9-point
            // setting font checked at 335.
            Assert.Equal(11, lReport.FindControl("xrLabelParticipantHeaderRow_HeaderText", false).Font.Size);
            // Sorted by sorting number, then short name; the salutation follows the gender.
            Assert.Equal(new[] { "Adam", "Fr. Baum", "Hr. Meier" }, Printed(lReport, "xrLabelParticipantContentRow_ShortName"));
            // A row without a substitute prints the layout's comment again after a row with one.
            Assert.Equal(new[] { "-", "vertreten durch: XY", "-" }, Printed(lReport, "xrLabelParticipantContentRow_Comment"));
            // Present participants get the filled bullet icon and absent Baum the empty one. The
            // images are compared by reference with the static icons of ReportPaintingTools.
            var lBullets = lReport.PrintingSystem.Document.Bricks.Where(s => s.ControlName == "xrLabelParticipantContentRow_Present").Select(s => s.Image).ToArray();
            Assert.Equal(new[] { ReportPaintingTools.gIcon_SmallBulletCircleFilled, ReportPaintingTools.gIcon_SmallBulletCircleEmpty, ReportPaintingTools.gIcon_SmallBulletCircleFilled }, lBullets);
            // The name label takes its font name and size from the setting.
            DXFont lNameFont = lReport.FindControl("xrLabelParticipantContentRow_ShortName", false).Font;
            Assert.Equal(("Arial", 9f), (lNameFont.Name, lNameFont.Size));
        }

        [SQLiteFact]
        public void PhenixTemplate_BulletGlyphsFromTheParticipantFields()
        {
            var lReport = Prepare(new TemplateParticipant
            {
                IsPhenixTemplate = true,
                TemplateXML = Layout(Band("Detail", "Detail",
                    "<Control Type='Table' Name='xrTable'><Control Type='TableRow' Name='xrTableRow'>"
                    + Control("TableCell", "xrLabelName", "", "Text=[ShortName]")
                    + "<Control Type='TableCell' Name='xrLabelParticipantContentRow_Present' Font='Arial;10'><Binding Property='Text' Expression='[Attended]'/></Control>"
                    + "</Control></Control>"))
            });

            // No salutation is printed here: this template sets no Salutation_ texts.
            Assert.Equal(new[] { "Adam", "Baum", "Meier" }, Printed(lReport, "xrLabelName"));
            // The [Attended] binding prints as a filled or empty circle glyph for present and
            // absent participants.
            Assert.Equal(new[] { "⚫", "⚪", "⚫" }, Printed(lReport, "xrLabelParticipantContentRow_Present"));
            DXFont lBulletFont = lReport.FindControl("xrLabelParticipantContentRow_Present", false).Font;
            // The bullet cell's font is replaced: Arial;10 from the layout becomes Arial Unicode
            // MS, 8, bold.
            Assert.Equal(("Arial Unicode MS", 8f, DXFontStyle.Bold), (lBulletFont.Name, lBulletFont.Size, lBulletFont.Style));
        }

        [SQLiteFact]
        public void PhenixTemplate_SalutationTextsBeforeTheNames()
        {
            var lReport = Prepare(new TemplateParticipant
            {
                IsPhenixTemplate = true,
                Salutation_Male = "Hr.",
                Salutation_Female = "Fr.",
                Salutation_Unknown = "Hallo",
                TemplateXML = Layout(Band("Detail", "Detail", Control("Label", "xrLabel_ContentParticipantShortName", "", "Text=[ShortName]")))
            });

            // Each name gets the template's text for its gender and a space, so the unknown gender
            // gets "Hallo".
            Assert.Equal(new[] { "Hallo Adam", "Fr. Baum", "Hr. Meier" }, Printed(lReport, "xrLabel_ContentParticipantShortName"));
        }

        [SQLiteFact]
        public void PhenixTemplate_WithoutSetting_PrintsTheParticipants()
        {
            // Built directly from the template and the participant list, with no
            // ReportCollectionSetting involved.
            var lReport = new SubReport_Participants(Environment, new TemplateParticipant
            {
                IsPhenixTemplate = true,
                TemplateXML = Layout(Band("Detail", "Detail", Control("Label", "xrLabelName", "", "Text=[ShortName]")))
            }, _participants);

            // The test runs PrepareSubReport and then CreateDocument itself before reading the
            // printed bricks.
            Assert.True(lReport.PrepareSubReport(out _));
            lReport.CreateDocument();
            Assert.Equal(new[] { "Adam", "Baum", "Meier" }, Printed(lReport, "xrLabelName"));
        }

        [SQLiteFact]
        public void MalformedLayout_FailsWithTheGenericMessage()
        {
            // An unclosed <Report> is not well-formed XML. The call returns false with the generic
            // OtherErrors text, not the template-not-found one.
            Setting.TemplateParticipantsID = Add(new TemplateParticipant { IsPhenixTemplate = true, TemplateXML = "<Report>" }).TemplateParticipantID;
            Assert.False(XControllerXtraReportLoad.PrepareParticipantXtraReport(Environment, Context, _participants, Setting, out XtraReport lReport, out string lMessage));
            Assert.Equal(Gartetix.GartetixX.Localization.ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_OtherErrors"), lMessage);
        }
    }
}
