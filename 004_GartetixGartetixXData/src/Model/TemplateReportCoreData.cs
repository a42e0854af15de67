using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Print template of a report's core data (project, meeting, author ...).
    /// </summary>
    public class TemplateReportCoreData : TemplateXBase
    {
        private ICollection<TemplateControlDependency> _templateControlDependencies;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateReportCoreDataID { get; set; }

        [NotMapped]
        public override int ID => TemplateReportCoreDataID;

        /// <summary>
        /// Layout rules between the template's controls (legacy templates).
        /// </summary>
        [InverseProperty(nameof(TemplateControlDependency.TemplateReportCoreData))]
        public virtual ICollection<TemplateControlDependency> TemplateControlDependencies
        {
            get => _templateControlDependencies ??= new HashSet<TemplateControlDependency>();
            set => _templateControlDependencies = value;
        }

        /// <summary>
        /// The data printed with the template.
        /// </summary>
        [NotMapped]
        public TemplateReportCoreDataFields Fields { get; set; }
    }
}
