/*
 * An employee's attribute value, with its own identity key and two nullable foreign keys that link
 * it to an Employee or to an EmployeeProjectData row. The read-only overrides derive the base
 * class's ID, project flag and owning entity id from those keys. DeepCopy loads a source value
 * untracked and resolves the matching attribute for the target project through
 * AttributeValue.CheckForDeepCopyAttribute. It returns a new value that is not saved, carrying the
 * sort number and fresh audit stamps.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    [TypeConverter(typeof(AttributeValueConverter))]
    public class EmployeeAttributeValue : AttributeValue
    {
        #region Values
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeAttributeValueID { get; set; }     // Primary Key

        /// <summary>
        /// Nullable; a null value is what makes IsProjectBased report true.
        /// </summary>
        public int? EmployeeID { get; set; }                   // [FK]
        [InverseProperty("EmployeeAttributeValues")]
        public Employee Employee { get; set; }

        public int? EmployeeProjectDataID { get; set; }                   // [FK]
        [InverseProperty("EmployeeProjectDataAttributeValues")]
        public EmployeeProjectData EmployeeProjectData { get; set; }


        #endregion

        #region Properties
        #region Operators
        #endregion
        #region Read-Only

        [NotMapped]
        public override int ID { get { return EmployeeAttributeValueID; } }
       
        [NotMapped]
        public override bool IsProjectBased
        {
            get
            {
                // Only EmployeeID is checked, so a row with both keys null also counts as
                // project-based.
                if (this.EmployeeID == null)
                    return true;
                else
                    return false;
            }
        }

        [NotMapped]
        public override int EntityID
        {
            get
            {
                // The project data key wins when both are set: EmployeeID 7 with
                // EmployeeProjectDataID 12 yields 12, and with both null the result is 0.
                if (this.EmployeeProjectDataID == null)
                    return this.EmployeeID ?? 0;
                else
                    return this.EmployeeProjectDataID ?? 0;
               
            }
        }
        #endregion

        #endregion

        #region Methods
        /// <summary>
        /// If no row matches aSourceAttributeValueId, a blank new value with no Attribute is
        /// returned. Neither owner key is copied, and the copy is not added to aContext, so the
        /// caller must attach it to its employee or project data and add it.
        /// </summary>
        public static EmployeeAttributeValue DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceAttributeValueId, int aTargetProjectId, bool aApplyDisabledFlags = false)
        {
            try
            {
                EmployeeAttributeValue lTargetEmployeeAttributeValue = new EmployeeAttributeValue();

                // AsNoTracking reads the source without attaching it to aContext.
                EmployeeAttributeValue lSourceEmployeeAttributeValue = aContext.EmployeeAttributeValues.AsNoTracking().FirstOrDefault(s => s.EmployeeAttributeValueID == aSourceAttributeValueId);
                if (lSourceEmployeeAttributeValue != null)
                {
                    Attribute lTargetAttribute = AttributeValue.CheckForDeepCopyAttribute(aEnvironment,aContext, lSourceEmployeeAttributeValue.AttributeID, aTargetProjectId, aApplyDisabledFlags);
                    // A missing target attribute is thrown here, then logged by the catch below
                    // and rethrown.
                    if(lTargetAttribute != null)
                        lTargetEmployeeAttributeValue.Attribute = lTargetAttribute;
                    else
                        throw new Exception("TargetAttribute missing for DeepCopy AttributeValue");

                    lTargetEmployeeAttributeValue.SortingNumber = lSourceEmployeeAttributeValue.SortingNumber;

                    lTargetEmployeeAttributeValue.CreationDate = DateTime.Now;
                    lTargetEmployeeAttributeValue.CreatedByID = aEnvironment.CurrentUserId;
                    lTargetEmployeeAttributeValue.LastModifiedDate = DateTime.Now;
                    lTargetEmployeeAttributeValue.LastModifiedByID = aEnvironment.CurrentUserId;
                }
                return lTargetEmployeeAttributeValue;
            }
            catch (Exception)
            {
                aEnvironment.Log(Log.ErrorLogLevel.Error, "EmployeeAttributeValue.DeepCopy", $"Error while generating deep copy for EmployeeAttributeValue: {aSourceAttributeValueId}", null);
                // A bare throw rethrows the original exception with its stack trace after logging
                // the source id.
                throw;
            }
        }
        #endregion

        #region Static Methods
        #endregion
    }
}
