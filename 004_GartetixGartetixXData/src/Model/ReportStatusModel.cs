using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Status a report can have (table ReportStatus).
    /// </summary>
    [Table("ReportStatus")]
    public class ReportStatusModel : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportStatusID { get; set; }

        [NotMapped]
        public override int ID => ReportStatusID;

        public ReportStatusType StatusType { get; set; }

        /// <summary>
        /// Localized name of the status type in the current UI culture.
        /// </summary>
        [NotMapped]
        public override string DisplayName => StatusType.GetDescription();
    }
}
