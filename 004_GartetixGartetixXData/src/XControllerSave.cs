/*
 * Carries open items forward from earlier reports in a chain into the newest report by creating a
 * new ReportItem for each one. It gathers the deferred and resubmission items of the chain,
 * settles the order they are copied in, and looks up parents that are missing. Each copy is built
 * with its involved entities and attribute values, saved, and linked back to its source. The
 * source item is marked Reactivated so that it is not copied a second time. Work log entries are
 * appended along the way and committed once at the end, and any exception ends in one outer catch
 * that returns false.
 */
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.EntityLogging;
using Gartetix.GartetixX.Log;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public static partial class XControllerSave
    {
        /// <summary>
        /// Copies the deferred and resubmission items of earlier reports in the chain into report
        /// aReportId and returns false if anything failed; on failure aStatus is
        /// Error_Unspecified_ToPhenix and the exception is logged, not rethrown to the caller. Only
        /// the report with no successor receives items. aReportItemIdsToLoad filters the copy when
        /// the list is non-empty. With aUseTransaction the
        /// whole run commits or rolls back as one unit; without it, every SaveChanges inside the
        /// loop persists on its own, so a failure part way leaves the items saved so far in place.
        /// </summary>
        public static bool HandleDeferredAndResubmissionReportItems(
            CurrentUserEnvironment aEnvironment,
            int aReportId,
            Entities aContext,
            out List<ReportItem> aReportItemsAdded,
            out Status_ReportItemSaving aStatus,
            List<int> aReportItemIdsToLoad = null,
            bool aUseTransaction = false
            )
        {
            // Both outputs are set before any work, so they hold a value on every return path,
            // including when the report is not last in the chain and the list stays empty.
            aStatus = Status_ReportItemSaving.NoErrors;
            aReportItemsAdded = new List<ReportItem>();

            // This stays true unless some exception reaches a catch block. Every inner catch
            // rethrows, so the outer catch always sets it to false as well.
            var lSuccess = true;

            System.Data.Entity.DbContextTransaction lTransaction = null;
            if (aUseTransaction)
            {
                // The transaction is begun before the first query, so every read and every
                // per-item SaveChanges below runs inside it when aUseTransaction is set.
                lTransaction = aContext.Database.BeginTransaction();
            }
            try
            {
                // The check is true when another report names aReportId as its predecessor. That
                // makes aReportId not the last report in the chain, and the else branch then loads
                // nothing.
                var alreadyExists = aContext.Reports.Any(s => s.PredecessorID == aReportId);
                if (!alreadyExists)
                {
                    // This is logged at Warning level even though it records normal progress.
                    aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Preparing Deferred/Resubmission Items for ReportID: {aReportId}.");
                    WorkLogger.Instance.LogBulkAppend(WorkLogModule.Report, WorkLogMethod.Flow, "Starting to handle Deferred/Resubmission Items.", aReportId);
                    // The target report is tracked by the context, so items added to its
                    // ReportItems collection are inserted by the SaveChanges calls further down.
                    var lTargetReport = aContext.Reports.FirstOrDefault(s => s.ReportID == aReportId);

                    // This returns the candidate items of the earlier reports in the chain that
                    // lTargetReport belongs to.
                    var lItemsToLoad = XControllerDataLoad.GetDeferredOrResubmissionItemsInReportChain(aEnvironment, aContext, lTargetReport, true);

                    // An item that already has a successor was carried forward before; it is
                    // flagged Reactivated here and the copy loop below skips it.
                    foreach (var lReportItem in lItemsToLoad)
                    {
                        // One database query runs per candidate. It looks for any ReportItem whose
                        // PredecessorID is this item, which is how a copy made on an earlier run
                        // points back to it.
                        if (aContext.ReportItems.Any(s => s.PredecessorID == lReportItem.ReportItemID))
                        {
                            lReportItem.Reactivated = true;
                            WorkLogger.Instance.LogBulkAppend(WorkLogModule.ReportItem, WorkLogMethod.Flow, "Deferred/Resubmission Item not loaded due to already existing Successor - Reactivated set true.", lReportItem.ReportItemID);
                        }
                    }

                    // This null test guards only the steps below it, not the foreach above.
                    if (lItemsToLoad != null)
                    {
                        if (lItemsToLoad.Any())
                        {
                            // A null or empty aReportItemIdsToLoad means no filter, so every
                            // candidate is kept.
                            if (aReportItemIdsToLoad != null && aReportItemIdsToLoad.Any())
                            {
                                lItemsToLoad = lItemsToLoad.Where(s => aReportItemIdsToLoad.Contains(s.ReportItemID)).ToList();
                            }

                            // Builds the processing order: sub items first by creation date, then
                            // any fetched replacement parents, then the whole filtered list again.
                            // Sub items appear in both the first and last batch; the copy loop
                            // skips an item already copied (Reactivated).
                            var lOrderedSubReportItems = new List<ReportItem>();
                            // The parent-resolution path runs only when at least one candidate has
                            // a ParentReportItemID.
                            if (lItemsToLoad.Any(s => s.ParentReportItemID.HasValue))
                            {
                                try
                                {
                                    // Sub items are sorted oldest first by CreationDate, so
                                    // earlier sub items are copied before later ones.
                                    lOrderedSubReportItems.AddRange(lItemsToLoad.Where(s => s.ParentReportItemID.HasValue).OrderBy(x => x.CreationDate));

                                    var lAllParentItemIds = new List<int>();

                                    if (lOrderedSubReportItems.Any(s => s.ParentReportItemID.HasValue))
                                    {
                                        // This adds the parent IDs of sub items whose parent is
                                        // itself among the loaded candidates, so those parents
                                        // count as present.
                                        lAllParentItemIds.AddRange(lOrderedSubReportItems.Where(s => s.ParentReportItemID.HasValue && lItemsToLoad.Any(p => p.ReportItemID == s.ParentReportItemID.Value)).Select(s => s.ParentReportItemID.Value));
                                    }
                                    if (lOrderedSubReportItems.Any(s => s.RootID.HasValue))
                                    {
                                        // The RootID of every sub item is added without checking
                                        // that the root is loaded. A child is therefore not
                                        // treated as missing its root on that ground alone.
                                        lAllParentItemIds.AddRange(lOrderedSubReportItems.Where(s => s.RootID.HasValue).Select(s => s.RootID.Value));
                                    }

                                    // Top-level items already in the target report also count as
                                    // present parents. A root contributes its own ID and a
                                    // non-root contributes its RootID, so a child whose root
                                    // already has a copy in the target is not flagged.
                                    if (aContext.ReportItems.Any(s => s.ReportID == aReportId && !s.ParentReportItemID.HasValue))
                                    {
                                        if (aContext.ReportItems.Any(s => s.ReportID == aReportId && !s.ParentReportItemID.HasValue && s.IsRoot))
                                        {
                                            lAllParentItemIds.AddRange(aContext.ReportItems.Where(s => s.ReportID == aReportId && !s.ParentReportItemID.HasValue && s.IsRoot).Select(s => s.ReportItemID));
                                        }
                                        if (aContext.ReportItems.Any(s => s.ReportID == aReportId && !s.ParentReportItemID.HasValue && !s.IsRoot))
                                        {
                                            lAllParentItemIds.AddRange(aContext.ReportItems.Where(s => s.ReportID == aReportId && !s.ParentReportItemID.HasValue && !s.IsRoot).Select(s => s.RootID.Value));
                                        }
                                    }


                                    // IDs end up in this list when an item's parent or root is not
                                    // among the known IDs. For example, a sub item with
                                    // ParentReportItemID 30 and RootID 30, where 30 is neither
                                    // loaded nor present in the target, adds 30 twice: once for
                                    // the parent and once for the root.
                                    var lMissingParentIds = new List<int>();
                                    // This checks every loaded item, not only sub items.
                                    if (lItemsToLoad.Any(s => (s.ParentReportItemID.HasValue && !lAllParentItemIds.Contains(s.ParentReportItemID.Value)) || (s.RootID.HasValue && !lAllParentItemIds.Contains(s.RootID.Value))))
                                    {
                                        // The HashSet keeps each item once, although the same ID
                                        // can still appear more than once in lMissingParentIds
                                        // through different fields.
                                        var lItemsWithMissingParent = new HashSet<ReportItem>(lItemsToLoad.Where(s => (s.ParentReportItemID.HasValue && !lAllParentItemIds.Contains(s.ParentReportItemID.Value)) || (s.RootID.HasValue && !lAllParentItemIds.Contains(s.RootID.Value))));
                                        if (lItemsWithMissingParent.Any(s => s.ParentReportItemID.HasValue))
                                        {
                                            lMissingParentIds.AddRange(lItemsWithMissingParent.Where(s => s.ParentReportItemID.HasValue).Select(s => s.ParentReportItemID.Value));
                                        }
                                        if (lItemsWithMissingParent.Any(s => s.RootID.HasValue))
                                        {
                                            lMissingParentIds.AddRange(lItemsWithMissingParent.Where(s => s.RootID.HasValue).Select(s => s.RootID.Value));
                                        }
                                    }

                                    var lChildItemParentIdsToBeOrphaned = new List<int>();
                                    // An ID of 0 is never looked up.
                                    if (lMissingParentIds.Any(x => x != 0))
                                    {
                                        foreach (var lOrphanedParentId in lMissingParentIds.Where(x => x != 0))
                                        {
                                            // The query matches the missing item itself or any
                                            // item that names it as root, and includes the
                                            // navigation properties the copy loop reads later. For
                                            // example, for ID 40 it matches item 40 and a later
                                            // copy 55 whose RootID is 40.
                                            var lPotentialResubmissionParentItems = aContext.ReportItems.Include(s => s.ItemStatus).Include(s => s.InvolvedEntities).Include(s => s.Report).Include(s => s.Root.Report).Include(s => s.ParentReportItem.Report).Include(s => s.ParentReportItem.Root.Report).Where(s => s.ReportItemID == lOrphanedParentId || s.RootID == lOrphanedParentId).ToList();

                                            if (lPotentialResubmissionParentItems != null && lPotentialResubmissionParentItems.Any())
                                            {
                                                var lResubmissionParentItem = lPotentialResubmissionParentItems.OrderByDescending(s => s.CreationDate).FirstOrDefault();
                                                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Resubmission/Deferred Item was missing parent, added ReportItemID: {lOrphanedParentId} to be loaded.");

                                                lOrderedSubReportItems.Add(lResubmissionParentItem);
                                                WorkLogger.Instance.LogBulkAppend(WorkLogModule.Report, WorkLogMethod.Flow, $"Deferred/Resubmission Item without Parent found, added ReportItem with Id: {lResubmissionParentItem.ReportItemID}", aReportId);
                                            }
                                            else
                                            {
                                                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Resubmission/Deferred Item is missing Parent, Items with ParentItemID {lOrphanedParentId} removed from loading to prevent orphaning.");
                                                // When nothing in the database matches, the ID is
                                                // recorded so that children pointing to it can be
                                                // dropped below instead of being copied without a
                                                // parent.
                                                lChildItemParentIdsToBeOrphaned.Add(lOrphanedParentId);
                                                WorkLogger.Instance.LogBulkAppend(WorkLogModule.Report, WorkLogMethod.Flow, $"Deferred/Resubmission Item without Parent found, no matching ParentId found: {lOrphanedParentId}", aReportId);
                                            }
                                        }
                                    }
                                    // Children of a parent found nowhere (by ParentReportItemID) are
                                    // removed from the first batch and not added again with the list.
                                    lOrderedSubReportItems.RemoveAll(s => s.ParentReportItemID.HasValue && lChildItemParentIdsToBeOrphaned.Contains(s.ParentReportItemID.Value));
                                    // This is the second batch: the whole filtered list again,
                                    // oldest first, minus the children of unresolved parents. Sub
                                    // items already copied in the first batch are skipped by the
                                    // Reactivated check.
                                    lOrderedSubReportItems.AddRange(lItemsToLoad.Where(s => !(s.ParentReportItemID.HasValue && lChildItemParentIdsToBeOrphaned.Contains(s.ParentReportItemID.Value))).OrderBy(x => x.CreationDate));
                                }
                                catch (Exception ex)
                                {
                                    // The error is logged here and rethrown to the outer catch,
                                    // which sets the failure status and rolls back any
                                    // transaction.
                                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.HandleDeferredAndResubmissionReportItems", "Error while handling ChildItems.");
                                    throw;
                                }
                            }
                            else
                            {
                                // No item is a sub item here: all are taken by creation date.
                                lOrderedSubReportItems.AddRange(lItemsToLoad.OrderBy(x => x.CreationDate));
                            }

                            // Top-level items are copied before sub items, so a sub item finds
                            // the copy of its parent in the target report.
                            lItemsToLoad = lOrderedSubReportItems.OrderBy(s => s._IsSubReportItem).ToList();

                            // The default open status for the target collection is fetched once.
                            // It is given to every copy that is not a resubmission.
                            var lOpenItemStatusForNewItem = ReportItemStatus.GetOrCreateDefaultOpenStatus(lTargetReport.ReportCollectionID, aContext);

                            // The OrderBy just above is stable, so the batch order built earlier
                            // is kept within the top-level group and within the sub-item group.
                            foreach (var lItemToLoad in lItemsToLoad)
                            {
                                try
                                {
                                    // The flag is set on the source at the end of each successful
                                    // copy and by the successor check earlier. A repeated entry in
                                    // the list is skipped here.
                                    if (lItemToLoad.Reactivated)
                                        continue;

                                    ReportItem lNewParentItem = null;
                                    if (lItemToLoad._IsSubReportItem)
                                    {
                                        var lDirectParentId = lItemToLoad.ParentReportItemID.Value;
                                        var lRootId = 0;
                                        // The direct parent is read from the database to find its
                                        // root. The root is the parent's own ID when the parent is
                                        // a root, and otherwise its RootID.
                                        var lDirectParentItem = aContext.ReportItems.FirstOrDefault(s => s.ReportItemID == lDirectParentId);
                                        if (lDirectParentItem != null)
                                        {
                                            lRootId = lDirectParentItem.IsRoot ? lDirectParentItem.ReportItemID : lDirectParentItem.RootID.Value;
                                        }

                                        // The items already added by this call are searched first.
                                        // Their ReportItemIDs are set because every iteration
                                        // calls SaveChanges. They are compared with both the
                                        // direct parent ID and the root ID.
                                        lNewParentItem = aReportItemsAdded.FirstOrDefault(x => x.ReportItemID == lDirectParentId || x.ReportItemID == lRootId);
                                        if (lNewParentItem == null)
                                        {
                                            // As a fallback, an item already in the target report
                                            // that is the root or shares the root is accepted as
                                            // the new parent.
                                            lNewParentItem = aContext.ReportItems.FirstOrDefault(s => (s.ReportItemID == lRootId || s.RootID == lRootId) && s.ReportID == lTargetReport.ReportID);
                                        }

                                        if (lNewParentItem == null)
                                        {
                                            // When no parent is found, an exception is raised. It
                                            // passes through the per-item catch to the outer one,
                                            // so the call returns false, and without a transaction
                                            // the items saved so far remain.
                                            throw new Exception("ChildItems found which have no ParentItems in target Report");
                                        }

                                    }

                                    var lReportItemLogType = LogType.Added_Created;
                                    var lReportItemDeferredUntil = lItemToLoad.DeferredUntil;
                                    // The log type stays Added_Created either way. Deferred items
                                    // have DeferredUntil cleared on the copy, while all other
                                    // items keep the source value.
                                    if (lItemToLoad.ItemStatus.StatusType == ReportItemStatusType.Deferred)
                                    {
                                        lReportItemLogType = LogType.Added_Created;
                                        lReportItemDeferredUntil = null;
                                    }

                                    // One log entry tied to aReportId is created for each copied
                                    // item.
                                    var lReportItemLog = new ReportItemLog(aEnvironment, LogModule.ReportItem, LogMethod.InsertOnly, lReportItemLogType, string.Empty, string.Empty, aReportId, null, aContext);
                                    // This call writes aStatus for every item, so after a
                                    // successful run the returned status is the one set for the
                                    // last copied item.
                                    AddReportItemLogsToRoot(aEnvironment, lItemToLoad, new List<ReportItemLog> { lReportItemLog }, aContext, out aStatus);

                                    var lNewReportItem = new ReportItem();

                                    // Creation uses DateTime.Now, which is local time rather than
                                    // UTC.
                                    lNewReportItem.CreationDate = DateTime.Now;
                                    lNewReportItem.CreatedByID = aEnvironment.CurrentUserId;
                                    lNewReportItem.LastModifiedByID = aEnvironment.CurrentUserId;
                                    lNewReportItem.ReportItemCode = lItemToLoad.ReportItemCode;
                                    lNewReportItem.ReportItemShort = lItemToLoad.ReportItemShort;
                                    lNewReportItem.ChapterID = lItemToLoad.ChapterID;
                                    lNewReportItem.DeferredUntil = lReportItemDeferredUntil;
                                    lNewReportItem.HistoricItemIdsToNotBePrintedAsString = lItemToLoad.HistoricItemIdsToNotBePrintedAsString;
                                    lNewReportItem.HistoricItemIdsToNotPrintImagesAsString = lItemToLoad.HistoricItemIdsToNotPrintImagesAsString;
                                    lNewReportItem.HistoricInvolvedIdsToBeCrossedThroughDateTimeAsString = lItemToLoad.HistoricInvolvedIdsToBeCrossedThroughDateTimeAsString;
                                    lNewReportItem.NotPrintWholeItem = lItemToLoad.NotPrintWholeItem;
                                    // The copy is never a root. Its RootID is the source's own ID
                                    // when the source is a root, and otherwise the source's
                                    // RootID, so every copy in a chain points to the same root.
                                    // For example, root 10 gives copy 20 RootID 10, and copying 20
                                    // again still gives RootID 10.
                                    lNewReportItem.IsRoot = false;
                                    lNewReportItem.RootID = lItemToLoad.IsRoot ? lItemToLoad.ReportItemID : lItemToLoad.RootID;
                                    // PredecessorID is what the successor check near the top looks
                                    // for on a later run, so a source with a copy is not copied
                                    // again.
                                    lNewReportItem.PredecessorID = lItemToLoad.ReportItemID;
                                    lNewReportItem.UseDayFormat = lItemToLoad.UseDayFormat;
                                    lNewReportItem.ChangesWereMade = false;
                                    // The copy starts with a fixed fold panel height of 150.
                                    lNewReportItem.EstimatedFoldPanelHeight = 150f;

                                    int? lNewReportItemParentItemId = default(int?);
                                    if (lNewParentItem != null)
                                    {
                                        lNewReportItemParentItemId = lNewParentItem.ReportItemID;
                                    }

                                    lNewReportItem.ParentReportItemID = lNewReportItemParentItemId;

                                    // A resubmission keeps its own status. Deferred and all other
                                    // items are reset to the collection's default open status.
                                    if (lItemToLoad.ItemStatus.StatusType == ReportItemStatusType.Resubmission)
                                    {
                                        lNewReportItem.ItemStatusID = lItemToLoad.ItemStatus.ItemStatusID;
                                        lNewReportItem.StatusText = lItemToLoad.ItemStatus.LocalizedItemStatusName;
                                    }
                                    else
                                    {
                                        lNewReportItem.ItemStatusID = lOpenItemStatusForNewItem.ItemStatusID;
                                        lNewReportItem.StatusText = lOpenItemStatusForNewItem.LocalizedItemStatusName;
                                    }

                                    // Loaded once per copied item. The copy is never a root, so it
                                    // starts from the included non-root textblock.
                                    var lCompleteTargetReportCollection = aContext.ReportCollections.Include(s => s.ReportItemTextblockForItemsThatAreNotRoot).FirstOrDefault(s => s.ReportCollectionID == lTargetReport.ReportCollectionID);

                                    var lTextblockForItemsThatAreNotRoot = lCompleteTargetReportCollection.ReportItemTextblockForItemsThatAreNotRoot;
                                    if (lTextblockForItemsThatAreNotRoot != null)
                                    {
                                        lNewReportItem.ReportItemContentRTF = lTextblockForItemsThatAreNotRoot.ContentRTF;
                                        lNewReportItem.ReportItemContentText = lTextblockForItemsThatAreNotRoot.ContentText;
                                    }
                                    else
                                    {
                                        // Without a non-root textblock configured for the
                                        // collection, the content starts empty.
                                        lNewReportItem.ReportItemContentRTF = string.Empty;
                                        lNewReportItem.ReportItemContentText = string.Empty;
                                    }

                                    // Free text and comments are not carried over, so the copy
                                    // starts blank apart from the textblock content.
                                    lNewReportItem.ReportItemFreeTextRTF = string.Empty;
                                    lNewReportItem.ReportItemFreeText = string.Empty;
                                    lNewReportItem.ReportItemComment = string.Empty;
                                    lNewReportItem.ReportItemCommentRTF = string.Empty;
                                    // Adding the copy to the tracked report's collection makes it
                                    // an insert at the next SaveChanges.
                                    lTargetReport.ReportItems.Add(lNewReportItem);

                                    // Each involved entity is copied field by field into a new
                                    // row. The creator and creation time become the current user
                                    // and now, and the new row is attached to the copy rather than
                                    // to the source.
                                    foreach (var lInvolvedEntity in lItemToLoad.InvolvedEntities)
                                    {
                                        try
                                        {
                                            var lNewInvolved = new InvolvedEntity();

                                            lNewInvolved.CreatedByID = aEnvironment.CurrentUserId;
                                            lNewInvolved.CreationDate = DateTime.Now;
                                            lNewInvolved.DueDateActual = lInvolvedEntity.DueDateActual;
                                            lNewInvolved.DueDateIsToBe = lInvolvedEntity.DueDateIsToBe;
                                            lNewInvolved.EmployeeProjectDataGroupID = lInvolvedEntity.EmployeeProjectDataGroupID;
                                            lNewInvolved.EmployeeProjectDataID = lInvolvedEntity.EmployeeProjectDataID;
                                            lNewInvolved.EntityIsResponsible = lInvolvedEntity.EntityIsResponsible;
                                            lNewInvolved.IsPostAppointment = lInvolvedEntity.IsPostAppointment;
                                            lNewInvolved.LastModifiedByID = aEnvironment.CurrentUserId;
                                            lNewInvolved.PrintCompany = lInvolvedEntity.PrintCompany;
                                            lNewInvolved.PrintAbbreviation = lInvolvedEntity.PrintAbbreviation;
                                            lNewInvolved.PrintEmployee = lInvolvedEntity.PrintEmployee;
                                            lNewInvolved.PrintFunction = lInvolvedEntity.PrintFunction;
                                            lNewInvolved.SortingNumber = lInvolvedEntity.SortingNumber;
                                            lNewInvolved.StartDateActual = lInvolvedEntity.StartDateActual;
                                            lNewInvolved.StartDateIsToBe = lInvolvedEntity.StartDateIsToBe;

                                            lNewReportItem.InvolvedEntities.Add(lNewInvolved);
                                        }
                                        catch (Exception)
                                        {
                                            // Setting the flag here only takes effect together
                                            // with the outer catch, because the exception is
                                            // rethrown.
                                            lSuccess = false;
                                            aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Error while handling Involved InvolvedID: {lInvolvedEntity.InvolvedEntityID}.");
                                            throw;
                                        }
                                    }

                                    // Attribute values are copied with their original creation and
                                    // modification dates and users, unlike the involved entities
                                    // above.
                                    foreach (var lReportItemAttributeValue in lItemToLoad.ReportItemAttributeValues)
                                    {
                                        try
                                        {
                                            var lNewReportItemAttributeValue = new ReportItemAttributeValue();
                                            lNewReportItemAttributeValue.Value = lReportItemAttributeValue.Value;
                                            lNewReportItemAttributeValue.AttributeID = lReportItemAttributeValue.AttributeID;
                                            lNewReportItemAttributeValue.CreationDate = lReportItemAttributeValue.CreationDate;
                                            lNewReportItemAttributeValue.LastModifiedDate = lReportItemAttributeValue.LastModifiedDate;
                                            lNewReportItemAttributeValue.CreatedByID = lReportItemAttributeValue.CreatedByID;
                                            lNewReportItemAttributeValue.LastModifiedByID = lReportItemAttributeValue.LastModifiedByID;
                                            
                                            lNewReportItem.ReportItemAttributeValues.Add(lNewReportItemAttributeValue);
                                        }
                                        catch (Exception)
                                        {
                                            lSuccess = false;
                                            aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Error while handling ReportItemAttributeValue ValueId: {lReportItemAttributeValue.AttributeValueID}.");
                                            throw;
                                        }
                                    }

                                    // Marking the source is saved by the same SaveChanges as the
                                    // copy, which links the two in one step.
                                    lItemToLoad.Reactivated = true;
                                    lItemToLoad.ReactivationDate = DateTime.Now;

                                    aReportItemsAdded.Add(lNewReportItem);
                                    WorkLogger.Instance.LogBulkAppend(WorkLogModule.ReportItem, WorkLogMethod.Flow, $"Deferred/Resubmission Item added to ReportId: {aReportId}", lItemToLoad.ReportItemID);

                                    try
                                    {
                                        // Saving happens per item. Without a transaction each item
                                        // is committed on its own, and the generated ID becomes
                                        // available for the parent lookup of later sub items.
                                        aContext.SaveChanges();
                                    }
                                    catch (Exception)
                                    {
                                        aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Error during save changes for ItemToLoadID: {lItemToLoad.ReportItemID}");
                                        throw;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // This catch only logs the failing source ID and rethrows. The
                                    // status and the rollback are handled by the outer catch.
                                    lSuccess = false;
                                    aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Error while handling Deferred/Resubmission ReportItemID: {lItemToLoad.ReportItemID}.");
                                    throw;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This path is reached when a later report already exists in the chain.
                    // Nothing is copied and the call returns true.
                    aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Started from ReportID: {aReportId}. Report is not last in chain, no items loaded.");
                    WorkLogger.Instance.LogBulkAppend(WorkLogModule.Report, WorkLogMethod.Flow, "Report is not last in Chain, no items loaded.", aReportId);
                }

                // Work log entries appended above are committed only when no exception occurred.
                // On failure this line is skipped.
                WorkLogger.Instance.LogBulkCommit(aEnvironment, aContext);

                if (aUseTransaction)
                {
                    if (lTransaction != null)
                    {
                        try
                        {
                            // The commit is made only on the success path. If it fails, the outer
                            // catch rolls back.
                            aContext.CommitAndDispose(lTransaction);
                        }
                        catch (Exception)
                        {
                            aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", "Error during commit.");
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lSuccess = false;
                // The caller sees this status on every failure, whichever step raised the
                // exception.
                aStatus = Status_ReportItemSaving.Error_Unspecified_ToPhenix;

                // The full exception text is logged here because the exception is not rethrown to
                // the caller.
                aEnvironment.Log(ErrorLogLevel.Critical, "XControllerSave.HandleDeferredAndResubmissionReportItems", $"Error while saving new items. {ex}");
                if (lTransaction != null)
                {
                    // A rollback is attempted only when this call began a transaction. Without
                    // one, the changes saved by the per-item SaveChanges calls stay.
                    RollbackTransactions(lTransaction);
                }
            }
            finally
            {
                if (lTransaction != null)
                {
                    // The transaction is disposed in finally on both paths. This includes the path
                    // after the commit step, where CommitAndDispose has already been given the
                    // same object.
                    lTransaction.Dispose();
                }
            }

            // The result is true when nothing failed, including the cases where nothing was
            // loaded.
            return lSuccess;
        }
    }
}
