/*
 * Maps a function entry owned either by a company or by its project data, and copies such entries
 * into another project. FunctionShort and FunctionLong read their text from the linked Function
 * and fall back to empty strings. DeepCopy reads the source entry and its Function without
 * tracking. It reuses a Function of the target project with the same short text, or else copies
 * the source Function, then moves that Function into the target project and fills a new entry
 * around it.
 */
using Gartetix.GartetixX.Log;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public class CompanyFunction : ContactFunction
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 CompanyFunctionID { get; set; }

        public Boolean IsDefault { get; set; }

        public Nullable<Int32> CompanyID { get; set; }
        [InverseProperty("CompanyFunctions")]
        public Company Company { get; set; }
        
        public Nullable<Int32> CompanyProjectDataID { get; set; }
        [InverseProperty("CompanyProjectDataFunctions")]
        public CompanyProjectData CompanyProjectData { get; set; }

        [InverseProperty("CompanyFunctions")]
        public override Function Function { get; set; }


        [NotMapped]
        public override Int32 ID
        {
            get { return CompanyFunctionID; }
        }

        [NotMapped]
        public override string FunctionShort
        {
            get
            {
                // Returns an empty string rather than null when the Function navigation is not
                // loaded or not set, so callers need no null check.
                if (this.Function == null)
                {
                    return "";
                }
                else
                {
                    return this.Function.FunctionShort;
                }
            }
        }

        [NotMapped]
        public override string FunctionLong
        {
            get
            {
                if (this.Function == null)
                {
                    return "";
                }
                else
                {
                    return this.Function.FunctionLong;
                }
            }
        }

        public static CompanyFunction DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, Int32 aSourceCompanyFunctionId, Int32 aTargetProjectId, Boolean aApplyDisabledFlags = false)
        {
            try
            {
                CompanyFunction lVal = new CompanyFunction();

                Int32 lSourceCompanyFunctionId = aSourceCompanyFunctionId;

                CompanyFunction lSourceCompanyFunction = (from s in aContext.CompanyFunctions.AsNoTracking()
                                                                   where s.CompanyFunctionID == lSourceCompanyFunctionId
                                                                   select s).FirstOrDefault();
                if (lSourceCompanyFunction != null)
                {
                    Int32 lSourceFunctionId = lSourceCompanyFunction.FunctionID;

                    Function lSourceFunction = (from s in aContext.Functions.AsNoTracking()
                                                where s.FunctionID == lSourceFunctionId
                                                select s).FirstOrDefault();

                    if (lSourceFunction != null)
                    {
                        // This query is tracked, unlike the two above, so a match is the context's
                        // own instance and linking it adds no second Function. Matching is by
                        // exact FunctionShort within the target project: if project 5 already has
                        // a Function with the source's short text, that one is reused.
                        Function lTargetFunction = (from s in aContext.Functions
                                                    where 
                                                        s.ProjectID == aTargetProjectId &&
                                                        s.FunctionShort == lSourceFunction.FunctionShort
                                                    select s).FirstOrDefault();

                        if (lTargetFunction == null)
                        {
                            // The copy is made from the source FunctionID and is not given the
                            // target project in this call; the next block assigns it.
                            lTargetFunction = Function.DeepCopy(aEnvironment, aContext, lSourceCompanyFunction.FunctionID, aApplyDisabledFlags);
                        }

                        if (lTargetFunction != null)
                        {
                            // For a reused Function this value already equals aTargetProjectId;
                            // for a fresh copy it places the Function in the target project.
                            lTargetFunction.ProjectID = aTargetProjectId;
                            lVal.IsDefault = lSourceCompanyFunction.IsDefault;
                            lVal.Function = lTargetFunction;

                            lVal.SortingNumber = lSourceCompanyFunction.SortingNumber;

                            lVal.CreationDate = DateTime.Now;
                            lVal.CreatedByID = aEnvironment.CurrentUserId;
                            lVal.LastModifiedDate = DateTime.Now;
                            lVal.LastModifiedByID = aEnvironment.CurrentUserId;
                        }
                    }
                }
                // If the source entry, its Function or a target Function is missing, a blank entry
                // is returned; CompanyID and CompanyProjectDataID are left unset in every case.
                return lVal;
            }
            catch (Exception)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "CompanyFunction.DeepCopy", $"Error while generating deep copy for CompanyFunction: {aSourceCompanyFunctionId}");
                throw;
            }
        }
    }
}
