/*
 * A chapter belongs to one report collection through ReportCollectionID and groups report items
 * through the inverse Chapter navigation on ReportItem. Its short and long labels are joined into
 * two display strings that are not stored.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Chapter of a report collection; report items are sorted into chapters.
    /// </summary>
    public class Chapter : ModelBase
    {
        /// <summary>
        /// Backing field for ReportItems. It stays null until first read or until Entity Framework
        /// assigns it.
        /// </summary>
        private ICollection<ReportItem> _reportItems;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ChapterID { get; set; }

        /// <summary>
        /// Computed from ChapterID for the shared ModelBase.ID, so it is not stored as a second
        /// column.
        /// </summary>
        [NotMapped]
        public override int ID => ChapterID;

        public string ChapterShort { get; set; }

        public string ChapterLong { get; set; }

        /// <summary>
        /// "(Short) Long".
        /// </summary>
        [NotMapped]
        public string ChapterComplete => $"({ChapterShort}) {ChapterLong}";

        /// <summary>
        /// "Short Long", without the brackets.
        /// </summary>
        [NotMapped]
        public string ChapterCompleteWOBrackets => $"{ChapterShort} {ChapterLong}";

        public int ReportCollectionID { get; set; }

        /// <summary>
        /// A non-nullable int key, so every chapter must name an existing report collection.
        /// </summary>
        [ForeignKey(nameof(ReportCollectionID))]
        public ReportCollection ReportCollection { get; set; }

        [InverseProperty(nameof(ReportItem.Chapter))]
        public virtual ICollection<ReportItem> ReportItems
        {
            // Creates an empty set on first read, so new chapters can add items before any load
            // without a null check.
            get => _reportItems ??= new HashSet<ReportItem>();
            set => _reportItems = value;
        }
    }
}
