/*
 * A lookup entity with an identity key, a short name and a long name, referenced by employees
 * through a nullable department ID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Department an employee works in.
    /// </summary>
    public class Department : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int DepartmentID { get; set; }

        /// <summary>
        /// Mapped from DepartmentID and not stored.
        /// </summary>
        [NotMapped]
        public override int ID => DepartmentID;

        public string DepartmentShort { get; set; }

        public string DepartmentLong { get; set; }
    }
}
