/*
 * Runs XControllerReporting.AnalyzeAsync with the Environment from ControllerDatabase and checks
 * the ReportingHelperModel it returns. Each test fills a model with entity, project, timeframe and
 * attribute filters, awaits the analysis, then checks the Successful flag, the column names and
 * row counts of the result tables, and ItemAndReportCodes. The runs cover every filter family at
 * once, no project filter, a seeded involved attribute, a connection name that cannot be opened,
 * and a start from a shown Windows Forms form with progress turned on.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Message;
using Gartetix.GartetixX.Data.Reporting;
using Xunit;
using Attribute = Gartetix.GartetixX.Data.Attribute;

namespace Data.Tests
{
    /// <summary>
    /// Issue 8, job 11: XControllerReporting.AnalyzeAsync on the SQLite stand-in. Its two main queries are SQL Server (or SQL Server
    /// Compact) dialect and run only on a SqlConnection/SqlCeConnection; on any other connection they are skipped and the tables
    /// come back with their derived columns and no rows. The filter pre-queries run through EF on the stand-in.
    /// </summary>
    public class ReportingJobsTests : ControllerDatabase
    {
        [SQLiteFact]
        public async Task AnalyzeAsync_CompletesWithItsResultObject_AndWithoutProjectGivesNoTables()
        {
            // Every filter family is switched on at once so that each filter pre-query runs: an
            // option tuple with a null first item, a flat attribute value holding an apostrophe,
            // and involved attributes with a value.
            var lHelper = new ReportingHelperModel
            {
                FilterEntity_ReportItem = true, FilterEntity_TaskItem = true, FilterProjects = { 1 },
                ApplyTimeframeFilter = true, TimeframeBeginDate = DateTime.Today.AddDays(-7), TimeframeEndDate = DateTime.Today,
                ApplyReportItemAttributesFilter = true, AttributesUseAndOr = ReportingAndOr.And,
                FilterReportItemAttributeOptions = new[] { Tuple.Create((int?)1, 3), Tuple.Create((int?)null, 4) }.ToList(),
                ApplyReportItemFlatAttributesFilter = true, FilterReportItemFlatAttributes = new[] { Tuple.Create((int?)1, 5) }.ToList(), FilterReportItemAttributeValues = { "it's" },
                ApplyReportItemInvolvedAttributesFilter = true, FilterInvolvedAttributes = new[] { Tuple.Create((int?)1, 6) }.ToList(), FilterInvolvedAttributeValues = { "x" },
            };

            // The false third argument is the flag the form test sets to true, where the run shows
            // progress and must hide it again.
            ReportingHelperModel lResult = await XControllerReporting.AnalyzeAsync(Environment, lHelper, false);

            // AnalyzeAsync fills in and returns the very model it was given, so reference equality
            // holds here, not just equal contents.
            Assert.Same(lHelper, lResult);
            Assert.True(lResult.Successful);
            // The report-item table must carry exactly these derived columns in exactly this
            // order, even with no rows. Adding, renaming or reordering a column breaks this
            // assertion.
            Assert.Equal(new[] { "RootReportCode", "RootReportID", "ReportAndReportItemCode", "ReportStatusDisplayName", "ReportItemStatusTypeDisplayName",
                "ReportingCheck", "AdditionalInvolved", "NextDueInvolved", "NextDueDate", "AllInvolved", "AllDueDates" },
                lResult.FilteredReportItemDataSource.Columns.Cast<DataColumn>().Select(s => s.ColumnName));
            Assert.Equal(0, lResult.FilteredReportItemDataSource.Rows.Count);
            Assert.Equal(new[] { "InvolvedShort", "ReportingCheck" }, lResult.FilteredTaskItemDataSource.Columns.Cast<DataColumn>().Select(s => s.ColumnName));
            // With no rows in the tables, the code list is expected to be empty as well.
            Assert.Empty(lResult.ItemAndReportCodes);

            // Without any FilterProjects entry the run still reports success, but both data
            // sources are left null rather than built as empty tables.
            lResult = await XControllerReporting.AnalyzeAsync(Environment, new ReportingHelperModel { FilterEntity_ReportItem = true, FilterEntity_TaskItem = true }, false);
            Assert.True(lResult.Successful);
            Assert.Null(lResult.FilteredReportItemDataSource);
            Assert.Null(lResult.FilteredTaskItemDataSource);
        }

        [SQLiteFact]
        public async Task AnalyzeAsync_InvolvedAttributesWithoutProject_CompletesWithItsColumns()
        {
            int lProjectId, lAttributeId;
            // Seeds one project linked to one company through CompanyProjectData, plus a company
            // text attribute with a value for that company. The ids are read after SaveChanges,
            // which assigns them, and are used as the project and involved-attribute filters.
            using (var lContext = Open())
            {
                var lProject = lContext.Projects.Add(new Project { ProjectShort = "P", CreationDate = DateTime.Now });
                var lCompany = lContext.Companies.Add(new Company { CompanyShort = "ACME", CreationDate = DateTime.Now });
                lContext.CompanyProjectData.Add(new CompanyProjectData { Project = lProject, Company = lCompany, CompanyShort = "ACME", CreationDate = DateTime.Now });
                var lAttribute = lContext.Attributes.Add(new Attribute { AttributeShort = "TR", AttributeDataType = AttributeDataType.Text, IsCompany = true, CreationDate = DateTime.Now });
                lContext.CompanyAttributeValues.Add(new CompanyAttributeValue { Attribute = lAttribute, Company = lCompany, Value = "x", CreationDate = DateTime.Now });
                lContext.SaveChanges();
                lProjectId = lProject.ProjectID;
                lAttributeId = lAttribute.AttributeID;
            }

            // The involved-attribute tuple has a null first item. The run must still succeed and
            // build the report-item table, which is checked through its last derived column.
            ReportingHelperModel lResult = await XControllerReporting.AnalyzeAsync(Environment, new ReportingHelperModel
            {
                FilterEntity_ReportItem = true, FilterProjects = { lProjectId }, ApplyReportItemInvolvedAttributesFilter = true,
                FilterInvolvedAttributes = new[] { Tuple.Create((int?)null, lAttributeId) }.ToList(),
            }, false);

            Assert.True(lResult.Successful);
            Assert.Contains("AllDueDates", lResult.FilteredReportItemDataSource.Columns.Cast<DataColumn>().Select(s => s.ColumnName));
        }

        [SQLiteFact]
        public async Task AnalyzeAsync_OnAnOnlineDatabaseThatCannotBeOpened_IsNotSuccessful()
        {
            // The extra last argument names a connection, Offline, that cannot be opened. The
            // failure must come back as Successful false on the model, not as an exception from
            // the await.
            ReportingHelperModel lResult = await XControllerReporting.AnalyzeAsync(Environment, new ReportingHelperModel
            {
                FilterEntity_ReportItem = true, FilterProjects = { 1 }, ApplyReportItemAttributesFilter = true, AttributesUseAndOr = ReportingAndOr.And,
                FilterReportItemAttributeOptions = new[] { Tuple.Create((int?)1, 3) }.ToList(),
            }, false, "name=Offline");

            Assert.False(lResult.Successful);
        }

        [SQLiteFact]
        public void AnalyzeAsync_FromAFormWithProgress_CompletesAndHidesTheProgress()
        {
            // The run starts on the thread of a shown form with progress on, so the test pumps
            // messages with Application.DoEvents until the task completes. Reading Result before
            // then could stop work posted back to this thread from ever running.
            using (var lForm = new Form())
            {
                lForm.Show();
                Task<ReportingHelperModel> lAnalysis = XControllerReporting.AnalyzeAsync(Environment,
                    new ReportingHelperModel { FilterEntity_ReportItem = true, FilterEntity_TaskItem = true, FilterProjects = { 1 } }, true);
                while (!lAnalysis.IsCompleted)
                {
                    Application.DoEvents();
                }

                Assert.True(lAnalysis.Result.Successful);
                Assert.NotNull(lAnalysis.Result.FilteredTaskItemDataSource);
                // A progress position back at 0 is how the test checks that the progress display
                // was reset when the analysis ended.
                Assert.Equal(0, MessageProgress.Position);
            }
        }
    }
}
