using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data;
/// <summary>
/// Represents the Header and Footer of the report template
/// </summary>
public class TemplateHeaderFooter : TemplateXBase
{
        #region fields

        /// <summary>
        /// Backing store of the ReportCollectionSetting navigation property
        /// </summary>
        private ICollection<ReportCollectionSetting> _reportCollectionsSetting;

        #endregion fields
        #region properties
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TemplateHeaderFooterID { get; set; }

        /// <summary>
        /// Gets the Id of the Template for all instances of an entity.
        /// </summary>
        /// <value>
        /// The template Id.
        /// </value>
        [NotMapped]
        public override int ID
        {
            // ID is not stored; it always mirrors the generated key TemplateHeaderFooterID.
            get
            {
                return TemplateHeaderFooterID;
            }
        }


        /// <summary>
        /// Ggets or sets the ReportCollectionSetting collection containing all the ReportCollectionSetting related to this TemplateHeader
        /// </summary>
        [InverseProperty("TemplateHeaderFooter")]
        public virtual ICollection<ReportCollectionSetting> ReportCollectionSettings
        {
            get
            {
                // The set is created on first read, so callers never receive null, even after null
                // has been assigned.
                return _reportCollectionsSetting ?? (_reportCollectionsSetting = new HashSet<ReportCollectionSetting>());
            }
            set
            {
                // Assigning null is accepted; the next read replaces it with a new empty set.
                _reportCollectionsSetting = value;
            }
        }

        /// <summary>
        /// Ggets or sets the <see cref="TemplateHeaderFooterFields"/>.
        /// </summary>
        [NotMapped]
        public TemplateHeaderFooterFields Fields { get; set; }

        /// <summary>
        /// <para>Indicates whether the template is tagged as from Gartetix-VII or not</para>
        /// </summary>
        [Obsolete("This property does not exist for Phenix-Templates")]
        public bool Gartetix7Template
        {
            get
            {
                // This is a constant false, so setting anything in its place has no effect.
                return false;
            }
        }

        /// <summary>
        /// <para>when set, indicates an Entity in Gartetix-VII associated to this one.</para>
        /// </summary>
        [Obsolete("This property does not exist for Phenix-Templates")]
        public int? Gartetix7TemplateID
        {
            get
            {
                // This is always null; no associated ID is ever returned.
                return null;
            }
        }
        #endregion properties

        #region functions
        #endregion functions
}
