using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// An employee in a project's address book, working for a company of that project; mostly
    /// linked to an employee of the central address book, whose numbers and addresses it falls
    /// back to.
    /// </summary>
    public class EmployeeProjectData : ModelBase
    {
        private ICollection<EmployeeProjectDataGroup> _employeeProjectDataGroups;
        private ICollection<EmployeeProjectDataTelephone> _employeeProjectDataTelephones;
        private ICollection<EmployeeProjectDataMailAddress> _employeeProjectDataMailAddresses;
        private ICollection<EmployeeAttributeValue> _employeeProjectDataAttributeValues;
        private ICollection<EmployeeFunction> _employeeProjectDataFunctions;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeProjectDataID { get; set; }

        [NotMapped]
        public override int ID => EmployeeProjectDataID;

        public int ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        public int CompanyProjectDataID { get; set; }

        [ForeignKey(nameof(CompanyProjectDataID))]
        public CompanyProjectData CompanyProjectData { get; set; }

        /// <summary>
        /// The employee of the central address book, if linked.
        /// </summary>
        public int? EmployeeID { get; set; }

        [ForeignKey(nameof(EmployeeID))]
        public Employee Employee { get; set; }

        public string EmployeeShort { get; set; }

        public string EmployeeTitle { get; set; }

        public string EmployeeFirstName { get; set; }

        public string EmployeeLastName { get; set; }

        public string EmployeePostTitle { get; set; }

        public string EmployeeAbbreviation { get; set; }

        public int? EmployeeDepartmentID { get; set; }

        [ForeignKey(nameof(EmployeeDepartmentID))]
        public Department EmployeeDepartment { get; set; }

        public bool EmployeeIsDisabled { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Title, first name, last name and post title as StringTools.LongNameSetting orders them.
        /// </summary>
        [NotMapped]
        public string EmployeeLongName => Employee.BuildLongName(EmployeeTitle, EmployeeFirstName, EmployeeLastName, EmployeePostTitle);

        [InverseProperty(nameof(EmployeeProjectDataGroup.EmployeeProjectData))]
        public virtual ICollection<EmployeeProjectDataGroup> EmployeeProjectDataGroups
        {
            get => _employeeProjectDataGroups ??= new HashSet<EmployeeProjectDataGroup>();
            set => _employeeProjectDataGroups = value;
        }

        [InverseProperty(nameof(EmployeeProjectDataTelephone.EmployeeProjectData))]
        public virtual ICollection<EmployeeProjectDataTelephone> EmployeeProjectDataTelephones
        {
            get => _employeeProjectDataTelephones ??= new HashSet<EmployeeProjectDataTelephone>();
            set => _employeeProjectDataTelephones = value;
        }

        [InverseProperty(nameof(EmployeeProjectDataMailAddress.EmployeeProjectData))]
        public virtual ICollection<EmployeeProjectDataMailAddress> EmployeeProjectDataMailAddresses
        {
            get => _employeeProjectDataMailAddresses ??= new HashSet<EmployeeProjectDataMailAddress>();
            set => _employeeProjectDataMailAddresses = value;
        }

        [InverseProperty(nameof(EmployeeAttributeValue.EmployeeProjectData))]
        public virtual ICollection<EmployeeAttributeValue> EmployeeProjectDataAttributeValues
        {
            get => _employeeProjectDataAttributeValues ??= new HashSet<EmployeeAttributeValue>();
            set => _employeeProjectDataAttributeValues = value;
        }

        [InverseProperty(nameof(EmployeeFunction.EmployeeProjectData))]
        public virtual ICollection<EmployeeFunction> EmployeeProjectDataFunctions
        {
            get => _employeeProjectDataFunctions ??= new HashSet<EmployeeFunction>();
            set => _employeeProjectDataFunctions = value;
        }

        #region NotMapped

        /// <summary>
        /// The project data's own numbers; the linked employee's when it has none.
        /// </summary>
        [NotMapped]
        public IEnumerable<Telephone> EmployeeTelephones
        {
            get
            {
                if (EmployeeProjectDataTelephones.Any() || Employee == null)
                {
                    return EmployeeProjectDataTelephones;
                }
                return Employee.EmployeeTelephones;
            }
        }

        /// <summary>
        /// The project data's own mail addresses; the linked employee's when it has none.
        /// </summary>
        [NotMapped]
        public IEnumerable<MailAddress> EmployeeMailAddresses
        {
            get
            {
                if (EmployeeProjectDataMailAddresses.Any() || Employee == null)
                {
                    return EmployeeProjectDataMailAddresses;
                }
                return Employee.EmployeeMailAddresses;
            }
        }

        /// <summary>
        /// The project data's function marked as default; the linked employee's when it has none.
        /// </summary>
        [NotMapped]
        public EmployeeFunction EmployeeDefaultFunction => EmployeeProjectDataFunctions.FirstOrDefault(s => s.IsDefault) ?? Employee?.EmployeeDefaultFunction;

        #endregion NotMapped
    }
}
