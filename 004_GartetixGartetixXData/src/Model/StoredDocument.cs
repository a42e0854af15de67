using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A document stored in the database for a report, a report collection, a project or
    /// globally (all three ids null). Documents can be versions (children) of a parent document.
    /// </summary>
    public class StoredDocument : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int StoredDocumentID { get; set; }

        [NotMapped]
        public override int ID => StoredDocumentID;

        public int? StoredDocumentBinaryID { get; set; }

        [ForeignKey(nameof(StoredDocumentBinaryID))]
        public BinaryDocument StoredDocumentBinary { get; set; }

        public int? ReportID { get; set; }

        [ForeignKey(nameof(ReportID))]
        public Report Report { get; set; }

        public int? ReportCollectionID { get; set; }

        [ForeignKey(nameof(ReportCollectionID))]
        public ReportCollection ReportCollection { get; set; }

        public int? ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        public int? ParentDocumentID { get; set; }

        [ForeignKey(nameof(ParentDocumentID))]
        public StoredDocument ParentDocument { get; set; }

        public string StoredDocumentDescription { get; set; }

        public long StoredDocumentFileSize { get; set; }

        /// <summary>
        /// Extension of the original file, with its dot (".pdf").
        /// </summary>
        public string StoredDocumentOriginalFileExtension { get; set; }

        public string StoredDocumentOriginalFileName { get; set; }

        public string StoredDocumentOriginalPath { get; set; }

        public PrintDocumentType StoredDocumentPrintType { get; set; }

        public string StoredDocumentType { get; set; }

        /// <summary>
        /// Status text of the report the document was made from, when it was stored.
        /// </summary>
        public string StoredDocumentStatus { get; set; }

        /// <summary>
        /// Id of the document in a synchronised system; a temporary marker while a sync runs.
        /// </summary>
        public string SyncExternalID { get; set; }

        public bool IsDeleted { get; set; }

        public int? DeletedByID { get; set; }

        public DateTime? DeletionDate { get; set; }

        /// <summary>
        /// The description, or the file name when there is none.
        /// </summary>
        [NotMapped]
        public string GetDescription => string.IsNullOrWhiteSpace(StoredDocumentDescription) ? GetDocumentFileNameAndExtension : StoredDocumentDescription;

        /// <summary>
        /// File name with its extension (added when the name lacks it).
        /// </summary>
        [NotMapped]
        public string GetDocumentFileNameAndExtension
        {
            get
            {
                string lName = StoredDocumentOriginalFileName ?? string.Empty;
                string lExtension = StoredDocumentOriginalFileExtension ?? string.Empty;
                return lName.EndsWith(lExtension, StringComparison.OrdinalIgnoreCase) ? lName : lName + lExtension;
            }
        }
    }
}
