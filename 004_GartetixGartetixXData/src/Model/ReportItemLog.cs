using Gartetix.GartetixX.EntityLogging;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Change-log row of a report item chain, kept at the chain's root item, with the report in
    /// which the change was made.
    /// </summary>
    public class ReportItemLog : ItemLog
    {
        public ReportItemLog()
        {
        }

        /// <summary>
        /// Log row by the current user. Without aReportCode the code is read from aContext.
        /// </summary>
        public ReportItemLog(CurrentUserEnvironment aEnvironment, LogModule aModule, LogMethod aMethod, LogType aType, string aEntityChangeFrom, string aEntityChangeTo, int aReportId, string aReportCode, Entities aContext, string aSubEntity = null)
            : base(aModule, aMethod, aType, aEntityChangeFrom, aEntityChangeTo, aSubEntity)
        {
            CreatedByID = aEnvironment.CurrentUserId;
            LastModifiedByID = aEnvironment.CurrentUserId;
            LastModifiedDate = CreationDate;
            ReportID = aReportId;
            ReportCode = aReportCode;
            if (aReportCode == null && aContext != null && aReportId > 0)
            {
                ReportCode = aContext.Reports.Where(s => s.ReportID == aReportId).Select(s => s.ReportCode).FirstOrDefault();
            }
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportItemLogID { get; set; }

        [NotMapped]
        public override int ID => ReportItemLogID;

        /// <summary>
        /// The root item of the chain.
        /// </summary>
        public int ReportItemID { get; set; }

        [ForeignKey(nameof(ReportItemID))]
        public ReportItem ReportItem { get; set; }

        public int ReportID { get; set; }

        public string ReportCode { get; set; }
    }
}
