using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Gartetix.GartetixX.Crypto;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Data.UnsavedChanges;
using SQLite.Stubs;
using Xunit;

namespace Data.Tests
{
    /// <summary>Each test gets a database of its own on the SQLite stand-in, with a signed-in user.</summary>
    public abstract class ControllerDatabase : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this folder exists before Open is
        /// first called.
        /// </summary>
        protected readonly string DataFolder = TestDataDirectory.Create("controller-");
        /// <summary>
        /// Inside these classes Environment means this field, not System.Environment.
        /// </summary>
        protected readonly CurrentUserEnvironment Environment = new CurrentUserEnvironment();

        protected ControllerDatabase()
        {
            using (var lContext = Open())
            {
                // The schema must exist before the first insert; SQLite assigns the user's
                // identity key when SaveChanges runs.
                SQLiteSchemaCreator.CreateDatabase(lContext);
                Environment.CurrentUser = lContext.Users.Add(new User { UserName = "tester" });
                lContext.SaveChanges();
            }
            // RightsManager.UserEnvironment is static, so it holds the environment of the test
            // instance built last.
            RightsManager.UserEnvironment = Environment;
        }

        /// <summary>
        /// Every call opens a new context on the same database, and the caller disposes it.
        /// </summary>
        protected static Entities Open() => CurrentState.GetDefaultEntities(false);

        /// <summary>
        /// Writes one rights row and saves it at once. IsVisible and IsEnabled both take aVisible;
        /// a null project with aDefault true is the default-project right used in the rights test.
        /// </summary>
        protected void Grant(Entities aContext, int aUserId, int? aProjectId, bool? aVisible, int? aReportCollectionId = null, bool aDefault = false)
        {
            aContext.UserRightsSets.Add(new UserRightsSet { UserID = aUserId, ProjectID = aProjectId, ReportCollectionID = aReportCollectionId,
                IsVisible = aVisible, IsEnabled = aVisible, IsDefaultProject = aDefault, CreationDate = DateTime.Now });
            aContext.SaveChanges();
        }

        public void Dispose()
        {
            TestDataDirectory.Delete(DataFolder);
        }
    }

    /// <summary>Issue 8, jobs 1-10: loading and saving through XControllerDataLoad / XControllerSave.</summary>
    public class ControllerJobsTests : ControllerDatabase
    {
        /// <summary>
        /// Set by CreateChain and tracked by the context passed to it; after that context is
        /// disposed the tests still read their ids.
        /// </summary>
        private Project _project;
        private ReportCollection _collection;
        private Chapter _chapter;
        private Report _first, _second;
        private ReportItemStatus _open, _deferred, _resubmission;

        /// <summary>A project with a folder, a collection, a chapter, the item statuses and two reports, the second following the first.</summary>
        private void CreateChain(Entities aContext)
        {
            _project = aContext.Projects.Add(new Project { ProjectShort = "P", CreationDate = DateTime.Now });
            var lFolder = aContext.Folders.Add(new Folder { Project = _project, CreationDate = DateTime.Now });
            _collection = aContext.ReportCollections.Add(new ReportCollection { Folder = lFolder, CollectionShort = "RC", CreationDate = DateTime.Now });
            _collection.ReportCollectionSetting = new ReportCollectionSetting { CreationDate = DateTime.Now };
            _chapter = aContext.Chapters.Add(new Chapter { ReportCollection = _collection, ChapterShort = "1", CreationDate = DateTime.Now });
            // Adds a status of the given type to the collection, to be saved with the chain.
            Func<ReportItemStatusType, ReportItemStatus> lStatus = t => aContext.ReportItemStatus.Add(new ReportItemStatus { ReportCollection = _collection, StatusType = t, CreationDate = DateTime.Now });
            _open = lStatus(ReportItemStatusType.Open);
            _deferred = lStatus(ReportItemStatusType.Deferred);
            _resubmission = lStatus(ReportItemStatusType.Resubmission);
            _first = aContext.Reports.Add(new Report { ReportCollection = _collection, ReportCode = "001", CreationDate = DateTime.Now });
            // Saved here so that _first has its ReportID before _second is built with it as
            // PredecessorID.
            aContext.SaveChanges();
            _second = aContext.Reports.Add(new Report { ReportCollection = _collection, ReportCode = "002", PredecessorID = _first.ReportID, CreationDate = DateTime.Now });
            aContext.SaveChanges();
        }

        /// <summary>
        /// Saves each item at once so its ReportItemID is known to the caller; every item starts as
        /// a root in the one chapter, deferred until today.
        /// </summary>
        private ReportItem AddItem(Entities aContext, Report aReport, string aCode, ReportItemStatus aStatus, ReportItem aParent = null)
        {
            var lItem = aContext.ReportItems.Add(new ReportItem { Report = aReport, Chapter = _chapter, ItemStatus = aStatus, ReportItemCode = aCode,
                ReportItemShort = aCode, IsRoot = true, ParentReportItem = aParent, DeferredUntil = DateTime.Today, CreationDate = DateTime.Now });
            aContext.SaveChanges();
            return lItem;
        }

        [SQLiteFact]
        public void ProjectsByRights_OwnRightThenGroupThenDefaultProject()
        {
            using (var lContext = Open())
            {
                var lUser = lContext.Users.Find(Environment.CurrentUserId);
                var lGroup = lContext.Users.Add(new User { UserName = "group" });
                lUser.UserGroups.Add(lGroup);
                // P1 to P5 sit at list indexes 0 to 4; P5 is archived and P4 gets no rights row at
                // all.
                var lProjects = Enumerable.Range(1, 5).Select(i => lContext.Projects.Add(new Project { ProjectShort = "P" + i, CreationDate = DateTime.Now })).ToList();
                lProjects[4].IsArchived = true;
                lContext.SaveChanges();
                int lUserId = lUser.UserID;
                Grant(lContext, lUserId, lProjects[0].ProjectID, true);
                Grant(lContext, lUserId, lProjects[1].ProjectID, null);            // own right undecided: the group decides
                Grant(lContext, lGroup.UserID, lProjects[1].ProjectID, true);
                Grant(lContext, lUserId, lProjects[2].ProjectID, false);           // own refusal beats the group's grant
                Grant(lContext, lGroup.UserID, lProjects[2].ProjectID, true);
                Grant(lContext, lUserId, lProjects[4].ProjectID, true);            // archived
                Func<object, string> lShorts = o => string.Join(",", ((IEnumerable<ProjectCoreData>)o).Select(s => s.ProjectShort).OrderBy(s => s));

                // P1 comes from the user's own grant and P2 from the group, since the user's own
                // row is undecided; P3 is refused, P4 has no row and P5 is archived.
                var lIds = (List<int>)XControllerDataLoad.GetProjectComponentsByRightsAsList<int>(Environment, lContext, lUserId, false);
                Assert.Equal(new[] { lProjects[0].ProjectID, lProjects[1].ProjectID }, lIds.OrderBy(i => i));
                // P3 comes in through aIncludedProjectIds despite the refusal, P1 is removed by
                // aExcludedProjectIds, and P5 appears because aShowArchived is set.
                Assert.Equal("P2,P3,P5", lShorts(XControllerDataLoad.GetProjectComponentsByRightsAsList<ProjectCoreData>(Environment, lContext, lUserId, true,
                    aIncludedProjectIds: new[] { lProjects[2].ProjectID }, aExcludedProjectIds: new[] { lProjects[0].ProjectID }, aShowArchived: true)));
                // In each of these calls the project id passed last is missing from the result.
                Assert.Equal(new[] { lProjects[4] }, XControllerDataLoad.GetProjectsByRightsButNotSureIfNeeded(lContext, lUserId, true, lProjects[0].ProjectID));

                // A default-project right opens every project the user and the groups have no row for.
                Func<List<Project>, string> lProjectShorts = l => string.Join(",", l.Select(s => s.ProjectShort).OrderBy(s => s));
                // With the group's default right, P4, which no row names, joins P1 and P2; P3
                // stays refused by the user's own row and the archived P5 stays out.
                Grant(lContext, lGroup.UserID, null, true, aDefault: true);
                Assert.Equal("P1,P2,P4", lProjectShorts((List<Project>)XControllerDataLoad.GetProjectComponentsByRightsAsList<Project>(Environment, lContext, lUserId, false)));
                Assert.Equal("P1,P5", lProjectShorts(XControllerDataLoad.GetProjectsByRightsButNotSureIfNeeded(lContext, lUserId, true, lProjects[3].ProjectID)));
                // The user's own default right gives the same three projects.
                Grant(lContext, lUserId, null, true, aDefault: true);
                Assert.Equal(new[] { "P1", "P2", "P4" }, ((List<Project>)XControllerDataLoad.GetProjectComponentsByRightsAsList<Project>(Environment, lContext, lUserId, false)).Select(s => s.ProjectShort).OrderBy(s => s));
                Assert.Equal("P4,P5", lProjectShorts(XControllerDataLoad.GetProjectsByRightsButNotSureIfNeeded(lContext, lUserId, true, lProjects[0].ProjectID)));

                // A type argument the method does not handle, and user id 0, each give null.
                Assert.Null(XControllerDataLoad.GetProjectComponentsByRightsAsList<string>(Environment, lContext, lUserId, false));
                Assert.Null(XControllerDataLoad.GetProjectComponentsByRightsAsList<int>(Environment, lContext, 0, false));
            }
        }

        [SQLiteFact]
        public void ProjectTreeAndLayers_LoadWhatTheUserMaySee()
        {
            int lSubId;
            using (var lContext = Open())
            {
                CreateChain(lContext);
                var lParent = AddItem(lContext, _first, "1", _open);
                lSubId = AddItem(lContext, _first, "1.1", _open, lParent).ReportItemID;
                // A second collection in the same folder; the user is refused it below, so only
                // "RC" is expected to load.
                var lHidden = lContext.ReportCollections.Add(new ReportCollection { FolderID = _collection.FolderID, CollectionShort = "Hidden", CreationDate = DateTime.Now });
                var lAuthor = lContext.CompanyProjectData.Add(new CompanyProjectData { Project = _project, CompanyShort = "Author", Company = new Company { CreationDate = DateTime.Now }, CreationDate = DateTime.Now });
                lContext.SaveChanges();
                _project.ProjectAuthor = lAuthor;
                lContext.SaveChanges();
                Grant(lContext, Environment.CurrentUserId, _project.ProjectID, true);
                // A rights row that refuses the one collection, next to the project-wide grant.
                Grant(lContext, Environment.CurrentUserId, _project.ProjectID, false, lHidden.ReportCollectionID);
            }

            // A new context, so everything below is loaded from the file.
            using (var lContext = Open())
            {
                var lProject = XControllerDataLoad.LoadAllLayersProject(Environment, lContext, _project.ProjectID);
                var lCollection = lProject.Folders.Single().ReportCollections.Single();
                Assert.Equal("RC", lCollection.CollectionShort);
                // Both items of the chapter are loaded, the sub item as well.
                Assert.Equal(new[] { "1", "1.1" }, lCollection.Chapters.Single().ReportItems.Select(s => s.ReportItemCode).OrderBy(s => s));

                var lReports = XControllerDataLoad.LoadLayerReports(lContext, _collection.ReportCollectionID);
                // Reports come back in code order, with their collection's setting.
                Assert.Equal(new[] { "001", "002" }, lReports.Select(s => s.ReportCode));
                Assert.NotNull(lReports[0].ReportCollection.ReportCollectionSetting);
                Assert.Equal(2, XControllerDataLoad.LoadLayerReportChapters(lContext, _collection.ReportCollectionID, 0).Single().ReportItems.Count);

                // With true the first item returned carries "1.1" as its only child; with false
                // only the top-level item "1" comes back.
                Assert.Equal(lSubId, XControllerDataLoad.LoadLayerReportItems(lContext, _first.ReportID, true).First().ChildReportItems.Single().ReportItemID);
                Assert.Equal("1", XControllerDataLoad.LoadLayerReportItems(lContext, _first.ReportID, false).Single().ReportItemCode);

                // The out project has its author's company loaded; an unknown id gives false and a
                // null project.
                Assert.True(XControllerDataLoad.GetProjectWithAllLayers(Environment, _project.ProjectID, lContext, out Project lWithAddresses));
                Assert.NotNull(lWithAddresses.ProjectAuthor.Company);
                Assert.False(XControllerDataLoad.GetProjectWithAllLayers(Environment, -1, lContext, out Project lNone));
                Assert.Null(lNone);

                var lCollections = XControllerDataLoad.GetReportCollections(_project.ProjectID, lContext, true, true);
                Assert.Equal(2, lCollections.Single(s => s.CollectionShort == "RC").Reports.Count);
                Assert.Empty(XControllerDataLoad.GetReportCollections(-1, lContext, true, true));
            }
            // A disposed context makes GetReportCollections return null rather than throw.
            var lDisposed = Open();
            lDisposed.Dispose();
            Assert.Null(XControllerDataLoad.GetReportCollections(_project.ProjectID, lDisposed, false, false));
        }

        [SQLiteFact]
        public void ProtocolView_SubItemsOnTop_ListsEachItemOnce()
        {
            using (var lContext = Open())
            {
                CreateChain(lContext);
                // The inner call saves "1" first, so that it can be the parent of "1.1".
                AddItem(lContext, _first, "1.1", _open, AddItem(lContext, _first, "1", _open));
                var lItems = new HashSet<ReportItem>(lContext.ReportItems.Where(s => s.ReportID == _first.ReportID));
                // The private method is called by reflection with its sixteen arguments in
                // parameter order; the same item set is passed each time.
                var lLoad = typeof(XControllerDataLoad).GetMethod("LoadReportItemsForProtocolView", BindingFlags.NonPublic | BindingFlags.Static);
                Func<bool, IEnumerable<string>> lCodes = aOnTop => ((List<ReportItem>)lLoad.Invoke(null, new object[] { Environment, _first.ReportID, ItemSortingForReport.ByItemNumber,
                    false, false, false, false, false, lContext, false, false, false, false, new List<ReportItem>(), lItems, aOnTop })).Select(s => s.ReportItemCode);

                // Either way each item appears once, with the parent before its sub item.
                Assert.Equal(new[] { "1", "1.1" }, lCodes(true));
                Assert.Equal(new[] { "1", "1.1" }, lCodes(false));
            }
        }

        [SQLiteFact]
        public void DeferredAndResubmittedTopLevelItems_AreCarriedIntoTheNewestReportOnce()
        {
            using (var lContext = Open())
            {
                CreateChain(lContext);
                // The first text is meant for root items and the second for the others; the
                // carried copies are expected to get "continued".
                _collection.ReportItemTextblockForRoot = new TextBlockTemplate { ContentText = "new", CreationDate = DateTime.Now };
                _collection.ReportItemTextblockForItemsThatAreNotRoot = new TextBlockTemplate { ContentText = "continued", CreationDate = DateTime.Now };
                // Report 001 holds 1 deferred with an involved party, 2 for resubmission, 3 open,
                // and 4 deferred.
                var lDeferred = AddItem(lContext, _first, "1", _deferred);
                lDeferred.InvolvedEntities.Add(new InvolvedEntity { DueDateIsToBe = DateTime.Today, CreationDate = DateTime.Now });
                int lResubmittedId = AddItem(lContext, _first, "2", _resubmission).ReportItemID;
                AddItem(lContext, _first, "3", _open);
                // an item that already has a successor is not carried again
                var lCarried = AddItem(lContext, _first, "4", _deferred);
                // AddItem has already saved the copy, so its link to the predecessor is saved
                // separately.
                AddItem(lContext, _second, "4", _open).PredecessorID = lCarried.ReportItemID;
                lContext.SaveChanges();

                // With a list of ids, only those resubmitted items are carried: "2" alone.
                Assert.True(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, _second.ReportID, lContext, out List<ReportItem> lAdded, out Status_ReportItemSaving lStatus, new List<int> { lResubmittedId }));
                Assert.Equal("2", lAdded.Single().ReportItemCode);
                // Without the list the deferred "1" is carried; "4" is not carried again, but like
                // "1" it is flagged Reactivated.
                Assert.True(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, _second.ReportID, lContext, out lAdded, out lStatus));
                Assert.Equal("1", lAdded.Single().ReportItemCode);
                Assert.True(lDeferred.Reactivated && lCarried.Reactivated);
                // A third call finds nothing left to carry.
                Assert.True(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, _second.ReportID, lContext, out lAdded, out lStatus));
                Assert.Empty(lAdded);
                // the first report is not last in its chain: nothing goes into it
                Assert.True(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, _first.ReportID, lContext, out lAdded, out lStatus));
                Assert.Empty(lAdded);
                // An unknown report id fails with Error_Unspecified_ToPhenix.
                Assert.False(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, -1, lContext, out lAdded, out lStatus));
                Assert.Equal(Status_ReportItemSaving.Error_Unspecified_ToPhenix, lStatus);
            }

            using (var lContext = Open())
            {
                var lCopies = lContext.ReportItems.Include(s => s.ItemStatus).Include(s => s.InvolvedEntities).Where(s => s.ReportID == _second.ReportID).OrderBy(s => s.ReportItemCode).ToList();
                // Report 002 now holds the copies of "1" and "2" and the earlier copy of "4".
                Assert.Equal(new[] { "1", "2", "4" }, lCopies.Select(s => s.ReportItemCode));
                // The deferred item's copy is open again with no DeferredUntil, and its involved
                // party comes along with the due date.
                Assert.Equal(ReportItemStatusType.Open, lCopies[0].ItemStatus.StatusType);
                Assert.Null(lCopies[0].DeferredUntil);
                Assert.Equal(DateTime.Today, lCopies[0].InvolvedEntities.Single().DueDateIsToBe);
                Assert.Equal(ReportItemStatusType.Resubmission, lCopies[1].ItemStatus.StatusType);
                // The copies are not roots; since their originals were roots, each copy's
                // predecessor is also its root.
                Assert.False(lCopies[0].IsRoot || lCopies[1].IsRoot);
                Assert.Equal(lCopies.Take(2).Select(s => s.PredecessorID), lCopies.Take(2).Select(s => s.RootID));
                Assert.Equal(new[] { "continued", "continued" }, lCopies.Take(2).Select(s => s.ReportItemContentText));
                // One log row for each of the two items carried.
                Assert.Equal(2, lContext.ReportItemLogs.Count());
            }
        }

        [SQLiteFact]
        public void DeferredSubItems_AreCarriedUnderTheCopyOfTheirParent()
        {
            int lCarriedParentId;
            using (var lContext = Open())
            {
                CreateChain(lContext);
                // Report 001 gets a deferred 1 with a deferred 1.1, an open 2 with a deferred 2.1,
                // and an open 3 with a deferred 3.1.
                var lParent = AddItem(lContext, _first, "1", _deferred);
                AddItem(lContext, _first, "1.1", _deferred, lParent);
                // an open parent was carried into the new report before; its deferred sub item follows it
                var lOpenParent = AddItem(lContext, _first, "2", _open);
                AddItem(lContext, _first, "2.1", _deferred, lOpenParent);
                var lCarriedParent = AddItem(lContext, _second, "2", _open);
                lCarriedParent.IsRoot = false;
                // Marks the copy of "2" as already carried: not a root, with the original as both
                // root and predecessor.
                lCarriedParent.RootID = lCarriedParent.PredecessorID = lOpenParent.ReportItemID;
                lContext.SaveChanges();
                // an open parent not carried before is carried with its deferred sub item
                AddItem(lContext, _first, "3.1", _deferred, AddItem(lContext, _first, "3", _open));
                lCarriedParentId = lCarriedParent.ReportItemID;

                Assert.True(XControllerSave.HandleDeferredAndResubmissionReportItems(Environment, _second.ReportID, lContext, out List<ReportItem> lAdded, out Status_ReportItemSaving lStatus, aUseTransaction: true));
                // Five new items: 1, 1.1, 2.1, 3 and 3.1. The open "3" comes along because of its
                // deferred sub item, and "2" is not copied twice.
                Assert.Equal(5, lAdded.Count);
            }

            using (var lContext = Open())
            {
                var lCopies = lContext.ReportItems.Where(s => s.ReportID == _second.ReportID).OrderBy(s => s.ReportItemCode).ToList();
                Assert.Equal(new[] { "1", "1.1", "2", "2.1", "3", "3.1" }, lCopies.Select(s => s.ReportItemCode));
                // Each carried sub item hangs under its parent's copy in report 002, and "2.1"
                // hangs under the copy that existed before.
                Assert.Equal(lCopies[0].ReportItemID, lCopies[1].ParentReportItemID);
                Assert.Equal(lCarriedParentId, lCopies[3].ParentReportItemID);
                Assert.Equal(lCopies[4].ReportItemID, lCopies[5].ParentReportItemID);
            }
        }

        [SQLiteFact]
        public void ReportItemTexts_ShortIsCutToMaxLength_NoteIsLoggedAtTheRoot()
        {
            using (var lContext = Open())
            {
                CreateChain(lContext);
                int lId = AddItem(lContext, _first, "1", _open).ReportItemID;
                // Ten characters over the limit.
                string lLong = new string('x', ReportItem.Restriction_ReportItemShort_MaxLength + 10);

                // The text is cut rather than refused, and the save reports Successfull.
                Assert.True(XControllerSave.SaveReportItemShort(Environment, lId, lContext, lLong, out Status_ReportItemSaving lStatus));
                Assert.Equal(Status_ReportItemSaving.Successfull, lStatus);
                // The note is passed as RTF and as plain text; the plain text is stored as the
                // comment and logged.
                Assert.True(XControllerSave.SaveReportItemInternalNote(Environment, lId, lContext, "{\\rtf1 note}", "note", out lStatus));
                Assert.False(XControllerSave.SaveReportItemShort(Environment, -1, lContext, "x", out lStatus));
                Assert.Equal(Status_ReportItemSaving.Error_Unspecified_ToPhenix, lStatus);

                // A second context reads the file while the first is still open, so the saves are
                // already written.
                using (var lOther = Open())
                {
                    var lItem = lOther.ReportItems.Include(s => s.ReportItemLogs).Single(s => s.ReportItemID == lId);
                    // Only the first MaxLength characters are stored.
                    Assert.Equal(lLong.Substring(0, ReportItem.Restriction_ReportItemShort_MaxLength), lItem.ReportItemShort);
                    Assert.Equal("note", lItem.ReportItemComment);
                    Assert.Equal("note", lItem.ReportItemLogs.Single().EntityChangeTo);
                }
            }
        }

        [SQLiteFact]
        public void StoredDocument_WithoutBinaryContent_IsSaved()
        {
            using (var lContext = Open())
            {
                // The private method is called by reflection; it returns a success flag and the
                // new document's id.
                var lSave = typeof(XControllerSave).GetMethod("SaveStoredDocumentUnsavedChanges", BindingFlags.NonPublic | BindingFlags.Static);
                // A global document with only a description change marked.
                var lChanges = new UnsavedChanges_StoredDocument { DocumentLevel = StoredDocumentLevel.Global, ChangeTo_StoredDocumentDescription = true, StoredDocumentDescription = "minutes" };
                // The positional arguments must match the private method's parameter list in order
                // and type.
                var lResult = (Tuple<bool, int>)lSave.Invoke(null, new object[] { Environment, lChanges, lContext, null, null, false });

                Assert.True(lResult.Item1);
                Assert.Equal("minutes", lContext.StoredDocuments.Single(s => s.StoredDocumentID == lResult.Item2).StoredDocumentDescription);
            }
        }

        [SQLiteFact]
        public async Task PanelHeights_ElevenAreWrittenAtOnce_TheRestAfterTheDelay()
        {
            using (var lContext = Open())
            {
                CreateChain(lContext);
                // Twelve items; none sets EstimatedFoldPanelHeight, so 0 in the file means not
                // written yet.
                var lIds = Enumerable.Range(1, 12).Select(i => AddItem(lContext, _first, i.ToString(), _open).ReportItemID).ToList();
                // Each read opens a new context, so it sees the file and not the tracked value.
                Func<int, float> lStored = id => { using (var lCheck = Open()) return lCheck.ReportItems.Single(s => s.ReportItemID == id).EstimatedFoldPanelHeight; };

                // The unknown id -1 does not fail the call; the known item gets 7.
                Assert.True(XControllerSave.UpdateReportItemEstimatedPanelHeight(Environment, new Dictionary<int, float> { { lIds[0], 7f }, { -1, 8f } }, out Status_ReportItemSaving lStatus, lContext));
                Assert.Equal(7f, lStored(lIds[0]));

                // Each call collects a height of 100 plus the item id; the eleventh is expected in
                // the file at once.
                foreach (int lId in lIds.Take(11))
                {
                    XControllerSave.CollectReportItemEstimatedPanelHeight(Environment, lId, new SizeF(10, 100 + lId), lContext);
                }
                Assert.Equal(100f + lIds[10], lStored(lIds[10]));
                // The twelfth height is not in the file right after the call; it is written later.
                XControllerSave.CollectReportItemEstimatedPanelHeight(Environment, lIds[11], new SizeF(10, 300), lContext);
                Assert.Equal(0f, lStored(lIds[11]));

                // Polls up to 150 times, 100 ms apart (about 15 seconds), and stops once the value
                // arrives; awaiting inside the using keeps the context open meanwhile.
                for (int i = 0; i < 150 && lStored(lIds[11]) == 0f; i++)
                {
                    await Task.Delay(100);
                }
                Assert.Equal(300f, lStored(lIds[11]));
            }
            var lDisposed = Open();
            lDisposed.Dispose();
            // A disposed context makes the update fail with Error_Unspecified_ToPhenix.
            Assert.False(XControllerSave.UpdateReportItemEstimatedPanelHeight(Environment, new Dictionary<int, float> { { 1, 1f } }, out Status_ReportItemSaving lFailed, lDisposed));
            Assert.Equal(Status_ReportItemSaving.Error_Unspecified_ToPhenix, lFailed);
        }

        [SQLiteFact]
        public void RefreshAndClean_DropPendingChanges()
        {
            using (var lContext = Open())
            {
                CreateChain(lContext);
                var lTemplate = lContext.TemplateReportItemChains.Add(new TemplateReportItemChain { TemplateShort = "chain", CreationDate = DateTime.Now });
                lContext.SaveChanges();

                // In-memory edits that are never saved.
                _collection.CollectionShort = "edited";
                _collection.ReportCollectionSetting.LastModifiedDate = DateTime.Today;
                // The refresh returns the same tracked instance with the stored values: the old
                // short name, and the setting's never-saved date back to null.
                Assert.True(XControllerSave.RefreshReportCollectionFromContext(Environment, _collection.ReportCollectionID, lContext, out ReportCollection lCollection, out Status_ReportCollectionSaving lStatus));
                Assert.Same(_collection, lCollection);
                Assert.Equal("RC", lCollection.CollectionShort);
                Assert.Null(lCollection.ReportCollectionSetting.LastModifiedDate);
                Assert.False(XControllerSave.RefreshReportCollectionFromContext(Environment, -1, lContext, out lCollection, out lStatus));
                Assert.Equal(Status_ReportCollectionSaving.Error_ReportCollectionNotFound, lStatus);

                lTemplate.TemplateShort = "edited";
                Assert.True(XControllerSave.RefreshTemplateFromContext(Environment, lTemplate.TemplateID, TemplateType.ReportItemChain, lContext, out TemplateXBase lRefreshed, out Status_TemplateSaving lTemplateStatus));
                Assert.Equal("chain", lRefreshed.TemplateShort);
                // An unknown template id gives Error_TemplateNotFound, and NoneSelected gives
                // Error_TemplateTypeNotRecognized even for an existing template.
                Assert.False(XControllerSave.RefreshTemplateFromContext(Environment, -1, TemplateType.Chapter, lContext, out lRefreshed, out lTemplateStatus));
                Assert.Equal(Status_TemplateSaving.Error_TemplateNotFound, lTemplateStatus);
                Assert.False(XControllerSave.RefreshTemplateFromContext(Environment, lTemplate.TemplateID, TemplateType.NoneSelected, lContext, out lRefreshed, out lTemplateStatus));
                Assert.Equal(Status_TemplateSaving.Error_TemplateTypeNotRecognized, lTemplateStatus);

                _first.ReportSubject = "edited";
                lContext.Reports.Add(new Report { ReportCollectionID = _collection.ReportCollectionID, ReportCode = "003", CreationDate = DateTime.Now });
                // After cleaning, both the edit and the added report are gone: SaveChanges writes
                // no rows and two reports remain.
                XControllerSave.CleanContextOfResidue(lContext);
                Assert.Equal(0, lContext.SaveChanges());
                Assert.Equal(2, lContext.Reports.Count());
            }
        }

        [SQLiteFact]
        public void SaveMigSettings_CreatesTheThirteenSettingsThenUpdatesThem()
        {
            using (var lContext = Open())
            {
                // The three numbers are default ids; the third, 3, is expected in
                // MIGSettingDefaultId_GrunddatenProject.
                Func<bool> lSave = () => XControllerSave.SaveMigSettings(Environment, lContext, "k.mdb", "kt", "s.mdb", "st", "g.mdb", "gt", 1, 2, 3, new DateTime(2024, 1, 1), "skk", "ok", "default");
                Assert.True(lSave());
                Assert.Equal(13, lContext.Settings.Count(s => s.SettingName.StartsWith("MIG")));
                // One stored value is changed so the second save has something to update.
                lContext.Settings.Single(s => s.SettingName == "MIGSettingFilePath_Kontakte").Value = "old";
                lContext.SaveChanges();

                var lLog = new StringWriter();
                var lListener = new TextWriterTraceListener(lLog);
                // Trace.Listeners is shared by the whole process, so the listener is removed in
                // finally even if the save throws.
                Trace.Listeners.Add(lListener);
                try
                {
                    Assert.True(lSave());
                }
                finally
                {
                    Trace.Listeners.Remove(lListener);
                }
                Assert.Contains("Setting KontaktePath-Setting to k.mdb", lLog.ToString());
                using (var lOther = Open())
                {
                    // Still thirteen settings: the second save updated rows rather than adding
                    // them.
                    Assert.Equal(13, lOther.Settings.Count());
                    Assert.Equal("k.mdb", lOther.Settings.Single(s => s.SettingName == "MIGSettingFilePath_Kontakte").Value);
                    Assert.Equal("3", lOther.Settings.Single(s => s.SettingName == "MIGSettingDefaultId_GrunddatenProject").Value);
                }
            }
        }

        /// <summary>Saves the licence core data in an application domain whose configuration holds a pass phrase, as a configured program does.</summary>
        public sealed class ConfiguredProgram : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the second domain; MarshalByRefObject lets the test call it through a
            /// proxy, and only plain values cross.
            /// </summary>
            public string SaveLicence(string aDataDirectory, int aUserId, int aDays)
            {
                // Sets the domain's DataDirectory, which a connection string can refer to as
                // |DataDirectory|, to the test's folder.
                AppDomain.CurrentDomain.SetData("DataDirectory", aDataDirectory);
                using (var lContext = Open())
                {
                    // Objects of the test's domain can't be used here, so the user is read again
                    // by id.
                    var lEnvironment = new CurrentUserEnvironment { CurrentUser = lContext.Users.Find(aUserId) };
                    bool lSaved = XControllerSave.SaveAndUpdateLicenceCoreData(lEnvironment, new LicenceCoreData { LicenceNumber = "L-1", LicenceDays = aDays,
                        MaxAvailableLicences = 5, MaxAvailableReadOnlyLicences = 2 }, lContext, out Status_LicenceCoreSave lStatus);
                    // A bool prints as "True" or "False", so success reads "True Successfull".
                    return lSaved + " " + lStatus;
                }
            }
        }

        [SQLiteFact]
        public void LicenceCoreData_StoredEncryptedUnderTheConfiguredPassPhrase_FailsWithoutOne()
        {
            using (var lContext = Open())
            {
                // Without a pass phrase in this domain's configuration the save fails with
                // Error_SettingCreation.
                Assert.False(XControllerSave.SaveAndUpdateLicenceCoreData(Environment, new LicenceCoreData { LicenceDays = 30 }, lContext, out Status_LicenceCoreSave lStatus));
                Assert.Equal(Status_LicenceCoreSave.Error_SettingCreation, lStatus);
            }
            using (var lContext = Open())
            {
                // The failed save leaves no setting behind.
                Assert.Equal(0, lContext.Settings.Count());
            }

            var lConfiguration = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The test's configuration is copied, with the pass phrase added as an appSettings
            // entry.
            lConfiguration.Root.Add(new XElement("appSettings", new XElement("add", new XAttribute("key", "InternalLicencePassPhrase"), new XAttribute("value", "test phrase"))));
            string lConfigurationFile = Path.Combine(DataFolder, "configured.config");
            lConfiguration.Save(lConfigurationFile);
            // The new domain loads the same assemblies from the same base directory but reads the
            // copied configuration.
            AppDomain lDomain = AppDomain.CreateDomain("configured", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = lConfigurationFile });
            try
            {
                var lProgram = (ConfiguredProgram)lDomain.CreateInstanceAndUnwrap(typeof(ConfiguredProgram).Assembly.FullName, typeof(ConfiguredProgram).FullName);
                Assert.Equal("True Successfull", lProgram.SaveLicence(DataFolder, Environment.CurrentUserId, 30));
                // The second save, with 60 days, updates the stored values.
                Assert.Equal("True Successfull", lProgram.SaveLicence(DataFolder, Environment.CurrentUserId, 60));
            }
            finally
            {
                // Unloaded in finally so a failed assertion does not leave the domain loaded.
                AppDomain.Unload(lDomain);
            }

            using (var lContext = Open())
            {
                var lSettings = lContext.Settings.ToDictionary(s => s.SettingName, s => s.Value);
                // Six settings: the licence number is stored as given, while the days and the
                // read-only maximum are stored encrypted.
                Assert.Equal(6, lSettings.Count);
                Assert.Equal("L-1", lSettings["LicenceNumber"]);
                // Comparing with a new Encrypt call holds only if Encrypt gives the same text for
                // the same value and phrase each time.
                Assert.Equal(StringCipher.Encrypt("60", "test phrase"), lSettings["LicenceDays"]);
                Assert.Equal(StringCipher.Encrypt("2", "test phrase"), lSettings["LicenceReadOnlyMaxAvailable"]);
            }
        }

        [SQLiteFact]
        public void SaveTemplateX_CreatesAndUpdatesEachTemplateType()
        {
            var lTypes = new Dictionary<Type, TemplateType> { { typeof(TemplateHeaderFooter), TemplateType.HeaderAndFooter }, { typeof(TemplateReportCoreData), TemplateType.ReportCoreData },
                { typeof(TemplateParticipant), TemplateType.Participant }, { typeof(TemplateChapter), TemplateType.Chapter }, { typeof(TemplateReportItemChain), TemplateType.ReportItemChain } };
            foreach (Type lType in lTypes.Keys)
            {
                // Each template type is saved three ways: as a new object, as the detached copy
                // the first save returns, and as an entity read by another context.
                var lTemplate = (TemplateXBase)Activator.CreateInstance(lType);
                lTemplate.TemplateShort = "new";
                TemplateXBase lSaved;
                Status_TemplateSaving lStatus;
                using (var lContext = Open())
                {
                    // The type name is the assertion's message, so a failure names the type.
                    Assert.True(XControllerSave.SaveTemplateX(Environment, lTemplate, lContext, out lSaved, out lStatus), lType.Name);
                    Assert.Equal(Status_TemplateSaving.Successfull, lStatus);
                }
                // the caller edits its detached copy and saves it again
                lSaved.TemplateShort = "edited";
                using (var lContext = Open())
                {
                    Assert.True(XControllerSave.SaveTemplateX(Environment, lSaved, lContext, out TemplateXBase lUpdated, out lStatus), lType.Name);
                    // The save hands back a different object than the one passed in.
                    Assert.NotSame(lSaved, lUpdated);
                }
                // a template read with Entities (an EF proxy for the types with a collection) is edited and saved
                using (var lReadContext = Open())
                using (var lContext = Open())
                {
                    // Find reads through a second context, while SaveTemplateX gets a third.
                    var lRead = (TemplateXBase)lReadContext.Set(lType).Find(lSaved.TemplateID);
                    lRead.TemplateXML = "<Report/>";
                    Assert.True(XControllerSave.SaveTemplateX(Environment, lRead, lContext, out TemplateXBase lUpdated, out lStatus), lType.Name);
                }
                using (var lContext = Open())
                {
                    Assert.True(XControllerSave.RefreshTemplateFromContext(Environment, lSaved.TemplateID, lTypes[lType], lContext, out TemplateXBase lStored, out lStatus));
                    // Both edits are stored: the short name from the second save and the XML from
                    // the third.
                    Assert.Equal(("edited", "<Report/>"), (lStored.TemplateShort, lStored.TemplateXML));
                }
            }
            using (var lContext = Open())
            {
                // A nonzero id with no row behind it gives Error_TemplateNotFound.
                Assert.False(XControllerSave.SaveTemplateX(Environment, new TemplateChapter { TemplateChapterID = 999 }, lContext, out TemplateXBase lSaved, out Status_TemplateSaving lStatus));
                Assert.Equal(Status_TemplateSaving.Error_TemplateNotFound, lStatus);
            }
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about 5 seconds); on time-out it returns silently
        /// and the assertion after it fails instead.
        /// </summary>
        private static void WaitFor(Func<bool> aCondition)
        {
            for (int i = 0; i < 100 && !aCondition(); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
        }

        [SQLiteFact]
        public void SaveMeasurementPoint_OnlyWhileMeasurementModeIsActive()
        {
            Func<int> lPoints = () => { using (var lCheck = Open()) return lCheck.MeasurementPoints.Count(); };
            // Measurement mode is not active yet; the outcome is recorded in SetMeasurementPoints,
            // which stays null until it is decided, hence the wait.
            XControllerSave.SaveMeasurementPoint(Environment, MeasurementPointType.Default, DateTime.Now, null);
            WaitFor(() => Environment.SetMeasurementPoints.HasValue);
            Assert.False(Environment.SetMeasurementPoints);
            Assert.Equal(0, lPoints());

            // A new environment, because the first one has already recorded that measurement is
            // off.
            var lEnvironment = new CurrentUserEnvironment { CurrentUser = Environment.CurrentUser };
            using (var lContext = Open())
            {
                // The mode is expected to count as active once this setting exists.
                lContext.Settings.Add(new Setting { SettingName = "MeasurementModeActive", SettingCategory = "MeasurementMode", CreationDate = DateTime.Now });
                // a point started two days ago and never ended is removed
                lContext.MeasurementPoints.Add(new MeasurementPoint { MeasurementStart = DateTime.Now.AddDays(-2), MeasurementEnd = DateTime.MaxValue, CreatedByID = lEnvironment.CurrentUserId, CreationDate = DateTime.Now });
                lContext.SaveChanges();
            }
            DateTime lStart = DateTime.Now.AddMinutes(-1);
            // Starting a point for entity 5 is expected to remove the stale point and store the
            // new one, leaving one row.
            XControllerSave.SaveMeasurementPoint(lEnvironment, MeasurementPointType.Default, lStart, null, aMeasuredEntityId: 5);
            // The point counts as stored once the environment's copy has an id above zero.
            WaitFor(() => lEnvironment.MeasurementPoints.Any(s => s.MeasurementPointID > 0) && lPoints() == 1);
            // A call with no start and an end time closes the open point of the same entity and
            // drops it from the environment.
            XControllerSave.SaveMeasurementPoint(lEnvironment, MeasurementPointType.Default, null, lStart.AddSeconds(30), aMeasuredEntityId: 5);
            WaitFor(() => !lEnvironment.MeasurementPoints.Any());

            using (var lContext = Open())
            {
                var lPoint = lContext.MeasurementPoints.Single();
                Assert.Equal(5, lPoint.MeasuredEntityId);
                // The end time comes back as it was given.
                Assert.Equal(lStart.AddSeconds(30), lPoint.MeasurementEnd);
            }
        }
    }
}
