/*
 * Holds a company of the central address book together with its employees, phone numbers, mail
 * addresses, attribute values and functions. Each child collection is paired with Company through
 * InverseProperty and is created on first read. CompanyCountryForDataBinding turns the stored
 * country code into a display name through GetCountryName, which CompanyProjectData also calls.
 * CompanyDefaultFunction picks the first function flagged IsDefault from the loaded set; the order
 * of a HashSet decides which one wins when several are flagged.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A company of the central address book.
    /// </summary>
    public class Company : ModelBase
    {
        /// <summary>
        /// Backing fields for the five child collections. Each stays null until its property is
        /// read or Entity Framework sets it.
        /// </summary>
        private ICollection<Employee> _employees;
        private ICollection<CompanyTelephone> _companyTelephones;
        private ICollection<CompanyMailAddress> _companyMailAddresses;
        private ICollection<CompanyAttributeValue> _companyAttributeValues;
        private ICollection<CompanyFunction> _companyFunctions;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int CompanyID { get; set; }

        [NotMapped]
        public override int ID => CompanyID;

        public string CompanyShort { get; set; }

        public string CompanyLong { get; set; }

        public string CompanyAddress { get; set; }

        public string CompanyPostalCode { get; set; }

        public string CompanyCity { get; set; }

        /// <summary>
        /// Country code, e.g. "AT".
        /// </summary>
        public string CompanyCountry { get; set; }

        public string CompanyHomepage { get; set; }

        /// <summary>
        /// A stored flag only; nothing in this class filters on it.
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Name of the country of CompanyCountry, e.g. "Austria" for "AT".
        /// </summary>
        [NotMapped]
        public string CompanyCountryForDataBinding => GetCountryName(CompanyCountry);

        [InverseProperty(nameof(Employee.Company))]
        public virtual ICollection<Employee> Employees
        {
            // Creating the set on first read lets callers enumerate or add employees of a new
            // company without a null check. The setter lets Entity Framework put in its own
            // collection.
            get => _employees ??= new HashSet<Employee>();
            set => _employees = value;
        }

        [InverseProperty(nameof(CompanyTelephone.Company))]
        public virtual ICollection<CompanyTelephone> CompanyTelephones
        {
            get => _companyTelephones ??= new HashSet<CompanyTelephone>();
            set => _companyTelephones = value;
        }

        [InverseProperty(nameof(CompanyMailAddress.Company))]
        public virtual ICollection<CompanyMailAddress> CompanyMailAddresses
        {
            get => _companyMailAddresses ??= new HashSet<CompanyMailAddress>();
            set => _companyMailAddresses = value;
        }

        [InverseProperty(nameof(CompanyAttributeValue.Company))]
        public virtual ICollection<CompanyAttributeValue> CompanyAttributeValues
        {
            get => _companyAttributeValues ??= new HashSet<CompanyAttributeValue>();
            set => _companyAttributeValues = value;
        }

        [InverseProperty(nameof(CompanyFunction.Company))]
        public virtual ICollection<CompanyFunction> CompanyFunctions
        {
            get => _companyFunctions ??= new HashSet<CompanyFunction>();
            set => _companyFunctions = value;
        }

        /// <summary>
        /// The function marked as default, null when none is.
        /// </summary>
        [NotMapped]
        public CompanyFunction CompanyDefaultFunction => CompanyFunctions.FirstOrDefault(s => s.IsDefault);

        /// <summary>
        /// Name of the country with the ISO code aCountryCode in the user interface language; the
        /// code itself when it names no country.
        /// </summary>
        internal static string GetCountryName(string aCountryCode)
        {
            // Null, empty and blank codes return an empty string before RegionInfo is ever built.
            if (string.IsNullOrWhiteSpace(aCountryCode))
            {
                return string.Empty;
            }
            try
            {
                // The code is trimmed first, so " AT " resolves like "AT". DisplayName gives the
                // region's name, for example "Austria" for "AT" under an English interface.
                return new RegionInfo(aCountryCode.Trim()).DisplayName;
            }
            catch (System.ArgumentException)
            {
                // A code RegionInfo rejects, such as "XX", comes back as given, untrimmed, so the
                // raw code still shows in bindings. Only ArgumentException is caught.
                return aCountryCode;
            }
        }
    }
}
