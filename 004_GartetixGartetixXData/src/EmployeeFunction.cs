/*
 * An employee's function assignment that links to either an Employee or an EmployeeProjectData
 * record, never both as read through the properties. The employee side wins: setting it clears the
 * stored project data link, and the project data getters and setters return or store null while
 * either employee link is present. FunctionShort and FunctionLong forward to the linked Function.
 * DeepCopy reuses a function of the target project with the same short name or copies the source
 * one, and returns a new assignment that is not saved.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public class EmployeeFunction : ContactFunction
    {
        #region Values
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeFunctionID { get; set; }
        public bool IsDefault { get; set; }

        private int? _employeeID;
        public int? EmployeeID
        {
            get
            {
                return _employeeID;
            }

            set
            {
                _employeeID = value;
                // Setting null does not restore the cleared project data link; it stays null until
                // assigned again.
                if (_employeeID != null)
                {
                    _employeeProjectData = null;
                    _employeeProjectDataID = null;
                }
            }
        }

        private Employee _employee;
        [InverseProperty("EmployeeFunctions")]
		public Employee Employee
		{
            get
            {
                return _employee;
            }

			// Assigning an Employee clears the project data link.
			set
			{
                _employee = value;
                if (value != null)
                {
                    _employeeProjectData = null;
                    _employeeProjectDataID = null;
                }
            }
		}

        private int? _employeeProjectDataID;
        public int? EmployeeProjectDataID
        {
            get
            {
                // The stored key is hidden while an employee link exists: with EmployeeID 5 this
                // reads null even if the field holds 12. Because the setter applies the same test,
                // assigning EmployeeProjectDataID after EmployeeID or Employee is dropped, so
                // assignment order matters.
                return (Employee == null && EmployeeID == null ? _employeeProjectDataID : null); 
            }

            set
            {
                _employeeProjectDataID = (Employee == null && EmployeeID == null ? value : null);
            }
        }

        private EmployeeProjectData _employeeProjectData;
        [InverseProperty("EmployeeProjectDataFunctions")]
        public EmployeeProjectData EmployeeProjectData
        {
            get
            {
                return (Employee == null && EmployeeID == null ? _employeeProjectData : null);
            }

            set
            {
                // Like the key setter, this stores null whenever Employee or EmployeeID is already
                // set.
                _employeeProjectData = (Employee == null && EmployeeID == null ? value : null);
            }
        }


        [InverseProperty("EmployeeFunctions")]
        public override Function Function { get; set; }
        #endregion

        #region Properties
        #region Operators
        #endregion
        #region Read-Only
        /// <summary>
        /// Serializes the ID under the primary-key name EmployeeFunctionID.
        /// </summary>
        [NotMapped, JsonProperty("EmployeeFunctionID")]
        public override int ID { get { return EmployeeFunctionID; } }

        [NotMapped, JsonProperty]
        public override string FunctionShort
        {
            get
            {
                // Returns an empty string rather than null when no Function is loaded.
                return (this.Function != null ? this.Function.FunctionShort : "");
            }
        }

        [NotMapped, JsonProperty]
        public override string FunctionLong
        {
            get
            {
                return (this.Function != null ? this.Function.FunctionLong : "");
            }
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// If the source row or its Function is missing, or no destination function results, the
        /// returned object keeps its defaults and has no Function. Neither employee link is copied,
        /// and the result is not added to aContext.
        /// </summary>
        public static EmployeeFunction DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceEmployeeFunctionId, int aTargetProjectId, bool aApplyDisabledFlags = false)
        {
            try
            {
                EmployeeFunction lTargetEmployeeFunction = new EmployeeFunction();

                EmployeeFunction lSourceEmployeeFunction = aContext.EmployeeFunctions.AsNoTracking().FirstOrDefault(s => s.EmployeeFunctionID == aSourceEmployeeFunctionId);
                if (lSourceEmployeeFunction != null)
                {
                    // Loads the source Function by key to get the FunctionShort used for matching
                    // in the target project.
                    Function lSourceFunction = aContext.Functions.AsNoTracking().FirstOrDefault(s => s.FunctionID == lSourceEmployeeFunction.FunctionID);
                    if (lSourceFunction != null)
                    {
                        // This lookup is tracked, unlike the source reads, and matches on
                        // FunctionShort within aTargetProjectId, so an existing function with the
                        // same short name is reused rather than copied.
                        Function lDestFunction = aContext.Functions.FirstOrDefault(s => s.ProjectID == aTargetProjectId && s.FunctionShort == lSourceFunction.FunctionShort);
                        if (lDestFunction == null)
                        {
                            // Copied without a project argument; the project is assigned in the
                            // guard below.
                            lDestFunction = Function.DeepCopy(aEnvironment, aContext, lSourceEmployeeFunction.FunctionID, aApplyDisabledFlags);
                        }

                        if (lDestFunction != null)
                        {
                            // For a reused function this writes the ProjectID it already has.
                            lDestFunction.ProjectID = aTargetProjectId;
                            lTargetEmployeeFunction.IsDefault = lSourceEmployeeFunction.IsDefault;
                            lTargetEmployeeFunction.Function = lDestFunction;
                            lTargetEmployeeFunction.SortingNumber = lSourceEmployeeFunction.SortingNumber;
                            lTargetEmployeeFunction.CreationDate = DateTime.Now;
                            lTargetEmployeeFunction.CreatedByID = aEnvironment.CurrentUserId;
                            lTargetEmployeeFunction.LastModifiedDate = DateTime.Now;
                            lTargetEmployeeFunction.LastModifiedByID = aEnvironment.CurrentUserId;
                        }
                    }
                }
                return lTargetEmployeeFunction;
            }
            catch (Exception)
            {
                aEnvironment.Log(Log.ErrorLogLevel.Error, "EmployeeFunction.DeepCopy", $"Error while generating deep copy for EmployeeFunction: {aSourceEmployeeFunctionId}", null);
                // Rethrows the original exception after logging the source id.
                throw;
            }
        }
        #endregion

        #region Static Methods
        #endregion
    }
}
