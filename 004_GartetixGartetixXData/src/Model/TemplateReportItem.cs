using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Row layout of a report item in a report item chain template.
    /// </summary>
    public class TemplateReportItem : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateReportItemID { get; set; }

        [NotMapped]
        public override int ID => TemplateReportItemID;

        public int TemplateReportItemChainID { get; set; }

        [ForeignKey(nameof(TemplateReportItemChainID))]
        public TemplateReportItemChain TemplateReportItemChain { get; set; }
    }
}
