/*
 * Saves stored documents inside database transactions, soft-deletes them, and reloads report
 * collections from the shared Entities context. StoreFileToStoredDocument reads a file from disk,
 * copies its bytes and file metadata into the unsaved-changes object, and hands it to
 * SaveStoredDocumentUnsavedChanges. That method creates or loads the document, applies only the
 * fields whose ChangeTo_ flag is set, and saves twice so the binary key can be copied. It then
 * writes a work-log entry and commits. The save and delete methods return a Tuple whose first item
 * reports success and whose second holds the document ID, or 0. Failures are logged and also
 * reported through the out status.
 */
using DevExpress.XtraEditors;
using Newtonsoft.Json;
using Gartetix.GartetixX.Data.UnsavedChanges;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Log;
using Gartetix.GartetixX.Message;
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Resources;
using System.Transactions;

namespace Gartetix.GartetixX.Data
{
    public static partial class XControllerSave
    {

        /// <summary>
        /// Reads the whole file into memory and fills OriginalDocument, size, extension, name and
        /// directory on the unsaved changes before delegating the save. When the file does not
        /// exist nothing is saved and null is returned rather than a tuple. Any exception,
        /// including one from the delegated save, is logged and yields (false, 0). In that case
        /// aStatus keeps whatever value it had been given before the throw.
        /// </summary>
        private static Tuple<bool, int> StoreFileToStoredDocument(CurrentUserEnvironment aEnvironment, UnsavedChanges_StoredDocument aUnsavedChanges, Entities aContext, out Status_ReportSaving aStatus, string aTemporarySyncValue = null, bool aLinkSynchedValues = false)
        {
            aStatus = Status_ReportSaving.NoErrors;

            Tuple<bool, int> ret = null;

            FileStream fs = null;

            BinaryReader reader = null;
            try
            {

                // A missing file leaves ret as null, so callers must handle a null result as well
                // as a false flag.
                if (File.Exists(aUnsavedChanges.TargetFilePath))
                {
                    FileInfo fi = new FileInfo(aUnsavedChanges.TargetFilePath);

                    Byte[] docBinary = null;

                    fs = new FileStream(aUnsavedChanges.TargetFilePath, FileMode.Open, FileAccess.Read);

                    reader = new BinaryReader(fs);

                    // Reads exactly fi.Length bytes, the size FileInfo reported when it was
                    // created, so the stored bytes and StoredDocumentFileSize come from the same
                    // measurement.
                    docBinary = reader.ReadBytes((Int32)fi.Length);


                    aUnsavedChanges.OriginalDocument = docBinary;

                    aUnsavedChanges.StoredDocumentFileSize = fi.Length;

                    aUnsavedChanges.StoredDocumentOriginalFileExtension = fi.Extension;

                    aUnsavedChanges.StoredDocumentOriginalFileName = fi.Name;

                    aUnsavedChanges.StoredDocumentOriginalPath = fi.DirectoryName;

                    // The status and the (success, StoredDocumentID) tuple from the save are
                    // passed straight back to the caller.
                    ret = SaveStoredDocumentUnsavedChanges(aEnvironment, aUnsavedChanges, aContext, out aStatus, aTemporarySyncValue, aLinkSynchedValues);
                }



                return ret;
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.StoreFileToStoredDocument()", "Error while storing File.", ex);

                return new Tuple<bool, int>(false, 0);
            }
            finally
            {
                // The finally block runs on success, on a missing file and on failure. The null
                // checks cover the case where opening the stream threw before the reader was
                // created.
                if (fs != null)
                {
                    fs.Close();

                    fs.Dispose();
                }

                if (reader != null)
                {
                    reader.Close();

                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds or updates one StoredDocument and its BinaryDocument in four stages, each with
        /// its own try block: prepare the entities, save, write the work log, then commit. A
        /// failure in preparing, saving or committing rolls back and returns (false, 0) with a
        /// matching status. A work-log failure is only logged, and the transaction still commits.
        /// On success the result is (true, StoredDocumentID).
        /// </summary>
        private static Tuple<bool, int> SaveStoredDocumentUnsavedChanges(CurrentUserEnvironment aEnvironment, UnsavedChanges_StoredDocument aUnsavedChanges, Entities aContext, out Status_ReportSaving aStatus, string aTemporarySyncValue = null, bool aLinkSynchedValues = false)
        {
            aStatus = Status_ReportSaving.NoErrors;

            StoredDocument document = null; BinaryDocument documentBinary = null;



            // Every SaveChanges below and the work-log write run inside this one transaction, so
            // nothing is kept unless CommitAndDispose succeeds.
            using (DbContextTransaction dbTransaction = aContext.Database.BeginTransaction())
            {
                #region Prepare StoredDocument
                try
                {
                    ///
                    /// Restore or Create new StoredDocument
                    /// 

                    if (aUnsavedChanges.StoredDocumentID > 0)
                    {
                        // A positive StoredDocumentID means the document already exists. It is
                        // loaded with its binary so the binary check below can see an existing
                        // BinaryDocument. An ID of 0 or less creates a new document instead.
                        document = aContext.StoredDocuments.Include(s => s.StoredDocumentBinary).FirstOrDefault(s => s.StoredDocumentID == aUnsavedChanges.StoredDocumentID);

                        aContext.Entry(document).State = EntityState.Modified;
                    }
                    else
                    {
                        // New documents get creation date and creator from the current user, and
                        // are added to the context so the first SaveChanges inserts them and
                        // assigns StoredDocumentID.
                        document = new StoredDocument();

                        document.CreationDate = DateTime.Now;

                        document.CreatedByID = aEnvironment.CurrentUserId;
                        document.CreatedBy = aContext.Users.FirstOrDefault(s => s.UserID == aEnvironment.CurrentUserId);

                        aContext.StoredDocuments.Add(document);

                        aContext.Entry(document).State = EntityState.Added;
                    }


                    #region Update Document Binary

                    // A new BinaryDocument is created only when original or modified bytes change
                    // and the document has none yet. An existing binary is marked Modified
                    // instead. If no binary change is flagged and no binary exists, the document
                    // stays without one.
                    if ((aUnsavedChanges.ChangeTo_OriginalDocument || aUnsavedChanges.ChangeTo_ModifiedDocument) && document.StoredDocumentBinary == null)
                    {
                        documentBinary = new BinaryDocument();

                        aContext.Entry(documentBinary).State = EntityState.Added;

                        document.StoredDocumentBinary = documentBinary;

                        document.StoredDocumentBinary.CreationDate = DateTime.Now;

                        document.StoredDocumentBinary.CreatedByID = aEnvironment.CurrentUserId;
                        document.StoredDocumentBinary.CreatedBy = aContext.Users.FirstOrDefault(s => s.UserID == aEnvironment.CurrentUserId);
                    }
                    else
                    {
                        if (document.StoredDocumentBinary != null)
                            aContext.Entry(document.StoredDocumentBinary).State = EntityState.Modified;
                    }

                    // Reaching this line with either binary flag set means the block above has
                    // made sure StoredDocumentBinary is not null, so these assignments can
                    // dereference it.
                    if (aUnsavedChanges.ChangeTo_OriginalDocument)
                    {
                        document.StoredDocumentBinary.OriginalDocument = aUnsavedChanges.OriginalDocument;
                    }

                    if (aUnsavedChanges.ChangeTo_ModifiedDocument)
                    {
                        document.StoredDocumentBinary.ModifiedDocument = aUnsavedChanges.ModifiedDocument;
                    }
                    #endregion

                    #region Update StoredDocument with Instances

                    // Each ChangeTo_ flag decides whether a field is copied, so unflagged values
                    // on the unsaved changes are ignored. When the flag is set, both the foreign
                    // key and the navigation entity are assigned, and the entity is looked up by
                    // that ID.
                    if (aUnsavedChanges.ChangeTo_ReportID)
                    {
                        document.ReportID = aUnsavedChanges.ReportID;
                        // ReportStatusModel is included because the status auto-fill further down
                        // reads Report.ReportStatusModel.DisplayName.
                        document.Report = aContext.Reports.Include(s => s.ReportStatusModel).FirstOrDefault(s => s.ReportID == aUnsavedChanges.ReportID);
                    }

                    if (aUnsavedChanges.ChangeTo_ReportCollectionID)
                    {
                        document.ReportCollectionID = aUnsavedChanges.ReportCollectionID;
                        document.ReportCollection = aContext.ReportCollections.FirstOrDefault(s => s.ReportCollectionID == aUnsavedChanges.ReportCollectionID);
                    }

                    if (aUnsavedChanges.ChangeTo_ProjectID)
                    {
                        document.ProjectID = aUnsavedChanges.ProjectID;
                        document.Project = aContext.Projects.FirstOrDefault(s => s.ProjectID == aUnsavedChanges.ProjectID);
                    }
                    #endregion

                    #region Update StoredDocument with parent

                    if (aUnsavedChanges.ChangeTo_ParentDocumentID)
                    {
                        document.ParentDocumentID = aUnsavedChanges.ParentDocumentID;
                        // The parent is looked up in the same context. If no row matches,
                        // ParentDocument becomes null while ParentDocumentID still holds the
                        // requested value.
                        document.ParentDocument = aContext.StoredDocuments.FirstOrDefault(s => s.StoredDocumentID == aUnsavedChanges.ParentDocumentID);
                    }
                    #endregion

                    #region Update StoredDocument with miscellaneous Information

                    if (aUnsavedChanges.ChangeTo_StoredDocumentDescription)
                    {
                        document.StoredDocumentDescription = aUnsavedChanges.StoredDocumentDescription;
                    }

                    if (aUnsavedChanges.ChangeTo_StoredDocumentFileSize)
                    {
                        document.StoredDocumentFileSize = aUnsavedChanges.StoredDocumentFileSize;
                    }


                    if (aUnsavedChanges.ChangeTo_StoredDocumentOriginalFileExtension)
                    {
                        document.StoredDocumentOriginalFileExtension = aUnsavedChanges.StoredDocumentOriginalFileExtension;
                    }

                    if (aUnsavedChanges.ChangeTo_StoredDocumentOriginalFileName)
                    {
                        document.StoredDocumentOriginalFileName = aUnsavedChanges.StoredDocumentOriginalFileName;
                    }

                    if (aUnsavedChanges.ChangeTo_StoredDocumentOriginalPath)
                    {
                        document.StoredDocumentOriginalPath = aUnsavedChanges.StoredDocumentOriginalPath;
                    }

                    // The print type must be assigned before the auto-fill switch below, because
                    // that switch reads the already updated StoredDocumentPrintType.
                    if (aUnsavedChanges.ChangeTo_StoredDocumentPrintType)
                    {
                        document.StoredDocumentPrintType = aUnsavedChanges.StoredDocumentPrintType;
                    }

                    if (aUnsavedChanges.ChangeTo_StoredDocumentType)
                    {
                        document.StoredDocumentType = aUnsavedChanges.StoredDocumentType;
                    }

                    // The status is copied from the report's status model only when the document
                    // has a report with a loaded status model. Its print type must also be one of
                    // the six listed cases. For All or any other value the status is left
                    // unchanged.
                    if (aUnsavedChanges.ChangeTo_AutoFillStoredDocumentStatus)
                    {
                        if (document.Report != null && document.Report.ReportStatusModel != null)
                        {
                            switch (document.StoredDocumentPrintType)
                            {
                                case PrintDocumentType.Report:
                                case PrintDocumentType.Email:
                                case PrintDocumentType.PreparedReport:
                                case PrintDocumentType.EmailEml:
                                case PrintDocumentType.TailoredEMailEml:
                                case PrintDocumentType.TailoredEMail:
                                    {
                                        document.StoredDocumentStatus = document.Report.ReportStatusModel.DisplayName;
                                    }
                                    break;
                                case PrintDocumentType.All:
                                default:
                                    {

                                    }
                                    break;
                            }
                        }
                    }
                    #endregion

                    ///
                    /// No Instances?
                    /// ==> Use temporary sync external value 
                    ///     to fill all external sync IDs of 
                    ///     instances that will be linked to 
                    ///     StoredDocument later
                    if (!string.IsNullOrWhiteSpace(aTemporarySyncValue) && !aLinkSynchedValues)
                    {
                        document.SyncExternalID = aTemporarySyncValue;
                    }

                    #region Update Modification Fields
                    // The modification fields are set on every call, even when no ChangeTo_ flag
                    // is set, so a save always marks the document as touched by the current user.
                    document.LastModifiedDate = DateTime.Now;
                    document.LastModifiedByID = aEnvironment.CurrentUserId;
                    document.LastModifiedBy = aContext.Users.FirstOrDefault(s => s.UserID == aEnvironment.CurrentUserId);

                    if (aUnsavedChanges.ChangeTo_OriginalDocument || aUnsavedChanges.ChangeTo_ModifiedDocument)
                    {
                        // The binary gets the same LastModifiedDate value as the document, so the
                        // two timestamps match. This happens only when bytes were actually
                        // changed.
                        if (document.StoredDocumentBinary != null)
                        {
                            document.StoredDocumentBinary.LastModifiedDate = document.LastModifiedDate;
                            document.StoredDocumentBinary.LastModifiedByID = aEnvironment.CurrentUserId;
                            document.StoredDocumentBinary.LastModifiedBy = aContext.Users.FirstOrDefault(s => s.UserID == aEnvironment.CurrentUserId);

                            documentBinary = document.StoredDocumentBinary;
                        }
                    }

                    #endregion
                }
                catch (Exception ex)
                {
                    // Preparation failures return before any SaveChanges, so only the transaction
                    // opened above has to be rolled back.
                    RollbackTransactions(dbTransaction);

                    aStatus = Status_ReportSaving.Error_SavingBasicInformation_ToPhenix;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocument()", "Error preparing StoredDocument.", ex);
                    return new Tuple<bool, int>(false, 0);
                }
                #endregion


                #region Save Modified Document


                try
                {
                    // First save. It inserts or updates the document and binary and generates
                    // their database keys.
                    aContext.SaveChanges();

                    // The first SaveChanges must run before this line, because only then does the
                    // binary row have its database-generated key. Without it,
                    // StoredDocumentBinaryID would be copied as zero. A document without a binary
                    // row keeps a null StoredDocumentBinaryID.
                    if (document.StoredDocumentBinary != null)
                        document.StoredDocumentBinaryID = document.StoredDocumentBinary.BinaryDocumentID;

                    // The document is marked Modified again so the second SaveChanges writes the
                    // copied StoredDocumentBinaryID.
                    aContext.Entry(document).State = EntityState.Modified;
                    aContext.SaveChanges();

                    ///
                    /// Fill Parent IDs
                    /// ==> Fill instances with temporary 
                    ///     parents based on set temporary
                    ///     value on StoredDocument & link value
                    if (!string.IsNullOrWhiteSpace(aTemporarySyncValue) & aLinkSynchedValues)
                    {
                        // ToList loads the matching rows before the loop changes them, so the
                        // query is not enumerated while entities are modified.
                        foreach (var tempDocument in aContext.StoredDocuments.Where(s => s.SyncExternalID == aTemporarySyncValue).ToList())
                        {
                            tempDocument.ParentDocumentID = document.StoredDocumentID;

                            tempDocument.SyncExternalID = null;

                            aContext.Entry(tempDocument).State = EntityState.Modified;
                        }

                        // Third save, inside the same transaction, so the parent links are
                        // committed or rolled back together with the document.
                        aContext.SaveChanges();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the three saves rolls back all of them. The document row
                    // therefore never exists without its binary key or parent links.
                    RollbackTransactions(dbTransaction);

                    aStatus = Status_ReportSaving.Error_Unspecified_ToPhenix;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocument()", "Could not save StoredDocument.", ex);
                    return new Tuple<bool, int>(false, 0);
                }
                #endregion


                #region WorkLog
                /// 
                /// [Began - WorkLog] Documenting Save Activity
                /// 
                try
                {
                    // The log message depends on DocumentLevel, not on which IDs are filled. With
                    // level Report but no ReportID, ReportID.Value throws, and the catch below
                    // logs a work-log error. Levels other than the four listed write no entry.
                    switch (aUnsavedChanges.DocumentLevel)
                    {
                        case StoredDocumentLevel.Report:
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.New,
                                    message: $"Storing Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} to Database for ReportId {document.ReportID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            break;
                        case StoredDocumentLevel.ReportCollection:
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.New,
                                    message: $"Storing Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} to Database for ReportCollectionId {document.ReportCollectionID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            break;
                        case StoredDocumentLevel.Project:
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.New,
                                    message: $"Storing Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} to Database for ProjectId {document.ProjectID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            break;
                        case StoredDocumentLevel.Global:
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.New,
                                    message: $"Storing new Global Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} to Database.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A work-log failure does not return early. The document changes are still
                    // committed below.
                    aStatus = Status_ReportSaving.Error_SavingWorkLog_ToPhenix;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocument()", "Error while commit StoredDocument-WorkLog.", ex);
                }
                #endregion

                #region Committing
                try
                {
                    aEnvironment.Log(ErrorLogLevel.Information, "XControllerSave.SaveStoredDocument()", "Committing to GartetixX.", null);

                    // Commit goes through CommitAndDispose on the context. If it throws, the
                    // status is set, the error is logged, the transaction is rolled back and
                    // (false, 0) is returned.
                    aContext.CommitAndDispose(dbTransaction);

                    aEnvironment.Log(ErrorLogLevel.Information, "XControllerSave.SaveStoredDocument()", "Committed to GartetixX", null);
                }
                catch (Exception ex)
                {
                    aStatus = Status_ReportSaving.Error_CommittingTransaction_ToPhenix;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocument()", "Error while commit Report Transaction to GartetixX.", ex);

                    RollbackTransactions(dbTransaction);

                    return new Tuple<bool, int>(false, 0);
                }
                #endregion

            }
            // Reached only after a successful commit. The result carries the document's generated
            // ID, which is positive once the first SaveChanges has inserted it.
            aStatus = Status_ReportSaving.Successfull;

            return new Tuple<bool, int>(true, document.StoredDocumentID);
        }

        /// <summary>
        /// Soft-deletes the given documents by setting IsDeleted, DeletedByID and DeletionDate in
        /// one transaction, logs one work-log entry per document, and commits. A null or empty ID
        /// list skips the transaction entirely. XControllerDelete.DeleteEntity is then still called
        /// and success is returned. The returned ID is always 0.
        /// </summary>
        private static Tuple<bool, int> SaveStoredDocumentIsDeleted(CurrentUserEnvironment aEnvironment, List<int> aStoredDocumentIds, Entities aContext, out Status_ReportSaving aStatus)
        {
            aStatus = Status_ReportSaving.NoErrors;

            // IDs that match no row are ignored, because only the rows that are found are marked
            // and logged.
            if (aStoredDocumentIds != null && aStoredDocumentIds.Any())
            {
                using (DbContextTransaction dbTransaction = aContext.Database.BeginTransaction())
                {
                    List<StoredDocument> storedDocuments = null;

                    #region Preprare StoredDocuments
                    try
                    {
                        ///
                        /// Load StoredDocuments and mark them as deleted
                        /// 
                        storedDocuments = aContext.StoredDocuments.Include(s => s.Report.ReportCollection).Include(s => s.StoredDocumentBinary).Where(s => aStoredDocumentIds.Contains(s.StoredDocumentID)).ToList();

                        // Rows are flagged rather than removed, so they stay in the table with the
                        // deleting user and time.
                        foreach (var document in storedDocuments)
                        {
                            document.IsDeleted = true;
                            document.DeletedByID = aEnvironment.CurrentUserId;
                            document.DeletionDate = DateTime.Now;
                        }
                    }
                    catch (Exception ex)
                    {
                        RollbackTransactions(dbTransaction);

                        aStatus = Status_ReportSaving.Error_SavingBasicInformation_ToPhenix;

                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocumentIsDeleted()", "Error preparing StoredDocument.", ex);
                        return new Tuple<bool, int>(false, 0);
                    }
                    #endregion


                    #region Save Modified Document


                    try
                    {
                        // A single SaveChanges writes the deletion flags for all documents
                        // together.
                        aContext.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        RollbackTransactions(dbTransaction);

                        aStatus = Status_ReportSaving.Error_Unspecified_ToPhenix;

                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocumentIsDeleted()", "Could not save StoredDocument.", ex);
                        return new Tuple<bool, int>(false, 0);
                    }
                    #endregion


                    #region WorkLog
                    /// 
                    /// [Began - WorkLog] Documenting Save Activity
                    /// 
                    try
                    {
                        // The first matching branch decides the message: report, then collection
                        // ID, then project ID, otherwise global. A document that has both a report
                        // and a collection is logged only under its report.
                        foreach (var document in storedDocuments)
                        {
                            if (document.Report != null)
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.Delete,
                                    message: $"Deleting stored Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} from Report: {document.Report.ReportCode} in CollectionId: {document.Report.ReportCollectionID} - ReportId: {document.ReportID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            else if (document.ReportCollectionID.HasValue)
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.Delete,
                                    message: $"Deleting stored Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} CollectionId: {document.ReportCollectionID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            else if(document.ProjectID.HasValue)
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.Delete,
                                    message: $"Deleting stored Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} ProjectId: {document.ProjectID.Value}.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                            else
                            {
                                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.StoredDocument, WorkLogMethod.Delete,
                                    message: $"Deleting stored Document Description: {document.GetDescription} FileName: {document.GetDocumentFileNameAndExtension} Type: {document.StoredDocumentType} Global.",
                                    referenceTableId: document.StoredDocumentID,
                                    databaseLogging: true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // As in the save method, a work-log failure is only logged, and the
                        // deletion flags are still committed.
                        aStatus = Status_ReportSaving.Error_SavingWorkLog_ToPhenix;

                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocumentIsDeleted()", "Error while commit Report-WorkLog.", ex);
                    }
                    #endregion

                    #region Committing
                    try
                    {
                        aEnvironment.Log(ErrorLogLevel.Information, "XControllerSave.SaveStoredDocumentIsDeleted()", "Committing to GartetixX.", null);

                        // After a successful commit the method falls through to DeleteEntity
                        // below. A failed commit returns (false, 0) before that call is reached.
                        aContext.CommitAndDispose(dbTransaction);

                        aEnvironment.Log(ErrorLogLevel.Information, "XControllerSave.SaveStoredDocumentIsDeleted()", "Committed to GartetixX", null);
                    }
                    catch (Exception ex)
                    {
                        aStatus = Status_ReportSaving.Error_CommittingTransaction_ToPhenix;

                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveStoredDocumentIsDeleted()", "Error while commit StoredDocument Transaction to GartetixX.", ex);

                        RollbackTransactions(dbTransaction);

                        return new Tuple<bool, int>(false, 0);
                    }
                    #endregion
                }
            }

            // This call runs after the transaction block, both after a commit and when the ID list
            // was null or empty.
            XControllerDelete.DeleteEntity(aEnvironment, null, aContext, true, true, false);

            aStatus = Status_ReportSaving.Successfull;

            return new Tuple<bool, int>(true, 0);
        }

        /// <summary>
        /// Returns the current database state of one report collection through the out parameter.
        /// An instance already tracked by the context is reused and reloaded, so it is not attached
        /// a second time. Otherwise the collection is queried with its setting. Returns false with
        /// a status for not found or on an exception. After an exception the out collection may
        /// still hold an instance fetched before the failure.
        /// </summary>
        public static bool RefreshReportCollectionFromContext(CurrentUserEnvironment aEnvironment, int aReportCollectionId, Entities aContext, out ReportCollection aReportCollection, out Status_ReportCollectionSaving aStatus)
        {
            aStatus = Status_ReportCollectionSaving.NoErrors;
            aReportCollection = null;

            try
            {
                // The tracker is searched for any state, so an entity loaded earlier through this
                // context is found even when it has pending changes.
                if (aContext.ChangeTracker.Entries<ReportCollection>().Any(s => s.Entity.ReportCollectionID == aReportCollectionId))
                {
                    aReportCollection = aContext.ChangeTracker.Entries<ReportCollection>().FirstOrDefault(s => s.Entity.ReportCollectionID == aReportCollectionId).Entity;
                }


                if (aReportCollection == null)
                {
                    // An untracked collection is queried with its setting included. If no row
                    // matches, the result stays null and the not-found branch below applies.
                    aReportCollection = aContext.ReportCollections.Include(s => s.ReportCollectionSetting).FirstOrDefault(s => s.ReportCollectionID == aReportCollectionId);
                }
                else
                {
                    // Reload overwrites the tracked entity's values with the database row, so
                    // unsaved edits made on it through this context are discarded.
                    aContext.Entry(aReportCollection).Reload();


                    // A setting that is not loaded is fetched by query. A setting that is already
                    // loaded is reloaded, so it also reflects the database.
                    if (aReportCollection.ReportCollectionSetting == null)
                    {
                        aReportCollection.ReportCollectionSetting = aContext.ReportCollectionSettings.FirstOrDefault(s => s.ReportCollectionSettingID == aReportCollectionId);
                    }
                    else
                    {
                        aContext.Entry(aReportCollection.ReportCollectionSetting).Reload();
                    }


                }

                // This check covers both paths, and in practice only the query path can produce
                // null here.
                if (aReportCollection == null)
                {
                    aStatus = Status_ReportCollectionSaving.Error_ReportCollectionNotFound;

                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.RefreshReportCollectionFromContext", $"No ReportCollection with ReportCollectionID {aReportCollectionId} found. ", null);

                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception, from the tracker search, the query or a Reload, ends here and
                // returns false with the fetching error status.
                aStatus = Status_ReportCollectionSaving.Error_FetchingReportCollectionFromDatabase;

                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.RefreshReportCollectionFromContext", $"Error while fetching and refreshing ReportCollectionID {aReportCollectionId}. ", ex);

                return false;
            }

            // True means aReportCollection is non-null and was fetched or reloaded during this
            // call.
            return true;
        }
    }
}
