using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// The report chain and participant loads of XControllerDataLoad: the deferred and resubmission
    /// items of a report chain, the history of items for print and the participants of a project.
    /// </summary>
    public static partial class XControllerDataLoad
    {
        /// <summary>
        /// Returns the items of the reports before aTargetReport in its chain (followed back through
        /// PredecessorID) whose status is Deferred or Resubmission and that were not carried over
        /// yet (Reactivated false), with their status, involved parties and attribute values loaded.
        /// Without aIncludeSubItems only top-level items are returned.
        /// </summary>
        public static List<ReportItem> GetDeferredOrResubmissionItemsInReportChain(CurrentUserEnvironment aEnvironment, Entities aContext,
            Report aTargetReport, bool aIncludeSubItems)
        {
            var lReportIds = new List<int>();
            var lPredecessorId = aTargetReport.PredecessorID;
            while (lPredecessorId.HasValue && !lReportIds.Contains(lPredecessorId.Value))
            {
                var lReportId = lPredecessorId.Value;
                lReportIds.Add(lReportId);
                lPredecessorId = aContext.Reports.Where(s => s.ReportID == lReportId).Select(s => s.PredecessorID).FirstOrDefault();
            }

            aEnvironment.Log(ErrorLogLevel.Debug, "XControllerDataLoad.GetDeferredOrResubmissionItemsInReportChain",
                $"ReportID {aTargetReport.ReportID}: {lReportIds.Count} earlier reports in chain.");

            if (!lReportIds.Any())
                return new List<ReportItem>();

            return aContext.ReportItems
                .Include(s => s.ItemStatus)
                .Include(s => s.InvolvedEntities)
                .Include(s => s.ReportItemAttributeValues)
                .Where(s => lReportIds.Contains(s.ReportID) && !s.IsDeleted && !s.Reactivated
                    && (s.ItemStatus.StatusType == ReportItemStatusType.Deferred || s.ItemStatus.StatusType == ReportItemStatusType.Resubmission)
                    && (aIncludeSubItems || !s.ParentReportItemID.HasValue))
                .ToList();
        }

        /// <summary>
        /// Fills the history of every item for print: BindingListAllHistoricItemsForReport gets all
        /// versions of the item's chain (the root and the items with that root) in the reports of
        /// the same collection up to aReport, ordered by report code; BindingListHistoricItems the
        /// same without the item itself. Involved parties, images and image binaries of the historic
        /// items are loaded as asked.
        /// </summary>
        public static void LoadItemHistoryForPrint(Entities aContext, HashSet<ReportItem> aReportItems, Report aReport,
            bool aIncludeImageBinaries, bool aIncludeInvolved, bool aIncludeImages)
        {
            if (aReport == null || aReportItems == null || !aReportItems.Any())
                return;

            var lRootIdByItem = aReportItems.ToDictionary(s => s, s => s.IsRoot ? s.ReportItemID : s.RootID ?? s.ReportItemID);
            var lRootIds = lRootIdByItem.Values.Distinct().ToList();

            IQueryable<ReportItem> lQuery = aContext.ReportItems.Include(s => s.Report);
            if (aIncludeInvolved)
                lQuery = lQuery.Include(s => s.InvolvedEntities);
            if (aIncludeImages || aIncludeImageBinaries)
                lQuery = lQuery.Include(s => s.ReportItemImages);

            var lChainItems = lQuery
                .Where(s => (lRootIds.Contains(s.ReportItemID) || (s.RootID.HasValue && lRootIds.Contains(s.RootID.Value)))
                    && !s.IsDeleted
                    && s.Report.ReportCollectionID == aReport.ReportCollectionID
                    && s.Report.ReportCode.CompareTo(aReport.ReportCode) <= 0)
                .ToList();

            if (aIncludeImageBinaries)
            {
                foreach (ReportItemImage lImage in lChainItems.SelectMany(s => s.ReportItemImages).Where(s => s.BindingNotMappedBinaryImage == null))
                {
                    lImage.BindingNotMappedBinaryImage = aContext.BinaryImages.AsNoTracking().FirstOrDefault(s => s.BinaryImageID == lImage.BinaryImageID);
                }
            }

            foreach (ReportItem lReportItem in aReportItems)
            {
                int lRootId = lRootIdByItem[lReportItem];

                lReportItem.BindingListAllHistoricItemsForReport = lChainItems
                    .Where(s => s.ReportItemID == lRootId || s.RootID == lRootId)
                    .OrderBy(s => s.Report.ReportCode).ThenBy(s => s.CreationDate)
                    .ToList();
                lReportItem.BindingListHistoricItems = lReportItem.BindingListAllHistoricItemsForReport
                    .Where(s => s.ReportItemID != lReportItem.ReportItemID)
                    .ToList();
            }
        }

        /// <summary>
        /// Loads into aContext the participants an address book of the project offers: the
        /// company and employee project data of project aProjectId with their companies and
        /// employees, the groups of the project and of the given reports, and the participants
        /// of those reports. Deleted project data are left out unless aIncludeDeleted.
        /// </summary>
        /// <returns>False if loading failed.</returns>
        public static bool LoadAllViableCompanyAndEmployeeProjectDatasFromContext(CurrentUserEnvironment aEnvironment, int aProjectId, Entities aContext,
            bool aIncludeDeleted, List<int> aReportIds)
        {
            try
            {
                var lReportIds = aReportIds ?? new List<int>();

                aContext.CompanyProjectData.Include(s => s.Company)
                    .Where(s => s.ProjectID == aProjectId && (aIncludeDeleted || !s.IsDeleted)).Load();
                aContext.EmployeeProjectData.Include(s => s.Employee).Include(s => s.CompanyProjectData)
                    .Where(s => s.ProjectID == aProjectId && (aIncludeDeleted || !s.IsDeleted)).Load();
                aContext.EmployeeProjectDataGroups
                    .Where(s => s.ProjectID == aProjectId || (s.ReportID.HasValue && lReportIds.Contains(s.ReportID.Value))).Load();
                aContext.ParticipantMailingItems
                    .Where(s => lReportIds.Contains(s.ReportID)).Load();
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerDataLoad.LoadAllViableCompanyAndEmployeeProjectDatasFromContext",
                    $"Error while loading the participants of ProjectID {aProjectId}. ", ex);

                return false;
            }

            return true;
        }
    }
}
