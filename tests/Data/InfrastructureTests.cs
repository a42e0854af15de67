using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Gartetix.GartetixX.Crypto;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Tools;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 4: the infrastructure the jobs rest on (rights, licence cipher, texts, SQL helpers, work log).</summary>
    public class InfrastructureTests
    {
        [SQLiteFact]
        public void GetCurrentUserRight_ResolvesOwnThenGroupThenProjectThenDefault()
        {
            string lFolder = Path.Combine(Path.GetTempPath(), "infra-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lFolder);
            AppDomain.CurrentDomain.SetData("DataDirectory", lFolder);
            try
            {
                using (var lContext = CurrentState.GetDefaultEntities(false))
                {
                    SQLiteSchemaCreator.CreateDatabase(lContext);
                    var lGroup = lContext.Users.Add(new User { UserName = "group" });
                    var lUser = lContext.Users.Add(new User { UserName = "user" });
                    var lOther = lContext.Users.Add(new User { UserName = "other" });
                    lUser.UserGroups.Add(lGroup);
                    lContext.SaveChanges();
                    var lEnvironment = new CurrentUserEnvironment { CurrentUser = lUser };
                    Func<int, bool> lVisible = rc => RightsManager.GetCurrentUserRight(lEnvironment, rc, EntityForRights.ReportCollection, UserProjectRight.IsVisible, 1);
                    Action<UserRightsSet> lAdd = r => { r.CreationDate = DateTime.Now; lContext.UserRightsSets.Add(r); lContext.SaveChanges(); };

                    Assert.False(lVisible(10));
                    lAdd(new UserRightsSet { UserID = lGroup.UserID, ProjectID = 1, IsVisible = true });
                    Assert.True(lVisible(10));
                    lAdd(new UserRightsSet { UserID = lUser.UserID, ProjectID = 1, ReportCollectionID = 10, IsVisible = false });
                    Assert.False(lVisible(10));
                    Assert.True(lVisible(11));
                    lAdd(new UserRightsSet { UserID = lUser.UserID, ProjectID = 1, IsVisible = false });
                    Assert.False(lVisible(11));

                    var lOtherEnvironment = new CurrentUserEnvironment { CurrentUser = lOther };
                    Assert.False(RightsManager.GetCurrentUserRight(lOtherEnvironment, 11, EntityForRights.ReportCollection, UserProjectRight.IsVisible, 1));
                    lAdd(new UserRightsSet { UserID = lOther.UserID, IsDefaultProject = true, IsVisible = true });
                    Assert.True(RightsManager.GetCurrentUserRight(lOtherEnvironment, 11, EntityForRights.ReportCollection, UserProjectRight.IsVisible, 1));
                    Assert.False(RightsManager.GetCurrentUserRight(lOtherEnvironment, 11, EntityForRights.ReportCollection, UserProjectRight.IsEnabled, 1));
                    Assert.False(RightsManager.GetCurrentUserRight(new CurrentUserEnvironment(), 11, EntityForRights.ReportCollection, UserProjectRight.IsVisible, 1));
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
                Directory.Delete(lFolder, true);
            }
        }

        [Fact]
        public void StringCipher_SameTextSameCipher_NeedsPassPhrase()
        {
            string lCipher = StringCipher.Encrypt("30", "phrase");
            Assert.Equal(lCipher, StringCipher.Encrypt("30", "phrase"));
            Assert.NotEqual(lCipher, StringCipher.Encrypt("30", "other phrase"));
            Assert.NotEqual(lCipher, StringCipher.Encrypt("31", "phrase"));
            Assert.Equal("30", StringCipher.Decrypt(lCipher, "phrase"));

            Assert.True(string.IsNullOrEmpty(CryptoTools.GetInternalLicencePassPhrase()));
            Assert.Throws<ArgumentException>(() => StringCipher.Encrypt("30", CryptoTools.GetInternalLicencePassPhrase()));
        }

        [Fact]
        public void Texts_FollowTheCulture_AndEnumsShowTheirDescription()
        {
            Assert.Equal("Project", ProLocalization.resMan.GetString("Project", CultureInfo.GetCultureInfo("en")));
            Assert.Equal("Projekt", ProLocalization.resMan.GetString("Project", CultureInfo.GetCultureInfo("de-AT")));
            Assert.Equal("Entfallen", ReportItemStatusType.Canceled.GetDescription(CultureInfo.GetCultureInfo("de")));
            Assert.Equal("Canceled", ReportItemStatusType.Canceled.GetDescription(CultureInfo.GetCultureInfo("fr")));
            Assert.NotNull(ProLocalization.resManError.GetString("Status_ReportCollectionSettingTemplateRefresh_TemplateNotFound"));
            Assert.Equal("de", LanguageString.SplitLanguage(1, "#Deutsch [de]"));
            Assert.Equal("de", LanguageString.SplitLanguage(3, "de-AT"));
        }

        [Fact]
        public void SqlTools_And_DataTools()
        {
            Assert.Equal("'2024-01-31T13:45:00'", SqlTools.GenerateDateTimeStringForDb(new DateTime(2024, 1, 31, 13, 45, 0), DatabaseType.SqlServer));
            Assert.Equal("NULL", SqlTools.GenerateDateTimeStringForDb(null, DatabaseType.SqlServer));

            var lTable = new DataTable();
            lTable.Columns.Add("ReportItemID", typeof(int));
            lTable.Columns.Add("Text", typeof(string));
            lTable.Rows.Add(1, "a");
            lTable.Rows.Add(2, "b");
            lTable.Rows.Add(1, "c");
            DataTable lResult = DataTools.RemoveDuplicateRowsFromDataTable(lTable, "ReportItemID");
            Assert.Equal(2, lResult.Columns.Count);
            Assert.Equal(new object[] { "a", "b" }, new object[] { lResult.Rows[0]["Text"], lResult.Rows[1]["Text"] });
        }

        [Fact]
        public void WorkLogger_BulkEntriesAreWrittenOnceOnCommit()
        {
            var lListener = new StringWriterTraceListener();
            Trace.Listeners.Add(lListener);
            try
            {
                var lEnvironment = new CurrentUserEnvironment { CurrentUser = new User { UserID = 7 } };
                WorkLogger.Instance.LogBulkAppend(WorkLogModule.Report, WorkLogMethod.Flow, "bulk entry", 42);
                Assert.DoesNotContain("bulk entry", lListener.Text);
                WorkLogger.Instance.LogBulkCommit(lEnvironment, null);
                WorkLogger.Instance.LogBulkCommit(lEnvironment, null);
                Assert.Contains("WorkLog.Report.Flow: User 7, Id 42: bulk entry", lListener.Text);
                Assert.Equal(lListener.Text.IndexOf("bulk entry"), lListener.Text.LastIndexOf("bulk entry"));
            }
            finally
            {
                Trace.Listeners.Remove(lListener);
            }
        }

        private class StringWriterTraceListener : TraceListener
        {
            private readonly System.Text.StringBuilder _text = new System.Text.StringBuilder();
            public string Text { get { lock (_text) return _text.ToString(); } }
            public override void Write(string aMessage) { lock (_text) _text.Append(aMessage); }
            public override void WriteLine(string aMessage) { lock (_text) _text.AppendLine(aMessage); }
        }
    }
}
