using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Print template of a report's core data (project, meeting, author ...).
    /// </summary>
    public class TemplateReportCoreData : TemplateXBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateReportCoreDataID { get; set; }

        [NotMapped]
        public override int ID => TemplateReportCoreDataID;

        /// <summary>
        /// The data printed with the template.
        /// </summary>
        [NotMapped]
        public TemplateReportCoreDataFields Fields { get; set; }
    }
}
