using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Telephone number of a company of the central address book.
    /// </summary>
    public class CompanyTelephone : Telephone
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CompanyTelephoneID { get; set; }

        [NotMapped]
        public override int ID => CompanyTelephoneID;

        public int CompanyID { get; set; }

        [ForeignKey(nameof(CompanyID))]
        public Company Company { get; set; }
    }
}
