/*
 * Persists template entities and measurement points through Entity Framework 6 and offers small
 * helpers for logs, rollback and tracker cleanup. SaveTemplateX works out the template kind and
 * loads the stored row or creates a new one. It then copies the changed properties, saves, writes
 * a work log and commits, all inside one database transaction whose failure points roll back and
 * report a status. SaveMeasurementPoint shares CurrentState.GlobalContext with other callers, so
 * it runs only while holding GlobalContextThrottler. It keeps unfinished points in the
 * environment's MeasurementPoints list between a start call and an end call.
 */
using System;
using System.Collections.Generic;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.EntityLogging;
using Gartetix.GartetixX.Log;
using EventArgs = System.EventArgs;
using LogMethod = Gartetix.GartetixX.EntityLogging.LogMethod;
using LogType = Gartetix.GartetixX.EntityLogging.LogType;
using Entities = Gartetix.GartetixX.Data.Entities;
using Nullable = System.Nullable;
using System.Collections.Concurrent;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using DevExpress.XtraRichEdit;
using Size = System.Drawing.Size;
using System.Data;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Timer = System.Timers.Timer;
using System.Diagnostics.Eventing.Reader;
using Gartetix.GartetixX.Data.UnsavedChanges;
using Gartetix.GartetixX.Data;
using System.Text.Json;
using Gartetix.GartetixX.Constants;

namespace Gartetix.GartetixX.Data
{
    public static partial class XControllerSave
    {
        /// <summary>
        /// Created once, when the static class is first initialized, and then shared by every
        /// caller of this class.
        /// </summary>
        private static Entities _specialContext = CurrentState.GetDefaultEntities(false);

        #region FastSave definitions

        //Zähler definieren:
        public static int StepsToCompleteReportItemSave = 16;

        public static int SaveReportItemContent_Steps = 10;

        public static int SaveNewReportItemImages_Steps = 15;

        public static int SaveReportItemAddReportItemDocuments_Steps = 13;

        public static int SaveReportItemDocumentFromProtocollView_Steps = 5;

        public static int SaveTaskItem_Steps = 22;

        public static int SaveComment_Steps = 14;

        public static int SaveRequest_Steps = 11;

        public static int SaveUserTaskWatchItem_Steps = 7;

        #endregion
        /// <summary>
        /// Saves a header/footer, core data, participant, chapter or report item chain template inside a transaction.
        /// Returns false on any failure and leaves the cause in aStatus. aSavedTemplate receives
        /// the tracked entity that was written.
        /// </summary>
        public static bool SaveTemplateX(CurrentUserEnvironment aEnvironment, TemplateXBase aTemplate, Entities aContext,
            out TemplateXBase aSavedTemplate, out Status_TemplateSaving aStatus)
        {
            aStatus = Status_TemplateSaving.NoErrors;
            aSavedTemplate = null;
            bool lResult = true;
            TemplateType lSaveType = TemplateType.NoneSelected;

            try
            {
                #region Check TemplateType

                // The entity's own type is compared, so an EF proxy of a template read from the context is recognised.
                Type lTemplateType = System.Data.Entity.Core.Objects.ObjectContext.GetObjectType(aTemplate.GetType());
                // Each branch maps one concrete template class to its TemplateType. Any other
                // class leaves lSaveType at NoneSelected, which the check below rejects.
                if (lTemplateType == typeof(TemplateHeaderFooter))
                {
                    lSaveType = TemplateType.HeaderAndFooter;
                }
                else if (lTemplateType == typeof(TemplateReportCoreData))
                {
                    lSaveType = TemplateType.ReportCoreData;
                }
                else if (lTemplateType == typeof(TemplateParticipant))
                {
                    lSaveType = TemplateType.Participant;
                }
                else if (lTemplateType == typeof(TemplateChapter))
                {
                    lSaveType = TemplateType.Chapter;
                }
                else if (lTemplateType == typeof(TemplateReportItemChain))
                {
                    lSaveType = TemplateType.ReportItemChain;
                }
                // Throwing here goes straight to the outer catch before any transaction is opened.
                // The method then returns false with Error_Unspecified.
                if (lSaveType == TemplateType.NoneSelected ||
                    lSaveType == TemplateType.AddressExport)
                {
                    throw new Exception("Template type not recognized. Type: " + lSaveType.ToString());
                }
                #endregion Check TemplateType

                #region Database operation

                // Every database step below runs in this transaction. Each failing step rolls it
                // back itself, sets its own status and rethrows, so the outer catch only has to
                // set the result to false.
                using (var lDbcxTransaction = aContext.Database.BeginTransaction())
                {
                    var lSavedTemplateType = WorkLogMethod.Edit;
                    var lIsXMLOnly = false;

                    #region Refresh potentially edited Template

                    // An existing template is reloaded from aContext into aSavedTemplate, so the
                    // edits are applied to the tracked entity and not to the caller's object. If
                    // the reload fails, the status it wrote is kept, because the outer catch only
                    // replaces NoErrors.
                    if (aTemplate.TemplateID > 0)
                    {
                        bool lSuccess = RefreshTemplateFromContext(aEnvironment, aTemplate.TemplateID, lSaveType,
                            aContext, out aSavedTemplate, out aStatus);
                        if (!lSuccess)
                        {
                            throw new Exception("Error refreshing Template.");
                        }

                    }

                    #endregion

                    #region Prepare Template and Properties

                    // TemplateID 0 marks a new template. The matching entity is created and added
                    // to its own DbSet, and the work log is switched to the New method.
                    if (aTemplate.TemplateID == 0)
                    {
                        lSavedTemplateType = WorkLogMethod.New;
                        switch (lSaveType)
                        {
                            case TemplateType.HeaderAndFooter:
                                aSavedTemplate = new TemplateHeaderFooter();
                                aContext.TemplateHeaderFooter.Add((TemplateHeaderFooter)aSavedTemplate);
                                break;
                            case TemplateType.ReportCoreData:
                                aSavedTemplate = new TemplateReportCoreData();
                                aContext.TemplateReportCoreData.Add((TemplateReportCoreData)aSavedTemplate);
                                break;
                            case TemplateType.Participant:
                                aSavedTemplate = new TemplateParticipant();
                                aContext.TemplateParticipants.Add((TemplateParticipant)aSavedTemplate);
                                break;
                            case TemplateType.Chapter:
                                aSavedTemplate = new TemplateChapter();
                                aContext.TemplateChapters.Add((TemplateChapter)aSavedTemplate);
                                break;
                            case TemplateType.ReportItemChain:
                                aSavedTemplate = new TemplateReportItemChain();
                                aContext.TemplateReportItemChains.Add((TemplateReportItemChain)aSavedTemplate);
                                break;
                        }

                        // Creation stamps are set only for new rows. An edited template keeps its
                        // original creator and creation date.
                        aSavedTemplate.CreationDate = DateTime.Now;
                        aSavedTemplate.CreatedByID = aEnvironment.CurrentUser.UserID;
                    }

                    // Each property is copied only when it differs from the stored value.
                    try
                    {
                        // "Common" properties

                        if (aSavedTemplate.TemplateShort != aTemplate.TemplateShort)
                        {
                            aSavedTemplate.TemplateShort = aTemplate.TemplateShort;
                        }

                        if (aSavedTemplate.TemplateLong != aTemplate.TemplateLong)
                        {
                            aSavedTemplate.TemplateLong = aTemplate.TemplateLong;
                        }

                        if (aSavedTemplate.TemplateDescription != aTemplate.TemplateDescription)
                        {
                            aSavedTemplate.TemplateDescription = aTemplate.TemplateDescription;
                        }

                        if (aSavedTemplate.TemplateXML != aTemplate.TemplateXML)
                        {
                            // lIsXMLOnly turns true whenever the XML differs, even if other
                            // properties changed as well. It only picks the wording of the work
                            // log message.
                            aSavedTemplate.TemplateXML = aTemplate.TemplateXML;
                            lIsXMLOnly = true;
                        }
                        // Special properties

                        // Chapter

                        if (lSaveType == TemplateType.Chapter)
                        {
                            // Both casts hold because lSaveType is Chapter only when the incoming
                            // template's type is TemplateChapter, and aSavedTemplate was created
                            // or reloaded for that same type.
                            if (((TemplateChapter)aSavedTemplate).SubChapterStylesAsString !=
                                ((TemplateChapter)aTemplate).SubChapterStylesAsString)
                            {
                                ((TemplateChapter)aSavedTemplate).SubChapterStylesAsString =
                                    ((TemplateChapter)aTemplate).SubChapterStylesAsString;
                            }
                        }

                        // Save Informations

                        aSavedTemplate.LastModifiedByID = aEnvironment.CurrentUserId;
                        aSavedTemplate.LastModifiedDate = DateTime.Now;
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lDbcxTransaction);
                        aStatus = Status_TemplateSaving.Error_PreparingProperties;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveTemplateX",
                            string.Format("Error preparing TemplateID: {0} Type: {1}.",
                                aTemplate.TemplateID,
                                lSaveType));
                        throw;
                    }

                    #endregion Prepare Template and Properties

                    #region Save DB Context Changes

                    try
                    {
                        // Saving inside the transaction gives a new template its TemplateID. The
                        // work log below relies on it, while the transaction can still be rolled
                        // back.
                        aContext.SaveChanges();

                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lDbcxTransaction);

                        aStatus = Status_TemplateSaving.Error_SaveChanges;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveTemplateX",
                            string.Format("Could not save TemplateID: {0} Type:{1}", aTemplate.TemplateID,
                                lSaveType));
                        throw;
                    }

                    #endregion Save DB Context Changes
                    #region Save Worklog

                    // Work log failures are logged and swallowed, so the commit still runs.
                    // Error_SavingWorkLog stays in aStatus only if the commit fails too, because
                    // success overwrites it with Successfull.
                    try
                    {
                        string lWMessage = string.Empty;
                        switch (lSavedTemplateType)
                        {
                            case WorkLogMethod.New:
                                lWMessage = string.Format("New Template-{0} with Short {1} created.",
                                    lSaveType,
                                    aSavedTemplate.TemplateShort);
                                break;
                            case WorkLogMethod.Edit:
                                if (lIsXMLOnly == true)
                                {
                                    lWMessage = string.Format("Updating Template-{0} with short {1}. Xml was edited.",
                                        lSaveType,
                                        aSavedTemplate.TemplateShort);
                                }
                                else
                                {
                                    lWMessage = string.Format("Updating Template-{0} with short {1}.",
                                        lSaveType,
                                        aSavedTemplate.TemplateShort);
                                }
                                break;
                        }

                        // The entry is written with the same context and is flagged to be saved in
                        // the background.
                        WorkLogger.Instance.Log(aEnvironment,
                            aContext,
                            WorkLogModule.Templates,
                            lSavedTemplateType,
                            lWMessage,
                            aTemplateId: aSavedTemplate.TemplateID,
                            aSaveInBackground: true);
                    }
                    catch (Exception ex)
                    {
                        // Not quite so important... 
                        aStatus = Status_TemplateSaving.Error_SavingWorkLog;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveTemplateX",
                            "Error while commit Template-WorkLog.", ex);
                    }

                    #endregion
                    #region Complete transaction

                    try
                    {
                        aEnvironment.Log(ErrorLogLevel.Debug, "XControllerSave.SaveTemplateX",
                            "Committing to GartetixX.");

                        // If the commit throws, the transaction is rolled back and the exception
                        // is passed on to the outer catch, which returns false with
                        // Error_CommittingTransaction.
                        aContext.CommitAndDispose(lDbcxTransaction);

                        aEnvironment.Log(ErrorLogLevel.Debug, "XControllerSave.SaveTemplateX",
                            "Committed to GartetixX");
                    }
                    catch (Exception)
                    {
                        aStatus = Status_TemplateSaving.Error_CommittingTransaction;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveTemplateX",
                            "Error while commit Template Transaction to GartetixX.");
                        RollbackTransactions(lDbcxTransaction);
                        throw;
                    }

                    #endregion Complete transaction

                    // Reached only after a successful commit. It replaces any status set earlier,
                    // including a work log error.
                    aStatus = Status_TemplateSaving.Successfull;
                }

                #endregion Database operation
            }
            catch (Exception ex)
            {
                lResult = false;
                // A status set by a failing step, such as Error_SaveChanges, is left in place.
                // Only a failure without its own status becomes Error_Unspecified.
                if (aStatus == Status_TemplateSaving.NoErrors)
                {
                    aStatus = Status_TemplateSaving.Error_Unspecified;
                }

                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveTemplateX",
                    string.Format("Error saving TemplateX with TemplateID: {0} Type: {1}.",
                        aTemplate.TemplateID,
                        lSaveType), ex);
            }

            return lResult;
        }
        

        /// <summary>
        /// Records the start or end of one measurement for the current user, keyed by type,
        /// subtype, entity ID and table name. Callers do not wait for it, and errors end up only in
        /// the environment log. A start-only call opens a point, and a later end-only call with the
        /// same keys closes it.
        /// </summary>
        public static async void SaveMeasurementPoint(CurrentUserEnvironment aEnvironment,
            MeasurementPointType aMeasureType,
            DateTime? aMeasurementStart,
            DateTime? aMeasurementEnd,
            MeasurementPointSubType aMeasureSubType = MeasurementPointSubType.None,
            int? aMeasuredEntityId = default,
            string aMeasuredEntityTableName = default)
        {
            try
            {
                // GlobalContext is shared, so the semaphore gives one caller at a time exclusive
                // use of it until the finally block releases it.
                await CurrentState.GlobalContextThrottler.WaitAsync();

                // The switch is cached on the environment after the first query. Measurement
                // counts as active whenever at least one Settings row has this name and category,
                // whatever value that row holds.
                if (!aEnvironment.SetMeasurementPoints.HasValue)
                {
                    // Prepare query
                    var lQuery = "SELECT * FROM Settings " +
                                 "WHERE SettingName = 'MeasurementModeActive' " +
                                 "AND SettingCategory = 'MeasurementMode'";
                    var lResult = new HashSet<Setting>(CurrentState.GlobalContext.Database.SqlQuery<Setting>(lQuery));

                    aEnvironment.SetMeasurementPoints = lResult is not null && lResult.Any();
                }

                if (aEnvironment.SetMeasurementPoints.HasValue)
                {
                    if (aEnvironment.SetMeasurementPoints.Value)
                    {
                        // Looks for an open point with the same keys, started earlier for this
                        // user. Because nullable keys are compared with ==, a null entity ID
                        // matches only another null.
                        var lMeasurementPoint = aEnvironment.MeasurementPoints.FirstOrDefault(
                                s => s.MeasureType == aMeasureType &&
                                     s.CreatedByID == aEnvironment.CurrentUserId &&
                                     s.MeasuredEntityId == aMeasuredEntityId &&
                                     s.MeasuredEntityTableName == aMeasuredEntityTableName &&
                                     s.MeasureSubType == aMeasureSubType
                            );

                        if (lMeasurementPoint == null)
                        {
                            // A new point starts at the database minimum date and ends at
                            // DateTime.MaxValue. The MaxValue end marks it as not yet finished.
                            lMeasurementPoint = new MeasurementPoint
                            {
                                CreatedByID = aEnvironment.CurrentUserId,
                                CreationDate = DateTime.Now,
                                MeasurementStart = GartetixConstant.DateTimeDbMinValue,
                                MeasurementEnd = DateTime.MaxValue,
                                MeasureType = aMeasureType,
                                MeasureSubType = aMeasureSubType,
                                MeasuredEntityId = aMeasuredEntityId,
                                MeasuredEntityTableName = aMeasuredEntityTableName
                            };
                        }

                        // The point is kept in the environment list so that a later end call finds
                        // the same object.
                        if (!aEnvironment.MeasurementPoints.Contains(lMeasurementPoint))
                        {
                            aEnvironment.MeasurementPoints.Add(lMeasurementPoint);
                        }

                        if (aMeasurementStart.HasValue)
                        {
                            lMeasurementPoint.MeasurementStart = aMeasurementStart.Value;
                        }

                        if (aMeasurementEnd.HasValue)
                        {
                            // Setting an end finishes the point and removes it from the list. The
                            // next start call with the same keys therefore creates a new point and
                            // does not reuse this one.
                            lMeasurementPoint.MeasurementEnd = aMeasurementEnd.Value;

                            if (aEnvironment.MeasurementPoints.Contains(lMeasurementPoint))
                            {
                                aEnvironment.MeasurementPoints.Remove(lMeasurementPoint);
                            }
                        }

                        // A point saved by an earlier call has an ID but is no longer tracked,
                        // because the context is detached after every save. It is attached again
                        // and marked Modified so its changed times are written. Example: a start
                        // call inserts the point, and the end call with the same keys then updates
                        // that row.
                        if (lMeasurementPoint.MeasurementPointID > 0)
                        {
                            CurrentState.GlobalContext.MeasurementPoints.Attach(lMeasurementPoint);
                            CurrentState.GlobalContext.Entry(lMeasurementPoint).State = EntityState.Modified;
                        }
                        else
                        {
                            CurrentState.GlobalContext.MeasurementPoints.Add(lMeasurementPoint);
                            CurrentState.GlobalContext.Entry(lMeasurementPoint).State = EntityState.Added;
                        }

                        // Check for broken MeasurementPoints and remove it
                        var lOverdueDateTime = DateTime.Now.AddDays(-1);

                        if (CurrentState.GlobalContext.MeasurementPoints.Any(s =>
                                s.MeasurementEnd.Year == DateTime.MaxValue.Year &&
                                s.MeasurementStart <= lOverdueDateTime)) // ... "InfinityDate" !!!
                        {
                            var lBrokenMeasurementPoints = CurrentState.GlobalContext.MeasurementPoints.Where(s =>
                                s.MeasurementEnd.Year == DateTime.MaxValue.Year &&
                                s.MeasurementStart <=
                                lOverdueDateTime).ToList(); // ... "InfinityDate" !!! Older than yesterday

                            foreach (var lBrokenMeasurementPoint in lBrokenMeasurementPoints)
                            {
                                // The queried points are tracked by the context, so marking them
                                // Deleted removes them in the SaveChanges below, together with the
                                // current point's insert or update.
                                CurrentState.GlobalContext.Entry(lBrokenMeasurementPoint).State = EntityState.Deleted;
                            }

                            aEnvironment.Log(ErrorLogLevel.Warning, "MeasurementPoints",
                                $"{lBrokenMeasurementPoints.Count} broken MeasurementPoint(s) were removed from Database.");
                        }

                        CurrentState.GlobalContext.SaveChanges();
                        // Detaching everything after the save keeps the shared context from
                        // holding on to entities between calls. Because of this, a later call has
                        // to attach a point again.
                        CurrentState.GlobalContext.DetachAll(true);
                    }
                }
            }
            catch (Exception ex)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveMeasurementPoint",
                    $"Error while saving MeasurementPoint: {aMeasureType} for User: {aEnvironment.CurrentUserId}", ex);
            }
            finally
            {
                CurrentState.GlobalContextThrottler.Release();
            }
        }

        /// <summary>
        /// Builds the log object for the entity kind. For any kind other than ReportItem or
        /// TaskItem the result is null. Only the ReportItem log uses the environment, report ID,
        /// report code and sub-entity; the TaskItem log gets just module, method, type and the from
        /// and to values.
        /// </summary>
        private static ItemLog CreateLogByType(CurrentUserEnvironment aEnvironment, LogModule aModule, LogMethod aMethod,
            LogType aType, string aEntityChangeFrom, string aEntityChangeTo, EntityModelType aEntityType,
            string aSubEntity = null, int aReportId = 0, string aReportCode = null)
        {
            ItemLog lLogCreation = null;
            switch (aEntityType)
            {
                case EntityModelType.ReportItem:
                    lLogCreation = new ReportItemLog(aEnvironment, aModule, aMethod, aType, aEntityChangeFrom,
                        aEntityChangeTo, aReportId, aReportCode, null, aSubEntity);
                    break;
                case EntityModelType.TaskItem:
                    lLogCreation = new TaskItemLog(aModule, aMethod, aType, aEntityChangeFrom, aEntityChangeTo);
                    break;
            }
            return lLogCreation;
        }

        /// <summary>
        /// Rolls back database transactions and disposes transactions.
        /// </summary>
        /// <param name="aDbcxtransaction">Database transaction to rollback.</param>
        private static void RollbackTransactions(DbContextTransaction aDbcxtransaction)
        {
            // The guard makes the call a no-op for a null transaction or one whose underlying
            // transaction or connection is gone. Callers can therefore call it from several error
            // paths without checking first.
            if (aDbcxtransaction != null && aDbcxtransaction.UnderlyingTransaction != null && aDbcxtransaction.UnderlyingTransaction.Connection != null)
            {
                aDbcxtransaction.Rollback();
                aDbcxtransaction.Dispose();
            }
        }

        /// <summary>
        /// Deletes outdated/useless entity states from the context.
        /// </summary>
        /// <param name="aContext">Database context that will be cleared of residue.</param>
        public static void CleanContextOfResidue(Entities aContext)
        {
            // Pending inserts and updates are dropped by detaching their entries. Deleted and
            // Unchanged entries stay tracked, so a following SaveChanges still runs pending
            // deletes.
            foreach (var lRedundantAddedEntity in aContext.ChangeTracker.Entries().Where(s => s.State == EntityState.Added))
            {
                lRedundantAddedEntity.State = EntityState.Detached;
            }
            foreach (var lRedundantModifiedEntity in aContext.ChangeTracker.Entries().Where(s => s.State == EntityState.Modified))
            {
                lRedundantModifiedEntity.State = EntityState.Detached;
            }
        }
    }
}
