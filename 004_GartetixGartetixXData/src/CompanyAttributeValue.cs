/*
 * Maps an attribute value that belongs either to a company directly or to a company's project
 * data, and builds copies of such values for another project. The owner is read from whichever
 * foreign key is set: IsProjectBased and EntityID both look at CompanyID and CompanyProjectDataID.
 * DeepCopy reads the source row without tracking and gets the attribute for the target project
 * through the base class check. It returns a new instance, not added to the context here, carrying
 * that attribute, the source sorting number and fresh audit fields.
 */
using Gartetix.GartetixX.Log;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Security.Cryptography;

namespace Gartetix.GartetixX.Data
{
    [TypeConverter(typeof(AttributeValueConverter))]
    public class CompanyAttributeValue : AttributeValue
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Int32 CompanyAttributeValueID { get; set; }

        public Nullable<Int32> CompanyID { get; set; }
        [InverseProperty("CompanyAttributeValues")]
        public Company Company { get; set; }
        
        public Nullable<Int32> CompanyProjectDataID { get; set; }
        [InverseProperty("CompanyProjectDataAttributeValues")]
        public CompanyProjectData CompanyProjectData { get; set; }

        [NotMapped]
        public override Int32 ID
        {
            get { return CompanyAttributeValueID; }
        }

        [NotMapped]
        public override bool IsProjectBased
        {
            // True whenever CompanyID is null, even if CompanyProjectDataID is also null; a value
            // with a CompanyID of 4 is company based.
            get { return this.CompanyID.HasValue ? false : true; }
        }

        [NotMapped]
        public override Int32 EntityID
        {
            get
            {
                // Project data wins when both keys are set: CompanyProjectDataID 7 and CompanyID 3
                // give 7, and with both null the result is 0.
                return CompanyProjectDataID.HasValue ? CompanyProjectDataID.GetValueOrDefault() : CompanyID.GetValueOrDefault();
            }
        }


        public static CompanyAttributeValue DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, Int32 aSourceAttributeValueId, Int32 aTargetProjectId, Boolean aApplyDisabledFlags = false)
        {
            try
            {
                CompanyAttributeValue lVal = new CompanyAttributeValue();
                Int32 lSourceAtrributeValueId = aSourceAttributeValueId;
                
                // AsNoTracking keeps the source row out of the context, so the copy shares no
                // tracked instance with it.
                CompanyAttributeValue lSourceCompanyAttributeValue = (from s in aContext.CompanyAttributeValues.AsNoTracking()
                                                                        where s.CompanyAttributeValueID == lSourceAtrributeValueId
                                                                        select s).FirstOrDefault();
                if (lSourceCompanyAttributeValue != null)
                {
                    // A null attribute for the target project stops the copy, and the exception is
                    // logged below and rethrown.
                    Attribute lSourceAttribute = AttributeValue.CheckForDeepCopyAttribute(aEnvironment, aContext, lSourceCompanyAttributeValue.AttributeID, aTargetProjectId, aApplyDisabledFlags);
                    if (lSourceAttribute != null)
                    {
                        lVal.Attribute = lSourceAttribute;
                    }
                    else
                    {
                        throw new Exception("TargetAttribute missing for DeepCopy AttributeValue");
                    }

                    lVal.SortingNumber = lSourceCompanyAttributeValue.SortingNumber;

                    lVal.CreationDate = DateTime.Now;
                    lVal.CreatedByID = aEnvironment.CurrentUserId;
                    lVal.LastModifiedDate = DateTime.Now;
                    lVal.LastModifiedByID = aEnvironment.CurrentUserId;
                }
                // When no row has the source ID, the result is a blank value with no Attribute and
                // default dates.
                return lVal;
            }
            catch (Exception)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "CompanyAttributeValue.DeepCopy", $"Error while generating deep copy for CompanyAttributeValue: {aSourceAttributeValueId}");
                // A bare throw keeps the original stack trace after the source ID has been logged.
                throw;
            }
        }
    }
}
