using System;
using System.Data.SQLite;
using System.IO;
using Gartetix.GartetixX.Data;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 8: the rights rule the project look-ups rest on.</summary>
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
    }
}
