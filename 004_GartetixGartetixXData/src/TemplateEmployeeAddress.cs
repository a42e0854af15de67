/*
 * Presents one employee's address-book fields as flat strings for a template, paired with the
 * TemplateProjectAddress the employee was listed under. The employee data comes from either an
 * Employee or an EmployeeProjectData, depending on which constructor was used. Every getter except
 * Project reads the Employee when it is set and otherwise the EmployeeProjectData. Department,
 * function, telephone and mail lookups turn a missing object into an empty string. The telephone
 * and mail getters pick the entry flagged IsDefault before falling back to the first one.
 */
using System.Collections.Generic;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public class TemplateEmployeeAddress
    {
        /// <summary>
        /// Each constructor sets only one of these two. A getter uses _employee when it is non-null
        /// and otherwise dereferences _employeeProjectData.
        /// </summary>
        private Employee _employee;
        private EmployeeProjectData _employeeProjectData;
        private TemplateProjectAddress _project;

        /// <summary>
        /// aEmployee must be non-null for the getters to work: a null one makes them read the unset
        /// _employeeProjectData, which throws NullReferenceException.
        /// </summary>
        public TemplateEmployeeAddress(Employee aEmployee, TemplateProjectAddress aProject)
        {
            _employee = aEmployee;
            _project = aProject;
        }

        /// <summary>
        /// Here _employee stays null, so every getter except Project reads aEmployeeProjectData,
        /// which therefore must not be null.
        /// </summary>
        public TemplateEmployeeAddress(EmployeeProjectData aEmployeeProjectData, TemplateProjectAddress aProject)
        {
            _employeeProjectData = aEmployeeProjectData;
            _project = aProject;
        }

        public TemplateProjectAddress Project
        {
            get
            {
                return _project;
            }
        }

        // Employee
        public string EmployeeShort
        {
            get
            {
                // The name getters pass the source's value through unchanged, so a null name stays
                // null instead of becoming empty as the department and function getters do.
                return _employee != null ? _employee.EmployeeShort : _employeeProjectData.EmployeeShort;
            }
        }

        public string EmployeeFirstName
        {
            get
            {
                return _employee != null ? _employee.EmployeeFirstName : _employeeProjectData.EmployeeFirstName;
            }
        }

        public string EmployeeLastName
        {
            get
            {
                return _employee != null ? _employee.EmployeeLastName : _employeeProjectData.EmployeeLastName;
            }
        }
        
        public string EmployeeLongName
        {
            get
            {
                return _employee != null ? _employee.EmployeeLongName : _employeeProjectData.EmployeeLongName;
            }
        }

        // Department
        private Department Department
        {
            get
            {
                Department department = null;

                // There is no fallback between sources: when _employee is set but has no
                // department, the result is null.
                if (_employee != null)
                {
                    if (_employee.EmployeeDepartment != null)
                    {
                        department = _employee.EmployeeDepartment;
                    }
                }
                else
                {
                    if (_employeeProjectData.EmployeeDepartment != null)
                    {
                        department = _employeeProjectData.EmployeeDepartment;
                    }
                }
                return department;
            }
        }
        public string DepartmentShort
        {
            get
            {
                // Reads the Department property twice, repeating the source selection each time.
                // An employee without a department yields string.Empty, not null.
                return this.Department == null ? string.Empty : this.Department.DepartmentShort;
            }
        }

        public string DepartmentLong
        {
            get
            {
                return this.Department == null ? string.Empty : this.Department.DepartmentLong;
            }
        }

        // Funktion
        private EmployeeFunction DefaultFunction
        {
            get
            {
                EmployeeFunction function = null;

                if (_employee != null)
                {
                    if (_employee.EmployeeDefaultFunction != null)
                    {
                        function = _employee.EmployeeDefaultFunction;
                    }
                }
                else
                {
                    if (_employeeProjectData.EmployeeDefaultFunction != null)
                    {
                        function = _employeeProjectData.EmployeeDefaultFunction;
                    }
                }
                return function;
            }
        }

        public string DefaultFunctionShort
        {
            get
            {
                // Example: with no default function, all three function getters return
                // string.Empty; otherwise they forward FunctionShort, FunctionLong or
                // FunctionComplete.
                string strDefaultFunctionShort = this.DefaultFunction != null ? this.DefaultFunction.FunctionShort : string.Empty;
                return strDefaultFunctionShort;
            }
        }

        public string DefaultFunctionLong
        {
            get
            {
                string strDefaultFunctionLong = this.DefaultFunction != null ? this.DefaultFunction.FunctionLong : string.Empty;
                return strDefaultFunctionLong;
            }
        }
        
        public string DefaultFunctionComplete
        {
            get
            {
                string strDefaultFunctionComplete = this.DefaultFunction != null ? this.DefaultFunction.FunctionComplete : string.Empty;
                return strDefaultFunctionComplete;
            }
        }

        public string DefaultTelephone
        {
            get
            {
                // telephones stays null if the chosen source has no collection, and the check
                // below treats that the same as an empty one.
                IEnumerable<Telephone> telephones = null;
                Telephone telephone = null;

                if (_employee != null)
                {
                    if (_employee.EmployeeTelephones != null)
                    {
                        telephones = _employee.EmployeeTelephones;
                    }
                }
                else
                {
                    if (_employeeProjectData.EmployeeTelephones != null)
                    {
                        telephones = _employeeProjectData.EmployeeTelephones;
                    }
                }

                // Picks the first telephone with IsDefault set, else the first in collection
                // order. Example: A (not default), B (default), C (default) gives B; A and C,
                // neither default, gives A; no telephones gives string.Empty.
                if (telephones != null && telephones.Any())
                {
                    if (telephones.Any(s => s.IsDefault))
                    {
                        telephone = telephones.FirstOrDefault(s => s.IsDefault);
                    }
                    else
                    {
                        telephone = telephones.FirstOrDefault();
                    }
                }
                return telephone == null ? string.Empty : telephone.Number;
            }
        }


        public string DefaultEMail
        {
            get
            {
                // Mirrors DefaultTelephone for mail addresses: the chosen source's collection,
                // then the first IsDefault entry, else the first entry, else string.Empty.
                IEnumerable<MailAddress> mailAddresses = null;
                MailAddress mailAddress = null;

                if (_employee != null)
                {
                    if (_employee.EmployeeMailAddresses != null)
                    {
                        mailAddresses = _employee.EmployeeMailAddresses;
                    }
                }
                else
                {
                    if (_employeeProjectData.EmployeeMailAddresses != null)
                    {
                        mailAddresses = _employeeProjectData.EmployeeMailAddresses;
                    }
                }

                if (mailAddresses != null && mailAddresses.Any())
                {
                    if (mailAddresses.Any(s => s.IsDefault))
                    {
                        mailAddress = mailAddresses.FirstOrDefault(s => s.IsDefault);
                    }
                    else
                    {
                        mailAddress = mailAddresses.FirstOrDefault();
                    }
                }
                return mailAddress == null ? string.Empty : mailAddress.Address;
            }          
        }


    }
}
