/*
 * Builds the ordered item list for one report's protocol view, after bulk-loading related rows
 * into the shared Entities context. Flags choose which involved entities, images, documents,
 * attribute values and history are loaded. Items are then ordered by item number, by chapter, or
 * by free sorting within chapter. Unless sub-items go on top, only top-level items are sorted and
 * children are inserted after their parent. Each sorted item then gets display flags and attribute
 * options, and optionally unread-comment state and address book data.
 */
using DevExpress.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;

namespace Gartetix.GartetixX.Data {
	public static partial class XControllerDataLoad {
		/// <summary>
		/// Returns lSortedItems unchanged when lReportItemsUnsorted is empty or aSorting matches
		/// none of the three modes. The chapter modes append to the passed list, while ByItemNumber
		/// replaces it, so callers must use the return value.
		/// </summary>
		private static List<ReportItem> LoadReportItemsForProtocolView(
			CurrentUserEnvironment aEnvironment,
			int aReportId,
			ItemSortingForReport aSorting,
			bool aIncludeHistory,
			bool aIncludeImageBinaries,
			bool aCheckForUnreadComments,
			bool aIncludeAddressbook,
			bool aLoadLinkedRootTask,
			Entities aContext,
			bool aIncludeInvolved,
			bool aIncludeImages,
			bool aIncludeDocuments,
			bool aIncludeAttributes,
            List<ReportItem> lSortedItems,
			HashSet<ReportItem> lReportItemsUnsorted,
			bool aShowSubItemsOnTop = false) {

			Report lSourceReport = aContext.Reports.FirstOrDefault(s => s.ReportID == aReportId);

			if (lReportItemsUnsorted.Any()) {
				if (aIncludeInvolved) {
					// Loads the involved entities of items in reports of the same collection whose
					// code sorts at or before the source report's code. For example, codes 01 and
					// 02 are included when the source is 02. The context then fills item
					// navigation collections without a query per item.
					aContext.InvolvedEntities.Where(s => s.ReportItem.Report.ReportCollectionID == lSourceReport.ReportCollectionID
						&& s.ReportItem.Report.ReportCode.CompareTo(lSourceReport.ReportCode) <= 0).Load();
				}
				if (aIncludeImages) {
					aContext.ReportItemImages.Where(s => s.ReportItem.Report.ReportCollectionID == lSourceReport.ReportCollectionID
						&& s.ReportItem.Report.ReportCode.CompareTo(lSourceReport.ReportCode) <= 0).Load();
				}
				if (aIncludeDocuments) {
					aContext.ReportItemDocuments.Where(s => s.ReportItem.Report.ReportCollectionID == lSourceReport.ReportCollectionID
						&& s.ReportItem.Report.ReportCode.CompareTo(lSourceReport.ReportCode) <= 0).Load();
				}
				if (aIncludeAttributes) {
					aContext.ReportItemAttributeValues.Where(s => s.ReportItem.Report.ReportCollectionID == lSourceReport.ReportCollectionID
						&& s.ReportItem.Report.ReportCode.CompareTo(lSourceReport.ReportCode) <= 0).Load();
				}
				if (aIncludeHistory) {
					Report lReportForHist = aContext.Reports.FirstOrDefault(s => s.ReportID == aReportId);
					LoadItemHistoryForPrint(
						aContext,
						lReportItemsUnsorted,
						lReportForHist,
						aIncludeImageBinaries,
						aIncludeInvolved,
						aIncludeImages);
				}
				// For each historic item, loads its parent item and that parent's report. For a
				// non-root parent it also loads the root item and the root's report, one reference
				// at a time.
				if (aShowSubItemsOnTop) {
					foreach (ReportItem lItem in lReportItemsUnsorted) {
						foreach (ReportItem lHistoric in lItem.BindingListHistoricItems) {
							aContext.Entry(lHistoric).Reference(c => c.ParentReportItem).Load();
							if (lHistoric.ParentReportItem != null) {
								aContext.Entry(lHistoric.ParentReportItem).Reference(c => c.Report).Load();
								if (!lHistoric.ParentReportItem.IsRoot) {
									aContext.Entry(lHistoric.ParentReportItem).Reference(c => c.Root).Load();
									if (lHistoric.ParentReportItem.Root != null) {
										aContext.Entry(lHistoric.ParentReportItem.Root).Reference(c => c.Report).Load();
									}
								}
							}
						}
					}
				}

				if (aSorting == ItemSortingForReport.ByItemNumber) {
					if (aShowSubItemsOnTop) {
						// With sub-items on top every item is sorted as its own row, children
						// included, so the insertion step below is skipped.
						lSortedItems = lReportItemsUnsorted.OrderBy(s => s.ReportAndReportItemCode).ToList();
					} else {
						// Only items without ParentReportItemID are sorted here; their children
						// are inserted further down.
						lSortedItems = lReportItemsUnsorted.Where(s => !s.ParentReportItemID.HasValue).OrderBy(s => s.ReportAndReportItemCode).ToList();
					}
				} else if (aSorting == ItemSortingForReport.ByChapter) {
					// Items without a chapter come first, ordered by ReportAndReportItemCode, then
					// chapter items ordered by chapter SortingNumber and then code.
					List<ReportItem> lListNull = new List<ReportItem>(lReportItemsUnsorted.Where(s => s.Chapter == null));
					List<ReportItem> lListNotNull = new List<ReportItem>(lReportItemsUnsorted.Where(s => s.Chapter != null));
					if (aShowSubItemsOnTop) {
						if (lListNull.Any()) {
							lSortedItems.AddRange(lListNull.OrderBy(s => s.ReportAndReportItemCode));
						}
						if (lListNotNull.Any()) {
							lSortedItems.AddRange(lListNotNull.OrderBy(s => s.Chapter.SortingNumber).ThenBy(s => s.ReportAndReportItemCode));
						}
					} else {
						if (lListNull.Any()) {
							lSortedItems.AddRange(lListNull.Where(s => !s.ParentReportItemID.HasValue).OrderBy(s => s.ReportAndReportItemCode));
						}
						if (lListNotNull.Any()) {
							lSortedItems.AddRange(lListNotNull.Where(s => !s.ParentReportItemID.HasValue)
								.OrderBy(s => s.Chapter.SortingNumber).ThenBy(s => s.ReportAndReportItemCode));
						}
					}

				} else if (aSorting == ItemSortingForReport.FreeSortingInChapter) {
					// Same split as ByChapter, but within each group items are ordered by their
					// own SortingNumber.
					List<ReportItem> lListNull = new List<ReportItem>(lReportItemsUnsorted.Where(s => s.Chapter == null));
					List<ReportItem> lListNotNull = new List<ReportItem>(lReportItemsUnsorted.Where(s => s.Chapter != null));
					if (aShowSubItemsOnTop) {
						if (lListNull.Any()) {
							lSortedItems.AddRange(lListNull.OrderBy(s => s.SortingNumber));
						}
						if (lListNotNull.Any()) {
							lSortedItems.AddRange(lListNotNull.OrderBy(s => s.Chapter.SortingNumber).ThenBy(s => s.SortingNumber));
						}
					} else {
						if (lListNull.Any()) {
							lSortedItems.AddRange(lListNull.Where(s => !s.ParentReportItemID.HasValue).OrderBy(s => s.SortingNumber));
						}
						if (lListNotNull.Any()) {
							lSortedItems.AddRange(lListNotNull.Where(s => !s.ParentReportItemID.HasValue)
								.OrderBy(s => s.Chapter.SortingNumber).ThenBy(s => s.SortingNumber));
						}
					}

				}
				if (lSortedItems.Any()) {
					// Example: with sorted [P1, P2], P1's children C2 and C1 are ordered by code
					// and inserted at index 1, giving [P1, C1, C2, P2]. ToList snapshots the
					// parents so inserting does not break enumeration. FindIndex runs per parent
					// because earlier inserts shift positions. A child whose parent is not in the
					// sorted list is not added.
					if (!aShowSubItemsOnTop && lReportItemsUnsorted.Any(s => s.ParentReportItemID.HasValue)) {
						HashSet<int> lParentItemIds = new HashSet<int>(lReportItemsUnsorted.Where(s => s.ParentReportItemID.HasValue).Select(s => s.ParentReportItemID.Value));
						foreach (ReportItem lParentItem in lSortedItems.Where(s => lParentItemIds.Contains(s.ReportItemID)).ToList()) {
							List<ReportItem> lChildren = lReportItemsUnsorted.Where(s => s.ParentReportItemID.HasValue && s.ParentReportItemID.Value == lParentItem.ReportItemID)
								.OrderBy(s => s.ReportAndReportItemCode).ToList();
							lSortedItems.InsertRange(lSortedItems.FindIndex(s => s == lParentItem) + 1, lChildren);
						}
					}
					// Holds each distinct attribute seen, so its Attribute reference loads once
					// per AttributeID and its options load once after the loop.
					HashSet<Attribute> lUsedAttributesForRis = new HashSet<Attribute>();
					foreach (ReportItem lReportItem in lSortedItems) {
						if (aIncludeImageBinaries) {
							if (lReportItem.ReportItemImages != null && lReportItem.ReportItemImages.Any()) {
								foreach (ReportItemImage lImage in lReportItem.ReportItemImages) {
									// Each binary is fetched with its own untracked query, so the
									// context does not keep the image data.
									lImage.BindingNotMappedBinaryImage = aContext.BinaryImages.AsNoTracking().FirstOrDefault(s => s.BinaryImageID == lImage.BinaryImageID);
								}
							}
						}
						if (lReportItem.ReportItemAttributeValues != null && lReportItem.ReportItemAttributeValues.Any()) {
							foreach (ReportItemAttributeValue lRiav in lReportItem.ReportItemAttributeValues) {
								if (lUsedAttributesForRis.Any()) {
									if (lUsedAttributesForRis.Select(s => s.AttributeID).Contains(lRiav.AttributeID)) {
										continue;
									}
								}
								aContext.Entry(lRiav).Reference(c => c.Attribute).Load();
								lUsedAttributesForRis.Add(lRiav.Attribute);
							}
						}
						// Checks the database, not the loaded set, for any item naming this one as
						// parent.
						lReportItem.BindingIsParentItem = aContext.ReportItems.Any(s => s.ParentReportItemID == lReportItem.ReportItemID);
						if (lReportItem.ChildReportItems.Any()) {
							// Every child is cleared first, so only the last one in
							// ChildReportItems order stays marked.
							lReportItem.ChildReportItems.ForEach(s => s.BindingIsLastChild = false);
							lReportItem.ChildReportItems.Last().BindingIsLastChild = true;
						}
						if (aCheckForUnreadComments) {
							// Comments belong to the root item, so a non-root item needs a RootID.
							// The flag is set only when the root has comments and the current user
							// has no read mark for it.
							int lRootId = lReportItem.IsRoot ? lReportItem.ReportItemID : lReportItem.RootID.Value;
							lReportItem.BindingUnreadCommentsPresent = (
								aContext.ReportItemComments.Any(s => s.ReportItemID == lRootId) &&
								!aContext.Users.Any(s => s.UserID == aEnvironment.CurrentUser.UserID && s.AlreadyReadReportItemComments.Any(c => c.ReportItemID == lRootId)));
						}
						if (aLoadLinkedRootTask) {
							lReportItem.LoadLinkedRootTask(aEnvironment, aContext, false);
						}
					}
					//RI Attribute Options to Show correct attribute value selected
					foreach (Attribute lAttribute in lUsedAttributesForRis) {
						aContext.Entry(lAttribute).Collection(c => c.AttributeOptions).Load();
					}
					//Loading of viable project participants
					if (aIncludeAddressbook && lSortedItems.Any()) {
						// The project comes from the first sorted item's report. The report IDs
						// cover the sorted items and all their historic items.
						Report lReportForAddress = lSortedItems.First().Report;
						HashSet<int> lReportIds = new HashSet<int>(lSortedItems.Select(s => s.ReportID));
						foreach (List<ReportItem> lHistoricItems in lSortedItems.Select(s => s.BindingListAllHistoricItemsForReport)) {
							lReportIds.UnionWith(lHistoricItems.Select(s => s.ReportID));
						}
						LoadAllViableCompanyAndEmployeeProjectDatasFromContext(
							aEnvironment,
							lReportForAddress.ReportCollection.Folder.ProjectID,
							aContext, false, lReportIds.ToList());
					}
				}
			}
			return lSortedItems;
		}
	}
}
