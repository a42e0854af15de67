/*
 * Saves single fields of a report item (the internal note and the short text) and batches
 * estimated panel heights for many report items into one delayed database write. Both field savers
 * follow the same order: load and refresh the item, open a transaction, change the entity, save,
 * rebuild the normalized item data and save again, write a work log, then commit. A failure before
 * the work log rolls back and returns false with a status naming the failed step. Panel heights
 * collect in a static dictionary shared with a single static timer, and two static flags
 * coordinate them. The cache is written when it holds more than ten items or when the timer's ten
 * seconds run out.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    public static partial class XControllerSave
    {
        #region SaveReportItemInternalNote

        /// <summary>
        /// Saves the Internal Note for a ReportItem.
        /// </summary>
        /// <param name="aEnvironment"> The current user's environment.</param>
        /// <param name="aReportItemId"> The ID of the report item to update.</param>
        /// <param name="aContext"> The database context.</param>
        /// <param name="aCommentRtf"> The new comment in RTF format.</param>
        /// <param name="aCommentPlain"> The new comment in plain format.</param>
        /// <param name="aStatus"> Out parameter to indicate the status of the save operation.</param>
        /// <returns> True if the save operation is successful; otherwise, false.</returns>
        public static bool SaveReportItemInternalNote(CurrentUserEnvironment aEnvironment,
        int aReportItemId, Entities aContext, 
        string aCommentRtf, string aCommentPlain,
        out Status_ReportItemSaving aStatus)
        {
            // The status starts as NoErrors and is replaced at each step; the caller sees the
            // status of the last step that set it.
            aStatus = Status_ReportItemSaving.NoErrors;

            ReportItem lReportItemToUpdate;
            // Loading happens before the transaction opens, so a missing or unloadable item
            // returns false with the loader's status and no rollback is needed.
            if (!LoadAndRefreshReportItemFromContext(aEnvironment, aReportItemId, aContext, out lReportItemToUpdate, out aStatus))
                return false;

            // One transaction covers both SaveChanges calls below, so the field update and the
            // normalized data commit together or are rolled back together.
            using (var lDbContextTransaction = aContext.Database.BeginTransaction())
            {

                try
                {
                    // Holds at most one change-log entry here, and only when the plain comment
                    // changed.
                    List<ReportItemLog> ReportItemLog4Db = new List<ReportItemLog>();

                    // Only the plain text is compared; a change in RTF formatting alone adds no
                    // log entry. The comparison is exact, so a stored null and a new empty string
                    // count as different and produce an entry whose old and new values are both
                    // empty.
                    if (lReportItemToUpdate.ReportItemComment != aCommentPlain)
                        ReportItemLog4Db.Add(new ReportItemLog(aEnvironment, Gartetix.GartetixX.EntityLogging.LogModule.ReportItem, Gartetix.GartetixX.EntityLogging.LogMethod.Update,
                            Gartetix.GartetixX.EntityLogging.LogType.InternalNote,
                            string.IsNullOrWhiteSpace(lReportItemToUpdate.ReportItemComment) ? string.Empty : lReportItemToUpdate.ReportItemComment,
                            string.IsNullOrWhiteSpace(aCommentPlain) ? string.Empty : aCommentPlain,
                            lReportItemToUpdate.ReportID, lReportItemToUpdate.Report != null ? lReportItemToUpdate.Report.ReportCode : null,
                            aContext));

                    // Both forms are written even when the plain text is unchanged, so an RTF-only
                    // edit is still saved.
                    lReportItemToUpdate.ReportItemCommentRTF = aCommentRtf;
                    lReportItemToUpdate.ReportItemComment = aCommentPlain;

                    lReportItemToUpdate.LastModifiedByID = aEnvironment.CurrentUserId;
                    lReportItemToUpdate.LastModifiedDate = DateTime.Now;

                    // The return value is not checked, and the status it sets is replaced by the
                    // change check on the next call.
                    AddReportItemLogsToRoot(aEnvironment, lReportItemToUpdate, ReportItemLog4Db, aContext, out aStatus);

                    bool lChangesWereMade = false;
                    // The change check runs after the new values and log entries are in place. Its
                    // result is stored on the entity before the first SaveChanges, so the flag is
                    // written in the same save.
                    if (!CheckForChangesWereMade(aEnvironment, lReportItemToUpdate, aContext, out lChangesWereMade, out aStatus))
                    {
                        // The rollback comes before the status and log, so the transaction is
                        // closed whatever the logging does.
                        RollbackTransactions(lDbContextTransaction);
                        aStatus = Status_ReportItemSaving.Error_CheckForChangesWereMade_ToPhenix;
                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment", 
                            string.Format("Error while checking for Changes for {0}.", 
                            lReportItemToUpdate.ReportAndReportItemCode), null);

                        return false;
                    }
                    else
                        lReportItemToUpdate.ChangesWereMade = lChangesWereMade;
                }
                catch (Exception ex)
                {
                    // Any exception while building log entries or setting fields lands here. The
                    // item itself was loaded before the transaction, so its ID is still available
                    // for the log text.
                    RollbackTransactions(lDbContextTransaction);

                    aStatus = Status_ReportItemSaving.Error_SavingBasicInformation_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        string.Format("Error preparing ReportItemID: {0}. ", lReportItemToUpdate.ReportItemID), ex);

                    return false;
                }

                try
                {
                    // This first save writes the field values, audit data, change-log entries and
                    // change flag inside the open transaction, so the normalization step runs on
                    // the updated item.
                    aContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    RollbackTransactions(lDbContextTransaction);

                    aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        string.Format("Could not save ReportItem {0} - ID: {1} ", lReportItemToUpdate.ReportAndReportItemCode, lReportItemToUpdate.ReportItemID), ex);

                    return false;
                }

                try
                {
                    // A false result is turned into an exception so that it and any exception from
                    // the normalizer share the same rollback path. The second SaveChanges persists
                    // whatever the normalizer added to the context.
                    if (!CreateNormalizedItemData(aEnvironment, lReportItemToUpdate.ReportItemID, aContext))
                        throw new Exception("Error while Normalizing Item");

                    aContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Error while Normalizing ReportItem.", ex);

                    RollbackTransactions(lDbContextTransaction);

                    return false;
                }

                try
                {
                    // A work-log failure only sets a status and logs; it does not return, so the
                    // note is still committed.
                    WorkLogger.Instance.Log(aEnvironment, aContext, Gartetix.GartetixX.Data.WorkLogModule.ReportItem, Gartetix.GartetixX.Data.WorkLogMethod.Edit, 
                        "Updating ReportItem-Comment", lReportItemToUpdate.ReportItemID, true);
                }
                catch (Exception ex)
                {
                    // This status survives only if the commit below fails; a successful commit
                    // replaces it with Successfull.
                    aStatus = Status_ReportItemSaving.Error_SavingWorkLog_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Error while commit ReportItem-WorkLog.", ex);
                }

                try
                {
                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), "Committing to GartetixX.");
                    // The debug lines around the commit bracket it in the log, so a missing
                    // "Committed" entry points to a failure inside the commit.
                    aContext.CommitAndDispose(lDbContextTransaction);
                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), "Committed to GartetixX");
                }
                catch (Exception ex)
                {
                    aStatus = Status_ReportItemSaving.Error_CommittingTransaction_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemComment for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Error while commit ReportItem Transaction to GartetixX.", ex);

                    RollbackTransactions(lDbContextTransaction);

                    return false;
                }
            }

            // Reached only after a successful commit. It overwrites any work-log error status set
            // above.
            aStatus = Status_ReportItemSaving.Successfull;

            return true;
        }
        #endregion

        #region UpdateReportItemEstimatedPanelHeight_PostProcess

        /// <summary>
        /// This UpdateReportItemEstimatedPanelHeight_PostProcess caches all UpdateReportItemEstimatedPanelHeight commands and updates them all at once to avoid time-consuming flooding of DB-read and -write operations.
        /// All registered ReportItems will be saved after 10 Seconds. 
        /// If the cache grows more than 10 ReportItems, all ReportItems will be automatically saved.
        /// </summary>
        /// <param name="aEnvironment"></param>
        /// <param name="aReportItemId"></param>
        /// <param name="aSizeF"></param>
        /// <param name="aContext"></param>
        public static async void CollectReportItemEstimatedPanelHeight(CurrentUserEnvironment aEnvironment, int aReportItemId, SizeF aSizeF,
            Entities aContext = null)
        {
            // Waits in 500 ms steps while a flush is copying and clearing the cache, so new
            // heights are not added to a dictionary that is being swapped out.
            while (_cacheForNewEstimatedPanelHeightsIsSaved)
                await System.Threading.Tasks.Task.Delay(500);

            // A flush sets the cache to null, so the first height after a flush creates a new
            // dictionary.
            if (_cacheForNewEstimatedPanelHeights == null)
                _cacheForNewEstimatedPanelHeights = new Dictionary<int, float>();

            // We don't want to get multiple entries of the same ReportItemID. Old ones will be overwritten by new values. But the ReportItem-Order in the cache is only updated after laod...!
            if (_cacheForNewEstimatedPanelHeights.TryGetValue(aReportItemId, out float lOldHeight))
                _cacheForNewEstimatedPanelHeights.Remove(aReportItemId);

            // Removing first and then adding keeps one entry per report item, with the latest
            // height winning. For example, heights 120 then 140 for item 7 leave only 7 → 140.
            _cacheForNewEstimatedPanelHeights.Add(aReportItemId, aSizeF.Height);

            // Strictly greater than ten: the eleventh distinct report item triggers the flush.
            // Repeating an already cached item does not raise the count.
            if (_cacheForNewEstimatedPanelHeights.Count > 10)
            {
                // Setting the flag makes concurrent callers wait in the loop above until the copy
                // has been handed off.
                _cacheForNewEstimatedPanelHeightsIsSaved = true;

                // The copy is what gets written; the shared field is then set to null, so new
                // heights go into a new dictionary.
                Dictionary<int, float> lHeightsToSave = new Dictionary<int, float>(_cacheForNewEstimatedPanelHeights);

                // The UpdateReportItemEstimatedPanelHeight is called in the event while Exporting individual Reports.
                // Maybe the function to many times, but at least it is not blocked for that much time.
                _cacheForNewEstimatedPanelHeights = null;

                // No context is passed here, so the update uses _specialContext even when the
                // caller gave aContext. The result and status are not used.
                UpdateReportItemEstimatedPanelHeight(aEnvironment, lHeightsToSave, out Status_ReportItemSaving lStatus);

                _cacheForNewEstimatedPanelHeightsIsSaved = false;
            }

            // Called on every height, but only the first call while no timer is pending actually
            // waits; the rest return at once.
            DelayTimerForUpdatingReportItemEstimatedPanelHeight(aEnvironment, aContext);

        }

        /// <summary>
        /// Fire-and-forget flush: ten seconds after the timer starts, it writes whatever heights
        /// are cached. It is timed from the call that set the timer, not from the most recent
        /// height, so a height added late in the window is written within seconds.
        /// </summary>
        public static async void DelayTimerForUpdatingReportItemEstimatedPanelHeight(CurrentUserEnvironment aEnvironment, Entities aContext = null)
        {

            // The flag allows only one pending timer at a time across all callers.
            if (_timerForEstimatedPanelHeightUpdateIsSet)
                return; // There is already a timer running...

            _timerForEstimatedPanelHeightUpdateIsSet = true;

            // After this delay the cache may already have been emptied by a size-triggered flush,
            // in which case nothing is written.
            await System.Threading.Tasks.Task.Delay(10000);

            // Clear the cache

            _cacheForNewEstimatedPanelHeightsIsSaved = true;

            // A null or empty cache means an earlier flush already wrote everything, so no
            // database call is made.
            if (_cacheForNewEstimatedPanelHeights != null && _cacheForNewEstimatedPanelHeights.Any())
            {
                Dictionary<int, float> lHeightsToSave = new Dictionary<int, float>(_cacheForNewEstimatedPanelHeights);

                // The UpdateReportItemEstimatedPanelHeight is called in the event while Exporting individual Reports.
                // Maybe the function to many times, but at least it is not blocked for that much time.
                _cacheForNewEstimatedPanelHeights = null;

                // Unlike the size-triggered flush, this passes the context given to the call that
                // started the timer. That context may be null, in which case _specialContext is
                // used.
                UpdateReportItemEstimatedPanelHeight(aEnvironment, lHeightsToSave, out Status_ReportItemSaving lStatus, aContext);
            }

            // Clearing both flags releases waiting collectors and lets the next collected height
            // start a new timer.
            _cacheForNewEstimatedPanelHeightsIsSaved = false;
            _timerForEstimatedPanelHeightUpdateIsSet = false;
        }

        /// <summary>
        /// This UpdateReportItemEstimatedPanelHeight is triggered by the ReportItemControl on Load-Post-Processing.
        /// It will update the new calculated Panel-Height for individual reports. Those are then sorted up the page-height will be more calculated.
        /// </summary>
        /// <param name="aEnvironment"></param>
        /// <param name="aReportItemIDAndNewHeight"></param>
        /// <param name="aStatus"></param>
        /// <param name="aContext"></param>
        /// <returns></returns>
        public static bool UpdateReportItemEstimatedPanelHeight(CurrentUserEnvironment aEnvironment, 
            Dictionary<int, float> aReportItemIDAndNewHeight, 
            out Status_ReportItemSaving aStatus,
            Entities aContext = null)
        {
            // Callers that need only the boolean can ignore the status; it is set on every path
            // before returning.
            aStatus = Status_ReportItemSaving.NoErrors;

            // When no context is passed, the shared _specialContext is used, so every flush that
            // omits one goes through that single context.
            Entities LContext = (aContext == null) ? _specialContext : aContext;
            ReportItem lReportItemToUpdate;

            try
            {
                // All heights are written in one transaction, so one failing row rolls back the
                // whole batch.
                using (var lDbContextTransaction = LContext.Database.BeginTransaction())
                {

                    try
                    {
                        // An empty dictionary sets nothing; the empty save and commit still run
                        // and the method returns true.
                        foreach (var lSet in aReportItemIDAndNewHeight)
                        {

                            // One query per entry. An ID with no matching report item is skipped
                            // without a log or status change.
                            lReportItemToUpdate = LContext.ReportItems.FirstOrDefault(s => s.ReportItemID == lSet.Key);
                            if (lReportItemToUpdate != null)
                            {
                                // Only the height is set. Unlike the field savers, this path does
                                // not change the last-modified user or date and writes no work log
                                // or normalized data.
                                lReportItemToUpdate.EstimatedFoldPanelHeight = lSet.Value;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Catches failures while querying or assigning heights; nothing has been
                        // saved yet, so the rollback just ends the transaction.
                        RollbackTransactions(lDbContextTransaction);

                        aStatus = Status_ReportItemSaving.Error_SavingBasicInformation_ToPhenix;

                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.UpdateReportItemEstimatedPanelHeight.",
                            string.Format("Error preparing ReportItems."), ex);

                        return false;
                    }

                    try
                    {
                        // A single SaveChanges writes every height changed in the loop.
                        LContext.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        RollbackTransactions(lDbContextTransaction);

                        aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.UpdateReportItemEstimatedPanelHeight",
                            string.Format("Could not save ReportItems new PanelHeight."), ex);

                        return false;
                    }

                    try
                    {
                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.UpdateReportItemEstimatedPanelHeight.", "Committing to GartetixX.");
                        // Commit failures are handled here, with a rollback and
                        // Error_CommittingTransaction_ToPhenix.
                        LContext.CommitAndDispose(lDbContextTransaction);
                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.UpdateReportItemEstimatedPanelHeight", "Committed to GartetixX");
                    }
                    catch (Exception ex)
                    {
                        aStatus = Status_ReportItemSaving.Error_CommittingTransaction_ToPhenix;

                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.UpdateReportItemEstimatedPanelHeight",
                            "Error while commit ReportItem Transaction to GartetixX.", ex);

                        RollbackTransactions(lDbContextTransaction);

                        return false;
                    }
                }

                // Set only after the using block has closed the transaction without an inner
                // failure.
                aStatus = Status_ReportItemSaving.Successfull;
            }
            catch (Exception ex)
            {
                // The outer catch covers failures the inner blocks do not, such as
                // BeginTransaction throwing or the transaction failing while it is disposed.
                aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.UpdateReportItemEstimatedPanelHeight",
                    "Error while saving PanelHeight.", ex);

                return false;
            }

            return true;
        }

        #endregion

        #region SaveReportItemShort

        /// <summary>
        /// Saves the Short for a ReportItem.
        /// </summary>
        /// <param name="aEnvironment"> The current user's environment.</param>
        /// <param name="aReportItemId"> The ID of the report item to update.</param>
        /// <param name="aContext"> The database context.</param>
        /// <param name="aReportItemShort"> The new short value for the report item.</param>
        /// <param name="aStatus"> Out parameter to indicate the status of the save operation.</param>
        /// <returns> True if the save operation is successful; otherwise, false.</returns>
        public static bool SaveReportItemShort(CurrentUserEnvironment aEnvironment,
        int aReportItemId, Entities aContext, string aReportItemShort,
        out Status_ReportItemSaving aStatus)
        {
            // Same order of steps as the internal-note saver, but without change-log entries and
            // without the ChangesWereMade check.
            aStatus = Status_ReportItemSaving.NoErrors;

            ReportItem lReportItemToUpdate;
            // On failure, the loader's status is returned unchanged and no transaction is opened.
            if (!LoadAndRefreshReportItemFromContext(aEnvironment, aReportItemId, aContext, out lReportItemToUpdate, out aStatus))
                return false;

            using (var lDbContextTransaction = aContext.Database.BeginTransaction())
            {

                try
                {
                    // A null short is not checked for length and is assigned as null below.
                    if (aReportItemShort != null && aReportItemShort.Length > ReportItem.Restriction_ReportItemShort_MaxLength)
                    {
                        string LReportItemShort = aReportItemShort;
                        // Substring keeps MaxLength characters. For example, with a maximum of 50,
                        // a 60-character input is stored as its first 50 characters. An input of
                        // exactly MaxLength is not over the limit and is kept whole.
                        aReportItemShort = aReportItemShort.Substring(0, ReportItem.Restriction_ReportItemShort_MaxLength);
                        // The warning records both the submitted and the stored text, so the lost
                        // part can be recovered from the log.
                        aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveReportItemShort",
                            string.Format("Provided Short exceeds Length {0} - Provided String: {1} - Trimmed String: {2}",
                            ReportItem.Restriction_ReportItemShort_MaxLength, LReportItemShort, aReportItemShort));


                    }

                    // The short is assigned even if it equals the stored value, so the modified
                    // user and date are updated on every call.
                    lReportItemToUpdate.ReportItemShort = aReportItemShort;
                    lReportItemToUpdate.LastModifiedByID = aEnvironment.CurrentUserId;
                    lReportItemToUpdate.LastModifiedDate = DateTime.Now;

                }
                catch (Exception ex)
                {
                    // Any exception while truncating or assigning lands here; nothing has been
                    // saved yet.
                    RollbackTransactions(lDbContextTransaction);

                    aStatus = Status_ReportItemSaving.Error_SavingBasicInformation_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        string.Format("Error preparing ReportItemID: {0}. ", lReportItemToUpdate.ReportItemID), ex);

                    return false;
                }

                try
                {
                    // The first save makes the new short part of the transaction before
                    // normalization runs.
                    aContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    RollbackTransactions(lDbContextTransaction);

                    aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString()
                        , string.Format("Could not save ReportItem {0} - ID: {1} ", lReportItemToUpdate.ReportAndReportItemCode, lReportItemToUpdate.ReportItemID), ex);

                    return false;
                }

                try
                {
                    // A false result is turned into an exception so it takes the same rollback
                    // path as a thrown error. The second save writes the normalizer's changes in
                    // the same transaction.
                    if (!CreateNormalizedItemData(aEnvironment, lReportItemToUpdate.ReportItemID, aContext))
                        throw new Exception("Error while Normalizing Item");

                    aContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(),
                        "Error while Normalizing ReportItem.", ex);

                    RollbackTransactions(lDbContextTransaction);

                    return false;
                }

                try
                {
                    // As with the internal note, a work-log failure does not stop the commit.
                    WorkLogger.Instance.Log(aEnvironment, aContext, Gartetix.GartetixX.Data.WorkLogModule.ReportItem, Gartetix.GartetixX.Data.WorkLogMethod.Edit, 
                        "Updating ReportItem-Short", lReportItemToUpdate.ReportItemID, true);
                }
                catch (Exception ex)
                {
                    // This status is lost if the commit succeeds, because Successfull is assigned
                    // afterwards.
                    aStatus = Status_ReportItemSaving.Error_SavingWorkLog_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Error while commit ReportItem-WorkLog.", ex);
                }

                try
                {
                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Committing to GartetixX.");
                    // Commit failures go to the catch below, which rolls back and reports
                    // Error_CommittingTransaction_ToPhenix.
                    aContext.CommitAndDispose(lDbContextTransaction);
                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Debug, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Committed to GartetixX");
                }
                catch (Exception ex)
                {
                    aStatus = Status_ReportItemSaving.Error_CommittingTransaction_ToPhenix;

                    aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Error, "XControllerSave.SaveReportItemShort for: " + lReportItemToUpdate.ReportItemID.ToString(), 
                        "Error while commit ReportItem Transaction to GartetixX.", ex);

                    RollbackTransactions(lDbContextTransaction);

                    return false;
                }
            }

            // Reached only after a successful commit; it replaces any work-log error status set
            // above.
            aStatus = Status_ReportItemSaving.Successfull;

            return true;
        }
        #endregion
    }
}
