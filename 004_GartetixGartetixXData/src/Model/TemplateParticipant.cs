using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Print template of the participant list, with the salutations by gender.
    /// </summary>
    public class TemplateParticipant : TemplateXBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateParticipantID { get; set; }

        [NotMapped]
        public override int ID => TemplateParticipantID;

        /// <summary>
        /// Template imported from Gartetix-VII.
        /// </summary>
        public bool Gartetix7Template { get; set; }

        public string Salutation_Male { get; set; }

        public string Salutation_Female { get; set; }

        public string Salutation_Neutral { get; set; }

        public string Salutation_Unknown { get; set; }
    }
}
