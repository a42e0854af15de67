using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Comment on a report item chain (kept at the root item). Users who have read it list it in
    /// User.AlreadyReadReportItemComments.
    /// </summary>
    public class ReportItemComment : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportItemCommentID { get; set; }

        [NotMapped]
        public override int ID => ReportItemCommentID;

        public int ReportItemID { get; set; }
    }
}
