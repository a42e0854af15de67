using Gartetix.GartetixX.Tools;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// An employee of a company of the central address book.
    /// </summary>
    public class Employee : ModelBase
    {
        private ICollection<EmployeeTelephone> _employeeTelephones;
        private ICollection<EmployeeMailAddress> _employeeMailAddresses;
        private ICollection<EmployeeAttributeValue> _employeeAttributeValues;
        private ICollection<EmployeeFunction> _employeeFunctions;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeID { get; set; }

        [NotMapped]
        public override int ID => EmployeeID;

        public int CompanyID { get; set; }

        [ForeignKey(nameof(CompanyID))]
        public Company Company { get; set; }

        public string EmployeeShort { get; set; }

        public string EmployeeTitle { get; set; }

        public string EmployeeFirstName { get; set; }

        public string EmployeeLastName { get; set; }

        public string EmployeePostTitle { get; set; }

        public int? EmployeeDepartmentID { get; set; }

        [ForeignKey(nameof(EmployeeDepartmentID))]
        public Department EmployeeDepartment { get; set; }

        /// <summary>
        /// Title, first name, last name and post title as StringTools.LongNameSetting orders them.
        /// </summary>
        [NotMapped]
        public string EmployeeLongName => BuildLongName(EmployeeTitle, EmployeeFirstName, EmployeeLastName, EmployeePostTitle);

        [InverseProperty(nameof(EmployeeTelephone.Employee))]
        public virtual ICollection<EmployeeTelephone> EmployeeTelephones
        {
            get => _employeeTelephones ??= new HashSet<EmployeeTelephone>();
            set => _employeeTelephones = value;
        }

        [InverseProperty(nameof(EmployeeMailAddress.Employee))]
        public virtual ICollection<EmployeeMailAddress> EmployeeMailAddresses
        {
            get => _employeeMailAddresses ??= new HashSet<EmployeeMailAddress>();
            set => _employeeMailAddresses = value;
        }

        [InverseProperty(nameof(EmployeeAttributeValue.Employee))]
        public virtual ICollection<EmployeeAttributeValue> EmployeeAttributeValues
        {
            get => _employeeAttributeValues ??= new HashSet<EmployeeAttributeValue>();
            set => _employeeAttributeValues = value;
        }

        [InverseProperty(nameof(EmployeeFunction.Employee))]
        public virtual ICollection<EmployeeFunction> EmployeeFunctions
        {
            get => _employeeFunctions ??= new HashSet<EmployeeFunction>();
            set => _employeeFunctions = value;
        }

        /// <summary>
        /// The function marked as default, null when none is.
        /// </summary>
        [NotMapped]
        public EmployeeFunction EmployeeDefaultFunction => EmployeeFunctions.FirstOrDefault(s => s.IsDefault);

        /// <summary>
        /// Joins the non-empty name parts with blanks. StringTools.LongNameSetting holds one digit
        /// per part (title, first name, last name, post title); 2 leaves the part out, 0 (normal)
        /// and 1 (bold) keep it. Without a setting every part is kept.
        /// </summary>
        internal static string BuildLongName(string aTitle, string aFirstName, string aLastName, string aPostTitle)
        {
            string[] lParts = { aTitle, aFirstName, aLastName, aPostTitle };
            string lSetting = StringTools.LongNameSetting ?? string.Empty;

            return string.Join(" ", lParts
                .Where((s, i) => !(i < lSetting.Length && lSetting[i] == '2'))
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim()));
        }
    }
}
