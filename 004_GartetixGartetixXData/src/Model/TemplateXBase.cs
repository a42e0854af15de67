using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Base of the print templates (header/footer, report core data, participants, chapters,
    /// report item chains): names, description and the layout XML.
    /// </summary>
    public abstract class TemplateXBase : ModelBase
    {
        /// <summary>
        /// Id of the template; 0 for a template not saved yet.
        /// </summary>
        [NotMapped]
        public int TemplateID => ID;

        public string TemplateShort { get; set; }

        public string TemplateLong { get; set; }

        public string TemplateDescription { get; set; }

        /// <summary>
        /// The report layout (XtraReport layout XML).
        /// </summary>
        public string TemplateXML { get; set; }

        /// <summary>
        /// True for templates made with GartetixX (Phenix); false for imported legacy templates.
        /// </summary>
        public bool IsPhenixTemplate { get; set; }

        public bool DefaultTemplate { get; set; }
    }
}
