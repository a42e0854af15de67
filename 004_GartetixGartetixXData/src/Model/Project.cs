/*
 * Entity Framework entity for one project row. The key is generated by the database and exposed
 * through ModelBase.ID. Besides names and numbers, it links to company project data as author and
 * client, holds header and footer texts, and keeps the archive and delete flags and the folders
 * and header/footer images that point back to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A project: its folders hold the report collections, its address book the company and
    /// employee project data.
    /// </summary>
    public class Project : ModelBase
    {
        /// <summary>
        /// Both fields stay null until their collection getter first runs.
        /// </summary>
        private ICollection<Folder> _folders;
        private ICollection<ProjectHeaderFooterImage> _headerFooterImages;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ProjectID { get; set; }

        /// <summary>
        /// Generic code reads the key through ID. The attribute keeps this computed value out of
        /// the table.
        /// </summary>
        [NotMapped]
        public override int ID => ProjectID;

        public string ProjectNumber { get; set; }

        public string ProjectShort { get; set; }

        public string ProjectLong { get; set; }

        /// <summary>
        /// "(Short) Long".
        /// </summary>
        [NotMapped]
        public string ProjectComplete => $"({ProjectShort}) {ProjectLong}";

        public string ProjectDescription { get; set; }

        public string ProjectDescriptionBrief { get; set; }

        /// <summary>
        /// The client's own code for the project.
        /// </summary>
        public string ProjectCodeOfClient { get; set; }

        /// <summary>
        /// Nullable, so a project may have no author; ProjectAuthor is then null.
        /// </summary>
        public int? ProjectAuthorID { get; set; }

        /// <summary>
        /// The company (project data) writing the reports of the project.
        /// </summary>
        [ForeignKey(nameof(ProjectAuthorID))]
        public CompanyProjectData ProjectAuthor { get; set; }

        public int? ProjectAddressID { get; set; }

        public int? ClientID { get; set; }

        [ForeignKey(nameof(ClientID))]
        public CompanyProjectData Client { get; set; }

        public string HeaderText { get; set; }

        public string HeaderRTF { get; set; }

        public string FooterText { get; set; }

        public string FooterRTF { get; set; }

        public bool IsArchived { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// InverseProperty pairs this collection with Folder.Project, so both ends describe the
        /// same relationship.
        /// </summary>
        [InverseProperty(nameof(Folder.Project))]
        public virtual ICollection<Folder> Folders
        {
            // The first read creates an empty set and later reads return that same set, so callers
            // can add folders without a null check until the setter replaces it.
            get => _folders ??= new HashSet<Folder>();
            set => _folders = value;
        }

        /// <summary>
        /// Paired with ProjectHeaderFooterImage.Project in the same way as Folders.
        /// </summary>
        [InverseProperty(nameof(ProjectHeaderFooterImage.Project))]
        public virtual ICollection<ProjectHeaderFooterImage> HeaderFooterImages
        {
            get => _headerFooterImages ??= new HashSet<ProjectHeaderFooterImage>();
            set => _headerFooterImages = value;
        }
    }
}
