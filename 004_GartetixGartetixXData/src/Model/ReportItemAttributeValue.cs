/*
 * Entity row storing one attribute value of a report item, keyed by a database-generated id and
 * linked to its ReportItem.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Attribute value of a report item.
    /// </summary>
    public class ReportItemAttributeValue : AttributeValue
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int AttributeValueID { get; set; }

        /// <summary>
        /// Not mapped to a column: ID just reads back AttributeValueID.
        /// </summary>
        [NotMapped]
        public override int ID => AttributeValueID;

        public int ReportItemID { get; set; }

        [ForeignKey(nameof(ReportItemID))]
        public ReportItem ReportItem { get; set; }
    }
}
