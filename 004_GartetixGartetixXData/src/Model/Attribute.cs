/*
 * Maps the attribute table for Entity Framework and clones attributes. DeepCopy reads a source
 * attribute and its options without tracking, builds a new Attribute with new AttributeOption
 * children and current audit stamps, and returns it unsaved and unattached.
 */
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
    /// An attribute (keyword) that can be given to report items, task items, companies,
    /// employees or projects; central (no project) or of one project. List based attributes offer
    /// their options.
    /// </summary>
    public class Attribute : ModelBase
    {
        /// <summary>
        /// Backing field for AttributeOptions; the getter creates an empty set when it is null, so
        /// reading the collection never gives null, even after null was assigned.
        /// </summary>
        private ICollection<AttributeOption> _attributeOptions;

        /// <summary>
        /// The database assigns the key, so a new copy keeps 0 until it is saved.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int AttributeID { get; set; }

        /// <summary>
        /// Exposes the key through ModelBase without adding a second column.
        /// </summary>
        [NotMapped]
        public override int ID => AttributeID;

        public string AttributeShort { get; set; }

        public string AttributeLong { get; set; }

        /// <summary>
        /// "(Short) Long".
        /// </summary>
        [NotMapped]
        public string AttributeComplete => $"({AttributeShort}) {AttributeLong}";

        public AttributeDataType AttributeDataType { get; set; }

        public int? ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        public bool IsReportItem { get; set; }

        public bool IsTaskItem { get; set; }

        public bool IsCompany { get; set; }

        public bool IsEmployee { get; set; }

        public bool IsProject { get; set; }

        public bool IsArchived { get; set; }

        /// <summary>
        /// Pairs this collection with AttributeOption.Attribute, so both sides describe the single
        /// relation on AttributeOption.AttributeID.
        /// </summary>
        [InverseProperty(nameof(AttributeOption.Attribute))]
        public virtual ICollection<AttributeOption> AttributeOptions
        {
            get => _attributeOptions ??= new HashSet<AttributeOption>();
            set => _attributeOptions = value;
        }

        /// <summary>
        /// Returns an unsaved copy of the attribute with copies of its options and fresh audit
        /// stamps; the caller sets the target ProjectID.
        /// </summary>
        public static Attribute DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceAttributeId)
        {
            try
            {
                // AsNoTracking keeps the source and its options out of the context, so the copy
                // shares no tracked objects with them. Include loads the options in the same
                // query. First throws when no attribute has the id; the catch below logs that and
                // throws it on.
                Attribute lSource = aContext.Attributes.AsNoTracking().Include(s => s.AttributeOptions).First(s => s.AttributeID == aSourceAttributeId);
                // Neither the key nor ProjectID or Project is copied, so the copy gets a new key
                // on save and starts as central until the caller sets ProjectID. DateTime.Now is
                // read once per stamp, so the stamps can differ by a few ticks.
                Attribute lCopy = new Attribute
                {
                    AttributeShort = lSource.AttributeShort,
                    AttributeLong = lSource.AttributeLong,
                    AttributeDataType = lSource.AttributeDataType,
                    IsReportItem = lSource.IsReportItem,
                    IsTaskItem = lSource.IsTaskItem,
                    IsCompany = lSource.IsCompany,
                    IsEmployee = lSource.IsEmployee,
                    IsProject = lSource.IsProject,
                    IsArchived = lSource.IsArchived,
                    SortingNumber = lSource.SortingNumber,
                    CreationDate = DateTime.Now,
                    CreatedByID = aEnvironment.CurrentUserId,
                    LastModifiedDate = DateTime.Now,
                    LastModifiedByID = aEnvironment.CurrentUserId
                };
                foreach (AttributeOption lOption in lSource.AttributeOptions)
                {
                    // AttributeID is left unset; each option is linked only through the copy's
                    // collection.
                    lCopy.AttributeOptions.Add(new AttributeOption
                    {
                        AttributeOptionShort = lOption.AttributeOptionShort,
                        AttributeOptionLong = lOption.AttributeOptionLong,
                        SortingNumber = lOption.SortingNumber,
                        CreationDate = DateTime.Now,
                        CreatedByID = aEnvironment.CurrentUserId,
                        LastModifiedDate = DateTime.Now,
                        LastModifiedByID = aEnvironment.CurrentUserId
                    });
                }
                return lCopy;
            }
            catch (Exception)
            {
                // Only the source id is logged, not the exception; the bare throw keeps the
                // original stack trace.
                aEnvironment.Log(ErrorLogLevel.Error, "Attribute.DeepCopy", $"Error while generating deep copy for Attribute: {aSourceAttributeId}");
                throw;
            }
        }
    }
}
