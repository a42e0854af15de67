/*
 * Tests model code that needs no database, from factories, formats and display texts to stored
 * font style strings and painted panel geometry. Migrations are checked by RunMigration, which
 * reads the operations a DbMigration records in Up or Down. It replays them on a set of schema
 * entry strings and fails on any step a database with rows would refuse. Some tests change
 * CultureInfo.CurrentUICulture or static RightsManager fields; the constructor and Dispose set and
 * reset them so no test inherits another's state.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Model;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Drawing;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Data.Models.Helper;
using Gartetix.GartetixX.Data.Reporting;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 6: the model's own jobs that need no database.</summary>
    public class ModelJobsTests : IDisposable
    {
        /// <summary>
        /// The thread's UI culture when the test starts, put back in Dispose.
        /// </summary>
        private readonly CultureInfo _uiCulture = CultureInfo.CurrentUICulture;

        public ModelJobsTests()
        {
            // Invariant, so texts that depend on the current UI culture give the same results on
            // any machine.
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            CultureInfo.CurrentUICulture = _uiCulture;
            // RightsManager holds static state that some tests set; resetting it here keeps it
            // from reaching later tests, which start from GartetixXPhenix.
            RightsManager.UserEnvironment = null;
            RightsManager.CurrentApplicationFamily = GartetixApplicationFamily.GartetixXPhenix;
        }

        [Fact]
        public void ContactFactories_StampTheSignedInUserAndApplyTheDefaultFlag()
        {
            // The factories take the creating user from RightsManager.UserEnvironment, so user 7
            // must be set before they run.
            RightsManager.UserEnvironment = new CurrentUserEnvironment { CurrentUser = new User { UserID = 7 } };

            // The arguments are type, value, owner id and default flag; the flag is copied into
            // IsDefault, as the false for the employee phone shows.
            var lProjectPhone = EmployeeProjectDataTelephone.CreateNumber(PhoneNumberType.Default, "+49 30-123", 3, true);
            var lProjectMail = EmployeeProjectDataMailAddress.CreateAddress(EmailAddressType.Default, "a@b.de", 3, true);
            var lPhone = EmployeeTelephone.CreateNumber(PhoneNumberType.Default, "+49 30-456", 4, false);
            var lMail = EmployeeMailAddress.CreateAddress(EmailAddressType.Default, "c@d.de", 4, true);

            Assert.True(lProjectPhone.IsDefault && lProjectMail.IsDefault && lMail.IsDefault);
            Assert.False(lPhone.IsDefault);
            // CreatedByID and LastModifiedByID both take the user; these ids are nullable, hence
            // the int? array.
            Assert.Equal(new int?[] { 7, 7, 7, 7 }, new[] { lProjectPhone.CreatedByID, lProjectMail.LastModifiedByID, lPhone.CreatedByID, lMail.CreatedByID });
            Assert.Equal(("+49 30-123", 3, "a@b.de", 4), (lProjectPhone.Number, lProjectMail.EmployeeProjectDataID, lProjectMail.Address, lMail.EmployeeID));
        }

        [Fact]
        public void PrintCulture_FollowsPrintLanguage_AndDateFormatTurnsMonthsUpper()
        {
            // In .NET date formats "mm" means minutes, so DateFormatForColumns_Formatted
            // upper-cases it to "MM" for months.
            var lSetting = new ReportCollectionSetting { PrintLanguage = PrintLanguage.Italian, DateFormatForColumns = "dd.mm.yyyy" };

            Assert.Equal("it", lSetting.CultureInfoForPrinting.Name);
            Assert.Equal("fr", new ReportCollectionSetting { PrintLanguage = PrintLanguage.French }.CultureInfoForPrinting.Name);
            // 99 is no PrintLanguage member and falls back to English.
            Assert.Equal("en", new ReportCollectionSetting { PrintLanguage = (PrintLanguage)99 }.CultureInfoForPrinting.Name);
            Assert.Equal("dd.MM.yyyy", lSetting.DateFormatForColumns_Formatted);
            // A format in brackets and a missing format both give an empty string.
            Assert.Equal("", new ReportCollectionSetting { DateFormatForColumns = "[dd]" }.DateFormatForColumns_Formatted);
            Assert.Equal("", new ReportCollectionSetting().DateFormatForColumns_Formatted);
        }

        [Fact]
        public void EnumText_ComesFromTheResources_InTheAskedCulture()
        {
            // The culture is passed explicitly, so the same value gives the German resource text
            // for de-DE and the neutral text otherwise.
            Assert.Equal("Completed", ReportItemStatusType.Completed.GetDescription(CultureInfo.InvariantCulture));
            Assert.Equal("Erledigt", ReportItemStatusType.Completed.GetDescription(new CultureInfo("de-DE")));
            Assert.Equal("Sent", ReportStatusType.Sent.GetDescription(CultureInfo.InvariantCulture));

            // getEnumValues gives one record per enum member, and each record has a text.
            enumRecord[] lRecords = typeof(ReportItemStatusType).getEnumValues();
            Assert.Equal(Enum.GetValues(typeof(ReportItemStatusType)).Length, lRecords.Length);
            Assert.All(lRecords, lRecord => Assert.False(string.IsNullOrEmpty(lRecord.StringValue)));
        }

        [Fact]
        public void EnumText_WithoutAttributeIsTheName_AndAnUnnamedValueIsEmpty()
        {
            // Italian has no description and yields its name; 0 is no named member of
            // ReportItemStatusType and yields an empty string.
            Assert.Equal("Italian", PrintLanguage.Italian.GetDescription());
            Assert.Equal("", ((ReportItemStatusType)0).GetDescription());
            Assert.Throws<ArgumentNullException>(() => EnumHelper.GetDescription(null));
        }

        [Fact]
        public void LicenceLine_NamesFamilyLabelAndLicence()
        {
            // The family picks the product label (Online prints as Portal here, Admin as Phenix
            // below), and de-DE gives the German word for licence.
            RightsManager.CurrentApplicationFamily = GartetixApplicationFamily.GartetixXOnline;
            var lLicence = new LicenceCoreData { FullLicenceString = "ACME-0042", LicenceCustomerName = "Acme" };
            Assert.Equal("GartetixX Portal Lizenz: ACME-0042", lLicence.GetMandatoryLicenceString(new CultureInfo("de-DE"), leadingTextNeeded: true));

            RightsManager.CurrentApplicationFamily = GartetixApplicationFamily.GartetixXAdmin;
            // A licence string of only white space counts as missing, so the customer name is
            // printed instead.
            lLicence.FullLicenceString = " ";
            Assert.Equal("GartetixX Phenix Licence: Acme", lLicence.GetMandatoryLicenceString(CultureInfo.InvariantCulture));
        }

        [Fact]
        public void LicenceFile_CompanySplitsCodeAndShortName()
        {
            // The company text splits at '/': the code is the part before it, and the short name
            // is the part after it minus its first word.
            var lFile = new LicenceXFile("L-1", 1, "1234/Acme Foo Bar", "Max", 5, 30, 0, 2, "", "", "");
            Assert.Equal(("1234", "Foo Bar"), (lFile.CompanyCode, lFile.CompanyShort));

            // Without '/', code and short name are both the whole text.
            lFile.Company = "Solo";
            Assert.Equal(("Solo", "Solo"), (lFile.CompanyCode, lFile.CompanyShort));

            // Setting null stores an error text instead, and both derived values repeat it.
            var lBroken = new LicenceXFile { Company = null };
            Assert.Equal("Failed due to Exception", lBroken.Company);
            Assert.Equal(("Failed due to Exception", "Failed due to Exception"), (lBroken.CompanyCode, lBroken.CompanyShort));
        }

        [Fact]
        public void PinCache_WritesOneSvgPerColour()
        {
            // Writes the pin SVGs into the temp folder checked below, one file per colour entry,
            // named after its key.
            PinturaPin.CopyPinsToTemp();

            string lFolder = Path.Combine(Path.GetTempPath(), "gartetixX", "CachedPins", "Pins");
            foreach (var lPin in PinturaPin.PinSvgColors)
            {
                string lSvg = File.ReadAllText(Path.Combine(lFolder, "pin-" + lPin.Key + ".svg"));
                Assert.Contains("fill:rgb(" + lPin.Value.Color + ")", lSvg);
                Assert.Contains("fill:rgb(" + lPin.Value.ColorDark + ")", lSvg);
                Assert.DoesNotContain("%%", lSvg);
            }
            // The two colours of this entry differ, so the two Contains checks above test
            // different text, not the same match twice.
            Assert.NotEqual(PinturaPin.PinSvgColors["gartetix"].Color, PinturaPin.PinSvgColors["gartetix"].ColorDark);
        }

        [Fact]
        public void SubChapterStyles_RoundTripThroughTheStoredString()
        {
            var lDefault = new PmFont { FontName = "Arial", Size = 10, Bold = true, ForeColor = Color.Black, BackColor = Color.White };
            // Clone lets the second style change size and flags without touching the default
            // style.
            var lSecond = lDefault.Clone();
            lSecond.Size = 12;
            lSecond.Italic = true;
            lSecond.Strikeout = true;
            var lChapter = new TemplateChapter();

            lChapter.SetSubChapterStyles(new[] { lDefault, lSecond });
            // Fields are joined by '|' and styles by '§'. The second style's italic and strikeout
            // show as 1 in the fourth and sixth fields, and the last two fields are the ARGB
            // values of black and white.
            Assert.Equal("Arial|10|1|0|0|0|-16777216|-1§Arial|12|1|1|0|1|-16777216|-1", lChapter.SubChapterStylesAsString);

            // The new default replaces only the first style; the second keeps Arial and its
            // colour.
            lChapter.SetNewDefaultStyle(new PmFont { FontName = "Courier", Size = 8, Underline = true });
            PmFont[] lStyles = lChapter.SubChapterStyles;
            Assert.Equal(new[] { "Courier", "Arial" }, lStyles.Select(lStyle => lStyle.FontName));
            // Compared by ToArgb because Color equality also compares the name, and a colour
            // rebuilt from a stored ARGB value carries no name.
            Assert.Equal(Color.Black.ToArgb(), lStyles[1].ForeColor.ToArgb());

            // CreateDXFont turns the flags into DXFontStyle values and the size into a float.
            DXFont lFont = lStyles[1].CreateDXFont;
            Assert.Equal((12f, DXFontStyle.Bold | DXFontStyle.Italic | DXFontStyle.Strikeout), (lFont.Size, lFont.Style));
            Assert.Equal(DXFontStyle.Underline, lStyles[0].CreateDXFont.Style);
        }

        [Fact]
        public void SubChapterStyles_EmptyAndBrokenStrings()
        {
            // An empty array gives an empty string, but a blank string gives null, not an empty
            // array, and so does a chapter with no stored styles.
            Assert.Equal("", PmFont.ConvertModelsToString(new PmFont[0]));
            Assert.Null(PmFont.ConvertStringToModels(" "));
            Assert.Null(new TemplateChapter().SubChapterStyles);

            // Fields that do not parse as numbers become 0 instead of failing the parse.
            PmFont lFont = PmFont.ConvertStringToModels("Arial|x|1|0|0|0|y|-1").Single();
            Assert.Equal((0f, 0), (lFont.Size, lFont.ForeColorArgb));
        }

        [Fact]
        public void Migrations27And57_DownUndoesUp_OnTablesWithRows()
        {
            // An existing table with one column; Up then Down must leave exactly that entry.
            var lHelp = new HashSet<string> { "dbo.HelpMaster.IHELPID" };
            RunMigration(new migration_27(), true, lHelp);
            RunMigration(new migration_27(), false, lHelp);
            Assert.Equal(new[] { "dbo.HelpMaster.IHELPID" }, lHelp);

            // The documents already stored stay roots, without a parent.
            var lDocuments = new HashSet<string> { "dbo.StoredDocuments.StoredDocumentID" };
            RunMigration(new migration_57(), true, lDocuments);
            // The self-referencing key from ParentDocumentID passes RunMigration's check, so the
            // new column is not one that existing rows fill with 0.
            Assert.Contains("dbo.StoredDocuments.ParentDocumentID>dbo.StoredDocuments", lDocuments);
            RunMigration(new migration_57(), false, lDocuments);
            Assert.Equal(new[] { "dbo.StoredDocuments.StoredDocumentID" }, lDocuments);
        }

        [Fact]
        public void Migration43_UpKeepsTheColumnsItAdds_AndDownRestoresTheTables()
        {
            // The tables as they stand before migration 43, each already holding rows.
            string[] lBefore = { "dbo.AreaTypes.Name", "dbo.AreaTypes.ActorId", "dbo.Areas.Name", "dbo.Areas.ActorId", "dbo.Products.Name", "dbo.Products.MafrId", "dbo.Products.AgntId" };
            var lSchema = new HashSet<string>(lBefore);

            RunMigration(new migration_43(), true, lSchema);
            // Assert.Subset takes the superset first, so this checks that lSchema holds every
            // listed entry, including the new key from Branches to Chains.
            Assert.Subset(lSchema, new HashSet<string> { "dbo.Areas.SeoTitle", "dbo.Areas.SeoDescription", "dbo.Products.Title", "dbo.Products.SeoTitle", "dbo.Products.SeoDescription", "dbo.Products.DisplayOrder", "dbo.Branches.ChainId>dbo.Chains" });
            RunMigration(new migration_43(), false, lSchema);
            // Down must remove everything Up added, so the schema equals the starting set again.
            Assert.Equal(new HashSet<string>(lBefore), lSchema);
        }

        /// <summary>Runs Up or Down of a migration on a schema of "table.column", "table#index" and "table.column&gt;principal table"
        /// (foreign key) entries, refusing what the database refuses. The tables already there hold rows.</summary>
        private static void RunMigration(DbMigration aMigration, bool aUp, HashSet<string> aSchema)
        {
            // Up and Down only record operations in the migration object; nothing touches a
            // database. Each call passes a new migration, because a reused one would still hold
            // the operations of its earlier run.
            if (aUp) aMigration.Up(); else aMigration.Down();
            // Not-null columns without a default added in this run, which existing rows fill with
            // 0.
            var lFilledWithZero = new HashSet<string>();
            // DbMigration keeps its recorded operations in a non-public Operations property, read
            // here by reflection and replayed in recorded order. Operation types without a case
            // below are skipped.
            foreach (MigrationOperation lOperation in (IEnumerable<MigrationOperation>)typeof(DbMigration).GetProperty("Operations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(aMigration))
            {
                switch (lOperation)
                {
                    case CreateTableOperation lTable:
                        // A new table holds no rows, so its columns are not marked as filled with
                        // 0.
                        foreach (ColumnModel lColumn in lTable.Columns) aSchema.Add(lTable.Name + "." + lColumn.Name);
                        break;
                    case DropTableOperation lTable:
                        // A table cannot be dropped while another table's foreign key points at
                        // it; its own self-referencing keys go with it.
                        Assert.DoesNotContain(aSchema, lEntry => lEntry.EndsWith(">" + lTable.Name) && !lEntry.StartsWith(lTable.Name + "."));
                        // Removes its columns, its foreign keys (stored as column entries) and its
                        // indexes.
                        aSchema.RemoveWhere(lEntry => lEntry.StartsWith(lTable.Name + ".") || lEntry.StartsWith(lTable.Name + "#"));
                        break;
                    case AddColumnOperation lAdd:
                        // HashSet.Add returns false for an entry already present, which fails the
                        // run as a column added twice.
                        Assert.True(aSchema.Add(lAdd.Table + "." + lAdd.Column.Name), "exists: " + lAdd.Table + "." + lAdd.Column.Name);
                        // A NOT NULL column without default gets 0 in the rows already there.
                        if (lAdd.Column.IsNullable == false && lAdd.Column.DefaultValue == null) lFilledWithZero.Add(lAdd.Table + "." + lAdd.Column.Name);
                        break;
                    case DropColumnOperation lDrop:
                        Assert.True(aSchema.Remove(lDrop.Table + "." + lDrop.Name), "missing: " + lDrop.Table + "." + lDrop.Name);
                        break;
                    case AddForeignKeyOperation lKey:
                        // Only single-column keys are handled; Single throws for a composite key.
                        string lKeyColumn = lKey.DependentTable + "." + lKey.DependentColumns.Single();
                        Assert.Contains(lKeyColumn, aSchema);
                        // A key on a column just filled with 0 would fail, because the existing
                        // rows would point at a principal row 0 that need not exist.
                        Assert.DoesNotContain(lKeyColumn, lFilledWithZero);
                        aSchema.Add(lKeyColumn + ">" + lKey.PrincipalTable);
                        break;
                    case DropForeignKeyOperation lKey:
                        // The dropped key must match a stored entry exactly, dependent column and
                        // principal table alike.
                        Assert.True(aSchema.Remove(lKey.DependentTable + "." + lKey.DependentColumns.Single() + ">" + lKey.PrincipalTable));
                        break;
                    case CreateIndexOperation lIndex:
                        Assert.True(aSchema.Add(lIndex.Table + "#" + lIndex.Name), "exists: " + lIndex.Table + "#" + lIndex.Name);
                        break;
                    case DropIndexOperation lIndex:
                        Assert.True(aSchema.Remove(lIndex.Table + "#" + lIndex.Name), "missing: " + lIndex.Table + "#" + lIndex.Name);
                        break;
                }
            }
        }

        [Fact]
        public void ProtocolRequest_SingularCopyKeepsValues_DisposeClearsActions()
        {
            var lElement = new ProtocolStructureElement();
            var lActions = new List<ProtocolElementAction> { default, default };
            // The context only gives the request something to carry; the test itself runs no query
            // on it.
            using var lContext = new Entities("Data Source=unused");
            // Priority is set to 3 after construction, and the singular copy must keep that value,
            // not the priority passed to the constructor.
            var lRequest = new ProtocolElementActionRequest(lElement, lActions, "value", ProtocolViewActionPriority.Lowest, lContext, 5) { Priority = 3 };

            // The singular request carries one action and copies element, value, priority,
            // sub-element id and context.
            var lSingle = lRequest.CreateSingularRequest(default);
            Assert.Equal((lElement, "value", 3, (int?)5, lContext), (lSingle.Element, lSingle.Value, lSingle.Priority, lSingle.SubElementId, lSingle.Context));
            Assert.Single(lSingle.Actions);

            lRequest.Retries = 2;
            // Dispose clears the list passed in, which the test still holds, marks the request
            // resolved, resets Retries and drops the context.
            lRequest.Dispose();
            Assert.Empty(lActions);
            Assert.True(lRequest.Resolved);
            Assert.Equal(0, lRequest.Retries);
            Assert.Null(lRequest.Context);
        }

        [Fact]
        public void ProtocolFilter_HidesItemsOutsideStatusEmployeesOrCompanies()
        {
            // An open report item linked to employees 1 and 2 and company 9.
            var lItem = new ProtocolElementFilterDetails { ElementType = StructureElementType.ReportItem, ItemStatusType = ReportItemStatusType.Open, EmployeeIds = new List<int> { 1, 2 }, CompanyIds = new List<int> { 9 } };
            var lEnvironment = new CurrentUserEnvironment();

            // A filter matches when any id overlaps, here employee 2; a null filter and empty
            // lists restrict nothing.
            Assert.True(lItem.FilterByProtocolStructureFilter(lEnvironment, new ProtocolStructureFilter { ItemStatusType = new[] { ReportItemStatusType.Open }, EmployeeIds = new List<int> { 2, 3 } }));
            Assert.True(lItem.FilterByProtocolStructureFilter(lEnvironment, null));
            Assert.True(lItem.FilterByProtocolStructureFilter(lEnvironment, new ProtocolStructureFilter { ItemStatusType = new ReportItemStatusType[0], EmployeeIds = new List<int>() }));

            // A failing check also sets VisibleByFilter to false on the item.
            Assert.False(lItem.FilterByProtocolStructureFilter(lEnvironment, new ProtocolStructureFilter { ItemStatusType = new[] { ReportItemStatusType.Completed } }));
            Assert.False(lItem.VisibleByFilter);
            // Employee 3 and company 8 share no id with the item, so each filter hides it.
            Assert.False(lItem.FilterByProtocolStructureFilter(lEnvironment, new ProtocolStructureFilter { EmployeeIds = new List<int> { 3 } }));
            Assert.False(lItem.FilterByProtocolStructureFilter(lEnvironment, new ProtocolStructureFilter { CompanyIds = new List<int> { 8 } }));
        }

        [Fact]
        public void FoldPanelGeometry_RectanglesButtonsAndHitTest()
        {
            using var lFont = new Font(FontFamily.GenericSansSerif, 9f);
            // Position and size are cut, not rounded: 10.7 becomes 10 and 100.6 becomes 100,
            // giving a rectangle from x 10 to 110 and y 20 to 44.
            var lObject = new PaintedObject("panel", new SizeF(100.6f, 24f), new PointF(10.7f, 20f), aLinesInContent: 3);

            Assert.Equal(new Rectangle(10, 20, 100, 24), lObject.Rectangle);
            Assert.Equal(new Rectangle(111, 21, 24, 24), lObject.ButtonRectangleToTheRight);
            Assert.Equal(new Rectangle(111, 21, 8, 8), lObject.ButtonRectangleToTheRightByLines);
            Assert.Equal(new Rectangle(-12, 21, 24, 24), lObject.ButtonRectangleToTheLeft);
            Assert.Equal((44f, 44), (lObject.BottomF, lObject.Bottom));
            // (10, 43) lies inside, while x 110 is the right edge and already outside.
            Assert.True(lObject.IsPointInRect(10, 43));
            Assert.False(lObject.IsPointInRect(110, 30));
            Assert.Same(lFont, lObject.GetFont(lFont));

            // The in-place bottom-right button depends on the application family and the user's
            // zoom factor, both read from RightsManager.
            RightsManager.CurrentApplicationFamily = GartetixApplicationFamily.GartetixXOnline;
            RightsManager.UserEnvironment = new CurrentUserEnvironment { UserProtocollViewZoomFactor = 1.5f };
            Assert.Equal(new Rectangle(88, 21, 24, 24), lObject.ButtonInPlaceBottomRight);

            // A font passed at construction wins over the one given to GetFont, and Dispose drops
            // the reference to it.
            lObject = new PaintedObject("other", new SizeF(5, 5), PointF.Empty, aAdditionalFont: lFont);
            Assert.Same(lFont, lObject.GetFont(SystemFonts.DefaultFont));
            lObject.Dispose();
            Assert.Null(lObject.AdditionalFont);
        }

        [Fact]
        public void ReportingRows_KeywordSymbolsAndStatusTexts()
        {
            // The keyword string starts with ∧ for And, which a row without UseAndOr set gives,
            // and with ∨ for Or.
            Assert.Equal("∧cost", new ReportingKeywordGridModel { KeywordText = "cost" }.ReportingSettingString);
            Assert.Equal("∨cost", new ReportingKeywordGridModel { KeywordText = "cost", UseAndOr = ReportingAndOr.Or }.ReportingSettingString);
            Assert.True(new ReportingKeywordGridModel { UseAndOr = ReportingAndOr.And }.UseAndOrAsBool);
            Assert.False(new ReportingKeywordGridModel { UseAndOr = ReportingAndOr.Or }.UseAndOrAsBool);

            // Projects are joined with ", ", and the status name and status type are given in
            // lower case for filtering.
            var lRow = new ReportingStatusGridModel { StatusName = "Done Items", StatusType = ReportItemStatusType.Canceled, UsedInProjects = new List<string> { "A", "B" } };
            Assert.Equal(("A, B", "done items"), (lRow.UsedInProjectsDisplayString, lRow.FilterDisplayName));
            Assert.Equal("canceled", lRow.FilterPropertyOne);
        }

        [Fact]
        public void TaskWatchTexts_NameTypeParentAndProject()
        {
            var lProject = new Project { ProjectID = 4, ProjectShort = "P-01", ProjectLong = "Tower" };
            var lCompany = new CompanyProjectData { CompanyShort = "ACME", ProjectID = 4, Project = lProject };
            // The watch item's type follows from the id that is set, here an employee's project
            // data.
            var lWatch = new TaskWatchItem { EmployeeProjectDataID = 2, EmployeeProjectData = new EmployeeProjectData { EmployeeProjectDataID = 2, EmployeeShort = "MM", EmployeeFirstName = "Max", EmployeeLastName = "Muster", ProjectID = 4, Project = lProject, CompanyProjectData = lCompany } };

            Assert.Equal(TaskWatchType.EmployeeProjectData, lWatch.WatchType);
            // WatchItemProjectComplete puts the project's short name in parentheses before its
            // long name.
            Assert.Equal((2, 4, "(P-01) Tower"), (lWatch.WatchItemID, lWatch.WatchItemProjectID, lWatch.WatchItemProjectComplete));
            // The parent shown in parentheses is the company's short name.
            Assert.Equal("(ACME) " + lWatch.EmployeeProjectData.EmployeeLongName, lWatch.TaskWatchItemNameAndParent);
            Assert.Equal("(Employee (project)) MM", lWatch.TaskWatchItemTypeAndName);
            Assert.Equal("(Employee) MM", lWatch.TaskWatchItemSimpleTypeAndName);

            var lAttribute = new Gartetix.GartetixX.Data.Attribute { AttributeID = 6, AttributeShort = "Col", IsReportItem = true };
            // For an attribute option, the parent is the attribute's short name and the option's
            // long text is shown; with no project, the project text is "Attributes" and the id 0.
            var lOption = new TaskWatchItem { AttributeID = 6, AttributeOptionID = 8, AttributeOption = new AttributeOption { AttributeOptionID = 8, AttributeOptionShort = "red", AttributeOptionLong = "Dark red", Attribute = lAttribute } };
            Assert.Equal(TaskWatchType.AttributeOption, lOption.WatchType);
            Assert.Equal(("(Col) Dark red", "Attributes", 0), (lOption.TaskWatchItemNameAndParent, lOption.WatchItemProjectComplete, lOption.WatchItemProjectID));
            // IsReportItem on the attribute decides which of the two flags is true.
            Assert.True(lOption.TaskWatchItemIsAttributeAndReportItem);
            Assert.False(lOption.TaskWatchItemIsAttributeAndTaskItem);
            // A company entry with no project is shown as central.
            Assert.Equal("Central", new TaskWatchItem { CompanyID = 1, ProjectID = null }.WatchItemProjectComplete);
        }

        [Fact]
        public void EmployeeFunction_AssigningAnEmployeeDropsTheProjectDataLink()
        {
            var lFunction = new EmployeeFunction { EmployeeProjectDataID = 5, EmployeeProjectData = new EmployeeProjectData() };
            Assert.Equal(5, lFunction.EmployeeProjectDataID);

            // Setting an employee, even back to null afterwards, clears the project data id and
            // link, so a function belongs to either an employee or a project contact.
            lFunction.Employee = new Employee();
            lFunction.Employee = null;
            Assert.Null(lFunction.EmployeeProjectDataID);
            Assert.Null(lFunction.EmployeeProjectData);

            lFunction.EmployeeProjectDataID = 6;
            lFunction.EmployeeID = 1;
            // Setting EmployeeID does the same, again even when it is set back to null.
            lFunction.EmployeeID = null;
            Assert.Null(lFunction.EmployeeProjectDataID);
        }
    }
}
