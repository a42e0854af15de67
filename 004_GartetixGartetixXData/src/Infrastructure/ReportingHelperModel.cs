/*
 * Holds the settings of a reporting analysis and the fields for its results, as two enums and one
 * model class with no methods of its own. Most filter groups pair a bool Apply flag with a list of
 * ids or values, so a filter can be switched off without clearing its entries. Because every list
 * is created with the object, callers can add entries at once without null checks, and an empty
 * list is never null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Gartetix.GartetixX.Tools;

namespace Gartetix.GartetixX.Data.Reporting
{
    /// <summary>
    /// How several filter entries combine. NotSpecified (the default) counts as And.
    /// </summary>
    public enum ReportingAndOr
    {
        /// <summary>
        /// As value 0 this is what an unset AddressesUseAndOr or AttributesUseAndOr holds on a new
        /// model.
        /// </summary>
        NotSpecified = 0,
        And,
        Or
    }

    /// <summary>
    /// The texts a keyword is searched in.
    /// </summary>
    public enum ReportingKeywordCategoryFilter
    {
        /// <summary>
        /// These members have no explicit numbers, so they run from 0 (ReportComment) to 8
        /// (TaskComments) in declared order; inserting a member renumbers every one after it, which
        /// matters wherever the values are kept as numbers.
        /// </summary>
        ReportComment,
        ReportItemComment,
        ReportItemContent,
        ReportItemFreeText,
        ReportItemShort,
        ReportSubject,
        TaskSubject,
        TaskDescription,
        TaskComments
    }

    /// <summary>
    /// The filters of a reporting analysis and its results. Every list starts empty. In the
    /// attribute tuples Item1 is the project id (null for a central attribute) and Item2 the
    /// option or attribute id.
    /// </summary>
    public class ReportingHelperModel
    {
        /// <summary>
        /// A new model counts as successful until this is set to false; ErrorNumber stays 0 until
        /// assigned.
        /// </summary>
        public bool Successful { get; set; } = true;
        public int ErrorNumber { get; set; }
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Unlike the lists, both result tables have no initializer and stay null until a caller
        /// assigns them.
        /// </summary>
        public DataTable FilteredReportItemDataSource { get; set; }
        public DataTable FilteredTaskItemDataSource { get; set; }
        /// <summary>
        /// The set keeps each code once; with the default string comparer, codes differing only in
        /// case count as distinct.
        /// </summary>
        public HashSet<string> ItemAndReportCodes { get; set; } = new HashSet<string>();

        public bool FilterEntity_ReportItem { get; set; }
        public bool FilterEntity_TaskItem { get; set; }

        /// <summary>
        /// Unlike most filter groups, the project list has no Apply flag of its own.
        /// </summary>
        public List<int> FilterProjects { get; set; } = new List<int>();

        public bool ApplyTimeframeFilter { get; set; }
        /// <summary>
        /// Either date may be null even when ApplyTimeframeFilter is true; the model itself sets no
        /// rule for that case.
        /// </summary>
        public DateTime? TimeframeBeginDate { get; set; }
        public DateTime? TimeframeEndDate { get; set; }

        public bool ItemStatusSearchByNames { get; set; }
        public bool ApplyReportItemStatusTypeFilter { get; set; }
        public List<int> FilterReportItemStatusTypes { get; set; } = new List<int>();
        public bool ApplyReportItemStatusFilter { get; set; }
        public List<int> FilterReportItemStatus { get; set; } = new List<int>();
        public bool ApplyChapterFilter { get; set; }
        public List<int> FilterChapters { get; set; } = new List<int>();
        public bool ApplyReportCollectionFilter { get; set; }
        public List<int> FilterReportCollections { get; set; } = new List<int>();

        /// <summary>
        /// The due-date options are independent properties; nothing in the model keeps
        /// DueDateByReport, DueDateByCurrentDate and DueDateByDate mutually exclusive.
        /// </summary>
        public bool FilterDueReportItems { get; set; }
        public bool DueDateByReport { get; set; }
        public bool DueDateByCurrentDate { get; set; }
        public DateTime? DueDateByDate { get; set; }
        public bool OnlyReportItemsWithPostAppointment { get; set; }

        public bool ApplyInvolvedFilter { get; set; }
        public ReportingAndOr AddressesUseAndOr { get; set; }
        public bool ApplyCentralCompanyFilter { get; set; }
        public List<int> FilterCentralCompanies { get; set; } = new List<int>();
        public bool ApplyCentralEmployeeFilter { get; set; }
        public List<int> FilterCentralEmployees { get; set; } = new List<int>();
        public bool ApplyProjectCompanyFilter { get; set; }
        public List<int> FilterProjectCompanies { get; set; } = new List<int>();
        public bool ApplyProjectEmployeeFilter { get; set; }
        public List<int> FilterProjectEmployees { get; set; } = new List<int>();
        public bool ApplyProjectGroupFilter { get; set; }
        public bool ApplyAllParticipantsGroupFilter { get; set; }
        public bool ApplyAllProjectPartnersGroupFilter { get; set; }

        public bool GetOnlyReportItemLastChain { get; set; }

        public bool ApplyKeywordsFilter { get; set; }
        public List<ReportingKeywordGridModel> FilterKeywords { get; set; } = new List<ReportingKeywordGridModel>();
        public List<ReportingKeywordCategoryFilter> FilterKeywordCategories { get; set; } = new List<ReportingKeywordCategoryFilter>();

        public ReportingAndOr AttributesUseAndOr { get; set; }
        public bool ApplyReportItemAttributesFilter { get; set; }
        /// <summary>
        /// Example: (null, 12) names central option 12, while (5, 12) names option 12 of project 5,
        /// so the same second number can stand for two different entries.
        /// </summary>
        public List<Tuple<int?, int>> FilterReportItemAttributeOptions { get; set; } = new List<Tuple<int?, int>>();
        public List<string> FilterReportItemAttributeValues { get; set; } = new List<string>();
        public bool ApplyReportItemListAttributesInvolvedFilter { get; set; }
        public List<Tuple<int?, int>> FilterReportItemListAttributeInvolvedOptions { get; set; } = new List<Tuple<int?, int>>();
        public bool ApplyReportItemFlatAttributesFilter { get; set; }
        public List<Tuple<int?, int>> FilterReportItemFlatAttributes { get; set; } = new List<Tuple<int?, int>>();
        public bool ApplyReportItemInvolvedAttributesFilter { get; set; }
        public List<Tuple<int?, int>> FilterInvolvedAttributes { get; set; } = new List<Tuple<int?, int>>();
        public List<string> FilterInvolvedAttributeValues { get; set; } = new List<string>();

        /// <summary>
        /// The task filters repeat the pattern of the report-item filters: a flag and a list of ids
        /// for status, priority, type and user.
        /// </summary>
        public bool ApplyTaskItemStatusFilter { get; set; }
        public List<int> TaskStatusIds { get; set; } = new List<int>();
        public bool ApplyTaskItemPriorityFilter { get; set; }
        public List<int> TaskPriorityIds { get; set; } = new List<int>();
        public bool ApplyTaskItemTypeFilter { get; set; }
        public List<int> TaskTypeIds { get; set; } = new List<int>();
        public bool ApplyTaskItemUserFilter { get; set; }
        public List<int> TaskUserIds { get; set; } = new List<int>();
        public bool FilterDueTaskItems { get; set; }
        /// <summary>
        /// This date may be null even when FilterDueTaskItems is set.
        /// </summary>
        public DateTime? DueTaskDateByDate { get; set; }
        public bool ApplyTaskItemAttributesFilter { get; set; }
        public List<Tuple<int?, int>> FilterTaskItemAttributeOptions { get; set; } = new List<Tuple<int?, int>>();
        public List<Tuple<int?, int>> FilterTaskItemAttributes { get; set; } = new List<Tuple<int?, int>>();
        public List<string> FilterTaskItemAttributeValues { get; set; } = new List<string>();
    }
}
