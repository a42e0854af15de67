/*
 * Wraps one database entity (an attribute, attribute option, company, employee, their per-project
 * data, or an employee group) as a grid row, and builds lists of such rows. WatchEntityType
 * decides how the object in Entity is cast. Every computed property (id, names, project, attribute
 * flags, filter values) switches on it and falls back to a default when Entity is null. The static
 * builders query an Entities context and filter by project and by flags such as disabled, archived
 * or deleted. They assign the SortingNumber values that the final OrderBy calls use. The paged
 * report-item builders collect the ids already linked to a report item, add group rows, page the
 * remaining employee project data and merge both into one sorted list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gartetix.GartetixX.Data.Models.BaseClasses;
using Gartetix.GartetixX.Message;
using Attribute = Gartetix.GartetixX.Data.Attribute;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Each instance pairs one entity with the enum value that says what it is. The two are not
    /// compared when set, so a mismatched pair surfaces as an InvalidCastException in the first
    /// property that casts Entity.
    /// </summary>
    public class GridItemAddress : ModelBase
    {
        /// <summary>
        /// Row text; DisplayName returns it and FilterDisplayName lowercases it. The builders
        /// compose it, for example "(ABC) Long Name" for employee project data. A null Name makes
        /// FilterDisplayName throw on ToLower.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Set only by the attribute builders: the project short name for project attributes, or
        /// the localized Central text for attributes without a project.
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// Selects the cast every computed property applies to Entity. It is also the only input of
        /// FilterPropertyAdditionalEntityInformation, which therefore answers even when Entity is
        /// null.
        /// </summary>
        public TaskEntityType WatchEntityType { get; set; }
        /// <summary>
        /// Holds the wrapped entity typed as object. Its runtime type must match WatchEntityType,
        /// for example an EmployeeProjectData instance together with
        /// TaskEntityType.EmployeeProjectData.
        /// </summary>
        public object Entity { get; set; }
        /// <summary>
        /// The attribute builders set this to true for attributes, and for options whose attribute
        /// has no ProjectID; the other builders leave it false.
        /// </summary>
        public bool IsCentral { get; set; }

        /// <summary>
        /// Reads the primary key of the wrapped entity for the type in WatchEntityType, and gives 0
        /// when Entity is null or the type has no case. The keys come from different tables, so
        /// rows of different types can share an EntityID; only the pair with WatchEntityType
        /// identifies a row.
        /// </summary>
        public int EntityID
        {
            get
            {
                int lEntityId = 0;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lEntityId = ((Attribute)Entity).AttributeID; break;
                        case TaskEntityType.AttributeOptions: lEntityId = ((AttributeOption)Entity).AttributeOptionID; break;
                        case TaskEntityType.Employee: lEntityId = ((Employee)Entity).EmployeeID; break;
                        case TaskEntityType.Company: lEntityId = ((Company)Entity).CompanyID; break;
                        case TaskEntityType.EmployeeProjectData: lEntityId = ((EmployeeProjectData)Entity).EmployeeProjectDataID; break;
                        case TaskEntityType.CompanyProjectData: lEntityId = ((CompanyProjectData)Entity).CompanyProjectDataID; break;
                        case TaskEntityType.EmployeeProjectDataGroup: lEntityId = ((EmployeeProjectDataGroup)Entity).EmployeeProjectDataGroupID; break;
                    }
                }
                return lEntityId;
            }
        }

        public string CompanyMarker
        {
            get
            {
                string lCompanyMarker = string.Empty;
                if (Entity != null)
                {
                    // Gives "C" only for company project data with an entity set. Every other row,
                    // including plain companies, gives an empty string.
                    if (WatchEntityType == TaskEntityType.CompanyProjectData) { lCompanyMarker = "C"; }
                }
                return lCompanyMarker;
            }
        }

        /// <summary>
        /// Picks the short name field of the wrapped entity. For groups flagged
        /// IsAllEmployeeProjectData or IsAllParticipants, the stored short name is looked up as a
        /// resource key and replaced by its localized text. A null field, or a key the resources
        /// lack, yields null, which the final check turns into an empty string.
        /// </summary>
        public string Short
        {
            get
            {
                string lShortName = string.Empty;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lShortName = ((Attribute)Entity).AttributeShort; break;
                        case TaskEntityType.AttributeOptions: lShortName = ((AttributeOption)Entity).AttributeOptionShort; break;
                        case TaskEntityType.Employee: lShortName = ((Employee)Entity).EmployeeShort; break;
                        case TaskEntityType.Company: lShortName = ((Company)Entity).CompanyShort; break;
                        case TaskEntityType.EmployeeProjectData: lShortName = ((EmployeeProjectData)Entity).EmployeeShort; break;
                        case TaskEntityType.CompanyProjectData: lShortName = ((CompanyProjectData)Entity).CompanyShort; break;
                        case TaskEntityType.EmployeeProjectDataGroup:
                            lShortName = ((EmployeeProjectDataGroup)Entity).GroupShortName;
                            if (((EmployeeProjectDataGroup)Entity).IsAllEmployeeProjectData || ((EmployeeProjectDataGroup)Entity).IsAllParticipants)
                            { lShortName = Localization.ProLocalization.resMan.GetString(lShortName); }
                            break;
                    }
                }
                // Keeps the result non-null, so FilterPropertyOne can call ToLower on it without a
                // check.
                if (lShortName == null) { lShortName = string.Empty; }
                return lShortName;
            }
        }
        /// <summary>
        /// Same pattern as Short, using the long name fields. Plain employees and employee project
        /// data both use EmployeeLongName, and the two special groups again resolve their stored
        /// long name as a resource key.
        /// </summary>
        public string Long
        {
            get
            {
                string lLongName = string.Empty;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lLongName = ((Attribute)Entity).AttributeLong; break;
                        case TaskEntityType.AttributeOptions: lLongName = ((AttributeOption)Entity).AttributeOptionLong; break;
                        case TaskEntityType.Employee: lLongName = ((Employee)Entity).EmployeeLongName; break;
                        case TaskEntityType.Company: lLongName = ((Company)Entity).CompanyLong; break;
                        case TaskEntityType.EmployeeProjectData: lLongName = ((EmployeeProjectData)Entity).EmployeeLongName; break;
                        case TaskEntityType.CompanyProjectData: lLongName = ((CompanyProjectData)Entity).CompanyLong; break;
                        case TaskEntityType.EmployeeProjectDataGroup:
                            lLongName = ((EmployeeProjectDataGroup)Entity).GroupLongName;
                            if (((EmployeeProjectDataGroup)Entity).IsAllEmployeeProjectData || ((EmployeeProjectDataGroup)Entity).IsAllParticipants)
                            { lLongName = Localization.ProLocalization.resMan.GetString(lLongName); }
                            break;
                    }
                }
                // FilterPropertyTwo lowercases this value, so null is replaced by an empty string
                // here.
                if (lLongName == null) { lLongName = string.Empty; }
                return lLongName;
            }
        }
        /// <summary>
        /// Builds the fullest label. Attributes use AttributeComplete. Options join the parent
        /// attribute's short name and the option's complete name with '#', so "COL" and "Red" give
        /// "COL#Red". The other types reuse the long name fields. An option needs its parent
        /// Attribute loaded.
        /// </summary>
        public string CompleteName
        {
            get
            {
                string lCompleteName = string.Empty;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lCompleteName = ((Attribute)Entity).AttributeComplete; break;
                        case TaskEntityType.AttributeOptions: lCompleteName = $"{((AttributeOption)Entity).Attribute.AttributeShort}#{((AttributeOption)Entity).AttributeOptionComplete}"; break;
                        case TaskEntityType.Employee: lCompleteName = ((Employee)Entity).EmployeeLongName; break;
                        case TaskEntityType.Company: lCompleteName = ((Company)Entity).CompanyLong; break;
                        case TaskEntityType.EmployeeProjectData: lCompleteName = ((EmployeeProjectData)Entity).EmployeeLongName; break;
                        case TaskEntityType.CompanyProjectData: lCompleteName = ((CompanyProjectData)Entity).CompanyLong; break;
                        case TaskEntityType.EmployeeProjectDataGroup:
                            lCompleteName = ((EmployeeProjectDataGroup)Entity).GroupLongName;
                            if (((EmployeeProjectDataGroup)Entity).IsAllEmployeeProjectData || ((EmployeeProjectDataGroup)Entity).IsAllParticipants)
                            { lCompleteName = Localization.ProLocalization.resMan.GetString(lCompleteName); }
                            break;
                    }
                }
                if (lCompleteName == null) { lCompleteName = string.Empty; }
                return lCompleteName;
            }
        }
        /// <summary>
        /// Returns the owning project's short name. When there is no project it returns a space
        /// plus the localized Central text: always for employees and companies, and for attributes
        /// or options whose attribute has no Project. Project data and groups read Project
        /// directly, so it must be loaded for them.
        /// </summary>
        public string ProjectShort
        {
            get
            {
                string lProjectShort = string.Empty;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lProjectShort = (((Attribute)Entity).Project != null) ? ((Attribute)Entity).Project.ProjectShort : " " + Localization.ProLocalization.resMan.GetString("Central"); break;
                        case TaskEntityType.AttributeOptions: lProjectShort = (((AttributeOption)Entity).Attribute.Project != null) ? ((AttributeOption)Entity).Attribute.Project.ProjectShort : " " + Localization.ProLocalization.resMan.GetString("Central"); break;
                        case TaskEntityType.Employee:
                        case TaskEntityType.Company: lProjectShort = " " + Localization.ProLocalization.resMan.GetString("Central"); break;
                        case TaskEntityType.EmployeeProjectData: lProjectShort = ((EmployeeProjectData)Entity).Project.ProjectShort; break;
                        case TaskEntityType.CompanyProjectData: lProjectShort = ((CompanyProjectData)Entity).Project.ProjectShort; break;
                        case TaskEntityType.EmployeeProjectDataGroup: lProjectShort = ((EmployeeProjectDataGroup)Entity).Project.ProjectShort; break;
                    }
                }
                // FilterPropertyThree lowercases this value, so null is replaced here; central
                // rows keep their leading space.
                if (lProjectShort == null) { lProjectShort = string.Empty; }
                return lProjectShort;
            }
        }
        /// <summary>
        /// Null means central or unknown: always for plain employees and companies, for attributes
        /// or options whose attribute has no ProjectID, and for any row without an Entity. Options
        /// take the id from their parent attribute.
        /// </summary>
        public int? ProjectID
        {
            get
            {
                int? lProjectID = null;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lProjectID = ((Attribute)Entity).ProjectID; break;
                        case TaskEntityType.AttributeOptions: lProjectID = ((AttributeOption)Entity).Attribute.ProjectID; break;
                        case TaskEntityType.Employee:
                        case TaskEntityType.Company: lProjectID = null; break;
                        case TaskEntityType.EmployeeProjectData: lProjectID = ((EmployeeProjectData)Entity).ProjectID; break;
                        case TaskEntityType.CompanyProjectData: lProjectID = ((CompanyProjectData)Entity).ProjectID; break;
                        case TaskEntityType.EmployeeProjectDataGroup: lProjectID = ((EmployeeProjectDataGroup)Entity).ProjectID; break;
                    }
                }
                return lProjectID;
            }
        }

        /// <summary>
        /// True only for attributes flagged IsReportItem, or for options whose parent attribute is.
        /// Every non-attribute type and a null Entity give false.
        /// </summary>
        public bool AttributeTypeForGridIsReportItem
        {
            get
            {
                bool lAttributeIsReportItem = false;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lAttributeIsReportItem = ((Attribute)Entity).IsReportItem; break;
                        case TaskEntityType.AttributeOptions: lAttributeIsReportItem = ((AttributeOption)Entity).Attribute.IsReportItem; break;
                        case TaskEntityType.Employee:
                        case TaskEntityType.Company:
                        case TaskEntityType.EmployeeProjectData:
                        case TaskEntityType.CompanyProjectData:
                        case TaskEntityType.EmployeeProjectDataGroup: lAttributeIsReportItem = false; break;
                    }
                }
                return lAttributeIsReportItem;
            }
        }
        /// <summary>
        /// An attribute counts as involved when it is flagged IsEmployee or IsCompany. Options take
        /// this from their attribute, and every other row gives false.
        /// </summary>
        public bool AttributeTypeForGridIsInvolved
        {
            get
            {
                bool lAttributeIsInvolved = false;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lAttributeIsInvolved = ((Attribute)Entity).IsEmployee || ((Attribute)Entity).IsCompany; break;
                        case TaskEntityType.AttributeOptions: lAttributeIsInvolved = ((AttributeOption)Entity).Attribute.IsEmployee || ((AttributeOption)Entity).Attribute.IsCompany; break;
                        case TaskEntityType.Employee:
                        case TaskEntityType.Company:
                        case TaskEntityType.EmployeeProjectData:
                        case TaskEntityType.CompanyProjectData:
                        case TaskEntityType.EmployeeProjectDataGroup: lAttributeIsInvolved = false; break;
                    }
                }
                return lAttributeIsInvolved;
            }
        }
        /// <summary>
        /// Same pattern with IsTaskItem: only attributes of task items, and the options of such
        /// attributes, return true.
        /// </summary>
        public bool AttributeTypeForGridIsTaskItem
        {
            get
            {
                bool lAttributeIsTaskItem = false;
                if (Entity != null)
                {
                    switch (WatchEntityType)
                    {
                        case TaskEntityType.Attributes: lAttributeIsTaskItem = ((Attribute)Entity).IsTaskItem; break;
                        case TaskEntityType.AttributeOptions: lAttributeIsTaskItem = ((AttributeOption)Entity).Attribute.IsTaskItem; break;
                        case TaskEntityType.Employee:
                        case TaskEntityType.Company:
                        case TaskEntityType.EmployeeProjectData:
                        case TaskEntityType.CompanyProjectData:
                        case TaskEntityType.EmployeeProjectDataGroup: lAttributeIsTaskItem = false; break;
                    }
                }
                return lAttributeIsTaskItem;
            }
        }

        /// <summary>
        /// Exposes EntityID as the model id, so the id is 0 for rows without an entity and not
        /// unique across entity types.
        /// </summary>
        public override int ID
        {
            get { return EntityID; }
        }
        public override string DisplayName
        {
            get { return Name; }
        }
        /// <summary>
        /// The filter properties lowercase with the current culture. Short, Long and ProjectShort
        /// never return null, while Name is used as set.
        /// </summary>
        public override string FilterDisplayName
        {
            get { return DisplayName.ToLower(); }
        }
        public override string FilterPropertyOne
        {
            get { return Short.ToLower(); }
        }
        public override string FilterPropertyTwo
        {
            get { return Long.ToLower(); }
        }
        public override string FilterPropertyThree
        {
            // For central rows the value is the lowercased localized Central text with its leading
            // space.
            get { return ProjectShort.ToLower(); }
        }

        /// <summary>
        /// Lists the ids of rows linked across the company–employee hierarchy. A company gives the
        /// EmployeeIDs of its employees, and company project data gives its EmployeeProjectDataIDs.
        /// An employee gives its CompanyID, and employee project data gives its
        /// CompanyProjectDataID. Attribute, option and group rows get an empty list. For the four
        /// linked types, Entity is cast directly and must be set.
        /// </summary>
        public override List<int> FilterPropertyLinkedIdsToShow
        {
            get
            {
                List<int> lLinkedIds = new List<int>();
                // FilterPropertyAdditionalEntityInformation maps project data to their own model
                // types, which share the branch of their plain Company or Employee.
                switch (FilterPropertyAdditionalEntityInformation)
                {
                    case EntityModelType.Company:
                    case EntityModelType.CompanyProjectData:
                        switch (WatchEntityType)
                        {
                            case TaskEntityType.Company:
                                // The Employees collection must be loaded on the company;
                                // GetInvolvedCompaniesAndEmployees includes it in its query.
                                if (((Company)Entity).Employees.Any())
                                { lLinkedIds.AddRange(((Company)Entity).Employees.Select(s => s.EmployeeID)); }
                                break;
                            case TaskEntityType.CompanyProjectData:
                                // GetInvolvedCompanyPDAndEmployeePD and
                                // GetEntitiesProjectDatasSorted both include this collection when
                                // they load company project data.
                                if (((CompanyProjectData)Entity).EmployeeProjectData.Any())
                                { lLinkedIds.AddRange(((CompanyProjectData)Entity).EmployeeProjectData.Select(s => s.EmployeeProjectDataID)); }
                                break;
                        }
                        break;
                    case EntityModelType.Employee:
                    case EntityModelType.EmployeeProjectData:
                        switch (WatchEntityType)
                        {
                            // Always a single id: an employee of company 7 gives [7], and employee
                            // project data gives the id of its company project data.
                            case TaskEntityType.Employee: lLinkedIds.Add(((Employee)Entity).CompanyID); break;
                            case TaskEntityType.EmployeeProjectData: lLinkedIds.Add(((EmployeeProjectData)Entity).CompanyProjectDataID); break;
                        }
                        break;
                }
                return lLinkedIds;
            }
        }

        /// <summary>
        /// Maps WatchEntityType to the model type that drives FilterPropertyLinkedIdsToShow. It
        /// reads only the enum, never Entity. Attributes, options and any unlisted value map to
        /// NoneDefined, which produces no linked ids.
        /// </summary>
        public override EntityModelType FilterPropertyAdditionalEntityInformation
        {
            get
            {
                EntityModelType lEntityType = EntityModelType.NoneDefined;
                switch (WatchEntityType)
                {
                    case TaskEntityType.Employee: lEntityType = EntityModelType.Employee; break;
                    case TaskEntityType.EmployeeProjectData: lEntityType = EntityModelType.EmployeeProjectData; break;
                    case TaskEntityType.Company: lEntityType = EntityModelType.Company; break;
                    case TaskEntityType.CompanyProjectData: lEntityType = EntityModelType.CompanyProjectData; break;
                    case TaskEntityType.EmployeeProjectDataGroup: lEntityType = EntityModelType.EmployeeProjectDataGroup; break;
                    case TaskEntityType.Attributes:
                    case TaskEntityType.AttributeOptions:
                    default: lEntityType = EntityModelType.NoneDefined; break;
                }
                return lEntityType;
            }
        }

        /// <summary>
        /// Returns the company project data rows first, numbered 1, 2, … by CompanyShort, then the
        /// employee project data rows ordered by their own SortingNumber. The two blocks are
        /// appended without a joint sort, so their SortingNumber ranges can overlap.
        /// </summary>
        public static List<GridItemAddress> GetAllAvailableInvolved(CurrentUserEnvironment aEnvironment, Entities aContext,
                                                int aProjectId)
        {
            List<GridItemAddress> lBaseList = new List<GridItemAddress>();
            lBaseList.AddRange(GetInvolvedFromCompanyProjectDatas(aEnvironment, aContext, aProjectId));
            lBaseList.AddRange(GetInvolvedFromEmployeeProjectDatas(aEnvironment, aContext, aProjectId));
            return lBaseList;
        }

        /// <summary>
        /// Loads the project's employee project data that is not disabled and refreshes each
        /// entity. Each one is wrapped under a name of the form "(company short) employee long
        /// name". Sorting by SortingNumber happens in memory after all rows are built.
        /// </summary>
        public static List<GridItemAddress> GetInvolvedFromEmployeeProjectDatas(CurrentUserEnvironment aEnvironment, Entities aContext,
                                                int aProjectId)  
        {
            List<GridItemAddress> lBaseList = new List<GridItemAddress>();
            GridItemAddress lModel = null;

            var lEmployeeProjectDataList = aContext.EmployeeProjectData.Where(s => s.ProjectID == aProjectId && !s.EmployeeIsDisabled).ToList();
            foreach (var lEmployee in lEmployeeProjectDataList)
            {
                // The refresh runs before the row is built, so the name reads CompanyProjectData
                // after the refresh. All three employee builders pass the same arguments here.
                XControllerRefreshEntity.EmployeeProjectDataRefreshLayers(aEnvironment, lEmployee, aContext,
                                    false, false, true, true, false, false, false, false, null);
                lModel = new GridItemAddress()
                {
                    Name = $"({lEmployee.CompanyProjectData.CompanyShort}) {lEmployee.EmployeeLongName}",
                    WatchEntityType = TaskEntityType.EmployeeProjectData,
                    SortingNumber = lEmployee.SortingNumber,
                    Entity = lEmployee,
                    Check = false
                };
                lBaseList.Add(lModel);
            }
            return lBaseList.OrderBy(s => s.SortingNumber).ToList();
        }

        /// <summary>
        /// Builds one page of candidates for adding to a report item. Entities already linked to
        /// the report item are excluded, and group rows are added when aIncludeGroups is set.
        /// Employee project data is then paged in the database and appended. Groups are neither
        /// paged nor counted in TotalCount, so every page carries them in addition to up to
        /// pageSize employee rows.
        /// </summary>
        public static async Task<PaginatedResult<GridItemAddress>> GetEntitiesForAddingToReportItemAsync(CurrentUserEnvironment aEnvironment,
                Entities aContext, int aProjectId, int? aReportItemId = null,
                int? aReportId = null, bool aIncludeGroups = true, int pageNumber = 1, int pageSize = 20)
        {
            List<GridItemAddress> lViableForInvolvedList = new List<GridItemAddress>();
            List<int> lEmployeeIdsToExclude = new List<int>();
            List<int> lGroupIdsToExclude = new List<int>();


            // Without a report item nothing is excluded. Otherwise the item's InvolvedEntities
            // yield two id lists, one for employee project data and one for groups. Each list is
            // read only from rows where that column has a value.
            if (aReportItemId.HasValue)
            {
                var lPresentInvolved = aContext.InvolvedEntities.Where(s => s.ReportItemID == aReportItemId.Value);
                // When the report item has no involved entities, the two list queries are not run
                // and both exclusion lists stay empty.
                if (await lPresentInvolved.AnyAsync())
                {
                    lEmployeeIdsToExclude.AddRange(await lPresentInvolved.Where(s => s.EmployeeProjectDataID.HasValue).Select(s => s.EmployeeProjectDataID.Value).ToListAsync());
                    lGroupIdsToExclude.AddRange(await lPresentInvolved.Where(s => s.EmployeeProjectDataGroupID.HasValue).Select(s => s.EmployeeProjectDataGroupID.Value).ToListAsync());
                }
            }
            // The report id for the group query comes from aReportId when given, else from the
            // report item's ReportID. When neither resolves, including an unknown report item,
            // lReportId stays 0 and the second condition matches only groups whose ReportID equals
            // 0.
            if (aIncludeGroups)
            {
                int lReportId = 0;
                if (aReportId.HasValue) { lReportId = aReportId.Value; }
                else if (aReportItemId.HasValue)
                {
                    ReportItem lReportItem = await aContext.ReportItems.FirstOrDefaultAsync(s => s.ReportItemID == aReportItemId);
                    if (lReportItem != null) { lReportId = lReportItem.ReportID; }
                }
                // A group qualifies when it belongs to the project or to the report and is not
                // already linked. Entity Framework turns the Contains on the in-memory list into
                // an IN condition of the SQL query.
                var lGroups = await aContext.EmployeeProjectDataGroups
                    .Where(s => (s.ProjectID == aProjectId || s.ReportID == lReportId) && !lGroupIdsToExclude.Contains(s.EmployeeProjectDataGroupID))
                    .ToListAsync();
                // Group rows enter the result list before any employee row, which matters for ties
                // in the final stable sort.
                await ProcessGroupsAsync(lGroups, lViableForInvolvedList);
            }

            // Create base query for employees
            var employeeQuery = aContext.EmployeeProjectData
                .Where(s => s.ProjectID == aProjectId && !s.EmployeeIsDisabled && !lEmployeeIdsToExclude.Contains(s.EmployeeProjectDataID))
                .OrderBy(s => s.SortingNumber);

            // Get total count for pagination
            int totalCount = await employeeQuery.CountAsync();

            // Get paginated results
            var lEmployeeProjectDataList = await employeeQuery
                .Skip((pageNumber - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();
            // The page was cut in the database, ordered by SortingNumber: page 1 skips 0 rows, and
            // page 3 with pageSize 20 skips 40 and takes the next 20. Only these rows are
            // refreshed and wrapped.
            await ProcessEmployeesAsync(aEnvironment, aContext, lEmployeeProjectDataList, lViableForInvolvedList);
            // Merges groups and employees into one order. The two special groups at -2 and -1
            // lead, and the other groups and employees interleave by SortingNumber. OrderBy is
            // stable, so on equal numbers the earlier-added group stays before the employee.
            var lSortedViableForInvolvedList = lViableForInvolvedList.OrderBy(s => s.SortingNumber).ToList();
            // TotalPages rounds up: 45 employees with pageSize 20 give 45 / 20 = 2.25, so 3 pages,
            // and 0 employees give 0 pages. Group rows are not part of the count.
            return new PaginatedResult<GridItemAddress>
            {
                Items = lSortedViableForInvolvedList,
                TotalCount = totalCount,
                PageNumber = pageNumber,
                PageSize = pageSize,
                TotalPages = (int)Math.Ceiling(totalCount / (double)pageSize)
            };
        }

        /// <summary>
        /// Same flow as GetEntitiesForAddingToReportItemAsync. Employee rows are additionally
        /// limited to those whose EmployeeLongName contains filterContext, ignoring case. The empty
        /// default matches every non-null name, so the result then equals the unfiltered version.
        /// </summary>
        public static async Task<PaginatedResult<GridItemAddress>> FilterEntitiesForAddingToReportItemAsync(CurrentUserEnvironment aEnvironment,
                Entities aContext, int aProjectId, int? aReportItemId = null,
                int? aReportId = null, bool aIncludeGroups = true, string filterContext = "", int pageNumber = 1, int pageSize = 20)
        {
            try
            {
                List<GridItemAddress> lViableForInvolvedList = new List<GridItemAddress>();
                List<int> lEmployeeIdsToExclude = new List<int>();
                List<int> lGroupIdsToExclude = new List<int>();

                if (aReportItemId.HasValue)
                {
                    var lPresentInvolved = aContext.InvolvedEntities.Where(s => s.ReportItemID == aReportItemId.Value);
                    if (await lPresentInvolved.AnyAsync())
                    {
                        lEmployeeIdsToExclude.AddRange(await lPresentInvolved.Where(s => s.EmployeeProjectDataID.HasValue).Select(s => s.EmployeeProjectDataID.Value).ToListAsync());
                        lGroupIdsToExclude.AddRange(await lPresentInvolved.Where(s => s.EmployeeProjectDataGroupID.HasValue).Select(s => s.EmployeeProjectDataGroupID.Value).ToListAsync());
                    }
                }
                if (aIncludeGroups)
                {
                    int lReportId = 0;
                    if (aReportId.HasValue) { lReportId = aReportId.Value; }
                    else if (aReportItemId.HasValue)
                    {
                        ReportItem lReportItem = await aContext.ReportItems.FirstOrDefaultAsync(s => s.ReportItemID == aReportItemId);
                        if (lReportItem != null) { lReportId = lReportItem.ReportID; }
                    }
                    var lGroups = await aContext.EmployeeProjectDataGroups
                        .Where(s => (s.ProjectID == aProjectId || s.ReportID == lReportId) && !lGroupIdsToExclude.Contains(s.EmployeeProjectDataGroupID))
                        .ToListAsync();
                    await ProcessGroupsAsync(lGroups, lViableForInvolvedList);
                }

                // Create base query for employees
                var employeeQuery = aContext.EmployeeProjectData
                    .Where(s => s.ProjectID == aProjectId && !s.EmployeeIsDisabled && !lEmployeeIdsToExclude.Contains(s.EmployeeProjectDataID))
                    .AsEnumerable()
                    .Where(s => s.EmployeeLongName.Contains(filterContext, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(s => s.SortingNumber);

                // Get total count for pagination
                int totalCount = employeeQuery.Count();

                // Apply pagination and execute the query
                var lEmployeeProjectDataList = employeeQuery.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
                // Everything after AsEnumerable runs in memory. The project's non-disabled,
                // non-excluded rows are loaded from the database, then matched by name, ordered,
                // counted and cut to the page with the same skip arithmetic as the unfiltered
                // method.
                await ProcessEmployeesAsync(aEnvironment, aContext, lEmployeeProjectDataList, lViableForInvolvedList);

                var lSortedViableForInvolvedList = lViableForInvolvedList.OrderBy(s => s.SortingNumber).ToList();
                return new PaginatedResult<GridItemAddress>
                {
                    Items = lSortedViableForInvolvedList,
                    TotalCount = totalCount,
                    PageNumber = pageNumber,
                    PageSize = pageSize,
                    TotalPages = (int)Math.Ceiling(totalCount / (double)pageSize)
                };
            }
            catch (Exception)
            {
                // Rethrows the caught exception with its original stack trace; the catch adds no
                // handling of its own.
                throw;
            }
        }

        /// <summary>
        /// Adds group rows in three steps. The first group flagged IsAllEmployeeProjectData gets
        /// SortingNumber -2, and the first flagged IsAllParticipants gets -1. Every other group
        /// follows in the order of its own SortingNumber. After the callers' final sort the two
        /// special rows come before any row numbered 0 or more. A group carrying both flags appears
        /// in both special slots and is left out of the third step.
        /// </summary>
        private static async Task ProcessGroupsAsync(List<EmployeeProjectDataGroup> groups, List<GridItemAddress> resultList)
        {
            var lAllEmployeeProjectDataGroup = groups.FirstOrDefault(s => s.IsAllEmployeeProjectData);
            if (lAllEmployeeProjectDataGroup != null)
            {
                // The word Group and the group's short name are both looked up in the resources,
                // giving "<localized Group>: <localized name>".
                string lName = $"{Localization.ProLocalization.resMan.GetString("Group")}: {Localization.ProLocalization.resMan.GetString(lAllEmployeeProjectDataGroup.GroupShortName)}";
                resultList.Add(new GridItemAddress
                {
                    Name = lName,
                    WatchEntityType = TaskEntityType.EmployeeProjectDataGroup,
                    SortingNumber = -2,
                    Entity = lAllEmployeeProjectDataGroup,
                    Check = false
                });
            }

            var lAllParticipantsGroup = groups.FirstOrDefault(s => s.IsAllParticipants);
            if (lAllParticipantsGroup != null)
            {
                string lName = $"{Localization.ProLocalization.resMan.GetString("Group")}: {Localization.ProLocalization.resMan.GetString(lAllParticipantsGroup.GroupShortName)}";
                resultList.Add(new GridItemAddress
                {
                    Name = lName,
                    WatchEntityType = TaskEntityType.EmployeeProjectDataGroup,
                    SortingNumber = -1,
                    Entity = lAllParticipantsGroup,
                    Check = false
                });
            }

            foreach (var lGroup in groups.Where(s => !s.IsAllEmployeeProjectData && !s.IsAllParticipants).OrderBy(s => s.SortingNumber))
            {
                // Ordinary groups show their stored long name as is, without a resource lookup.
                string lName = $"{Localization.ProLocalization.resMan.GetString("Group")}: {lGroup.GroupLongName}";
                resultList.Add(new GridItemAddress
                {
                    Name = lName,
                    WatchEntityType = TaskEntityType.EmployeeProjectDataGroup,
                    SortingNumber = lGroup.SortingNumber,
                    Entity = lGroup,
                    Check = false
                });
            }
        }

        /// <summary>
        /// Refreshes each page row and wraps it like the other employee builders. The lambdas
        /// contain no await, so each runs to completion, one after another, as WhenAll enumerates
        /// the Select. The returned array keeps the order of employees, and its rows are appended
        /// after the group rows already in resultList.
        /// </summary>
        private static async Task ProcessEmployeesAsync(CurrentUserEnvironment aEnvironment, Entities aContext,
            List<EmployeeProjectData> employees, List<GridItemAddress> resultList)
        {
            var tasks = employees.Select(async lEmployee =>
            {
                XControllerRefreshEntity.EmployeeProjectDataRefreshLayers(aEnvironment, lEmployee, aContext,
                                false, false, true, true, false, false, false, false, null);

                string lName = $"({lEmployee.CompanyProjectData.CompanyShort}) {lEmployee.EmployeeLongName}";
                return new GridItemAddress
                {
                    Name = lName,
                    WatchEntityType = TaskEntityType.EmployeeProjectData,
                    SortingNumber = lEmployee.SortingNumber,
                    Entity = lEmployee,
                    Check = false
                };
            });

            var results = await Task.WhenAll(tasks);
            resultList.AddRange(results);
        }

        /// <summary>
        /// Lists the project's non-disabled employee project data for adding to a report. Employees
        /// that already have a participant mailing item in that report are left out, and without
        /// aReportId nothing is excluded. Rows are wrapped as in the other employee builders and
        /// returned ordered by SortingNumber.
        /// </summary>
        public static List<GridItemAddress> GetEntitiesForAddingToReport(CurrentUserEnvironment aEnvironment, Entities aContext,
                                                int aProjectId, int? aReportId = null)
        {
            List<GridItemAddress> lBaseList = new List<GridItemAddress>();
            GridItemAddress lItemAddress = null;

            List<int> lEmployeeIdsToExclude = new List<int>();
            if (aReportId.HasValue)
            {
                var lPresentMailings = aContext.ParticipantMailingItems.Where(s => s.ReportID == aReportId.Value);
                if (lPresentMailings.Any())
                {
                    foreach (var lItem in lPresentMailings)
                    {
                        // Only mailing items with an EmployeeProjectDataID above 0 contribute ids
                        // to the exclusion list.
                        if (lItem.EmployeeProjectDataID != 0) { lEmployeeIdsToExclude.AddRange(lPresentMailings.Where(s => s.EmployeeProjectDataID > 0).Select(s => s.EmployeeProjectDataID).ToList()); }
                    }
                }
            }

            // The exclusion Contains runs in the database query. The ordering by SortingNumber
            // runs in memory, after ToList has loaded the rows.
            var lEmployeeProjectDataList = aContext.EmployeeProjectData.Where(s => s.ProjectID == aProjectId && !s.EmployeeIsDisabled && !lEmployeeIdsToExclude.Contains(s.EmployeeProjectDataID)).ToList().OrderBy(s => s.SortingNumber);
            foreach (var lEmployee in lEmployeeProjectDataList)
            {
                XControllerRefreshEntity.EmployeeProjectDataRefreshLayers(aEnvironment, lEmployee, aContext,
                                false, false, true, true, false, false, false, false, null);
                lItemAddress = new GridItemAddress()
                {
                    Name = $"({lEmployee.CompanyProjectData.CompanyShort}) {lEmployee.EmployeeLongName}",
                    WatchEntityType = TaskEntityType.EmployeeProjectData,
                    SortingNumber = lEmployee.SortingNumber,
                    Entity = lEmployee,
                    Check = false
                };
                lBaseList.Add(lItemAddress);
            }
            return lBaseList.OrderBy(s => s.SortingNumber).ToList();
        }

        /// <summary>
        /// Wraps the project's non-disabled company project data in CompanyShort order, numbered 1,
        /// 2, 3 in that order. The name is CompanyLong, or CompanyShort when CompanyLong is null,
        /// empty or whitespace, so a long name of "  " falls back to the short one.
        /// </summary>
        public static List<GridItemAddress> GetInvolvedFromCompanyProjectDatas(CurrentUserEnvironment aEnvironment,
                                Entities aContext, int aProjectId)
        {
            List<GridItemAddress> lBaseList = new List<GridItemAddress>();
            GridItemAddress lModel = null;

            var lCompanyProjectDatas = aContext.CompanyProjectData.Where(s => s.ProjectID == aProjectId && !s.CompanyIsDisabled).ToList();

            int lCounter = 1;
            foreach (var lCompanyProjectData in lCompanyProjectDatas.OrderBy(s => s.CompanyShort))
            {
                // Each entity is refreshed before it is wrapped; unlike the employee refresh, this
                // call takes no user environment.
                XControllerRefreshEntity.CompanyProjectDataRefreshLayers(lCompanyProjectData, aContext, false, false, true, false, false, false, false, true, false, null);
                lModel = new GridItemAddress()
                {
                    Name = $"{(string.IsNullOrWhiteSpace(lCompanyProjectData.CompanyLong) ? lCompanyProjectData.CompanyShort : lCompanyProjectData.CompanyLong)}",
                    WatchEntityType = TaskEntityType.CompanyProjectData,
                    SortingNumber = lCounter,
                    Entity = lCompanyProjectData,
                    Check = false
                };
                lBaseList.Add(lModel);
                lCounter++;
            }
            return lBaseList.ToList();
        }


        /// <summary>
        /// Builds one flat list for a project. Each non-disabled company project data row is
        /// followed by its non-disabled employee project data rows in EmployeeShort order. When
        /// aIncludeAttributes is set, the central and then the project attributes follow, each with
        /// its options. The mail address and telephone collections are loaded on the way, so the
        /// wrapped entities carry them.
        /// </summary>
        public static List<GridItemAddress> GetEntitiesProjectDatasSorted(Entities aContext, int aProjectId,
                                                            bool aIncludeAttributes)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;

            // Company, the employee project data, Project and MotherCompany.Company come with the
            // main query. The mail and telephone collections are loaded per row below.
            var lCompanyProjectDatas = aContext.CompanyProjectData
                .Include(c => c.Company)
                .Include(c => c.EmployeeProjectData)
                .Include(c => c.Project)
                .Include(c => c.MotherCompany.Company)
                .Where(s => s.ProjectID == aProjectId && !s.CompanyIsDisabled)
                .ToList();

            // lCounter numbers the company and attribute rows. It grows by one per company and by
            // one per employee, disabled ones included. With a first company of 3 employees, that
            // company gets 1 and the second gets 1 + 3 + 1 = 5. Employee rows keep their own
            // SortingNumber instead.
            int lCounter = 1;
            foreach (var lCompanyProjectData in lCompanyProjectDatas.OrderBy(s => s.CompanyShort))
            {
                // Query().ToList() runs a separate query for the collection. The result is
                // assigned to the navigation property so the entity holds the loaded items.
                lCompanyProjectData.CompanyProjectDataMailAddresses = aContext.Entry(lCompanyProjectData)
                   .Collection(s => s.CompanyProjectDataMailAddresses)
                   .Query()
                   .ToList();
                lCompanyProjectData.CompanyProjectDataTelephones = aContext.Entry(lCompanyProjectData)
                    .Collection(s => s.CompanyProjectDataTelephones)
                    .Query()
                    .ToList();
                // The company's own mail and telephone collections are loaded only when Company is
                // set.
                if (lCompanyProjectData.Company != null)
                {
                    lCompanyProjectData.Company.CompanyMailAddresses = aContext.Entry(lCompanyProjectData.Company)
                    .Collection(s => s.CompanyMailAddresses)
                    .Query()
                    .ToList();
                    lCompanyProjectData.Company.CompanyTelephones = aContext.Entry(lCompanyProjectData.Company)
                    .Collection(s => s.CompanyTelephones)
                    .Query()
                    .ToList();
                }

                lModel = new GridItemAddress()
                {
                    Name = $"{(string.IsNullOrWhiteSpace(lCompanyProjectData.CompanyLong) ? lCompanyProjectData.CompanyShort : lCompanyProjectData.CompanyLong)}",
                    WatchEntityType = TaskEntityType.CompanyProjectData,
                    SortingNumber = lCounter,
                    Entity = lCompanyProjectData,
                    Check = false
                };
                lReturn.Add(lModel);

                // Employee rows follow their company row directly, so the list stays grouped by
                // company without a later sort.
                if (lCompanyProjectData.EmployeeProjectData != null)
                {
                    if (lCompanyProjectData.EmployeeProjectData.Any())
                    {
                        foreach (var lEmployeeProjectData in lCompanyProjectData.EmployeeProjectData.OrderBy(s => s.EmployeeShort))
                        {
                            // The employee's Project reference is loaded by its own query because
                            // the main query's Include list does not cover it.
                            lEmployeeProjectData.Project = aContext.Entry(lEmployeeProjectData)
                                .Reference(s => s.Project)
                                .Query()
                                .FirstOrDefault();
                            lEmployeeProjectData.EmployeeProjectDataMailAddresses = aContext.Entry(lEmployeeProjectData)
                                .Collection(s => s.EmployeeProjectDataMailAddresses)
                                .Query()
                                .ToList();
                            lEmployeeProjectData.EmployeeProjectDataTelephones = aContext.Entry(lEmployeeProjectData)
                                .Collection(s => s.EmployeeProjectDataTelephones)
                                .Query()
                                .ToList();
                            if (lEmployeeProjectData.Employee != null)
                            {
                                lEmployeeProjectData.Employee.EmployeeMailAddresses = aContext.Entry(lEmployeeProjectData.Employee)
                                .Collection(s => s.EmployeeMailAddresses)
                                .Query()
                                .ToList();
                                lEmployeeProjectData.Employee.EmployeeTelephones = aContext.Entry(lEmployeeProjectData.Employee)
                                .Collection(s => s.EmployeeTelephones)
                                .Query()
                                .ToList();
                            }
                            // Disabled employees get their collections loaded but no row; lCounter
                            // still advances for them.
                            if (!lEmployeeProjectData.EmployeeIsDisabled)
                            {
                                lModel = new GridItemAddress()
                                {
                                    Name = $"  ({lEmployeeProjectData.CompanyProjectData.CompanyShort}) {lEmployeeProjectData.EmployeeLongName}",
                                    WatchEntityType = TaskEntityType.EmployeeProjectData,
                                    SortingNumber = lEmployeeProjectData.SortingNumber,
                                    Entity = lEmployeeProjectData,
                                    Check = false
                                };
                                lReturn.Add(lModel);
                            }
                            lCounter++;
                        }
                    }
                }
                lCounter++;
            }
            // Attributes qualify when they are not archived and are flagged as report or task
            // items. Central attributes, with no ProjectID, are listed before those of the
            // project.
            if (aIncludeAttributes)
            {
                var lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Where(s => s.ProjectID == null
                                    && (s.IsReportItem || s.IsTaskItem) && !s.IsArchived);
                List<Attribute> lAttributeList = lAttributes.ToList();
                lAttributeList.AddRange(aContext.Attributes.Include(s => s.AttributeOptions).Where(s => s.ProjectID == aProjectId
                    && (s.IsReportItem || s.IsTaskItem) && !s.IsArchived));

                // Counter trace: an attribute at 8 with two options gets 8, its options get 8 and
                // 9, and the next attribute gets 11. Options share one running sequence with their
                // attribute.
                foreach (Attribute lAttribute in lAttributeList)
                {
                    lModel = new GridItemAddress()
                    {
                        Name = $"{(!string.IsNullOrWhiteSpace(lAttribute.AttributeLong) ? lAttribute.AttributeLong : lAttribute.AttributeShort)}",
                        WatchEntityType = TaskEntityType.Attributes,
                        SortingNumber = lCounter,
                        Entity = lAttribute,
                        Check = false,
                        IsCentral = (lAttribute.ProjectID == null)
                    };
                    lReturn.Add(lModel);

                    foreach (var lAttributeOption in lAttribute.AttributeOptions)
                    {
                        // The option name shows the parent attribute's short name in parentheses,
                        // then the option's long name, or its short name when the long one is
                        // blank. IsCentral follows the parent attribute.
                        lModel = new GridItemAddress()
                        {
                            Name = $"{$"  ({lAttributeOption.Attribute.AttributeShort}) {(!string.IsNullOrWhiteSpace(lAttributeOption.AttributeOptionLong) ? lAttributeOption.AttributeOptionLong : lAttributeOption.AttributeOptionShort)}"}",
                            WatchEntityType = TaskEntityType.AttributeOptions,
                            SortingNumber = lCounter,
                            Entity = lAttributeOption,
                            Check = false,
                            IsCentral = (lAttributeOption.Attribute.ProjectID == null)
                        };
                        lReturn.Add(lModel);
                        lCounter++;
                    }
                    lCounter++;
                }
            }
            return lReturn.ToList();
        }

        /// <summary>
        /// Collects attributes and their options for a list of projects, optionally led by the
        /// central attributes. It filters by data type group and by report or task flags. Rows are
        /// numbered in one running sequence from 0 across all projects, and each attribute row is
        /// followed by its option rows.
        /// </summary>
        public static List<GridItemAddress> GetAttributesSorted(Entities aContext,
                                        bool aGetCentral, AttributeComplexOrFlat aComplexOrFlat,
                                        bool aIncludeTaskAttributes,
                                        List<int> aProjectIdList, bool aUseMessageProgress)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;
            int lCounter = 0;

            // A copy of the caller's list, so the leading 0 for the central attributes stays here.
            aProjectIdList = aProjectIdList == null ? new List<int>() : new List<int>(aProjectIdList);
            // Inserting 0 first puts the central attributes at the head of the list. Any id of 0
            // or below maps to a null ProjectID and so selects central attributes.
            if (aGetCentral) { aProjectIdList.Insert(0, 0); }
            foreach (int lProjectId in aProjectIdList)
            {
                int? lPreparedId = null;
                if (lProjectId > 0) { lPreparedId = lProjectId; }
                List<Attribute> lAttributes = null;
                // Complex keeps the list-like data types EditableList, FixedList and Pair, Flat
                // keeps every other type, and any other enum value applies no type filter.
                // aIncludeTaskAttributes widens the flag test from IsReportItem alone to
                // IsReportItem or IsTaskItem.
                switch (aComplexOrFlat)
                {
                    case AttributeComplexOrFlat.Complex:
                        if (aIncludeTaskAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                    .Where(s => s.ProjectID == lPreparedId
                                    && !s.IsArchived
                                    && (s.AttributeDataType == AttributeDataType.EditableList || s.AttributeDataType == AttributeDataType.FixedList || s.AttributeDataType == AttributeDataType.Pair)
                                    && (s.IsReportItem || s.IsTaskItem)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                .Where(s => s.ProjectID == lPreparedId
                                && !s.IsArchived
                                && (s.AttributeDataType == AttributeDataType.EditableList || s.AttributeDataType == AttributeDataType.FixedList || s.AttributeDataType == AttributeDataType.Pair)
                                && s.IsReportItem).ToList();
                        }
                        break;
                    case AttributeComplexOrFlat.Flat:
                        if (aIncludeTaskAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                            .Where(s => s.ProjectID == lPreparedId
                            && !s.IsArchived
                            && (s.AttributeDataType != AttributeDataType.EditableList && s.AttributeDataType != AttributeDataType.FixedList && s.AttributeDataType != AttributeDataType.Pair)
                            && (s.IsReportItem || s.IsTaskItem)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                            .Where(s => s.ProjectID == lPreparedId
                            && !s.IsArchived
                            && (s.AttributeDataType != AttributeDataType.EditableList && s.AttributeDataType != AttributeDataType.FixedList && s.AttributeDataType != AttributeDataType.Pair)
                            && s.IsReportItem).ToList();
                        }
                        break;
                    default:
                        if (aIncludeTaskAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                                    .Where(s => s.ProjectID == lPreparedId
                                                    && !s.IsArchived
                                                    && (s.IsReportItem || s.IsTaskItem)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                .Where(s => s.ProjectID == lPreparedId
                                && !s.IsArchived && s.IsReportItem).ToList();
                        }
                        break;
                }
                // lCounter is not reset between projects, so the rows of a second project continue
                // the numbers after the first.
                foreach (Attribute lAttribute in lAttributes)
                {
                    // Project rows read Project.ProjectShort, which the Include of Project
                    // supplies, while central rows get the localized Central text.
                    lModel = new GridItemAddress()
                    {
                        Name = $"{lAttribute.AttributeComplete}",
                        CategoryName = lPreparedId.HasValue ? lAttribute.Project.ProjectShort : Localization.ProLocalization.resMan.GetString("Central"),
                        WatchEntityType = TaskEntityType.Attributes,
                        SortingNumber = lCounter,
                        Entity = lAttribute,
                        Check = false,
                        IsCentral = (lAttribute.ProjectID == null)
                    };
                    lReturn.Add(lModel);

                    foreach (var lAttributeOption in lAttribute.AttributeOptions)
                    {
                        lModel = new GridItemAddress()
                        {
                            Name = $"{$"  {lAttributeOption.Attribute.AttributeShort}#{lAttributeOption.AttributeOptionComplete}"}",
                            CategoryName = lPreparedId.HasValue ? lAttributeOption.Attribute.Project.ProjectShort : Localization.ProLocalization.resMan.GetString("Central"),
                            WatchEntityType = TaskEntityType.AttributeOptions,
                            SortingNumber = lCounter,
                            Entity = lAttributeOption,
                            Check = false,
                            IsCentral = (lAttributeOption.Attribute.ProjectID == null)
                        };
                        lReturn.Add(lModel);
                        lCounter++;
                    }
                    lCounter++;
                }
                // One progress step per processed list entry, the inserted central entry included:
                // central plus two projects gives three steps.
                if (aUseMessageProgress) { MessageProgress.Step(); }
            }
            return lReturn.ToList();
        }

        /// <summary>
        /// Same structure as GetAttributesSorted. It selects attributes flagged IsEmployee, or
        /// IsEmployee or IsCompany when aIncludeCompanyAttributes is set, instead of report and
        /// task items.
        /// </summary>
        public static List<GridItemAddress> GetListAttributesInvolvedSorted(Entities aContext,
                                        bool aGetCentral, AttributeComplexOrFlat aComplexOrFlat,
                                        bool aIncludeCompanyAttributes,
                                        List<int> aProjectIdList, bool aUseMessageProgress)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;
            int lCounter = 0;

            aProjectIdList = aProjectIdList == null ? new List<int>() : new List<int>(aProjectIdList);
            // 0 stands for the central attributes.
            if (aGetCentral) { aProjectIdList.Insert(0, 0); }
            foreach (int lProjectId in aProjectIdList)
            {
                int? lPreparedId = null;
                if (lProjectId > 0) { lPreparedId = lProjectId; }
                List<Attribute> lAttributes = null;
                // Type groups as in GetAttributesSorted: Complex keeps Pair, EditableList and
                // FixedList, Flat excludes them, and any other value applies no type filter.
                switch (aComplexOrFlat)
                {
                    case AttributeComplexOrFlat.Complex:
                        if (aIncludeCompanyAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                .Where(s => s.ProjectID == lPreparedId
                                && !s.IsArchived
                                && (s.AttributeDataType == AttributeDataType.Pair || s.AttributeDataType == AttributeDataType.EditableList || s.AttributeDataType == AttributeDataType.FixedList)
                                && (s.IsEmployee || s.IsCompany)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                .Where(s => s.ProjectID == lPreparedId
                                && !s.IsArchived
                                && (s.AttributeDataType == AttributeDataType.Pair || s.AttributeDataType == AttributeDataType.EditableList || s.AttributeDataType == AttributeDataType.FixedList)
                                && s.IsEmployee).ToList();
                        }
                        break;
                    case AttributeComplexOrFlat.Flat:
                        if (aIncludeCompanyAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                            .Where(s => s.ProjectID == lPreparedId
                            && !s.IsArchived
                            && (s.AttributeDataType != AttributeDataType.Pair && s.AttributeDataType != AttributeDataType.EditableList && s.AttributeDataType != AttributeDataType.FixedList)
                            && (s.IsEmployee || s.IsCompany)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                            .Where(s => s.ProjectID == lPreparedId
                            && !s.IsArchived
                            && (s.AttributeDataType != AttributeDataType.Pair && s.AttributeDataType != AttributeDataType.EditableList && s.AttributeDataType != AttributeDataType.FixedList)
                            && s.IsEmployee).ToList();
                        }
                        break;
                    default:
                        if (aIncludeCompanyAttributes)
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                                    .Where(s => s.ProjectID == lPreparedId
                                                    && !s.IsArchived
                                                    && (s.IsEmployee || s.IsCompany)).ToList();
                        }
                        else
                        {
                            lAttributes = aContext.Attributes.Include(s => s.AttributeOptions).Include(s => s.Project)
                                .Where(s => s.ProjectID == lPreparedId
                                && !s.IsArchived && s.IsEmployee).ToList();
                        }
                        break;
                }
                foreach (Attribute lAttribute in lAttributes)
                {
                    lModel = new GridItemAddress()
                    {
                        Name = $"{lAttribute.AttributeComplete}",
                        CategoryName = lPreparedId.HasValue ? lAttribute.Project.ProjectShort : Localization.ProLocalization.resMan.GetString("Central"),
                        WatchEntityType = TaskEntityType.Attributes,
                        SortingNumber = lCounter,
                        Entity = lAttribute,
                        Check = false,
                        IsCentral = (lAttribute.ProjectID == null)
                    };
                    lReturn.Add(lModel);
                    foreach (var lAttributeOption in lAttribute.AttributeOptions)
                    {
                        lModel = new GridItemAddress()
                        {
                            Name = $"{$"  {lAttributeOption.Attribute.AttributeShort}#{lAttributeOption.AttributeOptionComplete}"}",
                            CategoryName = lPreparedId.HasValue ? lAttributeOption.Attribute.Project.ProjectShort : Localization.ProLocalization.resMan.GetString("Central"),
                            WatchEntityType = TaskEntityType.AttributeOptions,
                            SortingNumber = lCounter,
                            Entity = lAttributeOption,
                            Check = false,
                            IsCentral = (lAttributeOption.Attribute.ProjectID == null)
                        };
                        lReturn.Add(lModel);
                        lCounter++;
                    }
                    lCounter++;
                }
                // Steps progress once per list entry, as in GetAttributesSorted.
                if (aUseMessageProgress) { MessageProgress.Step(); }
            }
            return lReturn.ToList();
        }


        /// <summary>
        /// Lists the central, non-archived attributes flagged IsProject with their options, all
        /// under the localized Central category. Numbering starts at 0 and follows the same
        /// attribute-then-options scheme as the other attribute builders.
        /// </summary>
        public static List<GridItemAddress> GetCentralProjectAttributes(Entities aContext)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;
            int lCounter = 0;
            foreach (var lAttribute in aContext.Attributes.Include(s => s.AttributeOptions).Where(s => s.ProjectID == null && !s.IsArchived && s.IsProject).ToList())
            {
                lModel = new GridItemAddress()
                {
                    Name = $"{lAttribute.AttributeComplete}",
                    CategoryName = Localization.ProLocalization.resMan.GetString("Central"),
                    WatchEntityType = TaskEntityType.Attributes,
                    SortingNumber = lCounter,
                    Entity = lAttribute,
                    Check = false,
                    IsCentral = true
                };
                lReturn.Add(lModel);
                foreach (var lAttributeOption in lAttribute.AttributeOptions)
                {
                    lModel = new GridItemAddress()
                    {
                        Name = $"{$"  {lAttributeOption.Attribute.AttributeShort}#{lAttributeOption.AttributeOptionComplete}"}",
                        CategoryName = Localization.ProLocalization.resMan.GetString("Central"),
                        WatchEntityType = TaskEntityType.AttributeOptions,
                        SortingNumber = lCounter,
                        Entity = lAttributeOption,
                        Check = false,
                        IsCentral = (lAttributeOption.Attribute.ProjectID == null)
                    };
                    lReturn.Add(lModel);
                    lCounter++;
                }
                lCounter++;
            }
            return lReturn;
        }

        /// <summary>
        /// Lists the non-deleted companies in CompanyShort order, each followed by its employees in
        /// EmployeeShort order. The counter advances after every row, so the numbers are
        /// consecutive: a company with two employees takes 1, 2 and 3, and the next company starts
        /// at 4. AsNoTracking returns entities the context does not track.
        /// </summary>
        public static List<GridItemAddress> GetInvolvedCompaniesAndEmployees(Entities aContext)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;
            var lCompanyList = aContext.Companies.AsNoTracking().Include(s => s.Employees).Where(s => s.IsDeleted == false).OrderBy(s => s.CompanyShort).ToList();
            int lCounter = 1;
            foreach (var lCompany in lCompanyList)
            {
                lModel = new GridItemAddress()
                {
                    Name = $"({lCompany.CompanyShort}) {lCompany.CompanyLong}",
                    WatchEntityType = TaskEntityType.Company,
                    SortingNumber = lCounter,
                    Entity = lCompany,
                    Check = false
                };
                lReturn.Add(lModel);
                lCounter++;
                // Employee names start with three spaces, then the short name in parentheses and
                // the long name.
                foreach (var lEmployee in lCompany.Employees.OrderBy(s => s.EmployeeShort))
                {
                    lModel = new GridItemAddress()
                    {
                        Name = $"   ({lEmployee.EmployeeShort}) {lEmployee.EmployeeLongName}",
                        WatchEntityType = TaskEntityType.Employee,
                        SortingNumber = lCounter,
                        Entity = lEmployee,
                        Check = false
                    };
                    lReturn.Add(lModel);
                    lCounter++;
                }
            }
            return lReturn;
        }
        /// <summary>
        /// Same layout for one project's data: non-deleted company project data in CompanyShort
        /// order, each followed by its employee project data in EmployeeShort order. All rows are
        /// numbered consecutively from 1, and the employee project data comes from the Include in
        /// the same query.
        /// </summary>
        public static List<GridItemAddress> GetInvolvedCompanyPDAndEmployeePD(CurrentUserEnvironment aEnvironment, Entities aContext, int aProjectId)
        {
            List<GridItemAddress> lReturn = new List<GridItemAddress>();
            GridItemAddress lModel = null;
            var lCompanyProjectDatas = aContext.CompanyProjectData.AsNoTracking().Include(s => s.EmployeeProjectData).Where(s => !s.IsDeleted && s.ProjectID == aProjectId).OrderBy(s => s.CompanyShort).ToList();
            int lCounter = 1;
            foreach (var lCompanyProjectData in lCompanyProjectDatas)
            {
                lModel = new GridItemAddress()
                {
                    Name = $"({lCompanyProjectData.CompanyShort}) {lCompanyProjectData.CompanyLong}",
                    WatchEntityType = TaskEntityType.CompanyProjectData,
                    SortingNumber = lCounter,
                    Entity = lCompanyProjectData,
                    Check = false
                };
                lReturn.Add(lModel);
                lCounter++;
                foreach (var lEmployeeProjectData in lCompanyProjectData.EmployeeProjectData.OrderBy(s => s.EmployeeShort))
                {
                    lModel = new GridItemAddress()
                    {
                        Name = $"   ({lEmployeeProjectData.EmployeeShort}) {lEmployeeProjectData.EmployeeLongName}",
                        WatchEntityType = TaskEntityType.EmployeeProjectData,
                        SortingNumber = lCounter,
                        Entity = lEmployeeProjectData,
                        Check = false
                    };
                    lReturn.Add(lModel);
                    lCounter++;
                }
            }
            return lReturn;
        }
    }
}
