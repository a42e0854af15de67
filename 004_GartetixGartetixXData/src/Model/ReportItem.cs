using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One item of a report. An item carried over into the next report is copied; the copies of
    /// one item form a chain that starts at its root item (IsRoot) and links each copy to its
    /// predecessor. Items can hang under a parent item (sub items).
    /// </summary>
    public class ReportItem : ModelBase
    {
        /// <summary>
        /// Longest ReportItemShort stored.
        /// </summary>
        public const int Restriction_ReportItemShort_MaxLength = 50;

        private ICollection<ReportItem> _childReportItems;
        private ICollection<InvolvedEntity> _involvedEntities;
        private ICollection<ReportItemImage> _reportItemImages;
        private ICollection<ReportItemAttributeValue> _reportItemAttributeValues;
        private ICollection<ReportItemLog> _reportItemLogs;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportItemID { get; set; }

        [NotMapped]
        public override int ID => ReportItemID;

        public int ReportID { get; set; }

        [ForeignKey(nameof(ReportID))]
        public Report Report { get; set; }

        public int? ChapterID { get; set; }

        [ForeignKey(nameof(ChapterID))]
        public Chapter Chapter { get; set; }

        public string ReportItemCode { get; set; }

        [MaxLength(Restriction_ReportItemShort_MaxLength)]
        public string ReportItemShort { get; set; }

        public int ItemStatusID { get; set; }

        [ForeignKey(nameof(ItemStatusID))]
        public ReportItemStatus ItemStatus { get; set; }

        /// <summary>
        /// Status name as shown when the status was set.
        /// </summary>
        public string StatusText { get; set; }

        public int? ParentReportItemID { get; set; }

        [ForeignKey(nameof(ParentReportItemID))]
        [InverseProperty(nameof(ChildReportItems))]
        public ReportItem ParentReportItem { get; set; }

        [InverseProperty(nameof(ParentReportItem))]
        public virtual ICollection<ReportItem> ChildReportItems
        {
            get => _childReportItems ??= new HashSet<ReportItem>();
            set => _childReportItems = value;
        }

        public bool IsRoot { get; set; }

        public int? RootID { get; set; }

        [ForeignKey(nameof(RootID))]
        public ReportItem Root { get; set; }

        /// <summary>
        /// The item of the previous report this item was copied from.
        /// </summary>
        public int? PredecessorID { get; set; }

        /// <summary>
        /// Set on an item once it has been carried over into a later report.
        /// </summary>
        public bool Reactivated { get; set; }

        public DateTime? ReactivationDate { get; set; }

        public DateTime? DeferredUntil { get; set; }

        public string HistoricItemIdsToNotBePrintedAsString { get; set; }

        public string HistoricItemIdsToNotPrintImagesAsString { get; set; }

        public string HistoricInvolvedIdsToBeCrossedThroughDateTimeAsString { get; set; }

        public bool NotPrintWholeItem { get; set; }

        public bool UseDayFormat { get; set; }

        /// <summary>
        /// False on a fresh copy; set once the item differs from its predecessor.
        /// </summary>
        public bool ChangesWereMade { get; set; }

        public float EstimatedFoldPanelHeight { get; set; }

        public string ReportItemContentRTF { get; set; }

        public string ReportItemContentText { get; set; }

        public string ReportItemFreeTextRTF { get; set; }

        public string ReportItemFreeText { get; set; }

        /// <summary>
        /// Internal note (plain text) of the item.
        /// </summary>
        public string ReportItemComment { get; set; }

        public string ReportItemCommentRTF { get; set; }

        public bool IsDeleted { get; set; }

        [InverseProperty(nameof(InvolvedEntity.ReportItem))]
        public virtual ICollection<InvolvedEntity> InvolvedEntities
        {
            get => _involvedEntities ??= new HashSet<InvolvedEntity>();
            set => _involvedEntities = value;
        }

        [InverseProperty(nameof(ReportItemImage.ReportItem))]
        public virtual ICollection<ReportItemImage> ReportItemImages
        {
            get => _reportItemImages ??= new HashSet<ReportItemImage>();
            set => _reportItemImages = value;
        }

        [InverseProperty(nameof(ReportItemAttributeValue.ReportItem))]
        public virtual ICollection<ReportItemAttributeValue> ReportItemAttributeValues
        {
            get => _reportItemAttributeValues ??= new HashSet<ReportItemAttributeValue>();
            set => _reportItemAttributeValues = value;
        }

        /// <summary>
        /// Change log of the item chain; kept at the root item.
        /// </summary>
        [InverseProperty(nameof(ReportItemLog.ReportItem))]
        public virtual ICollection<ReportItemLog> ReportItemLogs
        {
            get => _reportItemLogs ??= new HashSet<ReportItemLog>();
            set => _reportItemLogs = value;
        }

        #region NotMapped

        /// <summary>
        /// True for an item hanging under a parent item.
        /// </summary>
        [NotMapped]
        public bool _IsSubReportItem => ParentReportItemID.HasValue;

        /// <summary>
        /// "ReportCode.ReportItemCode": orders items by report, then by item number. Only the item
        /// code while the report is not loaded.
        /// </summary>
        [NotMapped]
        public string ReportAndReportItemCode => Report == null ? ReportItemCode : $"{Report.ReportCode}.{ReportItemCode}";

        /// <summary>
        /// The code as printed: the report in which the item was written and its number there.
        /// </summary>
        [NotMapped]
        public string ReportItemCodeFormatted => ReportAndReportItemCode;

        /// <summary>
        /// Status as printed, followed by the date a deferred item is due again.
        /// </summary>
        [NotMapped]
        public string StatusDate_FormattedForReport => DeferredUntil.HasValue ? $"{StatusText} {DeferredUntil.Value.ToShortDateString()}" : StatusText;

        /// <summary>
        /// Version as printed: the code of the report holding this copy of the item.
        /// </summary>
        [NotMapped]
        public string ReportItemVersion_FormattedForReport => Report?.ReportCode ?? string.Empty;

        /// <summary>
        /// Earlier copies of the item, for display.
        /// </summary>
        [NotMapped]
        public IEnumerable<ReportItem> BindingListHistoricItems { get; set; } = new List<ReportItem>();

        /// <summary>
        /// Every copy of the item in the reports up to the printed one.
        /// </summary>
        [NotMapped]
        public List<ReportItem> BindingListAllHistoricItemsForReport { get; set; } = new List<ReportItem>();

        [NotMapped]
        public bool BindingIsParentItem { get; set; }

        [NotMapped]
        public bool BindingIsLastChild { get; set; }

        [NotMapped]
        public bool BindingUnreadCommentsPresent { get; set; }

        #endregion NotMapped

        /// <summary>
        /// Loads the root item of the chain, to which linked tasks and the chain's log belong;
        /// with aIncludeRootReport also the root's report. Root items need no load.
        /// </summary>
        public void LoadLinkedRootTask(CurrentUserEnvironment aEnvironment, Entities aContext, bool aIncludeRootReport)
        {
            if (IsRoot || !RootID.HasValue)
            {
                return;
            }

            aContext.Entry(this).Reference(s => s.Root).Load();
            if (aIncludeRootReport && Root != null)
            {
                aContext.Entry(Root).Reference(s => s.Report).Load();
            }
        }
    }
}
