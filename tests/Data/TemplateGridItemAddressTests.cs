/*
 * Seeds one project through the base class's Context, then calls the static GridItemAddress
 * queries and compares their rows. Rows reduces each result to "sorting number name" pairs joined
 * by " | ". The constructor inserts and saves entities one at a time through Add, so each
 * generated ID exists before later rows use it as a foreign key, and the insert order must stay as
 * it is. The seed covers enabled, disabled and deleted companies and contacts, built-in and custom
 * groups, existing involvement on an item and a report, and central, project, archived, employee
 * and project-level attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Data.Models.BaseClasses;
using Gartetix.GartetixX.Message;
using Xunit;
using Attribute = Gartetix.GartetixX.Data.Attribute;

namespace Data.Tests
{
    /// <summary>Issue 7, job 10: the rows of the "pick participants / attributes" grids (GridItemAddress) read from a
    /// project on the SQLite stand-in: companies ACME and BAU (and the disabled ZED) with the contacts Max, Eva and the
    /// disabled Xaver, the two built-in groups and the group Board, a report item Eva and Board are already on, a
    /// report Max already got, and central and project attributes.</summary>
    public class TemplateGridItemAddressTests : SettingsTestBase
    {
        /// <summary>
        /// A default environment handed to every query that asks for one.
        /// </summary>
        private readonly CurrentUserEnvironment _environment = new CurrentUserEnvironment();
        private readonly Project _project;
        private readonly Report _report;
        private readonly ReportItem _item;
        private readonly EmployeeProjectData _max, _eva;
        private readonly Company _acme;

        public TemplateGridItemAddressTests()
        {
            _project = Add(new Project { ProjectShort = "P1" });
            _acme = Add(new Company { CompanyShort = "ACME", CompanyLong = "Acme Ltd" });
            // A central company with no long name; it shows as "(ALPHA) " in the central list.
            Add(new Company { CompanyShort = "ALPHA" });
            // A deleted central company; no asserted list contains it.
            Add(new Company { CompanyShort = "BETA", IsDeleted = true });
            Add(new Employee { CompanyID = _acme.CompanyID, EmployeeShort = "MM", EmployeeFirstName = "Max", EmployeeLastName = "Muster" });
            var lAcme = Add(new CompanyProjectData { ProjectID = _project.ProjectID, CompanyID = _acme.CompanyID, CompanyShort = "ACME", CompanyLong = "Acme Ltd" });
            var lBau = Add(new CompanyProjectData { ProjectID = _project.ProjectID, CompanyShort = "BAU" });
            // A disabled project company: it is absent from the pick lists but present in the
            // project address rows.
            var lZed = Add(new CompanyProjectData { ProjectID = _project.ProjectID, CompanyShort = "ZED", CompanyIsDisabled = true });
            // Sorting numbers 2, 1 and 3 decide contact order in the pick lists: EB (1) comes
            // before MM (2).
            _max = Add(new EmployeeProjectData { ProjectID = _project.ProjectID, CompanyProjectDataID = lAcme.CompanyProjectDataID, EmployeeShort = "MM", EmployeeFirstName = "Max", EmployeeLastName = "Muster", SortingNumber = 2 });
            _eva = Add(new EmployeeProjectData { ProjectID = _project.ProjectID, CompanyProjectDataID = lBau.CompanyProjectDataID, EmployeeShort = "EB", EmployeeFirstName = "Eva", EmployeeLastName = "Berg", SortingNumber = 1 });
            // A disabled contact: it is left out of the pick lists and kept in the project address
            // rows.
            Add(new EmployeeProjectData { ProjectID = _project.ProjectID, CompanyProjectDataID = lAcme.CompanyProjectDataID, EmployeeShort = "XX", EmployeeFirstName = "Xaver", EmployeeIsDisabled = true, SortingNumber = 3 });
            var lCollection = Add(new ReportCollection { FolderID = Add(new Folder { ProjectID = _project.ProjectID }).FolderID, CollectionShort = "SM" });
            _report = Add(new Report { ReportCollectionID = lCollection.ReportCollectionID, ReportCode = "1" });
            // Both built-in groups store keys as names. The item rows show display texts such as
            // "All participants" instead.
            Add(new EmployeeProjectDataGroup { ProjectID = _project.ProjectID, IsAllEmployeeProjectData = true, GroupShortName = "DefaultGroupAllEmployeeProjectDataGroupShort", GroupLongName = "DefaultGroupAllEmployeeProjectDataGroupLong" });
            Add(new EmployeeProjectDataGroup { ReportID = _report.ReportID, IsAllParticipants = true, GroupShortName = "DefaultGroupAllParticipantsGroupShort", GroupLongName = "DefaultGroupAllParticipantsGroupLong" });
            // Sorting number 5 appears as the row number when the group is listed.
            var lBoard = Add(new EmployeeProjectDataGroup { ProjectID = _project.ProjectID, GroupShortName = "Board", GroupLongName = "Board members", SortingNumber = 5 });
            var lOpen = Add(new ReportItemStatus { ReportCollectionID = lCollection.ReportCollectionID, StatusType = ReportItemStatusType.Open });
            _item = Add(new ReportItem { ReportID = _report.ReportID, ItemStatusID = lOpen.ItemStatusID, ReportItemCode = "1" });
            // EB and the group Board are already involved in the item, so the item query leaves
            // both out.
            Add(new InvolvedEntity { ReportItemID = _item.ReportItemID, EmployeeProjectDataID = _eva.EmployeeProjectDataID });
            Add(new InvolvedEntity { ReportItemID = _item.ReportItemID, EmployeeProjectDataGroupID = lBoard.EmployeeProjectDataGroupID });
            // MM already received the report, so the report query leaves that contact out.
            Add(new ParticipantMailingItem { ReportID = _report.ReportID, EmployeeProjectDataID = _max.EmployeeProjectDataID });

            var lTrade = new Attribute { AttributeShort = "TR", AttributeLong = "Trade", AttributeDataType = AttributeDataType.FixedList, IsReportItem = true };
            // The option is added to the attribute's collection before the attribute is saved, so
            // both are stored together.
            lTrade.AttributeOptions.Add(new AttributeOption { AttributeOptionShort = "EL", AttributeOptionLong = "Electric", CreationDate = DateTime.Now });
            Add(lTrade);
            Add(new Attribute { AttributeShort = "NO", AttributeLong = "Note", ProjectID = _project.ProjectID, AttributeDataType = AttributeDataType.Text, IsTaskItem = true });
            // Archived; no asserted attribute list contains it.
            Add(new Attribute { AttributeShort = "OLD", AttributeDataType = AttributeDataType.FixedList, IsReportItem = true, IsArchived = true });
            // An employee attribute, absent from the report and task attribute lists.
            Add(new Attribute { AttributeShort = "SK", AttributeLong = "Skill", AttributeDataType = AttributeDataType.Pair, IsEmployee = true });
            // Project-level and central; only GetCentralProjectAttributes returns it.
            Add(new Attribute { AttributeShort = "PH", AttributeLong = "Phase", AttributeDataType = AttributeDataType.Text, IsProject = true });
        }

        private T Add<T>(T aEntity) where T : ModelBase
        {
            // Every entity gets a creation date before it is saved, whatever its type.
            aEntity.CreationDate = DateTime.Now;
            Context.Set<T>().Add(aEntity);
            Context.SaveChanges();
            return aEntity;
        }

        /// <summary>
        /// Leading spaces in a name are kept, so indented child rows stay visible in the compared
        /// string.
        /// </summary>
        private static string Rows(IEnumerable<GridItemAddress> aRows) => string.Join(" | ", aRows.Select(r => r.SortingNumber + " " + r.Name));

        [SQLiteFact]
        public void GetAllAvailableInvolved_CompaniesThenContactsOfTheProject()
        {
            List<GridItemAddress> lRows = GridItemAddress.GetAllAvailableInvolved(_environment, Context, _project.ProjectID);

            // Companies come before contacts. A company shows its long name, or its short name
            // when it has none, as with BAU. A contact is prefixed with its company short name and
            // ordered by its sorting number. ZED and XX are missing because they are disabled.
            Assert.Equal("1 Acme Ltd | 2 BAU | 1 (BAU) Eva Berg | 2 (ACME) Max Muster", Rows(lRows));
            Assert.Equal(new[] { "C", "ACME", "Acme Ltd", "P1", "" }, new[] { lRows[0].CompanyMarker, lRows[0].Short, lRows[0].CompleteName, lRows[0].ProjectShort, lRows[3].CompanyMarker });
            // The filter properties are lower-cased copies of the contact's short name, full name
            // and project short name.
            Assert.Equal((_max.EmployeeProjectDataID, (int?)_project.ProjectID, "mm", "max muster", "p1", EntityModelType.EmployeeProjectData),
                (lRows[3].ID, lRows[3].ProjectID, lRows[3].FilterPropertyOne, lRows[3].FilterPropertyTwo, lRows[3].FilterPropertyThree, lRows[3].FilterPropertyAdditionalEntityInformation));
        }

        [SQLiteFact]
        public async Task ReportItemRows_LeaveOutWhoIsAlreadyOnTheItem_PagedAndFiltered()
        {
            PaginatedResult<GridItemAddress> lPage = await GridItemAddress.GetEntitiesForAddingToReportItemAsync(_environment, Context, _project.ProjectID, _item.ReportItemID);
            // Two built-in groups lead with -2 and -1, then contacts not yet on the item, so EB
            // and Board are left out. The paging defaults asserted next are page 1 with a page
            // size of 20.
            Assert.Equal("-2 Group: All project contacts | -1 Group: All participants | 2 (ACME) Max Muster", Rows(lPage.Items));
            Assert.Equal((1, 1, 1, 20), (lPage.TotalCount, lPage.TotalPages, lPage.PageNumber, lPage.PageSize));
            // The all-participants group belongs to a report, not a project, so its ProjectID is
            // null.
            Assert.Equal(new[] { "All participants", "All participants of the report", null }, new[] { lPage.Items[1].Short, lPage.Items[1].Long, lPage.Items[1].ProjectID?.ToString() });

            lPage = await GridItemAddress.GetEntitiesForAddingToReportItemAsync(_environment, Context, _project.ProjectID, null, _report.ReportID, true, 2, 1);
            // Without an item nothing counts as already involved, so Board returns with number 5.
            // The counts asserted next are 2 and 2, although four rows come back.
            Assert.Equal("-2 Group: All project contacts | -1 Group: All participants | 2 (ACME) Max Muster | 5 Group: Board members", Rows(lPage.Items));
            Assert.Equal((2, 2), (lPage.TotalCount, lPage.TotalPages));

            // The filter "EVA" matches the contact EB whatever the case.
            lPage = await GridItemAddress.FilterEntitiesForAddingToReportItemAsync(_environment, Context, _project.ProjectID, null, null, false, "EVA");
            Assert.Equal("1 (BAU) Eva Berg", Rows(lPage.Items));
            Assert.Equal(1, lPage.TotalCount);
        }

        [SQLiteFact]
        public void ReportRowsAndAddressRows_CompaniesWithTheirContacts()
        {
            // Passing the report leaves out MM, who already got it. Without the report, both
            // enabled contacts are listed.
            Assert.Equal("1 (BAU) Eva Berg", Rows(GridItemAddress.GetEntitiesForAddingToReport(_environment, Context, _project.ProjectID, _report.ReportID)));
            Assert.Equal("1 (BAU) Eva Berg | 2 (ACME) Max Muster", Rows(GridItemAddress.GetEntitiesForAddingToReport(_environment, Context, _project.ProjectID)));

            List<GridItemAddress> lCentral = GridItemAddress.GetInvolvedCompaniesAndEmployees(Context);
            // Each company is followed by its employees, indented by spaces, with numbers counting
            // 1, 2, 3 across the list. A missing long name leaves "(ALPHA) " with a trailing
            // space.
            Assert.Equal("1 (ACME) Acme Ltd | 2    (MM) Max Muster | 3 (ALPHA) ", Rows(lCentral));
            Assert.Equal(new[] { " Central", " Central" }, new[] { lCentral[0].ProjectShort, lCentral[1].ProjectShort });
            // A company row links to its employees' IDs and an employee row links back to its
            // company's ID.
            Assert.Equal(lCentral[1].ID, Assert.Single(lCentral[0].FilterPropertyLinkedIdsToShow));
            Assert.Equal(_acme.CompanyID, Assert.Single(lCentral[1].FilterPropertyLinkedIdsToShow));

            List<GridItemAddress> lProjectData = GridItemAddress.GetInvolvedCompanyPDAndEmployeePD(_environment, Context, _project.ProjectID);
            // The project address rows include the disabled XX and ZED. Numbers count up through
            // the list regardless of the stored sorting numbers.
            Assert.Equal("1 (ACME) Acme Ltd | 2    (MM) Max Muster | 3    (XX) Xaver | 4 (BAU)  | 5    (EB) Eva Berg | 6 (ZED) ", Rows(lProjectData));
            // The links are sorted before comparing, because the company links both of its
            // contacts in no asserted order.
            Assert.Equal(new[] { lProjectData[1].ID, lProjectData[2].ID }, lProjectData[0].FilterPropertyLinkedIdsToShow.OrderBy(i => i));
            Assert.Equal(lProjectData[0].ID, Assert.Single(lProjectData[1].FilterPropertyLinkedIdsToShow));
        }

        [SQLiteFact]
        public void ProjectDataAndAttributeRows_SortedWithTheirOptions()
        {
            List<GridItemAddress> lRows = GridItemAddress.GetEntitiesProjectDatasSorted(Context, _project.ProjectID, true);
            // Companies with contacts are followed by the fixed-list attribute with its option and
            // the project's text attribute. The archived, employee and project-level attributes
            // are missing.
            Assert.Equal("1 Acme Ltd | 2   (ACME) Max Muster | 4 BAU | 1   (BAU) Eva Berg | 6 Trade | 6   (TR) Electric | 8 Note", Rows(lRows));
            // An option's complete name is the attribute short name, "#" and "(option short)
            // option long". Central rows carry " Central" with a leading space, and project rows
            // carry the project short name.
            Assert.Equal(new[] { "TR#(EL) Electric", " Central", "P1" }, new[] { lRows[5].CompleteName, lRows[5].ProjectShort, lRows[6].ProjectShort });
            Assert.Equal((true, false, true), (lRows[5].AttributeTypeForGridIsReportItem, lRows[5].AttributeTypeForGridIsTaskItem, lRows[6].AttributeTypeForGridIsTaskItem));

            int lSteps = MessageProgress.Position;
            var lProjects = new List<int> { _project.ProjectID };
            List<GridItemAddress> lAttributes = GridItemAddress.GetAttributesSorted(Context, true, AttributeComplexOrFlat.Complex, false, lProjects, true);
            Assert.Equal("0 (TR) Trade | 0   TR#(EL) Electric", Rows(lAttributes));
            Assert.Equal(new[] { "Central", "Central" }, lAttributes.Select(r => r.CategoryName));
            // With the last argument true, this call advanced MessageProgress by exactly two
            // steps.
            Assert.Equal(lSteps + 2, MessageProgress.Position);
            // the caller's project list stays as it was, so a second call gives the same rows
            Assert.Equal(Rows(lAttributes), Rows(GridItemAddress.GetAttributesSorted(Context, true, AttributeComplexOrFlat.Complex, false, lProjects, false)));
            GridItemAddress.GetListAttributesInvolvedSorted(Context, true, AttributeComplexOrFlat.Flat, true, lProjects, false);
            // The flat involved query, like the attribute query before it, leaves the caller's
            // project list unchanged.
            Assert.Equal(new[] { _project.ProjectID }, lProjects);
            // With the first flag false and a flat layout, only the project's text attribute
            // remains. Its category is the project short name and it is not central.
            GridItemAddress lNote = Assert.Single(GridItemAddress.GetAttributesSorted(Context, false, AttributeComplexOrFlat.Flat, true, new List<int> { _project.ProjectID }, false));
            Assert.Equal(("(NO) Note", "P1", false), (lNote.Name, lNote.CategoryName, lNote.IsCentral));

            // A null project list gives an empty result rather than an exception.
            Assert.Empty(GridItemAddress.GetListAttributesInvolvedSorted(Context, true, AttributeComplexOrFlat.Flat, true, null, false));
            // Only the central attribute marked for projects is returned.
            Assert.Equal("0 (PH) Phase", Rows(GridItemAddress.GetCentralProjectAttributes(Context)));
        }
    }
}
