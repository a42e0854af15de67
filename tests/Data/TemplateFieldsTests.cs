/*
 * Checks the fields objects that report templates bind to. Each test builds model objects in
 * memory, wraps them in a fields class with a print culture and a protocol-view flag, and compares
 * the resulting strings, byte arrays and control names with fixed values. Field initialisers run
 * before the constructor body, so they capture the caller's UI culture and application family
 * before the constructor forces English and clears StringTools.LongNameSetting. Dispose puts both
 * captured values back. The Control helper wraps an expression in a BeforePrint/Text
 * ExpressionBinding and returns the template control name the fields object resolves for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DevExpress.Data;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Tools;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 7, jobs 1 and 2: the data sources report templates bind (labels in the print culture, the empty
    /// marker in protocol view, images, RTF, the licence line, control names) and the address list rows.</summary>
    public class TemplateFieldsTests : IDisposable
    {
        /// <summary>
        /// The exact text protocol view prints for a missing value, compared verbatim with what the
        /// fields classes return.
        /// </summary>
        private const string Empty = "§!Empty|Empty|Empty!§";
        /// <summary>
        /// Print culture for every fields object, so label texts such as "Leitung", "Von" and
        /// "Projekttelefon" are German while the UI culture stays English.
        /// </summary>
        private static readonly CultureInfo German = new CultureInfo("de");
        /// <summary>
        /// Read before the constructor body replaces the UI culture, so Dispose can restore the
        /// caller's value.
        /// </summary>
        private readonly CultureInfo _uiCulture = Thread.CurrentThread.CurrentUICulture;
        /// <summary>
        /// Captured so Dispose can undo the family change made in the header/footer test.
        /// </summary>
        private readonly GartetixApplicationFamily _family = RightsManager.CurrentApplicationFamily;

        public TemplateFieldsTests()
        {
            // English UI texts make the expected display names such as "Header and footer" and
            // "Central address book" independent of the machine running the tests.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            StringTools.LongNameSetting = null;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
            RightsManager.CurrentApplicationFamily = _family;
        }

        /// <summary>
        /// A null expression is passed on as a null binding. Expressions the class does not know
        /// resolve to "".
        /// </summary>
        private static string Control(TemplateFieldsBase aFields, string aExpression)
        {
            return aFields.SetTemplateControlNameByExpression(aExpression == null ? null : new ExpressionBinding("BeforePrint", "Text", aExpression));
        }

        /// <summary>
        /// Shared report whose meeting runs from 9:00 to 10:30 with a titled leader and an Unknown
        /// status. The core data and header/footer tests both read it.
        /// </summary>
        private static Report NewReport()
        {
            return new Report
            {
                ReportCode = "12", ReportSubject = "Shell", MeetingPlace = "Site office", AuthorSign = "mm", CreationDate = new DateTime(2024, 3, 1, 8, 0, 0),
                MeetingDate = new DateTime(2024, 3, 5), MeetingDateTimeFrom = new DateTime(2024, 3, 5, 9, 0, 0), MeetingDateTimeTill = new DateTime(2024, 3, 5, 10, 30, 0),
                MeetingLeader = new EmployeeProjectData { EmployeeShort = "MM", EmployeeTitle = "Dr.", EmployeeFirstName = "Max", EmployeeLastName = "Muster", EmployeeAbbreviation = "mm" },
                ReportStatusModel = new ReportStatusModel { StatusType = ReportStatusType.Unknown }
            };
        }

        [Fact]
        public void ReportCoreDataFields_ValuesLabelsInThePrintCultureAndControlNames()
        {
            // ProjectCodeOfClient holds only a space, and ClientCode is asserted as "", so a
            // whitespace-only value prints as empty.
            var lProject = new Project { ProjectShort = "P1", ProjectLong = "New build", ProjectCodeOfClient = " ", Client = new CompanyProjectData { CompanyShort = "CL" },
                ProjectAuthor = new CompanyProjectData { CompanyShort = "ARC", CompanyAddress = "Main street 1" } };
            var lCollection = new ReportCollection { CollectionShort = "SM", CollectionLong = "Site meetings", GlobalReportTitle = "Minutes" };
            Report lReport = NewReport();
            var lFields = new TemplateReportCoreDataFields(lProject, lCollection, lReport, "P1-SM-12", false, German);

            // Worked values: ProjectComplete is "(" + short + ") " + long = "(P1) New build".
            // ReportCodeLeadingNrLabel puts "Nr.:" straight before code 12, with no space.
            // CollectionLongAndReportCode adds the collection long name and a space in front.
            // MeetingLeader_Long joins title, first and last name.
            Assert.Equal(new[] { "P1", "(P1) New build", "CL", "", "ARC", "Main street 1", "Minutes", "P1-SM-12", "Nr.:12", "Site meetings Nr.:12", "Dr. Max Muster", "mm", "Leitung", "Von" },
                new[] { lFields.ProjectShort, lFields.ProjectComplete, lFields.ClientShort, lFields.ClientCode, lFields.ProjectAuthorShort, lFields.ProjectAuthorAddress, lFields.PrintTitle,
                    lFields.DocumentNumber, lFields.ReportCodeLeadingNrLabel, lFields.CollectionLongAndReportCode, lFields.MeetingLeader_Long, lFields.MeetingLeader_Abbr, lFields.Label_MeetingLeader, lFields.Label_From });
            // The times come from ToShortTimeString under the English UI culture, while the words
            // around them ("Von", "Bis") come from the German print culture.
            Assert.Equal("Von " + lReport.MeetingDateTimeFrom.Value.ToShortTimeString() + " Bis " + lReport.MeetingDateTimeTill.Value.ToShortTimeString(), lFields.MeetingTimeFromTill);

            // Only a bracketed single field name with the exact casing maps to a control. A
            // compound expression, a lower-case name and a null binding all give "".
            // MeetingTimeFromTill resolves to the MeetingTimeFrom control, and
            // ReportCodeLeadingNrLabel resolves to the ReportCode control.
            Assert.Equal(new[] { "xrLabelCoreData_Report_MeetingLeader_Long", "xrLabelCoreData_Report_MeetingLeader_Abbr", "xrLabelCoreData_Report_MeetingTimeFrom", "xrLabelCoreData_Report_ReportCode", "", "", "" },
                new[] { Control(lFields, "[MeetingLeader_Long]"), Control(lFields, "[MeetingLeader_Abbr]"), Control(lFields, "[MeetingTimeFromTill]"), Control(lFields, "[ReportCodeLeadingNrLabel]"),
                    Control(lFields, "[ProjectShort] + [ProjectLong]"), Control(lFields, "[meetingleader_long]"), Control(lFields, null) });
            // A label name with no translation keeps the text passed in.
            Assert.Equal("label", lFields.LocalizeLabelText("xrLabel1", "label"));
        }

        [Fact]
        public void ReportCoreDataFields_MissingValuesPrintTheEmptyMarkerInProtocolView()
        {
            // The place is whitespace only and no times, leader or creation date are set, so these
            // values count as missing.
            var lReport = new Report { ReportCode = "3", MeetingPlace = " " };
            // Protocol view with no project and no collection.
            var lProtocol = new TemplateReportCoreDataFields(null, null, lReport, null, true, German);
            var lPrint = new TemplateReportCoreDataFields(new Project(), null, lReport, null, false, German);

            // Missing report values give the marker. ProjectShort and CollectionLong are ""
            // because project and collection are null rather than merely empty.
            Assert.Equal(new[] { Empty, Empty, Empty, Empty, Empty, "", "" }, new[] { lProtocol.ClientShort, lProtocol.MeetingPlace, lProtocol.MeetingTimeFromTill,
                lProtocol.MeetingLeader_Short, lProtocol.ReportCreationDate_ShortDate, lProtocol.ProjectShort, lProtocol.CollectionLong });
            // Outside protocol view the same gaps print as "", and DocumentNumber returns the null
            // it was given.
            Assert.Equal(new[] { "", "", "", null }, new[] { lPrint.ClientShort, lPrint.MeetingPlace, lPrint.MeetingTimeFromTill, lPrint.DocumentNumber });
            // With no report at all, the time range is "" rather than throwing.
            Assert.Equal("", new TemplateReportCoreDataFields(null, null, null, null, false, German).MeetingTimeFromTill);
        }

        [Fact]
        public void ParticipantItemChainAndChapterFields_ValuesLabelsAndControlNames()
        {
            // Only a start time is given, so AttendedWithDash is built as "09:00" + " - " +
            // "__:__".
            var lParticipant = new TemplateReportParticipantFields(new ParticipantMailingItem { ParticipantLongName = "Max Muster", ParticipantProjectPhone = "0123", ParticipantInvitation = true,
                ParticipantAttendedFrom = "09:00" }, false, German);
            Assert.Equal(new object[] { "Max Muster", "0123", true, "09:00 - __:__", "Projekttelefon" },
                new object[] { lParticipant.LongName, lParticipant.ProjectPhone, lParticipant.Invitation, lParticipant.AttendedWithDash, lParticipant.Label_ProjectPhone });
            // AttendedWithDash has no control of its own and resolves to "".
            Assert.Equal(new[] { "xrLabelParticipantContentRow_LongName", "xrLabelParticipantContentRow_Invitation", "" },
                new[] { Control(lParticipant, "[LongName]"), Control(lParticipant, "[Invitation]"), Control(lParticipant, "[AttendedWithDash]") });

            // The item's code is "3" and its report's code is "12".
            var lItem = new TemplateReportItemChainFields(new ReportItem { ReportItemCode = "3", ReportItemShort = "Roof", StatusText = "open", ReportItemContentRTF = @"{\rtf1 x}",
                Report = new Report { ReportCode = "12" } }, false, German);
            // ReportItemCode joins report code and item code with a dot, giving "12.3". Version
            // repeats the report code. The RTF content passes through unchanged.
            Assert.Equal(new[] { "12.3", "Roof", "open", "12", @"{\rtf1 x}", "Termin", "Version" },
                new[] { lItem.ReportItemCode, lItem.Short, lItem.Status, lItem.Version, lItem.ContentRtf, lItem.HeaderLabel_DueDate, lItem.HeaderLabel_Item });
            // The item code binds to the chain-version label and ContentRtf binds to a rich-text
            // control. Header labels have no control.
            Assert.Equal(new[] { "xrLabelReportItem_LabelChainVersion", "xrRichTextReportItem_Content", "" },
                new[] { Control(lItem, "[ReportItemCode]"), Control(lItem, "[ContentRtf]"), Control(lItem, "[HeaderLabel_DueDate]") });

            var lChapter = new TemplateChapterFields(new Chapter { ChapterShort = "1.2", ChapterLong = "Roof" }, false, German);
            // ChapterComplete brackets the short name, "(1.2) Roof", and the other form joins the
            // two names with a space.
            Assert.Equal(new[] { "1.2", "Roof", "(1.2) Roof", "1.2 Roof" }, new[] { lChapter.ChapterShort, lChapter.ChapterLong, lChapter.ChapterComplete, lChapter.ChapterCompleteWithoutBrackets });
            // The expected names are in the order of AllChapterExpressions, so reordering that
            // array breaks this assertion.
            Assert.Equal(new[] { "xrLabelChapter_ChapterShort", "xrLabelChapter_ChapterLong", "xrLabelChapter_ChapterComplete", "xrLabelChapter_ChapterCompleteWithoutBrackets" },
                Array.ConvertAll(TemplateChapterFields.AllChapterExpressions, e => Control(lChapter, e)));
            // Spaces inside the brackets stop the match.
            Assert.Equal("", Control(lChapter, "[ ChapterShort ]"));
        }

        [Fact]
        public void HeaderFooterFields_ImagesRichTextLicenceAndDisplayNames()
        {
            // The licence line asserted below depends on this family, and Dispose restores the
            // previous one.
            RightsManager.CurrentApplicationFamily = GartetixApplicationFamily.GartetixXOnline;
            // Four distinct one-byte arrays, so Assert.Same shows which source each image came
            // from.
            byte[] lProjectHeader = { 1 }, lProjectFooter = { 2 }, lCollectionFooter = { 3 }, lModified = { 4 };
            var lProject = new Project { ProjectShort = "P1", HeaderText = "Head", HeaderRTF = "{\\rtf1 head}", FooterText = "Foot", FooterRTF = "{\\rtf1 foot}",
                HeaderFooterImages = new List<ProjectHeaderFooterImage>
                {
                    new ProjectHeaderFooterImage { ImagePositionIsHeaderOrFooter = HeaderOrFooter.Header, BinaryImage = new BinaryImage { OriginalImage = lProjectHeader } },
                    new ProjectHeaderFooterImage { ImagePositionIsHeaderOrFooter = HeaderOrFooter.Footer, BinaryImage = new BinaryImage { OriginalImage = lProjectFooter } }
                } };
            // The collection header image entry has no BinaryImage. Its footer image carries both
            // an original and a modified array.
            var lCollection = new ReportCollection { CollectionShort = "SM", FooterText = " ", FooterRTF = "{\\rtf1 ignored}", HeaderText = "Own", HeaderRTF = "{\\rtf1 own}",
                HeaderFooterImages = new List<ReportCollectionHeaderFooterImage>
                {
                    new ReportCollectionHeaderFooterImage { ImagePositionIsHeaderOrFooter = HeaderOrFooter.Header },
                    new ReportCollectionHeaderFooterImage { ImagePositionIsHeaderOrFooter = HeaderOrFooter.Footer, BinaryImage = new BinaryImage { OriginalImage = lCollectionFooter, ModifiedImage = lModified } }
                } };
            // German print language, so dates below use the German day.month.year form and the
            // connecting word "Am".
            var lSetting = new ReportCollectionSetting { PrintLanguage = PrintLanguage.German };
            var lFields = new TemplateHeaderFooterFields(lProject, lCollection, lSetting, NewReport(), new LicenceCoreData { LicenceCustomerName = "ACME" });

            // The collection header entry has no image, so the project header image is taken.
            Assert.Same(lProjectHeader, lFields.HeaderImage);
            // The collection footer image wins over the project's, and its modified array wins
            // over the original.
            Assert.Same(lModified, lFields.FooterImage);
            // The collection header RTF is used alongside its non-blank header text. The
            // collection footer text is whitespace only, and its footer RTF is passed over for the
            // project's.
            Assert.Equal(new[] { "{\\rtf1 own}", "{\\rtf1 foot}" }, new[] { lFields.HeaderRichText, lFields.FooterRichText });
            // This format puts a space after "Nr.:", unlike ReportCodeLeadingNrLabel in the core
            // data fields.
            Assert.Equal(new[] { "GartetixX Portal Lizenz: ACME", "Projekt: P1", "05.03.2024", "Nr.: 12 Am 05.03.2024", "Site office Am 05.03.2024" },
                new[] { lFields.LicenceWithLeadingText, lFields.ProjectShortWithLeadingText, lFields.ReportMeetingDate, lFields.ReportCodeAndMeetingDateFormatted, lFields.ReportMeetingPlaceAndDate });
            // Only the prefix is checked, because the status type is Unknown.
            Assert.StartsWith("Status: ", lFields.ReportStatus);
            var lNoProject = new TemplateHeaderFooterFields(null, null, lSetting, null, null);
            // With no project, the author company fields fall back to "".
            Assert.Equal(new[] { "", "", "" }, new[] { lNoProject.AuthorCompanyShort, lNoProject.AuthorCompanyMail, lNoProject.AuthorCompanyFunctionLong });
            // ProjectShort has no control in the header/footer fields, even though the core data
            // fields expose a field of that name.
            Assert.Equal("", Control(lFields, "[ProjectShort]"));
            // Display names come out in English from the UI culture despite the German print
            // language. The field name is looked up through the DevExpress IDisplayNameProvider
            // interface.
            Assert.Equal(new[] { "Header and footer", "Report status" },
                new[] { lFields.GetDataSourceDisplayName(), ((IDisplayNameProvider)lFields).GetFieldDisplayName(new[] { "Fields", "ReportStatus" }) });
        }

        [Fact]
        public void AddressRows_ProjectCompanyAndEmployee()
        {
            // No project means the central address book, and the null filter is shown as "".
            var lCentral = new TemplateProjectAddress(null, null);
            var lProject = new TemplateProjectAddress(new Project { ProjectShort = "P1", ProjectLong = "New build" }, "A*");
            Assert.Equal(new[] { "Central address book", "", "Project address book", "(P1) New build", "A*" },
                new[] { lCentral.Addressbook, lCentral.Filter, lProject.Addressbook, lProject.ProjectComplete, lProject.Filter });

            var lFunction = new Function { FunctionShort = "GC", FunctionLong = "General contractor" };
            // The second telephone is flagged default. The only mail address carries no flag.
            var lCompany = new Company { CompanyShort = "ACME", CompanyPostalCode = "1010", CompanyCity = "Vienna", CompanyCountry = "AT",
                CompanyTelephones = new List<CompanyTelephone> { new CompanyTelephone { Number = "1" }, new CompanyTelephone { Number = "2", IsDefault = true } },
                CompanyMailAddresses = new List<CompanyMailAddress> { new CompanyMailAddress { Address = "info@acme.at" } },
                CompanyFunctions = new List<CompanyFunction> { new CompanyFunction { Function = lFunction, IsDefault = true } },
                Employees = new List<Employee> { new Employee { EmployeeShort = "MM", EmployeeFirstName = "Max", EmployeeLastName = "Muster", EmployeeDepartment = new Department { DepartmentShort = "IT" } } } };
            var lRow = new TemplateCompanyAddress(lCompany, lProject);
            // Postal code and city join with "-". The country part is the code, "-" and the
            // RegionInfo display name, built the same way here so the expectation follows the
            // current culture. DefaultTelephone takes the flagged "2", while the numbered
            // telephones keep list order and the missing third is "".
            Assert.Equal(new[] { "1010-Vienna", "AT-" + new RegionInfo("AT").DisplayName, "2", "1", "2", "", "info@acme.at", "", "(GC) General contractor" },
                new[] { lRow.PostalCodeAndCity, lRow.CountryCodeAndCountry, lRow.DefaultTelephone, lRow.Telephone_First, lRow.Telephone_Second, lRow.Telephone_Third,
                    lRow.DefaultEMail, lRow.EMail_Second, lRow.DefaultFunctionComplete });
            TemplateEmployeeAddress lEmployee = Assert.Single(lRow.Employees);
            // An employee with no telephones or functions gets "" for both. The department short
            // name comes from the linked Department.
            Assert.Equal(new[] { "Max Muster", "IT", "", "" }, new[] { lEmployee.EmployeeLongName, lEmployee.DepartmentShort, lEmployee.DefaultTelephone, lEmployee.DefaultFunctionShort });
            // Each employee row holds the same project instance the company row was given.
            Assert.Same(lProject, lEmployee.Project);

            // Project data without numbers of their own show the central company's.
            var lProjectData = new CompanyProjectData { CompanyShort = "ACME-P", Company = lCompany,
                EmployeeProjectData = new List<EmployeeProjectData> { new EmployeeProjectData { EmployeeFirstName = "Eva", EmployeeLastName = "Berg",
                    EmployeeProjectDataTelephones = new List<EmployeeProjectDataTelephone> { new EmployeeProjectDataTelephone { Number = "77" } },
                    EmployeeProjectDataFunctions = new List<EmployeeFunction> { new EmployeeFunction { Function = lFunction, IsDefault = true } } } } };
            // The project data has no telephones, mail addresses or functions of its own but links
            // the central company.
            var lProjectRow = new TemplateCompanyAddress(lProjectData, lProject);
            Assert.Equal(new[] { "ACME-P", "2", "info@acme.at", "(GC) General contractor" }, new[] { lProjectRow.CompanyShort, lProjectRow.DefaultTelephone, lProjectRow.DefaultEMail, lProjectRow.DefaultFunctionComplete });
            TemplateEmployeeAddress lProjectEmployee = Assert.Single(lProjectRow.Employees);
            // The employee's own number "77" is used, and the short name comes from the function
            // flagged default. There is no department, so DepartmentLong is "".
            Assert.Equal(new[] { "Eva Berg", "77", "GC", "" }, new[] { lProjectEmployee.EmployeeLongName, lProjectEmployee.DefaultTelephone, lProjectEmployee.DefaultFunctionShort, lProjectEmployee.DepartmentLong });
        }
    }
}
