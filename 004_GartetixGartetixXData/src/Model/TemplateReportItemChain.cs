/*
 * Print template for report item chains, holding the layouts of its item rows and involved-party
 * rows; both collections are created on first read, so their getters never return null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Print template of the report items: the item rows and the rows of their involved parties.
    /// </summary>
    public class TemplateReportItemChain : TemplateXBase
    {
        /// <summary>
        /// These backing fields stay null until a getter creates an empty HashSet or a setter
        /// assigns a collection.
        /// </summary>
        private ICollection<TemplateReportItem> _templateReportItem;
        private ICollection<TemplateInvolved> _templateInvolved;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateReportItemChainID { get; set; }

        [NotMapped]
        public override int ID => TemplateReportItemChainID;

        /// <summary>
        /// InverseProperty pairs this collection with the child's TemplateReportItemChain
        /// reference, so both sides map to one foreign key.
        /// </summary>
        [InverseProperty(nameof(Data.TemplateReportItem.TemplateReportItemChain))]
        public virtual ICollection<TemplateReportItem> TemplateReportItem
        {
            get => _templateReportItem ??= new HashSet<TemplateReportItem>();
            set => _templateReportItem = value;
        }

        [InverseProperty(nameof(Data.TemplateInvolved.TemplateReportItemChain))]
        public virtual ICollection<TemplateInvolved> TemplateInvolved
        {
            get => _templateInvolved ??= new HashSet<TemplateInvolved>();
            set => _templateInvolved = value;
        }
    }
}
