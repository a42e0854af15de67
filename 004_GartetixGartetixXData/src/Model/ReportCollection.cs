using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A series of reports (e.g. the minutes of one meeting series) with its chapters, settings
    /// and print header/footer.
    /// </summary>
    public class ReportCollection : ModelBase
    {
        private ICollection<Chapter> _chapters;
        private ICollection<Report> _reports;
        private ICollection<ReportCollectionHeaderFooterImage> _headerFooterImages;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportCollectionID { get; set; }

        [NotMapped]
        public override int ID => ReportCollectionID;

        public string CollectionShort { get; set; }

        public string CollectionLong { get; set; }

        /// <summary>
        /// Title printed on every report of the collection.
        /// </summary>
        public string GlobalReportTitle { get; set; }

        public string HeaderText { get; set; }

        public string HeaderRTF { get; set; }

        public string FooterText { get; set; }

        public string FooterRTF { get; set; }

        public int FolderID { get; set; }

        [ForeignKey(nameof(FolderID))]
        public Folder Folder { get; set; }

        /// <summary>
        /// Settings of the collection; they share the collection's key.
        /// </summary>
        public ReportCollectionSetting ReportCollectionSetting { get; set; }

        public int? ReportItemTextblockForRootID { get; set; }

        /// <summary>
        /// Text new root report items start with.
        /// </summary>
        [ForeignKey(nameof(ReportItemTextblockForRootID))]
        public virtual TextBlockTemplate ReportItemTextblockForRoot { get; set; }

        public int? ReportItemTextblockForItemsThatAreNotRootID { get; set; }

        /// <summary>
        /// Text new report items that continue an earlier item start with.
        /// </summary>
        [ForeignKey(nameof(ReportItemTextblockForItemsThatAreNotRootID))]
        public virtual TextBlockTemplate ReportItemTextblockForItemsThatAreNotRoot { get; set; }

        public bool IsDeleted { get; set; }

        [InverseProperty(nameof(Chapter.ReportCollection))]
        public virtual ICollection<Chapter> Chapters
        {
            get => _chapters ??= new HashSet<Chapter>();
            set => _chapters = value;
        }

        [InverseProperty(nameof(Report.ReportCollection))]
        public virtual ICollection<Report> Reports
        {
            get => _reports ??= new HashSet<Report>();
            set => _reports = value;
        }

        [InverseProperty(nameof(ReportCollectionHeaderFooterImage.ReportCollection))]
        public virtual ICollection<ReportCollectionHeaderFooterImage> HeaderFooterImages
        {
            get => _headerFooterImages ??= new HashSet<ReportCollectionHeaderFooterImage>();
            set => _headerFooterImages = value;
        }

        [NotMapped]
        public override string DisplayName => $"({CollectionShort}) {CollectionLong}";
    }
}
