using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A company in a project's address book; mostly linked to a company of the central address
    /// book, whose numbers and addresses it falls back to.
    /// </summary>
    public class CompanyProjectData : ModelBase
    {
        private ICollection<EmployeeProjectData> _employeeProjectData;
        private ICollection<CompanyProjectDataTelephone> _companyProjectDataTelephones;
        private ICollection<CompanyProjectDataMailAddress> _companyProjectDataMailAddresses;
        private ICollection<CompanyAttributeValue> _companyProjectDataAttributeValues;
        private ICollection<CompanyFunction> _companyProjectDataFunctions;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CompanyProjectDataID { get; set; }

        [NotMapped]
        public override int ID => CompanyProjectDataID;

        public int ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        /// <summary>
        /// The company of the central address book, if linked.
        /// </summary>
        public int? CompanyID { get; set; }

        [ForeignKey(nameof(CompanyID))]
        public Company Company { get; set; }

        /// <summary>
        /// For a branch: the company (in the same project) it is a branch of.
        /// </summary>
        public int? MotherCompanyID { get; set; }

        [ForeignKey(nameof(MotherCompanyID))]
        public CompanyProjectData MotherCompany { get; set; }

        public string CompanyShort { get; set; }

        public string CompanyLong { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyPostalCode { get; set; }

        public string CompanyPostBoxPostalCode { get; set; }

        public string CompanyCity { get; set; }

        /// <summary>
        /// Country code, e.g. "AT".
        /// </summary>
        public string CompanyCountry { get; set; }

        public string CompanyHomepage { get; set; }

        public bool CompanyIsDisabled { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Name of the country of CompanyCountry, e.g. "Austria" for "AT".
        /// </summary>
        [NotMapped]
        public string CompanyCountryForDataBinding => Company.GetCountryName(CompanyCountry);

        [InverseProperty(nameof(Data.EmployeeProjectData.CompanyProjectData))]
        public virtual ICollection<EmployeeProjectData> EmployeeProjectData
        {
            get => _employeeProjectData ??= new HashSet<EmployeeProjectData>();
            set => _employeeProjectData = value;
        }

        [InverseProperty(nameof(CompanyProjectDataTelephone.CompanyProjectData))]
        public virtual ICollection<CompanyProjectDataTelephone> CompanyProjectDataTelephones
        {
            get => _companyProjectDataTelephones ??= new HashSet<CompanyProjectDataTelephone>();
            set => _companyProjectDataTelephones = value;
        }

        [InverseProperty(nameof(CompanyProjectDataMailAddress.CompanyProjectData))]
        public virtual ICollection<CompanyProjectDataMailAddress> CompanyProjectDataMailAddresses
        {
            get => _companyProjectDataMailAddresses ??= new HashSet<CompanyProjectDataMailAddress>();
            set => _companyProjectDataMailAddresses = value;
        }

        [InverseProperty(nameof(CompanyAttributeValue.CompanyProjectData))]
        public virtual ICollection<CompanyAttributeValue> CompanyProjectDataAttributeValues
        {
            get => _companyProjectDataAttributeValues ??= new HashSet<CompanyAttributeValue>();
            set => _companyProjectDataAttributeValues = value;
        }

        [InverseProperty(nameof(CompanyFunction.CompanyProjectData))]
        public virtual ICollection<CompanyFunction> CompanyProjectDataFunctions
        {
            get => _companyProjectDataFunctions ??= new HashSet<CompanyFunction>();
            set => _companyProjectDataFunctions = value;
        }

        #region NotMapped

        /// <summary>
        /// The project data's own numbers; the linked company's when it has none.
        /// </summary>
        [NotMapped]
        public IEnumerable<Telephone> CompanyTelephones
        {
            get
            {
                if (CompanyProjectDataTelephones.Any() || Company == null)
                {
                    return CompanyProjectDataTelephones;
                }
                return Company.CompanyTelephones;
            }
        }

        /// <summary>
        /// The project data's own mail addresses; the linked company's when it has none.
        /// </summary>
        [NotMapped]
        public IEnumerable<MailAddress> CompanyMailAddresses
        {
            get
            {
                if (CompanyProjectDataMailAddresses.Any() || Company == null)
                {
                    return CompanyProjectDataMailAddresses;
                }
                return Company.CompanyMailAddresses;
            }
        }

        /// <summary>
        /// The number marked as default, else the first; null without numbers.
        /// </summary>
        [NotMapped]
        public Telephone CompanyDefaultTelephone => CompanyTelephones.FirstOrDefault(s => s.IsDefault) ?? CompanyTelephones.FirstOrDefault();

        /// <summary>
        /// The mail address marked as default, else the first; null without addresses.
        /// </summary>
        [NotMapped]
        public MailAddress CompanyDefaultMailAddress => CompanyMailAddresses.FirstOrDefault(s => s.IsDefault) ?? CompanyMailAddresses.FirstOrDefault();

        /// <summary>
        /// The project data's function marked as default; the linked company's when it has none.
        /// </summary>
        [NotMapped]
        public CompanyFunction CompanyDefaultFunction => CompanyProjectDataFunctions.FirstOrDefault(s => s.IsDefault) ?? Company?.CompanyDefaultFunction;

        #endregion NotMapped
    }
}
