/*
 * Turns either a Company or a CompanyProjectData record into one flat set of address values for
 * templates, paired with the TemplateProjectAddress it was built for. Every getter checks whether
 * the company field is null and reads the project-data record if so, otherwise the company. The
 * constructor used therefore fixes the source for the object's lifetime. Derived values join parts
 * with a hyphen and pick the default or nth telephone and mail entries, falling back to an empty
 * string. Employees wraps each employee of the source in a TemplateEmployeeAddress that shares the
 * same project.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public class TemplateCompanyAddress
    {
        #region Fields
        /// <summary>
        /// The constructor used sets one of these two and leaves the other null. The company
        /// field's null state is the switch every getter tests.
        /// </summary>
        private Company _company;
        private CompanyProjectData _companyProjectData;
        /// <summary>
        /// Handed unchanged to every TemplateEmployeeAddress built in Employees.
        /// </summary>
        private TemplateProjectAddress _project;
        #endregion Fields

        #region Construction & Destruction
        /// <summary>
        /// Company variant: _companyProjectData stays null.
        /// </summary>
        public TemplateCompanyAddress(Company aCompany, TemplateProjectAddress aProject)
        {
            this._company = aCompany;
            this._project = aProject;
        }
        /// <summary>
        /// Project-data variant: the company field stays null, which routes every getter to this
        /// record.
        /// </summary>
        public TemplateCompanyAddress(CompanyProjectData aCompanyProjectData, TemplateProjectAddress aProject)
        {
            this._companyProjectData = aCompanyProjectData;
            this._project = aProject;
        }
        #endregion Construction & Destruction

        #region Properties

        #region Public
        public TemplateProjectAddress Project
        {
            get { return this._project; }
        }

        /// <summary>
        /// Reads the project-data copy when no company was given. The same branch pattern repeats
        /// in the getters below.
        /// </summary>
        public string CompanyShort
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyShort;
                }
                else
                {
                    return this._company.CompanyShort;
                }
            }
        }

        public string CompanyLong
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyLong;
                }
                else
                {
                    return this._company.CompanyLong;
                }
            }
        }

        public string Address
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyAddress;
                }
                else
                {
                    return this._company.CompanyAddress;
                }
            }
        }

        public string PostalCode
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyPostalCode;
                }
                else
                {
                    return this._company.CompanyPostalCode;
                }
            }
        }

        public string City
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyCity;
                }
                else
                {
                    return this._company.CompanyCity;
                }
            }
        }

        /// <summary>
        /// Joins postal code and city with a hyphen and drops blank parts. Postal code P and city C
        /// give "P-C", P alone gives "P-", C alone gives "C", and neither gives an empty string.
        /// </summary>
        public string PostalCodeAndCity
        {
            get
            {
                string _return = string.Empty;
                if (!string.IsNullOrWhiteSpace(this.PostalCode))
                {
                    _return = string.Format("{0}-", this.PostalCode);
                }
                if (!string.IsNullOrWhiteSpace(this.City))
                {
                    _return = string.Format("{0}{1}", _return, this.City);
                }
                return _return;
            }
        }

        public string CountryCode
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyCountry;
                }
                else
                {
                    return this._company.CompanyCountry;
                }
            }
        }

        /// <summary>
        /// Reads CompanyCountryForDataBinding, a separate property from the CompanyCountry used by
        /// CountryCode.
        /// </summary>
        public string Country
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyCountryForDataBinding;
                }
                else
                {
                    return this._company.CompanyCountryForDataBinding;
                }
            }
        }

        /// <summary>
        /// Same joining rule as PostalCodeAndCity, applied to CountryCode and Country.
        /// </summary>
        public string CountryCodeAndCountry
        {
            get
            {
                string _return = string.Empty;
                if (!string.IsNullOrWhiteSpace(this.CountryCode))
                {
                    _return = string.Format("{0}-", this.CountryCode);
                }
                if (!string.IsNullOrWhiteSpace(this.Country))
                {
                    _return = string.Format("{0}{1}", _return, this.Country);
                }
                return _return;
            }
        }

        public string HomePage
        {
            get
            {
                if (this._company == null)
                {
                    return this._companyProjectData.CompanyHomepage;
                }
                else
                {
                    return this._company.CompanyHomepage;
                }
            }
        }

        /// <summary>
        /// Returns the source's telephone collection, or null when it has none. The callers test
        /// for null before enumerating.
        /// </summary>
        private IEnumerable<Telephone> GetTelephoneNumbers()
        {
            IEnumerable<Telephone> _telephones = null;

            if (this._company != null)
            {
                if (this._company.CompanyTelephones != null)
                {
                    _telephones = this._company.CompanyTelephones;
                }
            }
            else
            {
                if (this._companyProjectData.CompanyTelephones != null)
                {
                    _telephones = this._companyProjectData.CompanyTelephones;
                }
            }

            return _telephones;
        }

        /// <summary>
        /// Picks the first telephone marked IsDefault, otherwise the first of any, and returns its
        /// Number; with no numbers it returns an empty string. Example: A, B (default), C gives B;
        /// A, B, C with no default gives A.
        /// </summary>
        public string DefaultTelephone
        {
            get
            {
                IEnumerable<Telephone> _telephones = this.GetTelephoneNumbers();
                Telephone _number = null;

                if (_telephones != null && _telephones.Any())
                {
                    if (_telephones.Any(s => s.IsDefault))
                    {
                        _number = _telephones.FirstOrDefault(s => s.IsDefault);
                    }
                    else
                    {
                        _number = _telephones.FirstOrDefault();
                    }
                }

                if (_number == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _number.Number;
                }
            }
        }

        public string Telephone_First
        {
            get
            {
                IEnumerable<Telephone> _telephones = this.GetTelephoneNumbers();
                Telephone _number = null;
                if (_telephones != null && _telephones.Any())
                {
                    _number = _telephones.FirstOrDefault();
                }

                if (_number == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _number.Number;
                }
            }
        }

        /// <summary>
        /// Position 1 in the collection's enumeration order, returned only when at least two
        /// numbers exist; otherwise an empty string.
        /// </summary>
        public string Telephone_Second
        {
            get
            {
                IEnumerable<Telephone> _telephones = this.GetTelephoneNumbers();
                Telephone _number = null;
                if (_telephones != null && _telephones.Any() && _telephones.Count() >= 2)
                {
                    _number = _telephones.ElementAtOrDefault(1);
                }

                if (_number == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _number.Number;
                }
            }
        }

        /// <summary>
        /// Position 2, under the same rule with a count of at least three.
        /// </summary>
        public string Telephone_Third
        {
            get
            {
                IEnumerable<Telephone> _telephones = this.GetTelephoneNumbers();
                Telephone _number = null;
                if (_telephones != null && _telephones.Any() && _telephones.Count() >= 3)
                {
                    _number = _telephones.ElementAtOrDefault(2);
                }

                if (_number == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _number.Number;
                }
            }
        }

        /// <summary>
        /// Mail counterpart of GetTelephoneNumbers, giving null when the source has no collection.
        /// </summary>
        private IEnumerable<MailAddress> GetMailAddresses()
        {
            IEnumerable<MailAddress> _mailAddresses = null;

            if (this._company != null)
            {
                if (this._company.CompanyMailAddresses != null)
                {
                    _mailAddresses = this._company.CompanyMailAddresses;
                }
            }
            else
            {
                if (this._companyProjectData.CompanyMailAddresses != null)
                {
                    _mailAddresses = this._companyProjectData.CompanyMailAddresses;
                }
            }

            return _mailAddresses;
        }

        /// <summary>
        /// Default address if one is marked, otherwise the first, chosen the same way as
        /// DefaultTelephone.
        /// </summary>
        public string DefaultEMail
        {
            get
            {
                IEnumerable<MailAddress> _mailAddresses = this.GetMailAddresses();
                MailAddress _mailAddress = null;

                if (_mailAddresses != null && _mailAddresses.Any())
                {
                    if (_mailAddresses.Any(s => s.IsDefault))
                    {
                        _mailAddress = _mailAddresses.FirstOrDefault(s => s.IsDefault);
                    }
                    else
                    {
                        _mailAddress = _mailAddresses.FirstOrDefault();
                    }
                }

                if (_mailAddress == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _mailAddress.Address;
                }
            }
        }

        public string EMail_First
        {
            get
            {
                IEnumerable<MailAddress> _mailAddress = this.GetMailAddresses();
                MailAddress _email = null;

                if (_mailAddress != null && _mailAddress.Any())
                {
                    _email = _mailAddress.FirstOrDefault();
                }

                if (_email == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _email.Address;
                }
            }
        }

        /// <summary>
        /// The second and third addresses follow the positional rules of Telephone_Second and
        /// Telephone_Third.
        /// </summary>
        public string EMail_Second
        {
            get
            {
                IEnumerable<MailAddress> _mailAddresses = this.GetMailAddresses(); ;
                MailAddress _email = null;

                if (_mailAddresses != null && _mailAddresses.Any() && _mailAddresses.Count() >= 2)
                {
                    _email = _mailAddresses.ElementAtOrDefault(1);
                }

                if (_email == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _email.Address;
                }
            }
        }

        public string EMail_Third
        {
            get
            {
                IEnumerable<MailAddress> _mailAddresses = this.GetMailAddresses(); ;
                MailAddress _email = null;

                if (_mailAddresses != null && _mailAddresses.Any() && _mailAddresses.Count() >= 3)
                {
                    _email = _mailAddresses.ElementAtOrDefault(2);
                }

                if (_email == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _email.Address;
                }
            }
        }

        /// <summary>
        /// Gives the source's default function, or null. The three public getters below turn null
        /// into an empty string.
        /// </summary>
        private CompanyFunction DefaultFunction
        {
            get
            {
                CompanyFunction _return = null;
                if (this._company != null)
                {
                    if (this._company.CompanyDefaultFunction != null)
                    {
                        _return = this._company.CompanyDefaultFunction;
                    }
                }
                else
                {
                    if (this._companyProjectData.CompanyDefaultFunction != null)
                    {
                        _return = this._companyProjectData.CompanyDefaultFunction;
                    }
                }
                return _return;
            }
        }

        public string DefaultFunctionShort
        {
            get
            {
                if (this.DefaultFunction == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.DefaultFunction.FunctionShort;
                }
            }
        }

        public string DefaultFunctionLong
        {
            get
            {
                if (this.DefaultFunction == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.DefaultFunction.FunctionLong;
                }
            }
        }

        public string DefaultFunctionComplete
        {
            get
            {
                if (this.DefaultFunction == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.DefaultFunction.FunctionComplete;
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, so changes to the returned list are not kept. Company
        /// sources wrap each Employee and project-data sources wrap each EmployeeProjectData
        /// record. A missing or empty collection gives an empty list, not null.
        /// </summary>
        public List<TemplateEmployeeAddress> Employees
        {
            get
            {
                List<TemplateEmployeeAddress> _employees = new List<TemplateEmployeeAddress>();
                if (this._company != null)
                {
                    if (this._company.Employees != null && this._company.Employees.Any())
                    {
                        foreach (Employee emp in this._company.Employees)
                        {
                            _employees.Add(new TemplateEmployeeAddress(emp, this._project));
                        }
                    }
                }
                else
                {
                    if (this._companyProjectData != null && this._companyProjectData.EmployeeProjectData != null && this._companyProjectData.EmployeeProjectData.Any())
                    {
                        foreach (EmployeeProjectData emp in this._companyProjectData.EmployeeProjectData)
                        {
                            _employees.Add(new TemplateEmployeeAddress(emp, this._project));
                        }
                    }
                }
                return _employees;
            }
        }

        #endregion Public
        #endregion Properties
    }
}
