/*
 * A folder belongs to one project through ProjectID. It groups report collections through the
 * inverse Folder navigation on ReportCollection, a set created on first read.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Folder of a project holding report collections.
    /// </summary>
    public class Folder : ModelBase
    {
        /// <summary>
        /// Backing field for ReportCollections. It stays null until first read or until Entity
        /// Framework assigns it.
        /// </summary>
        private ICollection<ReportCollection> _reportCollections;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FolderID { get; set; }

        [NotMapped]
        public override int ID => FolderID;

        public int ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        [InverseProperty(nameof(ReportCollection.Folder))]
        public virtual ICollection<ReportCollection> ReportCollections
        {
            // Creates an empty set on first read, so a new folder can take collections before it
            // is saved.
            get => _reportCollections ??= new HashSet<ReportCollection>();
            set => _reportCollections = value;
        }
    }
}
