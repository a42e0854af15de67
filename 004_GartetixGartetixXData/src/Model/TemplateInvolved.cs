using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Row layout of an involved party in a report item chain template.
    /// </summary>
    public class TemplateInvolved : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateInvolvedID { get; set; }

        [NotMapped]
        public override int ID => TemplateInvolvedID;

        public int TemplateReportItemChainID { get; set; }

        [ForeignKey(nameof(TemplateReportItemChainID))]
        public TemplateReportItemChain TemplateReportItemChain { get; set; }
    }
}
