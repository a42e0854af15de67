using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A reusable text block (rich text with its plain text), central (no project) or of one
    /// project.
    /// </summary>
    public class TextBlockTemplate : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TextBlockTemplateID { get; set; }

        [NotMapped]
        public override int ID => TextBlockTemplateID;

        public string TextBlockTemplateName { get; set; }

        public int? ProjectID { get; set; }

        public string ContentRTF { get; set; }

        public string ContentText { get; set; }
    }
}
