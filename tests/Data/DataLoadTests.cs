/*
 * Saves a small project graph through one Entities context on SQLite. It then opens a second
 * context, so XControllerDataLoad.LoadInitalLayerProject must load folders, collections, chapters
 * and items from the stored rows, not from objects the first context still tracks. A second test
 * builds the schema statements from the entity model and looks for a CREATE TABLE for each listed
 * table. Each test gets its own temporary folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using Gartetix.GartetixX.Data;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 5: a job of the data layer through the real Entities on the SQLite stand-in.</summary>
    public class DataLoadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder.
        /// </summary>
        private readonly string _folder = TestDataDirectory.Create("data-load-");

        public void Dispose()
        {
            TestDataDirectory.Delete(_folder);
        }

        [SQLiteFact]
        public void LoadInitalLayerProject_ReturnsTheFoldersAndTheCollectionsTheUserMaySee()
        {
            int lProjectId;
            var lEnvironment = new CurrentUserEnvironment();
            using (var lContext = CurrentState.GetDefaultEntities(false))
            {
                SQLiteSchemaCreator.CreateDatabase(lContext);
                lEnvironment.CurrentUser = lContext.Users.Add(new User { UserName = "tester" });
                var lProject = lContext.Projects.Add(new Project { ProjectShort = "P1", CreationDate = DateTime.Now });
                // This folder is never added itself; EF adds it together with the collections that
                // reference it when AddRange runs. The folder added on the next line has no
                // collections, so the project ends up with two folders.
                var lFolder = new Folder { Project = lProject, CreationDate = DateTime.Now };
                lContext.Folders.Add(new Folder { Project = lProject, CreationDate = DateTime.Now });
                // The collections are created in the order B, A, C, so the later check for A
                // before B shows that the loader sorts them instead of keeping insertion or key
                // order.
                var lShown = new ReportCollection { Folder = lFolder, CollectionShort = "B", CreationDate = DateTime.Now };
                var lFirst = new ReportCollection { Folder = lFolder, CollectionShort = "A", CreationDate = DateTime.Now };
                var lHidden = new ReportCollection { Folder = lFolder, CollectionShort = "C", CreationDate = DateTime.Now };
                lContext.ReportCollections.AddRange(new[] { lShown, lFirst, lHidden });
                // Chapter, report, status and item all hang on collection B, the visible one, so
                // the item can be reached through it after loading.
                var lChapter = lContext.Chapters.Add(new Chapter { ReportCollection = lShown, ChapterShort = "1", CreationDate = DateTime.Now });
                var lReport = lContext.Reports.Add(new Report { ReportCollection = lShown, ReportCode = "001", CreationDate = DateTime.Now });
                var lStatus = lContext.ReportItemStatus.Add(new ReportItemStatus { ReportCollection = lShown, StatusType = ReportItemStatusType.Open, CreationDate = DateTime.Now });
                lContext.ReportItems.Add(new ReportItem { Report = lReport, Chapter = lChapter, ItemStatus = lStatus, ReportItemCode = "1.1", IsRoot = true, CreationDate = DateTime.Now });
                // Saved before the rights rows are built, because those rows copy ProjectID and
                // ReportCollectionID as plain values, which stay 0 until SaveChanges assigns the
                // keys.
                lContext.SaveChanges();

                // The user sees the project; one collection is hidden from the user.
                lContext.UserRightsSets.Add(new UserRightsSet { UserID = lEnvironment.CurrentUserId, ProjectID = lProject.ProjectID, IsVisible = true, CreationDate = DateTime.Now });
                lContext.UserRightsSets.Add(new UserRightsSet { UserID = lEnvironment.CurrentUserId, ProjectID = lProject.ProjectID, ReportCollectionID = lHidden.ReportCollectionID, IsVisible = false, CreationDate = DateTime.Now });
                lContext.SaveChanges();
                lProjectId = lProject.ProjectID;
            }

            using (var lContext = CurrentState.GetDefaultEntities(false))
            {
                Project lProject = XControllerDataLoad.LoadInitalLayerProject(lEnvironment, lContext, lProjectId);

                Assert.Equal("P1", lProject.ProjectShort);
                // Two folders: the one holding the collections and the empty one, so empty folders
                // are loaded too.
                Assert.Equal(2, lProject.Folders.Count);
                var lCollections = lProject.Folders.SelectMany(f => f.ReportCollections).ToList();
                // C is missing because of the rights row with IsVisible false; A comes first
                // although it was added after B.
                Assert.Equal(new[] { "A", "B" }, lCollections.Select(c => c.CollectionShort));
                // Index 1 is collection B after sorting; its one chapter must arrive with its one
                // item, so the loader fills chapters and their report items as well.
                Assert.Equal("1.1", lCollections[1].Chapters.Single().ReportItems.Single().ReportItemCode);
                // An id one past the only project matches nothing, and the loader returns null
                // instead of throwing.
                Assert.Null(XControllerDataLoad.LoadInitalLayerProject(lEnvironment, lContext, lProjectId + 1));
            }
        }

        [SQLiteFact]
        public void EntityModel_BuildsWithTheTablesTheRawSqlNames()
        {
            using (var lContext = CurrentState.GetDefaultEntities(false))
            {
                var lStatements = SQLiteSchemaCreator.GetSchemaStatements(lContext).ToList();

                foreach (string lTable in new[] { "Projects", "Folders", "ReportCollections", "Chapters", "Reports", "ReportStatus", "ReportItems",
                    "ReportItemStatus", "InvolvedEntities", "EmployeeProjectDatas", "CompanyProjectDatas", "Employees", "Companies", "attributes",
                    "AttributeOptions", "EmployeeProjectDataGroups", "UserRightsSets", "UserUsers", "Users", "Settings" })
                {
                    // SQL Server and SQLite read table names regardless of case
                    Assert.Contains(lStatements, s => s.StartsWith("CREATE TABLE \"" + lTable + "\" (", StringComparison.OrdinalIgnoreCase));
                }
                // Building the statements alone must not leave a database file in this test's
                // folder.
                Assert.False(File.Exists(Path.Combine(_folder, "GartetixX.db")));
            }
        }
    }
}
