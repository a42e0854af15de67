using Gartetix.GartetixX.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A job function (e.g. "PL" / "Project leader"), central (no project) or of one project.
    /// </summary>
    public class Function : ModelBase
    {
        private ICollection<CompanyFunction> _companyFunctions;
        private ICollection<EmployeeFunction> _employeeFunctions;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FunctionID { get; set; }

        [NotMapped]
        public override int ID => FunctionID;

        public string FunctionShort { get; set; }

        public string FunctionLong { get; set; }

        public int? ProjectID { get; set; }

        [InverseProperty(nameof(CompanyFunction.Function))]
        public virtual ICollection<CompanyFunction> CompanyFunctions
        {
            get => _companyFunctions ??= new HashSet<CompanyFunction>();
            set => _companyFunctions = value;
        }

        [InverseProperty(nameof(EmployeeFunction.Function))]
        public virtual ICollection<EmployeeFunction> EmployeeFunctions
        {
            get => _employeeFunctions ??= new HashSet<EmployeeFunction>();
            set => _employeeFunctions = value;
        }

        /// <summary>
        /// Returns an unsaved copy of the function (names and sorting number) with fresh audit
        /// stamps, null when the source does not exist. The caller sets the target ProjectID.
        /// Functions carry no disabled flag, so aApplyDisabledFlags excludes none.
        /// </summary>
        public static Function DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceFunctionId, bool aApplyDisabledFlags)
        {
            try
            {
                Function lSourceFunction = aContext.Functions.AsNoTracking().FirstOrDefault(s => s.FunctionID == aSourceFunctionId);
                if (lSourceFunction == null)
                {
                    return null;
                }

                return new Function
                {
                    FunctionShort = lSourceFunction.FunctionShort,
                    FunctionLong = lSourceFunction.FunctionLong,
                    SortingNumber = lSourceFunction.SortingNumber,
                    CreationDate = DateTime.Now,
                    CreatedByID = aEnvironment.CurrentUserId,
                    LastModifiedDate = DateTime.Now,
                    LastModifiedByID = aEnvironment.CurrentUserId
                };
            }
            catch (Exception)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "Function.DeepCopy", $"Error while generating deep copy for Function: {aSourceFunctionId}");
                throw;
            }
        }
    }
}
