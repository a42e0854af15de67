using Gartetix.GartetixX.Log;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Value of one attribute, owned by a company, an employee, a report collection or a report
    /// item (see the derived classes). Option based attributes keep the chosen option, all others
    /// their value as text.
    /// </summary>
    public abstract class AttributeValue : ModelBase
    {
        public int AttributeID { get; set; }

        public Attribute Attribute { get; set; }

        public int? AttributeOptionID { get; set; }

        public string Value { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// True when the value belongs to project data rather than to a central record. Owners
        /// that only exist within a project keep the default.
        /// </summary>
        [NotMapped]
        public virtual bool IsProjectBased => true;

        /// <summary>
        /// Returns the attribute a copied value must point at in the target project: a central
        /// attribute (no project) is used as it is; a project attribute is replaced by the target
        /// project's attribute with the same short name, or by a copy moved into the target project
        /// when there is none. With aApplyDisabledFlags an archived attribute yields null, and so
        /// does a source attribute that does not exist.
        /// </summary>
        public static Attribute CheckForDeepCopyAttribute(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceAttributeId, int aTargetProjectId, bool aApplyDisabledFlags)
        {
            try
            {
                Attribute lSourceAttribute = aContext.Attributes.AsNoTracking().FirstOrDefault(s => s.AttributeID == aSourceAttributeId);
                if (lSourceAttribute == null || (aApplyDisabledFlags && lSourceAttribute.IsArchived))
                {
                    return null;
                }

                if (lSourceAttribute.ProjectID == null || lSourceAttribute.ProjectID == aTargetProjectId)
                {
                    // Tracked, so the value is linked to the existing row instead of a new one.
                    return aContext.Attributes.FirstOrDefault(s => s.AttributeID == aSourceAttributeId);
                }

                Attribute lTargetAttribute = aContext.Attributes.FirstOrDefault(s => s.ProjectID == aTargetProjectId && s.AttributeShort == lSourceAttribute.AttributeShort);
                if (lTargetAttribute != null)
                {
                    return (aApplyDisabledFlags && lTargetAttribute.IsArchived) ? null : lTargetAttribute;
                }

                lTargetAttribute = Attribute.DeepCopy(aEnvironment, aContext, aSourceAttributeId);
                lTargetAttribute.ProjectID = aTargetProjectId;
                return lTargetAttribute;
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "AttributeValue.CheckForDeepCopyAttribute", $"Error while resolving Attribute {aSourceAttributeId} for Project {aTargetProjectId}", ex);
                throw;
            }
        }
    }
}
