/*
 * Creates or updates thirteen rows in the Settings table. Each row holds the source paths, table
 * names, default project ids, cycle start and raw-data paths that the migration and sync code
 * reads. Each row is found by its fixed SettingName. A missing row is added as a hidden admin
 * setting with a set category and group. An existing row gets the new value and is logged to both
 * the environment log and the work log. Nothing reaches the database until the one SaveChanges at
 * the end, so the caller's context holds all changes until then.
 */
using Gartetix.GartetixX.Constants;
using System;
using System.Data.Entity.SqlServer;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    public static partial class XControllerSave
    {

        /// <summary>
        /// Updates settings for PPJ and Mig
        /// </summary>
        /// <param name="aEnvironment">Current Environment as CurrentUserEnvironment</param>
        /// <param name="aContext">Current Database Context as Entities</param>
        /// <param name="aKontaktePath">FilePath to source Database for Kontakte as string</param>
        /// <param name="aKontakteTable">Table in source Database of Kontakte as string</param>
        /// <param name="aSuchkreisePath">FilePath to source Database for Suchkreise as string</param>
        /// <param name="aSuchkreiseTable">Table in source Database of Suchkreise as string</param>
        /// <param name="aGrunddatenPath">FilePath to source Database for Grunddaten as string</param>        
        /// <param name="aGrunddatenTable">Table in source Database of Grunddaten as string</param>
        /// <param name="aDefaultKandidatProjectId">Default Project ID for cleann kandidates import</param>
        /// <param name="aDefaultSuchkreisProjectId">Default Project ID for open suchkreise import</param>
        /// <param name="aDefaultGrunddatenProjectId">Default Project ID for unclean kandidates import</param>
        /// <param name="aCycleStart">Date when the Cycle starts</param>
        /// <param name="aRawDataPathSKK">File Path to Raw Data in oldPPj for Suchkreise and Kandidaten</param>
        /// <param name="aRawDataPathOK">File Path to Raw Data in oldPPj for Kandidaten only</param>
        /// <param name="aRawDataPathDefault">File Path to Raw Data in oldPPj for other reports</param>
        /// <returns>Is Saving succcessfull as bool</returns>
        public static bool SaveMigSettings(
            CurrentUserEnvironment aEnvironment,
            Entities aContext,
            string aKontaktePath,
            string aKontakteTable,
            string aSuchkreisePath,
            string aSuchkreiseTable,
            string aGrunddatenPath,
            string aGrunddatenTable,
            int aDefaultKandidatProjectId,
            int aDefaultSuchkreisProjectId,
            int aDefaultGrunddatenProjectId,
            DateTime aCycleStart,
            string aRawDataPathSKK,
            string aRawDataPathOK,
            string aRawDataPathDefault
            )
        {
            // Nothing ever sets this flag to false, so the method returns true whenever it
            // finishes. A failure in a lookup or in SaveChanges comes out as an exception, not as
            // a false result.
            bool isSaved = true;

            // During Setup Settings probably already exist on the PC of the Admin
            // Only if a update or an deviating PPJ-Source-Path would make this necessary
            // Therefore change it here explicetly
            // Otherwise background sync would fail because it would try to migrate from a not existing
            // PPJ-Source-Path

            Setting aSetting;
            
            // KontaktePath
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_Kontakte");
            // FirstOrDefault queries the database for the first row with this exact name. Null
            // means no such row exists. If several rows share the name, only the first one
            // returned is changed and the rest keep their old values.
            if (aSetting == null)
            {
                // The create path writes only this warning and no WorkLogger entry. The work log
                // therefore records edits of existing rows, not settings created here.
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "KontaktePath Setting not found or corrupted, creating Setting", null);

                // The new entity gets every field this method controls. Any other column of
                // Setting keeps the entity's default, because nothing else is set before Add.
                aSetting = new Setting();
                // Every setting made here is marked as an admin setting and hidden on both the
                // Laptop and Collab views, in every one of the thirteen create branches.
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                // The category and group decide where the row is grouped. All six source-database
                // rows use MIG_ImportAndSync with MIG_SourceDatabase, so they stay together.
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingFilePath_Kontakte";
                aSetting.Value = aKontaktePath;

                // Add only tracks the row for insert. The insert runs at the SaveChanges call at
                // the end of the method, together with every other change made here.
                aContext.Settings.Add(aSetting);
            }
            else
            {
                // The tracked row is overwritten even when it already holds the same text. Both
                // logs below are written on every call, not only when the value really changes.
                aSetting.Value = aKontaktePath;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting KontaktePath-Setting to {0}", aKontaktePath), null);
                // The work log entry is tied to the current user id from the environment and uses
                // the Setting module with the Edit method. A null path comes out as an empty text
                // in the formatted message.
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("KontaktePath-Setting set to {0}", aKontaktePath), aEnvironment.CurrentUserId, true);
            }

            // KontakteTable
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingTableName_Kontakte");
            // The table name is stored as its own row, separate from the path above, so either one
            // can be found and changed on its own. The value is stored exactly as passed, with no
            // check against the source file.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "KontakteTable Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingTableName_Kontakte";
                aSetting.Value = aKontakteTable;

                aContext.Settings.Add(aSetting);

            }
            else
            {
                // Same rule as for the path: the value is replaced and logged even when it is
                // unchanged.
                aSetting.Value = aKontakteTable;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting KontakteTable-Setting to {0}", aKontakteTable), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("KontakteTable-Setting set to {0}", aKontakteTable), aEnvironment.CurrentUserId, true);
            }

            // SuchkreisePath
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_Suchkreise");
            // The Suchkreise source repeats the Kontakte pattern: a path row and then a table-name
            // row, both in the MIG_SourceDatabase group.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "SuchkreisePath Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingFilePath_Suchkreise";
                aSetting.Value = aSuchkreisePath;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aSuchkreisePath;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting SuchkreisePath-Setting to {0}", aSuchkreisePath), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("SuchkreisePath-Setting set to {0}", aSuchkreisePath), aEnvironment.CurrentUserId, true);
            }

            // SuchkreiseTable
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingTableName_Suchkreise");
            // Lookup by the exact name MIGSettingTableName_Suchkreise. A row under a slightly
            // different name is not found, and a second row is created next to it.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "SuchkreiseTable Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingTableName_Suchkreise";
                aSetting.Value = aSuchkreiseTable;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aSuchkreiseTable;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting SuchkreiseTable-Setting to {0}", aSuchkreiseTable), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("SuchkreiseTable-Setting set to {0}", aSuchkreiseTable), aEnvironment.CurrentUserId, true);
            }

            // GrunddatenPath
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_Grunddaten");
            // Grunddaten is the third and last source-database pair. After this block all six rows
            // in the MIG_SourceDatabase group are present in the context.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "GrunddatenPath Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingFilePath_Grunddaten";
                aSetting.Value = aGrunddatenPath;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aGrunddatenPath;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting GrunddatenPath-Setting to {0}", aGrunddatenPath), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("GrunddatenPath-Setting set to {0}", aGrunddatenPath), aEnvironment.CurrentUserId, true);
            }

            // GrunddatenTable
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingTableName_Grunddaten");
            // Last of the source-database settings. The blocks from here on use other categories
            // and groups.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "GrunddatenTable Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_SourceDatabase";
                aSetting.SettingName = "MIGSettingTableName_Grunddaten";
                aSetting.Value = aGrunddatenTable;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aGrunddatenTable;
                
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting GrunddatenTable-Setting to {0}", aGrunddatenTable), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("GrunddatenTable-Setting set to {0}", aGrunddatenTable), aEnvironment.CurrentUserId, true);
            }


            // DefaultKandidatProjectId
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingDefaultId_KandidatProject");
            // The three default project ids move to category MIG_General and group MIG_Default.
            // Value is text, so each int is turned into its decimal form and must be parsed back
            // by whatever reads it.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "KandidatDefaultProjectId Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_General";
                aSetting.SettingGroup = "MIG_Default";
                aSetting.SettingName = "MIGSettingDefaultId_KandidatProject";
                // The id is stored as passed, including 0 or a negative number. For example, 42
                // becomes "42" and 0 becomes "0". Nothing here checks that a project with that id
                // exists.
                aSetting.Value = aDefaultKandidatProjectId.ToString();

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aDefaultKandidatProjectId.ToString();

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting KandidatDefaultProjectId-Setting to {0}", aDefaultKandidatProjectId), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("KandidatDefaultProjectId-Setting set to {0}", aDefaultKandidatProjectId), aEnvironment.CurrentUserId, true);

            }

            // DefaultSuchkreisProjectId
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingDefaultId_SuchkreisProject");
            // Same text conversion as the Kandidat id. Only the SettingName differs, so a wrong
            // name here would quietly create a separate row.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "SuchkreisDefaultProjectId Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_General";
                aSetting.SettingGroup = "MIG_Default";
                aSetting.SettingName = "MIGSettingDefaultId_SuchkreisProject";
                aSetting.Value = aDefaultSuchkreisProjectId.ToString();

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aDefaultSuchkreisProjectId.ToString();

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting SuchkreisDefaultProjectId-Setting to {0}", aDefaultSuchkreisProjectId), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("SuchkreisDefaultProjectId-Setting set to {0}", aDefaultSuchkreisProjectId), aEnvironment.CurrentUserId, true);

            }

            // DefaultGrunddatenProjectId
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingDefaultId_GrunddatenProject");
            // Third default id. The update branch also rewrites the text even if the stored number
            // is the same.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "GrunddatenDefaultProjectId Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_General";
                aSetting.SettingGroup = "MIG_Default";
                aSetting.SettingName = "MIGSettingDefaultId_GrunddatenProject";
                aSetting.Value = aDefaultGrunddatenProjectId.ToString();

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aDefaultGrunddatenProjectId.ToString();

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting GrunddatenDefaultProjectId-Setting to {0}", aDefaultGrunddatenProjectId), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("GrunddatenDefaultProjectId-Setting set to {0}", aDefaultGrunddatenProjectId), aEnvironment.CurrentUserId, true);
            }

            // CycleStart
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIG_CycleStart");
            // The cycle start uses category MIG_General but group MIG_Sync, unlike the three ids
            // before it, which use MIG_Default.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "CycleStart Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_General";
                aSetting.SettingGroup = "MIG_Sync";
                aSetting.SettingName = "MIG_CycleStart";
                // Date drops the time of day. A value of 14:30 on some day is stored as midnight
                // of that day. ToString uses the current culture's format, so the stored text
                // depends on the machine's culture settings.
                aSetting.Value = aCycleStart.Date.ToString();

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aCycleStart.Date.ToString();

                // Both log messages format the full aCycleStart, time included. A logged value can
                // therefore show a time the stored setting does not have.
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting CycleStart-Setting to {0}", aCycleStart.ToString()), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("CycleStart-Setting set to {0}", aCycleStart.ToString()), aEnvironment.CurrentUserId, true);
            }

            // RawDataPathSKK
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_RawDataSuchkreisAndKandidaten");
            // The three raw-data paths use category MIG_ImportAndSync with group MIG_Sync, a mix
            // of the source-path category and the cycle-start group.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "RawDataPath Suchkreise and Kandidaten Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_Sync";
                aSetting.SettingName = "MIGSettingFilePath_RawDataSuchkreisAndKandidaten";
                aSetting.Value = aRawDataPathSKK;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aRawDataPathSKK;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting RawDataPath Suchkreise and Kandidaten-Setting to {0}", aRawDataPathSKK), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("RawDataPath Suchkreise and Kandidaten-Setting set to {0}", aRawDataPathSKK), aEnvironment.CurrentUserId, true);
            }

            // RawDataPathOK
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_RawDataOnlyKandidaten");
            // The value is stored exactly as passed. An empty or null path is written with no
            // check.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "RawDataPath Only Kandidaten Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_Sync";
                aSetting.SettingName = "MIGSettingFilePath_RawDataOnlyKandidaten";
                aSetting.Value = aRawDataPathOK;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aRawDataPathOK;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting RawDataPath Only Kandidaten-Setting to {0}", aRawDataPathOK), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("RawDataPath Only Kandidaten-Setting set to {0}", aRawDataPathOK), aEnvironment.CurrentUserId, true);
            }

            // RawDataPathDefault
            aSetting = aContext.Settings.FirstOrDefault(s => s.SettingName == "MIGSettingFilePath_DefaultSpecialReport");
            // Last of the thirteen settings. This one is named
            // MIGSettingFilePath_DefaultSpecialReport, a different pattern from the two raw-data
            // names above.
            if (aSetting == null)
            {
                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", "RawDataPath Default Special Reporting Setting not found or corrupted, creating Setting", null);

                aSetting = new Setting();
                aSetting.AdminSetting = true;
                aSetting.isVisibleLaptop = false;
                aSetting.isVisibleCollab = false;
                aSetting.SettingCategory = "MIG_ImportAndSync";
                aSetting.SettingGroup = "MIG_Sync";
                aSetting.SettingName = "MIGSettingFilePath_DefaultSpecialReport";
                aSetting.Value = aRawDataPathDefault;

                aContext.Settings.Add(aSetting);
            }
            else
            {
                aSetting.Value = aRawDataPathDefault;

                aEnvironment.Log(Gartetix.GartetixX.Log.ErrorLogLevel.Warning, "XControllerSave.SaveMigSettings()", string.Format("Setting RawDataPath Default Special Reporting-Setting to {0}", aRawDataPathDefault), null);
                WorkLogger.Instance.Log(aEnvironment, aContext, WorkLogModule.Setting, WorkLogMethod.Edit, string.Format("RawDataPath Default Special Reporting-Setting set to {0}", aRawDataPathDefault), aEnvironment.CurrentUserId, true);
            }

            // This one call writes every insert and update made above. In Entity Framework it runs
            // as a single transaction, so either all the setting changes are stored or none are.
            // Any exception is not caught here and passes to the caller.
            aContext.SaveChanges();

            // This can only be reached after SaveChanges succeeds, so the value returned is always
            // true.
            return isSaved;
        }

    }
}
