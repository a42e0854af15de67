using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Status a report item can have; each report collection has its own set (table
    /// ReportItemStatus).
    /// </summary>
    [Table("ReportItemStatus")]
    public class ReportItemStatus : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ItemStatusID { get; set; }

        [NotMapped]
        public override int ID => ItemStatusID;

        public int? ReportCollectionID { get; set; }

        [ForeignKey(nameof(ReportCollectionID))]
        public ReportCollection ReportCollection { get; set; }

        public ReportItemStatusType StatusType { get; set; }

        /// <summary>
        /// Localized name of the status type in the current UI culture.
        /// </summary>
        [NotMapped]
        public string LocalizedItemStatusName => StatusType.GetDescription();

        /// <summary>
        /// Returns the report collection's open status (the first by sorting number), creating
        /// and adding it to the context when the collection has none yet. A new status is saved
        /// with the context's next SaveChanges.
        /// </summary>
        public static ReportItemStatus GetOrCreateDefaultOpenStatus(int aReportCollectionId, Entities aContext)
        {
            ReportItemStatus lOpenStatus = FirstOpenStatus(aContext.ReportItemStatus.Local.AsQueryable(), aReportCollectionId)
                ?? FirstOpenStatus(aContext.ReportItemStatus, aReportCollectionId);

            if (lOpenStatus == null)
            {
                lOpenStatus = new ReportItemStatus
                {
                    ReportCollectionID = aReportCollectionId,
                    StatusType = ReportItemStatusType.Open,
                    CreationDate = System.DateTime.Now
                };
                aContext.ReportItemStatus.Add(lOpenStatus);
            }
            return lOpenStatus;
        }

        /// <summary>
        /// The report collection's open status with the lowest sorting number in aSource, or null.
        /// </summary>
        private static ReportItemStatus FirstOpenStatus(IQueryable<ReportItemStatus> aSource, int aReportCollectionId)
        {
            return aSource
                .Where(s => s.ReportCollectionID == aReportCollectionId && s.StatusType == ReportItemStatusType.Open)
                .OrderBy(s => s.SortingNumber)
                .FirstOrDefault();
        }
    }
}
