/*
 * A mail address owned by one company in a project's address book. It inherits its address fields
 * from MailAddress and adds its own identity key and a required parent reference.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Mail address of a company in a project's address book.
    /// </summary>
    public class CompanyProjectDataMailAddress : MailAddress
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CompanyProjectDataMailAddressID { get; set; }

        [NotMapped]
        public override int ID => CompanyProjectDataMailAddressID;

        /// <summary>
        /// Non-nullable, so every address needs a parent row. CompanyProjectData reads these before
        /// falling back to the central company's.
        /// </summary>
        public int CompanyProjectDataID { get; set; }

        [ForeignKey(nameof(CompanyProjectDataID))]
        public CompanyProjectData CompanyProjectData { get; set; }
    }
}
