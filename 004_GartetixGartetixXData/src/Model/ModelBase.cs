using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Base of the GartetixX entities and grid models: the id every model exposes in generic
    /// functions, the grid and filter texts, the sorting number and the audit stamps.
    /// It holds no key, so Entity Framework maps its columns into the table of each derived entity.
    /// </summary>
    public abstract class ModelBase
    {
        /// <summary>
        /// __ALWAYS__ use this ID when working with entities in generic functions; each derived
        /// class returns its own primary key.
        /// </summary>
        [NotMapped]
        public abstract int ID { get; }

        /// <summary>
        /// Id of the entity that owns this row. Owned rows (e.g. attribute values) return their
        /// owner's id; every other model returns its own ID.
        /// </summary>
        [NotMapped]
        public virtual int EntityID => ID;

        /// <summary>
        /// Text shown for the model in grids.
        /// </summary>
        [NotMapped]
        public virtual string DisplayName => ToString();

        /// <summary>
        /// Lower-case text the grid filter searches in.
        /// </summary>
        [NotMapped]
        public virtual string FilterDisplayName => DisplayName?.ToLower() ?? string.Empty;

        /// <summary>
        /// Additional texts the grid filter searches in; empty unless a model provides them.
        /// </summary>
        [NotMapped]
        public virtual string FilterPropertyOne => string.Empty;

        [NotMapped]
        public virtual string FilterPropertyTwo => string.Empty;

        [NotMapped]
        public virtual string FilterPropertyThree => string.Empty;

        /// <summary>
        /// Ids of linked models the filter shows together with this one; none by default.
        /// </summary>
        [NotMapped]
        public virtual List<int> FilterPropertyLinkedIdsToShow => new List<int>();

        /// <summary>
        /// Kind of entity the model stands for in the filter.
        /// </summary>
        [NotMapped]
        public virtual EntityModelType FilterPropertyAdditionalEntityInformation => EntityModelType.NoneDefined;

        /// <summary>
        /// Check mark of the model in selection grids; not persisted.
        /// </summary>
        [NotMapped]
        public bool Check { get; set; }

        public int SortingNumber { get; set; }

        public DateTime CreationDate { get; set; }

        public int? CreatedByID { get; set; }

        [ForeignKey(nameof(CreatedByID))]
        public User CreatedBy { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public int? LastModifiedByID { get; set; }

        [ForeignKey(nameof(LastModifiedByID))]
        public User LastModifiedBy { get; set; }

        /// <summary>
        /// Time the cached print header/footer of this row was last drawn (see the cache relevancy
        /// statements of ReportCollectionHeaderFooterImage).
        /// </summary>
        public DateTime? CacheLastRedrawDate { get; set; }

        /// <summary>
        /// Type name and ID, e.g. "Project 12".
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name} {ID}";
        }
    }
}
