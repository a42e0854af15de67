/*
 * Entity row linking a report item to a stored document, with a generated key and a required
 * foreign key to the ReportItem.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Stored document attached to a report item.
    /// </summary>
    public class ReportItemDocument : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportItemDocumentID { get; set; }

        [NotMapped]
        public override int ID => ReportItemDocumentID;

        public int ReportItemID { get; set; }

        [ForeignKey(nameof(ReportItemID))]
        public ReportItem ReportItem { get; set; }

        /// <summary>
        /// Nullable, so a row can exist without a stored document.
        /// </summary>
        public int? StoredDocumentID { get; set; }
    }
}
