/*
 * Holds the pending edits of one stored document as a plain bag of properties, with no logic of
 * its own. Most value properties are paired with a ChangeTo_ flag of the same suffix. Because of
 * this, a null ReportID with ChangeTo_ReportID set can be told apart from a ReportID that is not
 * being changed.
 */
namespace Gartetix.GartetixX.Data.UnsavedChanges
{
    /// <summary>
    /// Pending changes of a stored document: the new values, and for each value a ChangeTo_ flag
    /// telling whether it is to be written. TargetFilePath is the file to store.
    /// </summary>
    public class UnsavedChanges_StoredDocument
    {
        /// <summary>
        /// TargetFilePath, StoredDocumentID and DocumentLevel have no ChangeTo_ flag.
        /// </summary>
        public string TargetFilePath { get; set; }
        public int StoredDocumentID { get; set; }
        public StoredDocumentLevel DocumentLevel { get; set; }

        /// <summary>
        /// Both documents are held as whole byte arrays in memory.
        /// </summary>
        public byte[] OriginalDocument { get; set; }
        public byte[] ModifiedDocument { get; set; }
        /// <summary>
        /// These four ids are nullable, so clearing a link is expressed as null with its flag set.
        /// </summary>
        public int? ReportID { get; set; }
        public int? ReportCollectionID { get; set; }
        public int? ProjectID { get; set; }
        public int? ParentDocumentID { get; set; }
        public string StoredDocumentDescription { get; set; }
        /// <summary>
        /// A long, so file sizes beyond the int range fit.
        /// </summary>
        public long StoredDocumentFileSize { get; set; }
        public string StoredDocumentOriginalFileExtension { get; set; }
        public string StoredDocumentOriginalFileName { get; set; }
        public string StoredDocumentOriginalPath { get; set; }
        public PrintDocumentType StoredDocumentPrintType { get; set; }
        public string StoredDocumentType { get; set; }

        public bool ChangeTo_OriginalDocument { get; set; }
        public bool ChangeTo_ModifiedDocument { get; set; }
        public bool ChangeTo_ReportID { get; set; }
        public bool ChangeTo_ReportCollectionID { get; set; }
        public bool ChangeTo_ProjectID { get; set; }
        public bool ChangeTo_ParentDocumentID { get; set; }
        public bool ChangeTo_StoredDocumentDescription { get; set; }
        public bool ChangeTo_StoredDocumentFileSize { get; set; }
        public bool ChangeTo_StoredDocumentOriginalFileExtension { get; set; }
        public bool ChangeTo_StoredDocumentOriginalFileName { get; set; }
        public bool ChangeTo_StoredDocumentOriginalPath { get; set; }
        public bool ChangeTo_StoredDocumentPrintType { get; set; }
        public bool ChangeTo_StoredDocumentType { get; set; }
        /// <summary>
        /// This flag has no matching value property; it carries the choice on its own.
        /// </summary>
        public bool ChangeTo_AutoFillStoredDocumentStatus { get; set; }
    }
}
