/*
 * Tests SettingsManager against a fresh SQLite database for each test. SettingsTestBase creates
 * the schema, forces the settings cache to load, resets RightsManager, fixes the UI culture to en
 * and records trace output. Its Dispose restores the cultures, the localization and long-name
 * state, and deletes the data folder. SettingsManagerTests then covers the settings table through
 * AddOrUpdateSetting, the typed readers and the deletes, the per-user settings JSON helpers, the
 * start-up load that applies user values and writes missing defaults, and the tree for the
 * settings dialog. Results are checked both in the cache and through StoredSettings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using DevExpress.LookAndFeel;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>A fresh database on the SQLite stand-in per test, the settings cache read from it, a listener on the
    /// error log, and the process-wide state the settings jobs change put back afterwards.</summary>
    public abstract class SettingsTestBase : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder. InProgramDomain hands it to the child domain as
        /// DataDirectory, and Dispose deletes it.
        /// </summary>
        protected readonly string Folder = TestDataDirectory.Create("settings-jobs-");
        /// <summary>
        /// Captured at construction so that Dispose can put back the thread cultures that some
        /// settings jobs switch.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture, _uiCulture = Thread.CurrentThread.CurrentUICulture;
        private readonly LogListener _listener = new LogListener();
        protected readonly Entities Context;

        protected SettingsTestBase()
        {
            // InitializeSettings with true forces a reload from this empty database, so the cache
            // starts without rows from an earlier test.
            Context = CurrentState.GetDefaultEntities(false);
            SQLiteSchemaCreator.CreateDatabase(Context);
            SettingsManager.InitializeSettings(Context, true);
            // RightsManager is static state shared by every test, so each member the tests read is
            // reset here: a fresh user environment, no user settings JSON, and Outlook hosting
            // off.
            RightsManager.UserEnvironment = new CurrentUserEnvironment();
            RightsManager.CurrentUserSettings = null;
            RightsManager.OutlookEnabledByHosting = false;
            // Fixing the UI culture to en keeps the English texts and fallbacks in the assertions
            // stable whatever the machine's culture is.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            Trace.Listeners.Add(_listener);
        }

        /// <summary>
        /// Every line written to Trace during the test, which the JSON-reader and salutation tests
        /// search for error entries.
        /// </summary>
        protected List<string> Log => _listener.Lines;

        /// <summary>Runs a job in an application domain set up as a program's own: its base directory ends in a
        /// separator, which SettingsManager joins the language-file paths to (the domain xunit makes under Mono has
        /// none), with the test configuration (or the one given) and this test's database. The job must capture
        /// nothing; it returns what the test asserts on.</summary>
        protected string InProgramDomain(Func<string> aJob, string aConfigurationFile = null)
        {
            // TrimEnd followed by one appended slash gives exactly one trailing separator, whether
            // or not the current base already ends in one.
            var lSetup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/",
                ConfigurationFile = aConfigurationFile ?? AppDomain.CurrentDomain.SetupInformation.ConfigurationFile
            };
            // The job and its result cross the domain boundary through SetData and GetData, so
            // both must be serializable or marshal-by-reference. The result is read before
            // AppDomain.Unload discards the domain.
            AppDomain lDomain = AppDomain.CreateDomain("program", null, lSetup);
            lDomain.SetData("DataDirectory", Folder);
            lDomain.SetData("job", aJob);
            // DoCallBack runs RunJob inside the new domain, where it reads the job slot and stores
            // the job's return value in the result slot.
            lDomain.DoCallBack(RunJob);
            string lResult = (string)lDomain.GetData("result");
            AppDomain.Unload(lDomain);
            return lResult;
        }

        private static void RunJob()
        {
            // The job runs with the UI culture set to en, the same start the base constructor
            // gives each test.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
            AppDomain.CurrentDomain.SetData("result", ((Func<string>)AppDomain.CurrentDomain.GetData("job"))());
        }

        protected static Setting NewSetting(string aCategory, string aGroup, string aName, string aValue, bool aVisible = true)
        {
            // Builds an unsaved row with no SettingID. Tests pass it to AddOrUpdateSetting or add
            // it directly to a context.
            return new Setting { SettingCategory = aCategory, SettingGroup = aGroup, SettingName = aName, Value = aValue, isVisible = aVisible, CreationDate = DateTime.Now };
        }

        protected List<Setting> StoredSettings()
        {
            // A separate context read without tracking shows what the database holds, independent
            // of the settings cache and of the test's own Context.
            using (Entities lContext = CurrentState.GetDefaultEntities(false))
            {
                return lContext.Settings.AsNoTracking().ToList();
            }
        }

        /// <summary>
        /// Undoes the process-wide changes the settings jobs make: the default thread cultures and
        /// the switched-off tool-tip controller that LoadStartUpSettings leaves behind, and the
        /// stored long-name syntax. It then disposes the context and deletes the folder.
        /// </summary>
        public void Dispose()
        {
            Trace.Listeners.Remove(_listener);
            CultureInfo.DefaultThreadCurrentCulture = null;
            CultureInfo.DefaultThreadCurrentUICulture = null;
            Thread.CurrentThread.CurrentCulture = _culture;
            Thread.CurrentThread.CurrentUICulture = _uiCulture;
            RightsManager.UserEnvironment = null;
            ProLocalization.TTController.Active = true;
            StringTools.LongNameSetting = null;
            Context.Dispose();
            TestDataDirectory.Delete(Folder);
        }

        /// <summary>
        /// Stores each Write and WriteLine call as its own entry, without joining partial lines.
        /// </summary>
        private sealed class LogListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string aMessage) => Lines.Add(aMessage);
            public override void WriteLine(string aMessage) => Lines.Add(aMessage);
        }
    }

    /// <summary>Issue 7, jobs 5-7 and 9: the settings table, the per-user settings JSON, the start-up settings and the
    /// settings-dialog tree.</summary>
    public class SettingsManagerTests : SettingsTestBase
    {
        [SQLiteFact]
        public void SettingsTable_AddOrUpdateSetting_ReadAndDelete()
        {
            // The second call matches category, group and name but has no SettingID, and it
            // updates the existing row instead of adding one. The stored text comes back as a
            // DateTime, and the set BinaryValue comes back as the text True.
            SettingsManager.AddOrUpdateSetting(NewSetting("UserApp", "General", "LastImport", "20240305"));
            var lChanged = NewSetting("UserApp", "General", "LastImport", "20240306");
            lChanged.BinaryValue = true;
            SettingsManager.AddOrUpdateSetting(lChanged);

            Assert.Equal("20240306", StoredSettings().Single().Value);
            Assert.Equal(new DateTime(2024, 3, 6), SettingsManager.GetSettingsValueAsDateTime("UserApp", "General", "LastImport", DateTime.MinValue));
            Assert.Equal("True", SettingsManager.GetSettingsBinaryValueAsString("UserApp", "General", "LastImport", "none"));

            // Deleting by category, group and name removes the row from the database and from the
            // cache.
            SettingsManager.DeleteSetting("UserApp", "General", "LastImport");
            Assert.Empty(StoredSettings());
            Assert.Empty(SettingsManager.Settings);
        }

        [SQLiteFact]
        public void SettingsTable_ReadersFallBackToTheDefault()
        {
            // TRUE is read as true regardless of case, while yes comes back as the false default.
            // A wrong group, an unparsable date, a missing name, and a row with no binary value
            // each give the default that was passed in.
            SettingsManager.AddOrUpdateSetting(NewSetting("UserApp", "General", "Flag", "TRUE"));
            SettingsManager.AddOrUpdateSetting(NewSetting("UserApp", "General", "Other", "yes"));

            Assert.True(SettingsManager.GetSettingsValueAsBool("UserApp", "General", "Flag", false));
            Assert.False(SettingsManager.GetSettingsValueAsBool("UserApp", "General", "Other", false));
            Assert.True(SettingsManager.GetSettingsValueAsBool("UserApp", "Else", "Flag", true));
            Assert.Equal(DateTime.MaxValue, SettingsManager.GetSettingsValueAsDateTime("UserApp", "General", "Other", DateTime.MaxValue));
            Assert.Equal("none", SettingsManager.GetSettingsValueAsString("UserApp", "General", "Missing", "none"));
            Assert.Equal("none", SettingsManager.GetSettingsBinaryValueAsString("UserApp", "General", "Flag", "none"));
        }

        [SQLiteFact]
        public void SettingsTable_CacheIsReloadedOnlyWhenForced_AndAnIdUpdateRenames()
        {
            SettingsManager.AddOrUpdateSetting(NewSetting("UserApp", "General", "A", "1"));
            // B goes into the database through the test's Context, bypassing the cache. A plain
            // InitializeSettings keeps the one cached row, and only the forced call reloads both
            // rows.
            Context.Settings.Add(NewSetting("UserApp", "General", "B", "2"));
            Context.SaveChanges();
            Assert.Single(SettingsManager.InitializeSettings(Context));
            Assert.Equal(2, SettingsManager.InitializeSettings(Context, true).Count);

            // An update that carries an existing SettingID rewrites that row's category and name,
            // so A becomes A2 under Emailing instead of a third row being added.
            var lRenamed = NewSetting("Emailing", "General", "A2", "3");
            lRenamed.SettingID = SettingsManager.Settings.Single(s => s.SettingName == "A").SettingID;
            SettingsManager.AddOrUpdateSetting(lRenamed);
            Assert.Equal(new[] { "A2", "B" }, StoredSettings().Select(s => s.SettingName).OrderBy(s => s));
            Assert.Equal("3", SettingsManager.GetSettingsValueAsString("Emailing", "General", "A2", null));

            // A row without a database id (as the dialog tree builds them) is not deleted; a caller's context stays open.
            SettingsManager.DeleteSetting(new Setting { SettingName = "A2" }, Context);
            SettingsManager.DeleteSetting(SettingsManager.Settings.Single(s => s.SettingName == "B"), Context);
            Assert.Equal("A2", Context.Settings.Single().SettingName);
            Assert.Equal("A2", SettingsManager.Settings.Single().SettingName);
        }

        [SQLiteFact]
        public void SettingsTable_JsonRowsAreWrittenOnce_DeleteLanguageSettingsRemovesOnlyTheLanguageRows()
        {
            // Two calls for the long-name setting leave one JSON row holding the second call's
            // values, so Title reads NormTi|#BoldTi|NoTi. The count of 4 further down confirms
            // that no row was added twice.
            SettingsManager.CreateEmpLongNameSetting("#NormTi|BoldTi|NoTi", "#NormFN|BoldFN|NoFN", "#NormLN|BoldLN|NoLN", "#NormPT|BoldPT|NoPT");
            SettingsManager.CreateEmpLongNameSetting("NormTi|#BoldTi|NoTi", "#NormFN|BoldFN|NoFN", "#NormLN|BoldLN|NoLN", "#NormPT|BoldPT|NoPT");
            SettingsManager.CreateLetterSalutSetting("Dear Mr *", "Dear Ms *", "Dear *", "Hello");
            SettingsManager.SaveCoorServerSettings(new List<TConf_Server> { new TConf_Server { Name = "main", Address = "127.0.0.1" } });
            SettingsManager.AddOrUpdateSetting(NewSetting("Languages", "ResetLanguageData", "LanguageType_Admin", "False"));

            Assert.Equal("NormTi|#BoldTi|NoTi", JObject.Parse(SettingsManager.GetSettingsValueAsString("MailSettings", "EmpLongName", "EmpLongName_JSon_Admin", null))["Title"]);
            Assert.Equal("Dear Ms *", JObject.Parse(SettingsManager.GetSettingsValueAsString("MailSettings", "LetterSalut", "LetterSalutation_JSon_Admin", null))["Female"]);
            Assert.Equal("127.0.0.1", JsonConvert.DeserializeObject<List<TConf_Server>>(SettingsManager.GetSettingsValueAsString("CoorServerSettings", "CoorServerList", "CoorServerList_JSon_Admin", null)).Single().Address);
            Assert.Equal(4, StoredSettings().Count);

            // Only the Languages-category row is removed; the two MailSettings rows and the server
            // list remain.
            SettingsManager.DeleteLanguageSettings();
            Assert.Equal(new[] { "CoorServerSettings", "MailSettings", "MailSettings" }, StoredSettings().Select(s => s.SettingCategory).OrderBy(s => s));
        }

        [SQLiteFact]
        public void UserSettingsJson_UpdateJSonSettingString_ReadBackByGetCurrentUserSettings()
        {
            // A CheckBox-type setting is written into an existing user JSON next to a property it
            // must not disturb.
            var lSetting = NewSetting("UserApp", "ToolTipShow", "ToolTipShow_User", "False");
            lSetting.SettingType = SettingType.CheckBox;
            string lJson = SettingsManager.UpdateJSonSettingString(lSetting, "{\"ShowWaitFormMotD\":true}");

            // GetCurrentUserSettings returns 8 settings. The tool-tip one is third, with its
            // value, type and visibility from the JSON. LanguageType_User, which this JSON lacks,
            // comes first with a null value. Collab mode returns 6.
            List<Setting> lRead = SettingsManager.GetCurrentUserSettings(new CurrentUserEnvironment(), lJson);
            Assert.Equal(8, lRead.Count);
            Setting lToolTip = lRead[2];
            Assert.Equal(new object[] { "ToolTipShow_User", "UserApp", "ToolTipShow", "False", SettingType.CheckBox, true },
                new object[] { lToolTip.SettingName, lToolTip.SettingCategory, lToolTip.SettingGroup, lToolTip.Value, lToolTip.SettingType, lToolTip.isVisible });
            Assert.Equal("LanguageType_User", lRead[0].SettingName);
            Assert.Null(lRead[0].Value);
            Assert.Equal(6, SettingsManager.GetCurrentUserSettings(new CurrentUserEnvironment { IsCollabMode = true }, lJson).Count);
        }

        [SQLiteFact]
        public void UserSettingsJson_AddReplaceRemoveAndCleanProperties()
        {
            // Starting from null text, adding a property that already exists replaces its value in
            // place. An empty array removes the property, and so does a null value.
            string lJson = SettingsManager.AddPropertyToJsonText(null, "zoom", 1);
            lJson = SettingsManager.AddPropertyToJsonText(lJson, "zoom", 2);
            lJson = SettingsManager.AddPropertyToJsonText(lJson, "list", new[] { 1, 2 });
            Assert.Equal("{\"zoom\":2,\"list\":[1,2]}", lJson);
            Assert.Equal("{\"zoom\":2}", SettingsManager.AddPropertyToJsonText(lJson, "list", new int[0]));
            Assert.Equal("{\"list\":[1,2]}", SettingsManager.AddPropertyToJsonText(lJson, "zoom", null));
            Assert.Equal("{\"zoom\":2}", SettingsManager.RemovePropertyFromJsonText(lJson, "list"));

            // RemoveSettingsLikeFromJsonText drops both properties named after
            // currentprojectgridfolderlayout, the _2 one included, and keeps the report-item
            // layout. Once the menu-bar value is an object, CleanUserSettings leaves only keep.
            string lLayouts = "{\"currentprojectgridfolderlayout\":{},\"currentprojectgridfolderlayout_2\":{},\"currentprojectgridreportitemlayout\":{},"
                + "\"currentreportitemlayoutcontrols\":{\"a\":1},\"foldpaneldialog_richtextmenubar\":\"text\",\"keep\":{}}";
            Assert.Equal("{\"currentprojectgridreportitemlayout\":{},\"foldpaneldialog_richtextmenubar\":\"text\",\"keep\":{}}",
                SettingsManager.RemoveSettingsLikeFromJsonText(SettingsManager.RemovePropertyFromJsonText(lLayouts, "currentreportitemlayoutcontrols"), "currentprojectgridfolderlayout"));
            Assert.Equal("{\"keep\":{}}", SettingsManager.CleanUserSettings(lLayouts.Replace("\"text\"", "{}")));
        }

        [SQLiteFact]
        public void UserSettingsJson_ReadersGiveTheDefaultForMissingOrUnparsableText()
        {
            // A missing property gives the default without logging. Each of the three malformed
            // texts gives the default, null or an empty dictionary, and writes one error line to
            // the trace. Numbers in the dictionary come back as long.
            Assert.Equal(3, SettingsManager.GetPropertyFromJsonText("{\"a\":3}", "a", 0));
            Assert.Equal(7, SettingsManager.GetPropertyFromJsonText("{\"a\":3}", "b", 7));
            Assert.Empty(Log);
            Assert.Equal(7, SettingsManager.GetPropertyFromJsonText("{a:", "a", 7));
            Assert.Null(SettingsManager.JsonToObject("not json"));
            Assert.Empty(SettingsManager.GetPropertiesFormJsonText("[1"));
            Assert.Equal(3, Log.Count(l => l.Contains(" SettingsManager: Error in")));
            Assert.Equal(new Dictionary<string, object> { { "a", 3L }, { "b", "x" } }, SettingsManager.GetPropertiesFormJsonText("{\"a\":3,\"b\":\"x\"}"));
            Assert.Equal(new[] { Tuple.Create("de", "Deutsch") }, SettingsManager.GetTupleListFromJson(SettingsManager.CreateJsonFromObject(new[] { Tuple.Create("de", "Deutsch") })));
        }

        [SQLiteFact]
        public void GetSettingsValueAsString_FromTheUserJson()
        {
            // With the last argument true, the reader looks in the
            // RightsManager.CurrentUserSettings JSON, and a group that does not match the stored
            // one gives the default.
            var lSetting = NewSetting("Emailing", "General", "EmailClient_User", "#NoClient|EMLFile");
            RightsManager.CurrentUserSettings = SettingsManager.UpdateJSonSettingString(lSetting, "{\"ShowWaitFormMotD\":true}");

            Assert.Equal("#NoClient|EMLFile", SettingsManager.GetSettingsValueAsString("Emailing", "General", "EmailClient_User", "none", true));
            Assert.Equal("none", SettingsManager.GetSettingsValueAsString("Emailing", "Other", "EmailClient_User", "none", true));
        }

        [SQLiteFact]
        public void CheckUserSettingsOnStartUp_AddsTheMissingDefaults_KeepsTheOthers()
        {
            // A row is stored first so that the child domain's first read of the cache has to load
            // it from the shared database folder.
            SettingsManager.AddOrUpdateSetting(NewSetting("UserApp", "General", "Stored", "1"));
            string lResult = InProgramDomain(() =>
            {
                // A program's first read of the settings cache loads it from the database.
                string lCached = SettingsManager.Settings.Single().SettingName;
                // The starting JSON holds only a skin choice and a grid-layout property.
                // CheckUserSettingsOnStartUp returns true and hands back the rebuilt JSON through
                // its out parameter.
                string lJson = SettingsManager.UpdateJSonSettingString(new Setting { SettingName = "SkinStyle_User", Value = "Skin1|#Skin2" }, null);
                lJson = SettingsManager.AddPropertyToJsonText(lJson, "currentprojectgridreportlayout_1", new JObject());
                bool lDone = SettingsManager.CheckUserSettingsOnStartUp(lJson, out string lNew);
                return lCached + "|" + lDone + "|" + Thread.CurrentThread.CurrentUICulture.Name + "|" + lNew;
            });

            Assert.StartsWith("Stored|True|en-US|", lResult);
            // Substring(18) skips the Stored|True|en-US| prefix. The rebuilt JSON lists exactly
            // these eight user settings in this order, so the layout property is gone and the skin
            // choice is kept. The defaults mark English, mark NoClient, and set the zoom to 1.
            // Start-up also stores a LanguageType_Admin row.
            JObject lSettings = JObject.Parse(lResult.Substring(18));
            Assert.Equal(new[] { "SkinStyle_User", "LanguageType_User", "ToolTipShow_User", "AutoSpellCheck_User", "OpenReportItemInProtocollView_User",
                "EmailClient_User", "ProtocollViewZoomFactor_User", "PV2_FlyoutPanel_CloseOnOuterClick_User" }, lSettings.Properties().Select(p => p.Name));
            Assert.Equal("Skin1|#Skin2", (string)lSettings["SkinStyle_User"]["Value"]);
            Assert.StartsWith("#English [en]|", (string)lSettings["LanguageType_User"]["Value"]);
            Assert.Equal("#NoClient|MicrosoftOutlook|IBMLotusNotes|Groupwise|WindowsLive|EMLFile", (string)lSettings["EmailClient_User"]["Value"]);
            Assert.Equal("1", (string)lSettings["ProtocollViewZoomFactor_User"]["Value"]);
            Assert.Equal(new[] { "LanguageType_Admin", "Stored" }, StoredSettings().Select(s => s.SettingName).OrderBy(s => s));
        }

        [SQLiteFact]
        public void GetEmailClientByCurrentUserSetting_TheMarkedClient_NoClientWithoutOutlookHosting()
        {
            // The marked client is Groupwise, yet with Outlook hosting off the result is NoClient.
            // With hosting on the marked client is returned, while a marked WindowsLive still
            // gives NoClient.
            RightsManager.CurrentUserSettings = SettingsManager.UpdateJSonSettingString(NewSetting("Emailing", "General", "EmailClient_User", "NoClient|MicrosoftOutlook|#Groupwise"), null);
            Assert.Equal(EmailClients.NoClient, SettingsManager.GetEmailClientByCurrentUserSetting());

            RightsManager.OutlookEnabledByHosting = true;
            Assert.Equal(EmailClients.Groupwise, SettingsManager.GetEmailClientByCurrentUserSetting());
            RightsManager.CurrentUserSettings = SettingsManager.UpdateJSonSettingString(NewSetting("Emailing", "General", "EmailClient_User", "NoClient|#WindowsLive"), null);
            Assert.Equal(EmailClients.NoClient, SettingsManager.GetEmailClientByCurrentUserSetting());
        }

        [SQLiteFact]
        public void LoadStartUpSettings_AppliesTheUserSettings_AndCreatesTheMissingDefaults()
        {
            // The user JSON holds only ShowWaitFormMotD, and the list supplies the values applied:
            // German marked, tool tips off, zoom 2, flyout not closed on an outer click, spell
            // check off, PV2 not used, and the start-up tab set to True.
            RightsManager.CurrentUserSettings = "{\"ShowWaitFormMotD\":true}";
            SettingsManager.LoadStartUpSettings(new List<Setting>
            {
                NewSetting("Languages", "General", "LanguageType_User", "English [en]|#Deutsch [de]"),
                NewSetting("UserApp", "ToolTipShow", "ToolTipShow_User", "False"),
                NewSetting("ProtocollView", "General", "ProtocollViewZoomFactor_User", "2"),
                NewSetting("UserApp", "General", "PV2_FlyoutPanel_CloseOnOuterClick_User", "False"),
                NewSetting("Languages", "General", "AutoSpellCheck_User", "false"),
                NewSetting("UserApp", "General", "OpenReportItemInProtocollView_User", "False"),
                NewSetting("UserApp", "General", "StartUp_InitialTab_User", "True"),
            });

            // Start-up switches both the thread UI culture and the default thread culture to
            // de-DE, which Dispose clears again.
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentCulture.Name);
            Assert.False(ProLocalization.TTController.Active);
            Assert.Equal(2f, RightsManager.UserEnvironment.UserProtocollViewZoomFactor);
            Assert.True(RightsManager.UserEnvironment.HideWaitFormMotD);
            Assert.False(RightsManager.CloseFlyoutPanelOnOuterClick);
            Assert.False(Gartetix.GartetixX.Data.Settings.CurrentSettings.AutoSpellChecker);
            Assert.False(RightsManager.UsePV2InsteadOfLegacyEditor);
            Assert.Equal(StartUp_InitialTab.AddressMainProject_Cockpit, RightsManager.StartUp_InitialTab);
            // With no long-name row the syntax is 0000, and the missing admin, form and JSON rows
            // are written, eight names in all. The salutation then uses the German resource text.
            Assert.Equal("0000", StringTools.LongNameSetting);
            Assert.Equal(new[] { "AccessSyncSettingsForm", "CoorSyncForm", "EmailClient_User_Login", "EmpLongName_JSon_Admin", "FullMode_Admin",
                "LetterSalutation_JSon_Admin", "OutlookSyncSettingsForm", "SQLSyncSettingsForm" }, StoredSettings().Select(s => s.SettingName).OrderBy(s => s));
            Assert.Equal("Sehr geehrte Frau Weber,", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Female, "Weber"));
        }

        [SQLiteFact]
        public void LoadStartUpSettings_KeepsTheStoredLongNameSalutationAndLoginHint()
        {
            // The # marks pick option indexes 1, 0, 0 and 2, which the long-name syntax reads back
            // as 1002.
            SettingsManager.CreateEmpLongNameSetting("NormTi|#BoldTi|NoTi", "#NormFN|BoldFN|NoFN", "#NormLN|BoldLN|NoLN", "NormPT|BoldPT|#NoPT");
            SettingsManager.CreateLetterSalutSetting("Hello Mr *", "Hello Ms *", "Hello *", "Hello");
            var lLogin = NewSetting("Emailing", "General", "EmailClient_User_Login", "False");
            lLogin.SettingType = SettingType.Form;
            SettingsManager.AddOrUpdateSetting(lLogin);

            // With an empty list, no user value is applied, the stored rows are read, and the
            // missing defaults bring the table to 8 rows. The start-up tab stays NotSet and the
            // PV2 flag is true.
            SettingsManager.LoadStartUpSettings(new List<Setting>());

            Assert.Equal("1002", StringTools.LongNameSetting);
            // The stored Female template Hello Ms * has its * replaced by the name given.
            Assert.Equal("Hello Ms Weber", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Female, "Weber"));
            Assert.Equal("False", SettingsManager.GetSettingsValueAsString("Emailing", "General", "EmailClient_User_Login", null));
            Assert.Equal(8, StoredSettings().Count);
            Assert.Equal(StartUp_InitialTab.NotSet, RightsManager.StartUp_InitialTab);
            Assert.True(RightsManager.UsePV2InsteadOfLegacyEditor);
        }

        [SQLiteFact]
        public void SkinLongNameAndSalutation_ReadTheMarkedOptions_SalutationFallsBackToTheResource()
        {
            // The marked Skin3 is looked up in the localization resources, and the text found
            // there becomes the active DevExpress skin name.
            SettingsManager.GetSkinStyle(new List<Setting> { NewSetting("UserApp", "General", "SkinStyle_User", "Skin1|#Skin3|Skin4") });
            Assert.Equal(ProLocalization.resMan.GetString("Skin3"), UserLookAndFeel.Default.ActiveSkinName);

            // The marks give indexes 0, 1, 2 and 0, so the syntax is 0120.
            SettingsManager.SetEmployeeLongNameSyntax(new List<string> { "#NormTi|BoldTi|NoTi", "NormFN|#BoldFN|NoFN", "NormLN|BoldLN|#NoLN", "#NormPT|BoldPT|NoPT" });
            Assert.Equal("0120", StringTools.LongNameSetting);

            // Without a salutation row the resource default is used, with * replaced only when a
            // name is passed.
            Assert.Equal("Dear Weber,", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Male, "Weber"));
            Assert.Equal("Dear *,", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Neutral));
            // A stored JSON holding only Male supplies that template. Female, missing from it,
            // falls back to the resource default and logs an error naming
            // GetEmpLetterSalutationSyntax.
            SettingsManager.AddOrUpdateSetting(NewSetting("MailSettings", "LetterSalut", "LetterSalutation_JSon_Admin", "{\"Male\":\"Dear Mr *\"}"));
            Assert.Equal("Dear Mr Weber", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Male, "Weber"));
            Assert.Equal("Dear *,", SettingsManager.GetEmpLetterSalutationSyntax(Gender.Female));
            Assert.Contains(Log, l => l.Contains("GetEmpLetterSalutationSyntax"));
        }

        [SQLiteFact]
        public void CreateSettingsDataSource_CategoriesThenGroups()
        {
            // Four rows, the Security one invisible, plus two user settings. The tree has one node
            // per category with one node per group beneath it. Without admin rights the
            // ResetLanguageData, Emailing and invisible rows are left out, and the user settings
            // join under their own categories.
            SettingsManager.AddOrUpdateSetting(NewSetting("Synchronizations", "CoorSyncForm", "CoorSyncForm", "True"));
            SettingsManager.AddOrUpdateSetting(NewSetting("Emailing", "General", "EmailClient_User_Login", "True"));
            SettingsManager.AddOrUpdateSetting(NewSetting("Languages", "ResetLanguageData", "LanguageType_Admin", "False"));
            SettingsManager.AddOrUpdateSetting(NewSetting("Security", "FullMode_Admin", "FullMode_Admin", "True", false));
            var lUserSettings = new List<Setting> { NewSetting("UserApp", "General", "SkinStyle_User", "#Skin1"), NewSetting("Languages", "General", "LanguageType_User", "#English [en]") };

            TreeListSource lTree = SettingsManager.CreateSettingsDataSource(new CurrentUserEnvironment(), null, lUserSettings, false);

            Assert.Equal(new[] { "Languages: General", "Synchronizations: CoorSyncForm", "UserApp: General" },
                lTree.Children.SelectMany(c => c.Children.Select(g => c.Name + ": " + g.Name)));
            // The first category node and the first group node under the second category each
            // carry a value, checked here as Languages and CoorSyncForm.
            Assert.Equal(new[] { "Languages", "CoorSyncForm" }, lTree.Children[0].Values.Concat(lTree.Children[1].Children[0].Values));
        }

        [SQLiteFact]
        public void CreateSettingsDataSource_AdminCollabOutlookAndFilterRules()
        {
            SettingsManager.AddOrUpdateSetting(NewSetting("Synchronizations", "CoorSyncForm", "CoorSyncForm", "True"));
            SettingsManager.AddOrUpdateSetting(NewSetting("Emailing", "General", "EmailClient_User_Login", "True"));
            SettingsManager.AddOrUpdateSetting(NewSetting("Languages", "ResetLanguageData", "LanguageType_Admin", "False"));
            var lHidden = NewSetting("UserApp", "Hidden", "Hidden", "x");
            lHidden.AdminSetting = true;
            SettingsManager.AddOrUpdateSetting(lHidden);
            // With Outlook hosting on, the Emailing group can appear. The row marked AdminSetting
            // under UserApp shows up in none of the calls below.
            RightsManager.OutlookEnabledByHosting = true;
            Func<TreeListSource, string> lNames = t => string.Join(", ", t.Children.SelectMany(c => c.Children.Select(g => c.Name + "/" + g.Name)));

            // An admin call with an empty-string filter lists all three groups, and collab mode
            // keeps only Emailing. Filters act as patterns matched without regard to case:
            // ^synchron matches the Synchronizations category and reset matches the
            // ResetLanguageData group. Without admin rights, synchron|reset leaves only
            // Synchronizations.
            Assert.Equal("Emailing/General, Languages/ResetLanguageData, Synchronizations/CoorSyncForm",
                lNames(SettingsManager.CreateSettingsDataSource(new CurrentUserEnvironment(), new[] { "" }, new List<Setting>(), true)));
            Assert.Equal("Emailing/General",
                lNames(SettingsManager.CreateSettingsDataSource(new CurrentUserEnvironment { IsCollabMode = true }, new string[0], new List<Setting>(), false)));
            Assert.Equal("Languages/ResetLanguageData, Synchronizations/CoorSyncForm",
                lNames(SettingsManager.CreateSettingsDataSource(new CurrentUserEnvironment(), new[] { "^synchron", "reset" }, new List<Setting>(), true)));
            Assert.Equal("Synchronizations/CoorSyncForm",
                lNames(SettingsManager.CreateSettingsDataSource(new CurrentUserEnvironment(), new[] { "synchron|reset" }, new List<Setting>(), false)));
        }
    }
}
