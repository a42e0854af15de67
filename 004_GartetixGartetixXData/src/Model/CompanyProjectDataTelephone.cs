/*
 * A telephone number owned by one company in a project's address book. Its number fields come from
 * Telephone; its own key and required parent link are added here.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Telephone number of a company in a project's address book.
    /// </summary>
    public class CompanyProjectDataTelephone : Telephone
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CompanyProjectDataTelephoneID { get; set; }

        [NotMapped]
        public override int ID => CompanyProjectDataTelephoneID;

        /// <summary>
        /// Non-nullable parent key. Once a company project data row has any of these,
        /// CompanyTelephones stops showing the central company's numbers.
        /// </summary>
        public int CompanyProjectDataID { get; set; }

        [ForeignKey(nameof(CompanyProjectDataID))]
        public CompanyProjectData CompanyProjectData { get; set; }
    }
}
