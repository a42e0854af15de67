using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// The helpers of the report item saves in XControllerSave: the panel-height cache, loading a
    /// report item for a save, its change logs, its change flag and its normalized data.
    /// </summary>
    public static partial class XControllerSave
    {
        #region UpdateReportItemEstimatedPanelHeight cache

        /// <summary>
        /// Panel heights waiting to be written, by ReportItemID. Null until the first height is
        /// collected and again after every flush.
        /// </summary>
        private static Dictionary<int, float> _cacheForNewEstimatedPanelHeights;

        /// <summary>
        /// True while a flush copies and writes the cache.
        /// </summary>
        private static bool _cacheForNewEstimatedPanelHeightsIsSaved;

        /// <summary>
        /// True while a delayed flush is pending.
        /// </summary>
        private static bool _timerForEstimatedPanelHeightUpdateIsSet;

        #endregion

        #region LoadAndRefreshReportItemFromContext

        /// <summary>
        /// Gets the report item aReportItemId for a save: a tracked instance is reloaded from the
        /// database (its pending edits are dropped), otherwise the item is read with its report.
        /// </summary>
        /// <returns>False with Error_Unspecified_ToPhenix if no such item exists or reading fails.</returns>
        public static bool LoadAndRefreshReportItemFromContext(CurrentUserEnvironment aEnvironment, int aReportItemId, Entities aContext,
            out ReportItem aReportItem, out Status_ReportItemSaving aStatus)
        {
            aStatus = Status_ReportItemSaving.NoErrors;
            aReportItem = null;

            try
            {
                var lTrackedEntry = aContext.ChangeTracker.Entries<ReportItem>().FirstOrDefault(s => s.Entity.ReportItemID == aReportItemId);

                if (lTrackedEntry != null && lTrackedEntry.State != EntityState.Added)
                {
                    aReportItem = lTrackedEntry.Entity;
                    lTrackedEntry.Reload();

                    if (aReportItem.Report == null)
                    {
                        lTrackedEntry.Reference(s => s.Report).Load();
                    }
                }
                else
                {
                    aReportItem = aContext.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == aReportItemId);
                }

                if (aReportItem == null)
                {
                    aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.LoadAndRefreshReportItemFromContext", $"No ReportItem with ReportItemID {aReportItemId} found. ", null);

                    return false;
                }
            }
            catch (Exception ex)
            {
                aReportItem = null;
                aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.LoadAndRefreshReportItemFromContext", $"Error while fetching and refreshing ReportItemID {aReportItemId}. ", ex);

                return false;
            }

            return true;
        }

        #endregion

        #region AddReportItemLogsToRoot

        /// <summary>
        /// Adds the change logs of a report item to the root of its chain (the item itself when it
        /// is the root, or when it has no root), so the whole history of an item is kept in one
        /// place. The logs are written with the next SaveChanges.
        /// </summary>
        /// <returns>False with Error_SavingBasicInformation_ToPhenix if the logs could not be added.</returns>
        public static bool AddReportItemLogsToRoot(CurrentUserEnvironment aEnvironment, ReportItem aReportItem, List<ReportItemLog> aReportItemLogs,
            Entities aContext, out Status_ReportItemSaving aStatus)
        {
            aStatus = Status_ReportItemSaving.NoErrors;

            if (aReportItemLogs == null || !aReportItemLogs.Any())
                return true;

            try
            {
                ReportItem lRoot = aReportItem;
                if (!aReportItem.IsRoot && aReportItem.RootID.HasValue)
                {
                    lRoot = aReportItem.Root ?? aContext.ReportItems.FirstOrDefault(s => s.ReportItemID == aReportItem.RootID.Value);
                }

                if (lRoot == null)
                {
                    throw new Exception($"Root ReportItem {aReportItem.RootID} not found.");
                }

                foreach (var lReportItemLog in aReportItemLogs)
                {
                    lRoot.ReportItemLogs.Add(lReportItemLog);
                    aContext.ReportItemLogs.Add(lReportItemLog);
                }
            }
            catch (Exception ex)
            {
                aStatus = Status_ReportItemSaving.Error_SavingBasicInformation_ToPhenix;

                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.AddReportItemLogsToRoot", $"Error while adding logs of ReportItemID {aReportItem.ReportItemID} to its root. ", ex);

                return false;
            }

            return true;
        }

        #endregion

        #region CheckForChangesWereMade

        /// <summary>
        /// Decides whether a report item differs from the version it was carried over from. An
        /// item with no predecessor is new in its report and so counts as changed; a carried over
        /// item starts unchanged (ChangesWereMade false) and counts as changed once it was saved
        /// with a change, or when its text, status, chapter or deferral differs from the stored
        /// values now.
        /// </summary>
        /// <returns>False with Error_CheckForChangesWereMade_ToPhenix only if the check fails.</returns>
        public static bool CheckForChangesWereMade(CurrentUserEnvironment aEnvironment, ReportItem aReportItem, Entities aContext,
            out bool aChangesWereMade, out Status_ReportItemSaving aStatus)
        {
            aStatus = Status_ReportItemSaving.NoErrors;
            aChangesWereMade = false;

            try
            {
                var lEntry = aContext.Entry(aReportItem);

                if (!aReportItem.PredecessorID.HasValue || aReportItem.ChangesWereMade || lEntry.State == EntityState.Added)
                {
                    aChangesWereMade = true;
                }
                else if (lEntry.State == EntityState.Modified || lEntry.State == EntityState.Unchanged)
                {
                    aChangesWereMade = new[]
                    {
                        nameof(ReportItem.ReportItemShort), nameof(ReportItem.ReportItemContentText), nameof(ReportItem.ReportItemFreeText),
                        nameof(ReportItem.ReportItemComment), nameof(ReportItem.ItemStatusID), nameof(ReportItem.StatusText),
                        nameof(ReportItem.ChapterID), nameof(ReportItem.DeferredUntil)
                    }.Any(s => !Equals(lEntry.OriginalValues[s], lEntry.CurrentValues[s]));
                }
            }
            catch (Exception ex)
            {
                aStatus = Status_ReportItemSaving.Error_CheckForChangesWereMade_ToPhenix;

                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.CheckForChangesWereMade", $"Error while checking ReportItemID {aReportItem.ReportItemID} for changes. ", ex);

                return false;
            }

            return true;
        }

        #endregion

        #region CreateNormalizedItemData

        /// <summary>
        /// Brings the stored data of a report item into its normalized form after a save: text
        /// columns that are null are stored as empty strings, as new items are created, and the
        /// status text follows the item's status when it is empty.
        /// </summary>
        /// <returns>False if the item does not exist or could not be read.</returns>
        public static bool CreateNormalizedItemData(CurrentUserEnvironment aEnvironment, int aReportItemId, Entities aContext)
        {
            try
            {
                var lReportItem = aContext.ReportItems.Include(s => s.ItemStatus).FirstOrDefault(s => s.ReportItemID == aReportItemId);
                if (lReportItem == null)
                {
                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.CreateNormalizedItemData", $"No ReportItem with ReportItemID {aReportItemId} found. ", null);

                    return false;
                }

                lReportItem.ReportItemContentRTF = lReportItem.ReportItemContentRTF ?? string.Empty;
                lReportItem.ReportItemContentText = lReportItem.ReportItemContentText ?? string.Empty;
                lReportItem.ReportItemFreeTextRTF = lReportItem.ReportItemFreeTextRTF ?? string.Empty;
                lReportItem.ReportItemFreeText = lReportItem.ReportItemFreeText ?? string.Empty;
                lReportItem.ReportItemCommentRTF = lReportItem.ReportItemCommentRTF ?? string.Empty;
                lReportItem.ReportItemComment = lReportItem.ReportItemComment ?? string.Empty;

                if (string.IsNullOrEmpty(lReportItem.StatusText) && lReportItem.ItemStatus != null)
                {
                    lReportItem.StatusText = lReportItem.ItemStatus.LocalizedItemStatusName;
                }
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.CreateNormalizedItemData", $"Error while normalizing ReportItemID {aReportItemId}. ", ex);

                return false;
            }

            return true;
        }

        #endregion
    }
}
