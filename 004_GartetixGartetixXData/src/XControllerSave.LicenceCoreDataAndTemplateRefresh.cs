/*
 * Stores licence core data as six hidden admin Setting rows, and reloads a template entity by id
 * and type. The save method runs inside one database transaction. For each setting it looks up the
 * row by name, creates it under category "Licence" and group "Internal" when missing, or
 * overwrites its value when it differs, logging each step to both the environment log and
 * WorkLogger. The licence days and both licence counts are encrypted with StringCipher before
 * being stored and compared, and the licence type is stored as its integer value. SaveChanges and
 * the commit run only when some row was added or changed; any failure rolls back, sets a status
 * and returns false. The refresh method prefers an entity the context already tracks and reloads
 * it, otherwise it queries the matching set, and it reports the outcome through a status out
 * parameter.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using Gartetix.GartetixX.Crypto;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Chooses which template set RefreshTemplateFromContext searches. NoneSelected and
    /// AddressExport have no case there, so they fall to the default branch and are reported as an
    /// unrecognised type.
    /// </summary>
    public enum TemplateType
    {
        NoneSelected, Chapter, Participant, HeaderAndFooter,ReportCoreData, ReportItemChain, AddressExport
    }

    public static partial class XControllerSave
    {
        /// <summary>
        /// Writes each licence field into its own Setting row. Returns true when every stage
        /// succeeds, including when nothing differed and no save or commit was made. Returns false
        /// after any failure, with aStatus naming the stage that failed. aStatus starts as NoErrors
        /// and is promoted to Successfull only on the success path at the end.
        /// </summary>
        public static bool SaveAndUpdateLicenceCoreData(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicenceCoreData, Entities aContext, out Status_LicenceCoreSave aStatus)
        {
            aStatus = Status_LicenceCoreSave.NoErrors;
            // Any of the six blocks sets this when it adds a row or replaces a Value. It alone
            // decides whether SaveChanges and the commit run further down.
            var lIsChanged = false;

            // All six setting writes share this transaction, so a failure in a later block also
            // undoes the earlier ones. When no change is made, the transaction is never committed;
            // the using block simply disposes it.
            using (var lUserTransaction = aContext.Database.BeginTransaction())
            {
                // Outer try: each inner catch rolls back, records Error_SettingCreation and
                // rethrows. The catch at the end of this try then logs the exception with its
                // details and returns false, so the caller sees the status set inside.
                try
                {
                    // Setting names are the lookup key. A row is matched by SettingName alone, so
                    // if several rows share a name, the first one FirstOrDefault returns is the
                    // one updated.
                    const string lLicenceNumber = "LicenceNumber";

                    // Category and group given to every row this method creates, so all six
                    // licence settings sit together under Licence/Internal.
                    const string Licence = "Licence";
                    const string Internal = "Internal";

                    try
                    {
                        // Null here means this database has no row for the licence number yet.
                        var lSettingLicenceNumber =
                            aContext.Settings.FirstOrDefault(s =>
                            s.SettingName == lLicenceNumber);
                        // First-time path: log at warning level, write a work-log entry of kind
                        // New, then build the row.
                        if (lSettingLicenceNumber == null)
                        {
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceNumber-Setting first time. {aLicenceCoreData.LicenceNumber}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal LicenceNumber-Setting to {aLicenceCoreData.LicenceNumber}", aEnvironment.CurrentUserId);

                            // New rows are flagged AdminSetting, with every visibility flag false,
                            // and carry the incoming value directly.
                            lSettingLicenceNumber = new Setting()
                                                        {
                                                            AdminSetting = true,
                                                            isVisible = false,
                                                            isVisibleLaptop = false,
                                                            isVisibleCollab = false,
                                                            SettingCategory = Licence,
                                                            SettingGroup = Internal,
                                                            SettingName = lLicenceNumber,
                                                            Value = aLicenceCoreData.LicenceNumber
                                                        };

                            // Add only marks the row for insert; it reaches the database at
                            // SaveChanges further down, inside the same transaction.
                            aContext.Settings.Add(lSettingLicenceNumber);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceNumber.Value != aLicenceCoreData.LicenceNumber)
                        {
                            // Existing row with a different value: overwrite it and log the change
                            // as a Flow entry. An equal value leaves the row untouched and
                            // lIsChanged as it was.
                            lSettingLicenceNumber.Value = aLicenceCoreData.LicenceNumber;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting LicenceNumber-Setting to {aLicenceCoreData.LicenceNumber}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"LicenceNumber-Setting set to {aLicenceCoreData.LicenceNumber}", aEnvironment.CurrentUserId);
                            lIsChanged = true;
                        }
                    }
                    catch (Exception)
                    {
                        // The rollback happens here, before the rethrow, so the outer catch only
                        // has to log. The status set next survives because the outer catch does
                        // not change it.
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData",
                            $"Error LicenceNumber-Setting to " + aLicenceCoreData.LicenceNumber);
                        // A bare throw keeps the original stack trace for the outer handler's log
                        // entry.
                        throw;
                    }

                    try
                    {
                        // Same create-or-update step for the customer name, compared as plain text
                        // against the stored Value.
                        const string lLicenceCustomer = "LicenceCustomer";
                        var lSettingLicenceCustomer =
                            aContext.Settings.FirstOrDefault(s =>
                            s.SettingName == lLicenceCustomer);
                        if (lSettingLicenceCustomer == null)
                        {
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceCustomer-Setting first time. {aLicenceCoreData.LicenceCustomerName}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal LicenceCustomer-Setting to {aLicenceCoreData.LicenceCustomerName}", aEnvironment.CurrentUserId);
                            lSettingLicenceCustomer = new Setting()
                            {
                                AdminSetting = true,
                                isVisible = false,
                                isVisibleLaptop = false,
                                isVisibleCollab = false,
                                SettingCategory = Licence,
                                SettingGroup = Internal,
                                SettingName = lLicenceCustomer,
                                Value = aLicenceCoreData.LicenceCustomerName
                            };

                            aContext.Settings.Add(lSettingLicenceCustomer);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceCustomer.Value != aLicenceCoreData.LicenceCustomerName)
                        {
                            lSettingLicenceCustomer.Value = aLicenceCoreData.LicenceCustomerName;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting LicenceCustomer-Setting to {aLicenceCoreData.LicenceCustomerName}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"LicenceCustomer-Setting set to {aLicenceCoreData.LicenceCustomerName}", aEnvironment.CurrentUserId);
                            lIsChanged = true;

                        }
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Error LicenceCustomer-Setting to " + aLicenceCoreData.LicenceCustomerName);
                        throw;
                    }

                    try
                    {
                        // The licence type is stored as its numeric value: an enum member with
                        // value 2 becomes "2". The log messages show the member name instead, via
                        // ToString on the enum.
                        var lLicenceTypeString = ((int)aLicenceCoreData.LicenceType).ToString();
                        const string LicenceType = "LicenceType";
                        // The null check that follows shares a line with this lookup; it belongs
                        // to this block.
                        var lSettingLicenceType =
                            aContext.Settings.FirstOrDefault(s =>
                            s.SettingName == LicenceType); if (lSettingLicenceType == null)
                        {
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceType-Setting first time. {aLicenceCoreData.LicenceType.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal LicenceType-Setting to {aLicenceCoreData.LicenceType.ToString()}", aEnvironment.CurrentUserId);
                            lSettingLicenceType = new Setting()
                            {
                                AdminSetting = true,
                                isVisible = false,
                                isVisibleLaptop = false,
                                isVisibleCollab = false,
                                SettingCategory = Licence,
                                SettingGroup = Internal,
                                SettingName = LicenceType,
                                Value = lLicenceTypeString
                            };

                            aContext.Settings.Add(lSettingLicenceType);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceType.Value != lLicenceTypeString)
                        {
                            // Comparison and storage both use the numeric string, so a stored "2"
                            // matches an incoming type with value 2.
                            lSettingLicenceType.Value = lLicenceTypeString;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting LicenceType-Setting to {aLicenceCoreData.LicenceType.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"LicenceType-Setting set to {aLicenceCoreData.LicenceType.ToString()}", aEnvironment.CurrentUserId);
                            lIsChanged = true;

                        }
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Error LicenceType-Setting to " + aLicenceCoreData.LicenceType.ToString());
                        throw;
                    }

                    try
                    {
                        const string LicenceDays = "LicenceDays";

                        // Days are stored encrypted. The number is turned into text, for example
                        // 365 into "365", and encrypted with StringCipher under the pass phrase
                        // from CryptoTools. The stored Value is then compared with this ciphertext
                        // rather than with the number, so the row is rewritten whenever the two
                        // encrypted strings differ.
                        var lLicenceDaysEncrypted = StringCipher.Encrypt(aLicenceCoreData.LicenceDays.ToString(), CryptoTools.GetInternalLicencePassPhrase());
                        var lSettingLicenceDays =
                            aContext.Settings.FirstOrDefault(s =>
                            s.SettingName == LicenceDays); if (lSettingLicenceDays == null)
                        {
                            // The log messages carry the plain day count, not the ciphertext.
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceDays-Setting first time. {aLicenceCoreData.LicenceDays.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal LicenceDays-Setting to {aLicenceCoreData.LicenceDays.ToString()}", aEnvironment.CurrentUserId);
                            lSettingLicenceDays = new Setting()
                            {
                                AdminSetting = true,
                                isVisible = false,
                                isVisibleLaptop = false,
                                isVisibleCollab = false,
                                SettingCategory = Licence,
                                SettingGroup = Internal,
                                SettingName = LicenceDays,
                                Value = lLicenceDaysEncrypted
                            };

                            aContext.Settings.Add(lSettingLicenceDays);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceDays.Value != lLicenceDaysEncrypted)
                        {
                            // Replaces the stored ciphertext with the newly encrypted text.
                            lSettingLicenceDays.Value = lLicenceDaysEncrypted;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting LicenceDays-Setting to {aLicenceCoreData.LicenceDays.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"LicenceDays-Setting set to {aLicenceCoreData.LicenceDays.ToString()}", aEnvironment.CurrentUserId);
                            lIsChanged = true;

                        }
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Error LicenceDays-Setting to " + aLicenceCoreData.LicenceDays.ToString());
                        throw;
                    }

                    try
                    {
                        const string LicenceMaxAvailable = "LicenceMaxAvailable";

                        // Maximum licence count, encrypted the same way as the days before lookup
                        // and comparison.
                        var lLicenceMaxAvailableEncrypted = StringCipher.Encrypt(aLicenceCoreData.MaxAvailableLicences.ToString(), CryptoTools.GetInternalLicencePassPhrase());
                        var lSettingLicenceMaxAvailable =
                            aContext.Settings.FirstOrDefault(s =>
                                s.SettingName == LicenceMaxAvailable);
                        if (lSettingLicenceMaxAvailable == null)
                        {
                            // Messages in this block name the setting LicenceAvailable, while the
                            // row itself is keyed LicenceMaxAvailable.
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceAvailable-Setting first time. {aLicenceCoreData.MaxAvailableLicences.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal LicenceAvailable-Setting to {aLicenceCoreData.MaxAvailableLicences.ToString()}", aEnvironment.CurrentUserId);
                            lSettingLicenceMaxAvailable = new Setting()
                            {
                                AdminSetting = true,
                                isVisible = false,
                                isVisibleLaptop = false,
                                isVisibleCollab = false,
                                SettingCategory = Licence,
                                SettingGroup = Internal,
                                SettingName = LicenceMaxAvailable,
                                Value = lLicenceMaxAvailableEncrypted
                            };

                            aContext.Settings.Add(lSettingLicenceMaxAvailable);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceMaxAvailable.Value != lLicenceMaxAvailableEncrypted)
                        {
                            lSettingLicenceMaxAvailable.Value = lLicenceMaxAvailableEncrypted;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting LicenceAvailable-Setting to {aLicenceCoreData.MaxAvailableLicences.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"LicenceAvailable-Setting set to {aLicenceCoreData.MaxAvailableLicences.ToString()}", aEnvironment.CurrentUserId);
                            lIsChanged = true;
                        }
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Error LicenceAvailable-Setting to " + aLicenceCoreData.MaxAvailableLicences.ToString());
                        throw;
                    }

                    try
                    {
                        // This constant reuses the name LicenceMaxAvailable, but it is scoped to
                        // this try block, so it holds the read-only key without clashing with the
                        // one above.
                        const string LicenceMaxAvailable = "LicenceReadOnlyMaxAvailable";

                        // Read-only licence count, encrypted like the other limits and stored
                        // under its own row.
                        var lLicenceMaxAvailableEncrypted = StringCipher.Encrypt(aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString(), CryptoTools.GetInternalLicencePassPhrase());
                        var lSettingLicenceMaxAvailable =
                            aContext.Settings.FirstOrDefault(s =>
                                s.SettingName == LicenceMaxAvailable);
                        if (lSettingLicenceMaxAvailable == null)
                        {
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()", $"Create internal LicenceReadOnlyAvailable-Setting first time. {aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.New,
                                $"AutoCreate internal ReadOnly-LicenceAvailable-Setting to {aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString()}", aEnvironment.CurrentUserId);
                            lSettingLicenceMaxAvailable = new Setting()
                            {
                                AdminSetting = true,
                                isVisible = false,
                                isVisibleLaptop = false,
                                isVisibleCollab = false,
                                SettingCategory = Licence,
                                SettingGroup = Internal,
                                SettingName = LicenceMaxAvailable,
                                Value = lLicenceMaxAvailableEncrypted
                            };

                            aContext.Settings.Add(lSettingLicenceMaxAvailable);
                            lIsChanged = true;
                        }
                        else if (lSettingLicenceMaxAvailable.Value != lLicenceMaxAvailableEncrypted)
                        {
                            lSettingLicenceMaxAvailable.Value = lLicenceMaxAvailableEncrypted;
                            aEnvironment.Log(ErrorLogLevel.Warning, "XControllerSave.SaveLicenceCoreData()",
                                $"Setting ReadOnly-LicenceAvailable-Setting to {aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString()}");
                            WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Licence, WorkLogMethod.Flow,
                                $"ReadOnly-LicenceAvailable-Setting set to {aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString()}", aEnvironment.CurrentUserId);
                            lIsChanged = true;
                        }
                    }
                    catch (Exception)
                    {
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SettingCreation;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Error ReadOnly-LicenceAvailable-Setting to " + aLicenceCoreData.MaxAvailableReadOnlyLicences.ToString());
                        throw;
                    }
                }
                catch (Exception lEx01)
                {
                    // Reached after any inner catch rethrows. It returns false without touching
                    // aStatus, leaving Error_SettingCreation in place; leaving the using block
                    // then disposes the rolled-back transaction.
                    aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", "Error handling internal LicenceSettings", lEx01);
                    return false;
                }

                // SaveChanges and the commit run only when at least one of the six rows was added
                // or changed.
                if (lIsChanged)
                {
                    try
                    {
                        // Sends all pending inserts and updates from the six blocks in one call,
                        // inside the open transaction.
                        aContext.SaveChanges();
                    }
                    catch (Exception lEx01)
                    {
                        // If saving fails, the transaction is rolled back, Error_SaveChanges is
                        // reported and false is returned before any commit is tried.
                        RollbackTransactions(lUserTransaction);

                        aStatus = Status_LicenceCoreSave.Error_SaveChanges;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", $"Could not save internal LicenceSettings", lEx01);
                        return false;
                    }

                    try
                    {
                        aEnvironment.Log(ErrorLogLevel.Debug, "XControllerSave.SaveLicenceCoreData", "Committing to GartetixX.");
                        // CommitAndDispose receives the transaction. The debug lines on either
                        // side show in the log whether the commit call returned.
                        aContext.CommitAndDispose(lUserTransaction);
                        aEnvironment.Log(ErrorLogLevel.Debug, "XControllerSave.SaveLicenceCoreData", "Committed to GartetixX");
                    }
                    catch (Exception aEx22)
                    {
                        // Commit failure: record Error_CommittingTransaction, log the exception,
                        // then roll back and return false.
                        aStatus = Status_LicenceCoreSave.Error_CommittingTransaction;
                        aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.SaveLicenceCoreData", "Error while commit User Transaction to GartetixX.", aEx22);
                        RollbackTransactions(lUserTransaction);
                        return false;
                    }
                }
            }

            // Reaching this point means no stage failed, so NoErrors becomes Successfull whether
            // or not anything was written.
            if (aStatus == Status_LicenceCoreSave.NoErrors)
                aStatus =Status_LicenceCoreSave.Successfull;

            return true;
        }
        /// <summary>
        /// Returns the template of the given type and id with values fresh from the database.
        /// Example: with aType Participant and aTemplateId 7, if the context already tracks a
        /// TemplateParticipant with ID 7, that same instance is reloaded in place and any unsaved
        /// edits to it are discarded. Otherwise TemplateParticipants is queried for ID 7. The
        /// method returns false on an unknown type, on a missing id, or when the lookup or reload
        /// throws.
        /// </summary>
        public static bool RefreshTemplateFromContext(CurrentUserEnvironment aEnvironment, int aTemplateId, TemplateType aType, Entities aContext,out TemplateXBase aTemplate, out Status_TemplateSaving aStatus)
        {
            // aTemplate starts as null, so the null test after each case can tell whether anything
            // was found.
            aStatus = Status_TemplateSaving.NoErrors;
            aTemplate = null;
            try
            {
                // Every case follows the same order: look in the change tracker first, then fall
                // back to a query.
                switch (aType)
                {
                    case TemplateType.HeaderAndFooter:
                        // Tracked entries are checked first. A plain query for a tracked key would
                        // return the tracked instance with its in-memory values unchanged, so the
                        // tracked case is reloaded explicitly.
                        if (aContext.ChangeTracker.Entries<TemplateHeaderFooter>()
                                .Any(s => s.Entity.TemplateHeaderFooterID == aTemplateId))
                        {
                            // The Any check above guarantees a match, so .Entity is never read
                            // from a null FirstOrDefault result.
                            aTemplate = aContext.ChangeTracker.Entries<TemplateHeaderFooter>()
                                .FirstOrDefault(s => s.Entity.TemplateHeaderFooterID == aTemplateId).Entity;
                        }

                        // Not tracked: query the set, which yields null when no row has this id.
                        // Tracked: Reload overwrites the entity's current values with the database
                        // values.
                        if (aTemplate == null)
                            aTemplate = aContext.TemplateHeaderFooter.FirstOrDefault(s =>
                                s.TemplateHeaderFooterID == aTemplateId);
                        else
                            aContext.Entry((TemplateHeaderFooter)aTemplate).Reload();

                        break;

                    // Same two-step lookup for report core data, keyed on
                    // TemplateReportCoreDataID.
                    case TemplateType.ReportCoreData:
                        if (aContext.ChangeTracker.Entries<TemplateReportCoreData>()
                                .Any(s => s.Entity.TemplateReportCoreDataID == aTemplateId))
                        {
                            aTemplate = aContext.ChangeTracker.Entries<TemplateReportCoreData>()
                                .FirstOrDefault(s => s.Entity.TemplateReportCoreDataID == aTemplateId).Entity;
                        }

                        if (aTemplate == null)
                            aTemplate = aContext.TemplateReportCoreData.FirstOrDefault(s =>
                                s.TemplateReportCoreDataID == aTemplateId);
                        else
                            aContext.Entry((TemplateReportCoreData)aTemplate).Reload();

                        break;

                    // Participants and chapters are queried through the plural sets
                    // TemplateParticipants and TemplateChapters.
                    case TemplateType.Participant:
                        if (aContext.ChangeTracker.Entries<TemplateParticipant>()
                                .Any(s => s.Entity.TemplateParticipantID == aTemplateId))
                        {
                            aTemplate = aContext.ChangeTracker.Entries<TemplateParticipant>()
                                .FirstOrDefault(s => s.Entity.TemplateParticipantID == aTemplateId).Entity;
                        }

                        if (aTemplate == null)
                            aTemplate = aContext.TemplateParticipants.FirstOrDefault(s =>
                                s.TemplateParticipantID == aTemplateId);
                        else
                            aContext.Entry((TemplateParticipant)aTemplate).Reload();

                        break;

                    // Chapter case, keyed on TemplateChapterID; the cast in the Reload branch must
                    // match the tracked type.
                    case TemplateType.Chapter:
                        if (aContext.ChangeTracker.Entries<TemplateChapter>()
                                .Any(s => s.Entity.TemplateChapterID == aTemplateId))
                        {
                            aTemplate = aContext.ChangeTracker.Entries<TemplateChapter>()
                                .FirstOrDefault(s => s.Entity.TemplateChapterID == aTemplateId).Entity;
                        }

                        if (aTemplate == null)
                            aTemplate = aContext.TemplateChapters.FirstOrDefault(s =>
                                s.TemplateChapterID == aTemplateId);
                        else
                            aContext.Entry((TemplateChapter)aTemplate).Reload();
                        break;

                    case TemplateType.ReportItemChain:
                        // Same lookup pattern, keyed on TemplateReportItemChainID.
                        if (aContext.ChangeTracker.Entries<TemplateReportItemChain>()
                                .Any(s => s.Entity.TemplateReportItemChainID == aTemplateId))
                        {
                            aTemplate = aContext.ChangeTracker.Entries<TemplateReportItemChain>()
                                .FirstOrDefault(s => s.Entity.TemplateReportItemChainID == aTemplateId).Entity;
                        }

                        if (aTemplate == null)
                            aTemplate = aContext.TemplateReportItemChains.FirstOrDefault(s =>
                                s.TemplateReportItemChainID == aTemplateId);
                        else
                            aContext.Entry((TemplateReportItemChain)aTemplate).Reload();
                        break;

                    // NoneSelected, AddressExport and any value outside the enum end up here. The
                    // status is set before throwing, so the catch keeps it instead of using the
                    // generic one.
                    case TemplateType.NoneSelected:
                    default:
                        aStatus = Status_TemplateSaving.Error_TemplateTypeNotRecognized;
                        throw new Exception("Type not recognized: " + aType);
                }

                // Reached only from the five handled cases. Null here means neither the tracker
                // nor the database had this id for this type.
                if (aTemplate == null)
                {
                    aStatus = Status_TemplateSaving.Error_TemplateNotFound;
                    throw new Exception($"TemplateID: {aTemplateId} Type:{aType} not found in database");
                }
            }
            catch (Exception ex)
            {
                // Only exceptions that have no specific status yet, such as a failing query or
                // Reload, are reported as Error_RefreshingTemplate.
                if (aStatus == Status_TemplateSaving.NoErrors)
                {
                    aStatus = Status_TemplateSaving.Error_RefreshingTemplate;
                }
                // On the false path, aTemplate can still hold the tracked entity if its Reload
                // threw, so callers should go by the return value.
                aEnvironment.Log(ErrorLogLevel.Error, "XControllerSave.RefreshTemplateFromContext",
                    $"Error while fetching and refreshing TemplateID {aTemplateId} Type {aType}. ", ex);
                return false;
            }

            // True means aTemplate is non-null and aStatus is still NoErrors.
            return true;
        }
    }
}
