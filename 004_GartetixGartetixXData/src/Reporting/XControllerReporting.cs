/*
 * Builds filtered report-item and task-item tables for reporting. It turns the filter settings on
 * a ReportingHelperModel into SQL text, runs that text against SQL Server or SQL Server Compact,
 * and then adds computed display columns to the result. AnalyzeAsync runs Analyze on the thread
 * pool, and Analyze calls Analyze_ReportItems and then Analyze_TaskItems. Each of those keeps its
 * SELECT, FROM/JOIN, WHERE and GROUP BY pieces as separate strings and joins them only just before
 * execution. Several filters first run their own ID queries and inline the returned IDs as IN
 * lists. The helper model is the shared state: filters go in, and the result tables, Successful
 * flag, ErrorNumber and code set come out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gartetix.GartetixX.Data.Online;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Log;
using Gartetix.GartetixX.Message;
using Gartetix.GartetixX.Tools;

namespace Gartetix.GartetixX.Data.Reporting
{
	/// <summary>
	/// The only static state is the pair of step constants and the two not-deleted SQL tails at the
	/// bottom. The methods read these but never assign them, so concurrent calls share nothing else
	/// through this class.
	/// </summary>
	public static class XControllerReporting
	{
		/// <summary>
		/// Returns the same helper instance it was given, filled in by Analyze on a thread-pool
		/// thread. An empty aOnlineConnectionString selects the default entities, and any other
		/// value opens the connection it names. When aUseMessageProgress is true, progress calls go
		/// through Application.OpenForms[0], so at least one form must be open for the whole run.
		/// </summary>
		public static Task<ReportingHelperModel> AnalyzeAsync(CurrentUserEnvironment aEnvironment,
			ReportingHelperModel aReportingHelper, bool aUseMessageProgress, string aOnlineConnectionString = "")
		{
			return Task.Run(() =>
			{
				return Analyze(aEnvironment, aReportingHelper, aUseMessageProgress, aOnlineConnectionString);
			});
		}

		/// <summary>
		/// The report items part runs before the task items part, and the task part only runs if
		/// the first one left Successful set. Exceptions are logged, not rethrown, clear Successful,
		/// and the helper is returned either way.
		/// </summary>
		private static ReportingHelperModel Analyze(CurrentUserEnvironment aEnvironment,
			ReportingHelperModel aReportingHelper, bool aUseMessageProgress, string aOnlineConnectionString)
		{
			try
			{
				// Successful must already be true on entry, or neither part runs.
				// Analyze_ReportItems sets it to true again itself before it builds its query.
				if (aReportingHelper.Successful && aReportingHelper.FilterEntity_ReportItem)
				{
					aReportingHelper = Analyze_ReportItems(aEnvironment, aReportingHelper, aUseMessageProgress,
						aOnlineConnectionString);
				}
				else if (aUseMessageProgress)
				{
					// A skipped part still advances the progress bar by that part's budgeted step
					// count. The caller, which sized the bar from StepsInAnalyze, then sees the
					// bar move by the same amount whichever parts actually ran.
					for (var i = 0; i < _stepsInAnalyzeReportItems; i++)
					{
						InvokeMessageProgressStep();
					}
				}

				// Analyze_TaskItems also resets Successful to true when it starts. When it runs,
				// the returned flag therefore reflects only the outcome of the task part.
				if (aReportingHelper.Successful && aReportingHelper.FilterEntity_TaskItem)
				{
					aReportingHelper = Analyze_TaskItems(aEnvironment, aReportingHelper, aUseMessageProgress,
						aOnlineConnectionString);
				}
				else if (aUseMessageProgress)
				{
					for (var i = 0; i < _stepsInAnalyzeTaskItems; i++)
					{
						InvokeMessageProgressStep();
					}
				}
			}
			catch (Exception lEx)
			{
				// Exceptions from either part are caught here instead of faulting the returned
				// task. They are logged with the RepEd0001 error code prefix, and the caller
				// learns of the failure only through Successful.
				aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze()",
					$"{ErrorLogger.ErrorCode(ErrorCodes.RepEd0001)}{"Unspecified Error."}", lEx);
				aReportingHelper.Successful = false;
			}
			finally
			{
				if (aUseMessageProgress)
				{
					// Runs after success and after failure alike, so the progress display opened
					// by the caller is hidden at the end of every analysis that used it.
					Application.OpenForms[0].SynchronizedInvoke(() => MessageProgress.Hide());
				}
			}

			return aReportingHelper;
		}

		/// <summary>
		/// Builds and runs the report-item query and then post-processes every row. First the
		/// simple filters append WHERE fragments, and then the attribute filters run pre-queries on
		/// the database and inline the matching item IDs. Finally the combined statement is
		/// executed, computed columns are added and root report codes are resolved. Rows whose
		/// collection the current user may not see are dropped.
		/// </summary>
		private static ReportingHelperModel Analyze_ReportItems(CurrentUserEnvironment aEnvironment,
			ReportingHelperModel aReportingHelper, bool aUseMessageProgress, string aOnlineConnectionString)
		{
			// Collects one "RootReportCode.ReportItemCode" string for every row that is kept. At
			// the end it becomes ItemAndReportCodes, which removes duplicates.
			var lRootReportCodeList = new List<string>();
			// The connection, command and adapter are declared outside every try so that the final
			// finally block can close and dispose whichever provider's objects were created.
			DbConnection lConnection = null;
			DbCommand lCmd = null;
			DbDataAdapter lDbAdapter = null;
			string lConnectionString = null;
			// A fresh table on every call. The adapter fills this instance, and the de-duplication
			// step may then replace it with the table it returns.
			aReportingHelper.FilteredReportItemDataSource = new DataTable();
			var lSqlText = string.Empty;
			var lReportItemsSql = string.Empty;
			var lTaskItemsSql = string.Empty;
			// Joins go into lJoinAndSql and conditions into lWhereAndSql. A filter that needs an
			// extra table therefore has to append to both strings, and its join must come after
			// the base FROM so the tables it references exist.
			var lJoinAndSql = string.Empty;
			var lGroupAndSql = string.Empty;
			var lGroupAndSqlTasks = string.Empty;
			var lWhereAndSql = string.Empty;
			// Holds an optional AND-mode subquery for the involved filters. It is only built here
			// and is evaluated just before the main query runs.
			var lInvolvedsAndModeSql = string.Empty;
			aReportingHelper.Successful = true;
			// Cleared when no project is selected, or when an enabled status-type filter has an
			// empty list. The statement is then never executed, and the result table is set to
			// null.
			var countProjectsPerReport = true;
			// Set by the due-date filter. It also switches on the restriction to the newest report
			// per collection further down.
			var filterDueReportItems = false;

			#region Sql-Statement

			try
			{
				// SELECT list used on SQL Server. The row loop reads columns by position: 0
				// ReportItemID, 4 ReportCode, 7 report status, 8 item code, 9 item status, 14
				// ReportID, 18 IsRoot, 19 RootID, 23 ReportCollectionID, 25 ParentReportItemID and
				// 28 InvolvedCount. Inserting or reordering a column shifts every later index.
				// InvolvedCount counts only non-deleted involved rows of each item.
				lReportItemsSql = string.Format(
					"SELECT ReportItems.ReportItemID, " +
					"ReportCollections.CollectionShort, " +
					"Chapters.ChapterShort, " +
					"Chapters.ChapterLong, " +
					"Reports.ReportCode, " +
					"Reports.MeetingDate, " +
					"Reports.ReportSubject, " +
					"ReportStatus.StatusType, " +
					"ReportItems.ReportItemCode, " +
					"ReportItemStatus.StatusType, " +
					"ReportItems.ReportItemContentText, " +
					"ReportItems.ReportItemShort, " +
					"Chapters.ChapterID, " +
					"Chapters.SortingNumber, " +
					"Reports.ReportID, " +
					"ReportItems.ReportItemContentRTF, " +
					"ReportItems.ReportItemCommentRTF, " +
					"ReportItems.ReportItemFreeTextRTF, " +
					"ReportItems.IsRoot, " +
					"ReportItems.RootID, " +
					"ReportItems.NotPrintWholeItem, " +
					"ReportItems.HistoricItemIdsToNotBePrintedAsString, " +
					"ReportItems.UseDayFormat, " +
					"ReportCollections.ReportCollectionID, " +
					"ReportCollections.GlobalReportTitle, " +
					"ReportItems.ParentReportItemID, " +
					"ReportItems.StatusText, " +
					"Projects.ProjectShort, " +
					"COUNT(CASE WHEN InvolvedEntities.IsDeleted = 0 THEN InvolvedEntities.InvolvedEntityID ELSE NULL END) AS InvolvedCount ");
				// SELECT list used on SQL Server Compact connections. It has the same columns at
				// the same positions, but the long text columns are passed through CONVERT to
				// nvarchar(700). The matching GROUP BY variant repeats exactly these expressions,
				// so the two lists must be edited together.
				lTaskItemsSql = string.Format(
					"SELECT ReportItems.ReportItemID, " +
					"ReportCollections.CollectionShort, " +
					"Chapters.ChapterShort, " +
					"Chapters.ChapterLong, " +
					"Reports.ReportCode, " +
					"Reports.MeetingDate, " +
					"Reports.ReportSubject, " +
					"ReportStatus.StatusType, " +
					"ReportItems.ReportItemCode, " +
					"ReportItemStatus.StatusType, " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemContentText), " +
					"ReportItems.ReportItemShort, " +
					"Chapters.ChapterID, " +
					"Chapters.SortingNumber, " +
					"Reports.ReportID, " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemContentRTF), " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemCommentRTF), " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemFreeTextRTF), " +
					"ReportItems.IsRoot, " +
					"ReportItems.RootID, " +
					"ReportItems.NotPrintWholeItem, " +
					"CONVERT(nvarchar(700), ReportItems.HistoricItemIdsToNotBePrintedAsString), " +
					"ReportItems.UseDayFormat, " +
					"ReportCollections.ReportCollectionID, " +
					"ReportCollections.GlobalReportTitle, " +
					"ReportItems.ParentReportItemID, " +
					"ReportItems.StatusText, " +
					"Projects.ProjectShort, " +
					"COUNT(CASE WHEN InvolvedEntities.IsDeleted = 0 THEN InvolvedEntities.InvolvedEntityID ELSE NULL END) AS InvolvedCount ");
				// The base FROM clause uses only LEFT joins, so items without a report, chapter,
				// status or involved row are still returned. The InvolvedEntities join produces
				// one row per involved entity, and the GROUP BY later folds those rows back to one
				// row per item.
				lJoinAndSql = string.Format(
					"FROM ReportItems " +
					"LEFT JOIN Reports ON ReportItems.ReportID = Reports.ReportID " +
					"LEFT JOIN ReportStatus ON Reports.ReportStatusID = ReportStatus.ReportStatusID " +
					"LEFT JOIN ReportCollections ON ReportCollections.ReportCollectionID = Reports.ReportCollectionID " +
					"LEFT JOIN Chapters ON ReportItems.ChapterID = Chapters.ChapterID " +
					"LEFT JOIN ReportItemStatus ON ReportItems.ItemStatusID = ReportItemStatus.ItemStatusID " +
					"LEFT JOIN Folders ON Folders.FolderID = ReportCollections.FolderID " +
					"LEFT JOIN Projects ON Folders.ProjectID = Projects.ProjectID " +
					"LEFT JOIN InvolvedEntities ON ReportItems.ReportItemID = InvolvedEntities.ReportItemID " +
					"LEFT JOIN EmployeeProjectDatas ON InvolvedEntities.EmployeeProjectDataID = EmployeeProjectDatas.EmployeeProjectDataID ");
				// Must name every SELECT column except the COUNT aggregate. Any column added to
				// the SQL Server SELECT list has to be added here too, or the statement fails.
				lGroupAndSql = string.Format(
					"GROUP BY ReportItems.ReportItemID, " +
					"ReportCollections.CollectionShort, " +
					"Chapters.ChapterShort, " +
					"Chapters.ChapterLong, " +
					"Reports.ReportCode, " +
					"Reports.MeetingDate, " +
					"Reports.ReportSubject, " +
					"ReportStatus.StatusType, " +
					"ReportItems.ReportItemCode, " +
					"ReportItemStatus.StatusType, " +
					"ReportItems.ReportItemContentText, " +
					"ReportItems.ReportItemShort, " +
					"Chapters.ChapterID, " +
					"Chapters.SortingNumber, " +
					"Reports.ReportID, " +
					"ReportItems.ReportItemContentRTF, " +
					"ReportItems.ReportItemCommentRTF, " +
					"ReportItems.ReportItemFreeTextRTF, " +
					"ReportItems.IsRoot, " +
					"ReportItems.RootID, " +
					"ReportItems.NotPrintWholeItem, " +
					"ReportItems.HistoricItemIdsToNotBePrintedAsString, " +
					"ReportItems.UseDayFormat, " +
					"ReportCollections.ReportCollectionID, " +
					"ReportCollections.GlobalReportTitle, " +
					"ReportItems.ParentReportItemID, " +
					"ReportItems.StatusText, " +
					"Projects.ProjectShort ");
				// GROUP BY partner of the converted SELECT list. The two are used together on
				// Compact connections.
				lGroupAndSqlTasks = string.Format(
					"GROUP BY ReportItems.ReportItemID, " +
					"ReportCollections.CollectionShort, " +
					"Chapters.ChapterShort, " +
					"Chapters.ChapterLong, " +
					"Reports.ReportCode, " +
					"Reports.MeetingDate, " +
					"Reports.ReportSubject, " +
					"ReportStatus.StatusType, " +
					"ReportItems.ReportItemCode, " +
					"ReportItemStatus.StatusType, " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemContentText), " +
					"ReportItems.ReportItemShort, " +
					"Chapters.ChapterID, " +
					"Chapters.SortingNumber, " +
					"Reports.ReportID, " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemContentRTF), " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemCommentRTF), " +
					"CONVERT(nvarchar(700), ReportItems.ReportItemFreeTextRTF), " +
					"ReportItems.IsRoot, " +
					"ReportItems.RootID, " +
					"ReportItems.NotPrintWholeItem, " +
					"CONVERT(nvarchar(700), ReportItems.HistoricItemIdsToNotBePrintedAsString), " +
					"ReportItems.UseDayFormat, " +
					"ReportCollections.ReportCollectionID, " +
					"ReportCollections.GlobalReportTitle, " +
					"ReportItems.ParentReportItemID, " +
					"ReportItems.StatusText, " +
					"Projects.ProjectShort ");
				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}


				// This is the only place "WHERE" is written, and every later fragment starts with
				// AND. Without a project no WHERE exists, but countProjectsPerReport turns false
				// then and the statement is never run. Example: projects 3 and 8 give "WHERE
				// Folders.ProjectID in (3, 8) ".
				if (aReportingHelper.FilterProjects.Any())
				{
					lWhereAndSql =
						string.Format("{0}WHERE Folders.ProjectID in ({1}) ", lWhereAndSql,
							string.Join(", ", aReportingHelper.FilterProjects));
				}
				else
				{
					aEnvironment.Log(ErrorLogLevel.INFO, "ReportingStatics.Analyze_ReportItems()",
						"No items valid for reporting.", null);
					countProjectsPerReport = false;
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Uses strict comparisons, so a meeting exactly at the begin or end value is
				// excluded. Reports without a meeting date always pass. SqlTools renders both
				// bounds as literals suited to the database type.
				if (aReportingHelper.Successful && aReportingHelper.ApplyTimeframeFilter)
				{
					lWhereAndSql = string.Format(
						"{0}AND (({1} < Reports.MeetingDate AND {2} > Reports.MeetingDate) OR (Reports.MeetingDate IS NULL)) ",
						lWhereAndSql,
						SqlTools.GenerateDateTimeStringForDb(aReportingHelper.TimeframeBeginDate,
							aReportingHelper.DatabaseType),
						SqlTools.GenerateDateTimeStringForDb(aReportingHelper.TimeframeEndDate,
							aReportingHelper.DatabaseType));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Applies only when item statuses are not searched by name. An enabled filter with
				// an empty type list does not widen the result; instead it stops the query from
				// running at all.
				if (aReportingHelper.Successful && !aReportingHelper.ItemStatusSearchByNames &&
				    aReportingHelper.ApplyReportItemStatusTypeFilter)
				{
					if (aReportingHelper.FilterReportItemStatusTypes.Any())
					{
						lWhereAndSql = string.Format(
							" {0}AND ReportItemStatus.StatusType IN ({1}) ",
							lWhereAndSql,
							string.Join(", ", aReportingHelper.FilterReportItemStatusTypes));
					}
					else
					{
						aEnvironment.Log(ErrorLogLevel.INFO, "ReportingStatics.Analyze_ReportItems()",
							"No status valid for reporting.", null);
						countProjectsPerReport = false;
					}
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// In this filter and the chapter and collection filters below, an empty ID list
				// simply leaves the filter off. This differs from the status-type filter above.
				if (aReportingHelper.Successful && aReportingHelper.ApplyReportItemStatusFilter &&
				    aReportingHelper.FilterReportItemStatus.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND ReportItemStatus.ItemStatusID IN ({1}) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.FilterReportItemStatus));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aReportingHelper.Successful && aReportingHelper.ApplyChapterFilter &&
				    aReportingHelper.FilterChapters.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND (ReportItems.ChapterID in ({1})) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.FilterChapters));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aReportingHelper.Successful && aReportingHelper.ApplyReportCollectionFilter &&
				    aReportingHelper.FilterReportCollections.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND (ReportCollections.ReportCollectionID in ({1})) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.FilterReportCollections));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Writes one parenthesized block. With a fixed date D the text becomes "AND
				// (InvolvedEntities.DueDateIsToBe IS NOT NULL AND (InvolvedEntities.DueDateIsToBe
				// < D) AND ReportItemStatus.StatusType NOT IN (4, 6)) ". When several options are
				// set, an explicit date wins over the report date, and the report date wins over
				// the current date.
				if (aReportingHelper.Successful && aReportingHelper.FilterDueReportItems)
				{
					lWhereAndSql =
						string.Format("{0}AND (InvolvedEntities.DueDateIsToBe IS NOT NULL AND (InvolvedEntities.DueDateIsToBe < ",
							lWhereAndSql);
					if (aReportingHelper.DueDateByDate != null)
					{
						lWhereAndSql =
							string.Format("{0}{1}) ", lWhereAndSql,
								SqlTools.GenerateDateTimeStringForDb(aReportingHelper.DueDateByDate,
									aReportingHelper.DatabaseType));
					}
					else if (aReportingHelper.DueDateByReport)
					{
						// Compares each involved due date with the meeting date of that item's own
						// report. Items whose report has no meeting date also count as due.
						lWhereAndSql = string.Format("{0}Reports.MeetingDate) OR (Reports.MeetingDate IS NULL) ",
							lWhereAndSql);
					}
					else if (aReportingHelper.DueDateByCurrentDate)
					{
						// GetDate() is evaluated by the database server, so "now" means the server
						// clock, not the client's.
						lWhereAndSql = string.Format("{0}GetDate()) ", lWhereAndSql);
					}

					lWhereAndSql = string.Format("{0}AND ReportItemStatus.StatusType NOT IN (4, 6)) ", lWhereAndSql);
					filterDueReportItems = true;
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Tested against the joined involved rows, so an item qualifies when any one of
				// its involved entities carries the flag.
				if (aReportingHelper.Successful && aReportingHelper.OnlyReportItemsWithPostAppointment)
				{
					lWhereAndSql = string.Format(
						"{0}AND (InvolvedEntities.IsPostAppointment = 1) ",
						lWhereAndSql);
				}

				// lCountFilteredInvolveds adds the number of selected IDs for each ID-based filter
				// and one for each group filter. Only the AND-mode HAVING clause below uses it.
				if (aReportingHelper.Successful && aReportingHelper.ApplyInvolvedFilter)
				{
					var lCountFilteredInvolveds = 0;
					var lInvolvedsFilters = new List<string> { };
					if (aReportingHelper.ApplyCentralCompanyFilter || aReportingHelper.ApplyCentralEmployeeFilter)
					{
						// Both central filters need Employees. Only the company filter also needs
						// Companies, so that join is added only inside its branch.
						lJoinAndSql = string.Format("{0}LEFT JOIN Employees ON Employees.EmployeeID = EmployeeProjectDatas.EmployeeID ", lJoinAndSql);
						if (aReportingHelper.ApplyCentralCompanyFilter)
						{
							lJoinAndSql = string.Format("{0}LEFT JOIN Companies ON Companies.CompanyID = Employees.CompanyID ", lJoinAndSql);
							// The same ID list fills both placeholders. An involved row matches
							// through the joined company or directly through the employee's own
							// CompanyID column.
							lInvolvedsFilters.Add(string.Format("(Companies.CompanyID in ({0}) OR Employees.CompanyID IN ({0}))",
								string.Join(", ", aReportingHelper.FilterCentralCompanies)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterCentralCompanies.Count();
						}

						if (aReportingHelper.ApplyCentralEmployeeFilter)
						{
							lInvolvedsFilters.Add(string.Format("(EmployeeProjectDatas.EmployeeID in ({0}))",
							   string.Join(", ", aReportingHelper.FilterCentralEmployees)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterCentralEmployees.Count();
						}
					}

					if (aReportingHelper.ApplyProjectCompanyFilter || aReportingHelper.ApplyProjectEmployeeFilter)
					{
						if (aReportingHelper.ApplyProjectCompanyFilter)
						{
							// Joins the project-level company record of the involved employee. A
							// match on either that record or the employee's stored
							// CompanyProjectDataID counts.
							lJoinAndSql = string.Format("{0}LEFT JOIN CompanyProjectDatas ON CompanyProjectDatas.CompanyProjectDataID = EmployeeProjectDatas.CompanyProjectDataID ", lJoinAndSql);
							lInvolvedsFilters.Add(string.Format("(CompanyProjectDatas.CompanyProjectDataID in ({0}) OR EmployeeProjectDatas.CompanyProjectDataID IN ({0}))",
								string.Join(", ", aReportingHelper.FilterProjectCompanies)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterProjectCompanies.Count();
						}

						if (aReportingHelper.ApplyProjectEmployeeFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDatas.EmployeeProjectDataID in ({0})",
							   string.Join(", ", aReportingHelper.FilterProjectEmployees)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterProjectEmployees.Count();
						}
					}

					if (aReportingHelper.ApplyProjectGroupFilter)
					{
						// The group join hangs off InvolvedEntities, so it only sees group
						// assignments of involved rows.
						lJoinAndSql = string.Format("{0}LEFT JOIN EmployeeProjectDataGroups ON InvolvedEntities.EmployeeProjectDataGroupID = EmployeeProjectDataGroups.EmployeeProjectDataGroupID ", lJoinAndSql);
						if (aReportingHelper.ApplyAllParticipantsGroupFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDataGroups.ReportID IS NOT NULL",
								string.Join(", ", aReportingHelper.FilterProjects)));
							lCountFilteredInvolveds++;
						}

						if (aReportingHelper.ApplyAllProjectPartnersGroupFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDataGroups.ProjectID in ({0})",
								string.Join(", ", aReportingHelper.FilterProjects)));
							lCountFilteredInvolveds++;
						}
					}

					// The separate filters are combined with OR here. AND mode is handled by lInvolvedsAndModeSql
					// instead.
					if (lInvolvedsFilters.Any())
					{
						// Deleted involved rows are excluded here. Items with no involved row at
						// all come out of the LEFT JOIN with a NULL ReportItemID, and the OR
						// conditions alone then decide whether they pass.
						lWhereAndSql = string.Format("{0} AND (InvolvedEntities.IsDeleted = 0 OR InvolvedEntities.ReportItemID IS NULL) AND ({1}) ", lWhereAndSql,
							string.Join(" OR ", lInvolvedsFilters));
					}

					// In AND mode the OR condition above still applies, and the subquery narrows
					// the result further. The subquery joins every table any condition could
					// reference, so the same condition text works no matter which joins the main
					// query received.
					if (aReportingHelper.AddressesUseAndOr.Equals(ReportingAndOr.And))
					{
						// lInvolvedsAndModeSql collects item IDs whose matching involved rows number exactly
						// lCountFilteredInvolveds, so an item must match as many filter IDs as
						// were selected. Example: two companies and one employee selected give
						// HAVING Count(*) = 3. It is only evaluated and applied further down.
						lInvolvedsAndModeSql = string.Format(
								"SELECT InvolvedEntities.ReportItemID AS[ApplicableIDs] " +
								"FROM InvolvedEntities LEFT JOIN EmployeeProjectDatas " +
								"ON InvolvedEntities.EmployeeProjectDataID = EmployeeProjectDatas.EmployeeProjectDataID " +
								"LEFT JOIN Employees ON Employees.EmployeeID = EmployeeProjectDatas.EmployeeID " +
								"LEFT JOIN Companies ON Companies.CompanyID = Employees.CompanyID " +
								"LEFT JOIN CompanyProjectDatas ON CompanyProjectDatas.CompanyProjectDataID = EmployeeProjectDatas.CompanyProjectDataID " +
								"LEFT JOIN EmployeeProjectDataGroups ON InvolvedEntities.EmployeeProjectDataGroupID = EmployeeProjectDataGroups.EmployeeProjectDataGroupID " +
								"WHERE {0} " +
								"GROUP BY InvolvedEntities.ReportItemID " +
								"HAVING Count(*) = {1}",
							string.Join(" OR ", lInvolvedsFilters), lCountFilteredInvolveds);
					}
				}

				// Keeps only the newest report of each collection. The inner query takes
				// MAX(ReportCode) over that collection's non-deleted reports, and the join maps
				// that code back to a ReportID. The due-date filter always brings this restriction
				// in.
				if (filterDueReportItems || aReportingHelper.GetOnlyReportItemLastChain)
				{
					lWhereAndSql = string.Format(
						"{0}AND (", lWhereAndSql);
					lWhereAndSql = string.Format("{0}Reports.ReportID IN " +
					                             "(SELECT Reports.ReportID FROM (" +
					                             "SELECT MAX(ReportCode) AS [maxcode], ReportCollectionID FROM Reports " +
					                             "WHERE Reports.IsDeleted = 0 GROUP BY ReportCollectionID) AS [maxrep] " +
					                             "LEFT JOIN Reports ON [maxrep].[maxcode] = Reports.ReportCode " +
					                             "AND [maxrep].ReportCollectionID = Reports.ReportCollectionID)) ",
						lWhereAndSql);
				}

				// Only report-side categories are handled here. Task categories in the same list
				// are ignored by this part and used by Analyze_TaskItems.
				if (aReportingHelper.Successful && aReportingHelper.ApplyKeywordsFilter &&
				    aReportingHelper.FilterKeywords != null && aReportingHelper.FilterKeywords.Any())
				{
					// Every keyword is tested against the same category list. The conditions for
					// each keyword appear in the order of this list.
					var lFilteredKeywords = aReportingHelper.FilterKeywordCategories;
					if (lFilteredKeywords.Any(s =>
						    s == ReportingKeywordCategoryFilter.ReportComment ||
						    s == ReportingKeywordCategoryFilter.ReportItemComment ||
						    s == ReportingKeywordCategoryFilter.ReportItemContent ||
						    s == ReportingKeywordCategoryFilter.ReportItemFreeText ||
						    s == ReportingKeywordCategoryFilter.ReportItemShort ||
						    s == ReportingKeywordCategoryFilter.ReportSubject))
					{
						var isFirstKeyword = true;
						// Example: keyword A, then keyword B marked OR, with categories
						// ReportSubject and ReportItemShort. This gives "AND ((
						// Reports.ReportSubject LIKE '%A%' OR ReportItems.ReportItemShort LIKE
						// '%A%' ) OR ( Reports.ReportSubject LIKE '%B%' OR
						// ReportItems.ReportItemShort LIKE '%B%' ) ) ". Within one keyword the
						// categories are always ORed.
						foreach (var lKeyword in aReportingHelper.FilterKeywords)
						{
							// Only single quotes are doubled. A keyword containing % or _
							// therefore keeps their LIKE wildcard meaning.
							var keywordText = EscapeSqlLiteral(lKeyword.KeywordText);
							var keywordIsFirstOfCategories = true;
							// A keyword with no AND/OR choice counts as AND. The first keyword,
							// whatever its choice, also opens the outer group that is closed
							// after the loop.
							if (isFirstKeyword || lKeyword.UseAndOr == default(ReportingAndOr) || lKeyword.UseAndOr == ReportingAndOr.And)
							{
								if (isFirstKeyword)
								{
									lWhereAndSql = string.Format("{0}AND (( ", lWhereAndSql);
									isFirstKeyword = false;
								}
								else
								{
									lWhereAndSql = string.Format("{0}AND ( ", lWhereAndSql);
								}
							}
							else
							{
								// An OR keyword after the first joins the group opened by it.
								lWhereAndSql = string.Format("{0}OR ( ", lWhereAndSql);
							}

							// Filters with the same six categories as the Any check above. Each
							// keyword group therefore gets at least one condition, and its
							// parentheses never close around nothing.
							foreach (var lKeywordCategory in lFilteredKeywords.Where(s =>
								         s == ReportingKeywordCategoryFilter.ReportComment ||
								         s == ReportingKeywordCategoryFilter.ReportItemComment ||
								         s == ReportingKeywordCategoryFilter.ReportItemContent ||
								         s == ReportingKeywordCategoryFilter.ReportItemFreeText ||
								         s == ReportingKeywordCategoryFilter.ReportItemShort ||
								         s == ReportingKeywordCategoryFilter.ReportSubject))
							{
								var keywordIsSet = true;
								// An "OR" is written only between conditions that were actually
								// emitted. keywordIsSet keeps the default case from using up the
								// first slot.
								if (!keywordIsFirstOfCategories)
								{
									lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
								}

								switch (lKeywordCategory)
								{
									case ReportingKeywordCategoryFilter.ReportItemFreeText:
										lWhereAndSql = string.Format("{0}ReportItems.ReportItemFreeText LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									case ReportingKeywordCategoryFilter.ReportItemComment:
										lWhereAndSql = string.Format("{0}ReportItems.ReportItemComment LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									case ReportingKeywordCategoryFilter.ReportItemShort:
										lWhereAndSql = string.Format("{0}ReportItems.ReportItemShort LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									case ReportingKeywordCategoryFilter.ReportItemContent:
										lWhereAndSql = string.Format("{0}ReportItems.ReportItemContentText LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									case ReportingKeywordCategoryFilter.ReportSubject:
										lWhereAndSql = string.Format("{0}Reports.ReportSubject LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									case ReportingKeywordCategoryFilter.ReportComment:
										lWhereAndSql = string.Format("{0}Reports.Comment LIKE '%{1}%' ", lWhereAndSql,
											keywordText);
										break;
									default:
										keywordIsSet = false;
										break;
								}

								if (keywordIsSet)
								{
									keywordIsFirstOfCategories = false;
								}
							}

							// Closes the group of the current keyword.
							lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
						}

						// Closes the outer group that the first keyword opened.
						lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
					}
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}
			}
			catch (Exception lEx)
			{
				// Clearing Successful here makes every later stage skip, because each one checks
				// the flag before it runs. The progress display is hidden here and hidden again by
				// Analyze's finally.
				aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
					"Error while executing sql: " + lSqlText, lEx);
				aReportingHelper.Successful = false;
				if (aUseMessageProgress)
				{
					Application.OpenForms[0].SynchronizedInvoke(() => MessageProgress.Hide());
				}
			}

			#endregion

			if (aUseMessageProgress)
			{
				InvokeMessageProgressStep();
			}

			var hasFlatAttributes = false;
			var hasInvolvedAttributes = false;
			// The attribute filters below sit outside the try blocks of this method. Their
			// exceptions, including failures of the pre-queries, are therefore caught only by
			// Analyze.
			if (aReportingHelper.Successful && aReportingHelper.ApplyReportItemAttributesFilter &&
			    aReportingHelper.FilterReportItemAttributeOptions != null &&
			    aReportingHelper.FilterReportItemAttributeOptions.Any())
			{
				// "AND " is written before the branch is chosen, so both branches must append a
				// condition after it.
				lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
				if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
				{
					// The same context choice appears throughout: default entities when no online
					// string is given, otherwise the entities for that string. An empty connection
					// string is treated as a connection failure.
					using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
						       ? CurrentState.GetDefaultEntities(false)
						       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
					{
						lConnectionString = lDb.Database.Connection.ConnectionString;
						if (!string.IsNullOrWhiteSpace(lConnectionString))
						{
							// Groups the selected options by project (Item1). Options with a null
							// project are appended to every project enumerated after them.
							// Example: with (3,7), (3,8) and (null,5), if null comes before
							// project 3, project 3 needs all of [7, 8, 5]. If null is the only
							// key, its options are written on their own.
							var lProjectIds = new HashSet<int?>(aReportingHelper
								.FilterReportItemAttributeOptions
								.Select(s => s.Item1).Distinct());
							var appendedIds = new List<int>();
							var isFirstProjectId = true;
							lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
							foreach (var lProjectId in lProjectIds)
							{
								var lAttributeOptionIds = aReportingHelper
									.FilterReportItemAttributeOptions
									.Where(s => s.Item1 == lProjectId)
									.Select(s => s.Item2)
									.ToList();
								lAttributeOptionIds.AddRange(appendedIds);

								var writeProjectList = true;
								// When other projects exist, the null-project entry writes no
								// clause of its own. Its IDs only travel with the projects that
								// come later.
								if (lProjectId == null && lProjectIds.Count() > 1)
								{
									appendedIds.AddRange(lAttributeOptionIds);
									writeProjectList = false;
								}

								if (writeProjectList)
								{
									if (!isFirstProjectId)
									{
										lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
									}

									// Produces, for example, "SELECT ReportItemID FROM
									// ReportItemAttributeValues WHERE (... = 7 OR ... = 8 ) AND
									// ReportItemAttributeValues.IsDeleted = 0 GROUP BY
									// ReportItemID HAVING COUNT(ReportItemID) = 2". An item
									// qualifies only if it has as many matching non-deleted values
									// as options were selected for the project.
									var subQuery = "SELECT ReportItemID FROM ReportItemAttributeValues WHERE (";
									var isFirstAttributeOptionId = true;
									foreach (var lAttributeOptionId in lAttributeOptionIds)
									{
										if (!isFirstAttributeOptionId)
										{
											subQuery = string.Format("{0}OR ", subQuery);
										}

										subQuery = string.Format("{0}ReportItemAttributeValues.AttributeOptionID = {1} ", subQuery, lAttributeOptionId);
										isFirstAttributeOptionId = false;
									}

									subQuery = string.Format("{0}) AND ReportItemAttributeValues.IsDeleted = 0 GROUP BY ReportItemID HAVING COUNT(ReportItemID) = {1}",
										subQuery, lAttributeOptionIds.Count());

									// Runs at once on the open context. Only the resulting IDs
									// reach the main statement.
									var lValidReportItemIds = lDb.Database.SqlQuery<int>(subQuery).ToList();
									if (!lValidReportItemIds.Any())
									{
										// The placeholder 0 keeps the IN list from being empty,
										// since an empty IN list would be invalid SQL.
										lValidReportItemIds.Add(0);
									}

									// The project clauses are ORed together, so an item passes
									// when it meets the full option set of any one project.
									lWhereAndSql = string.Format("{0}(ReportItems.ReportItemID in ({1})) ", lWhereAndSql, string.Join(", ", lValidReportItemIds));
									isFirstProjectId = false;
								}
							}

							lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
						}
						else
						{
							aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
								"Could not establish db connection during sql connection.", null);
							aReportingHelper.Successful = false;
						}
					}
				}
				else
				{
					// OR mode needs no pre-query. It joins the value table once and tests all
					// option IDs in one IN list, whatever their project.
					if (!hasInvolvedAttributes)
					{
						lJoinAndSql =
							string.Format("{0}LEFT JOIN ReportItemAttributeValues ON ReportItemAttributeValues.ReportItemID = ReportItems.ReportItemID ", lJoinAndSql);
						hasInvolvedAttributes = true;
					}

					lWhereAndSql = string.Format("{0}(ReportItemAttributeValues.AttributeOptionID in ({1}) AND ReportItemAttributeValues.IsDeleted = 0) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.FilterReportItemAttributeOptions.Select(s => s.Item2)));
				}
			}

			// The two UPDATE statements write to the database every time this flag is set, even
			// when no involved options were chosen afterwards.
			if (aReportingHelper.Successful && aReportingHelper.ApplyReportItemListAttributesInvolvedFilter)
			{
				using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
						   ? CurrentState.GetDefaultEntities(false)
						   : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
				{
					// Copies [Value] into AttributeOptionID for employee attribute rows whose
					// attribute data type is one of the listed codes and whose value is numeric
					// and names an existing option. Appending '.e0' rejects values that already
					// contain a decimal point or an exponent: '12' becomes '12.e0' (numeric),
					// while '1.5' becomes '1.5.e0' (not numeric).
					var subQuery = "update EmployeeAttributeValues set AttributeOptionID = [Value] where Attributeid in (select AttributeID from attributes where attributedatatype in (0, 1, 9)) and IsNumeric([Value]+'.e0')= 1 and[Value] in (select AttributeOptionID from AttributeOptions);";
					// Performs the same conversion for company attribute values, so both value
					// tables can be matched by AttributeOptionID below.
					var subQueryCompany = "update CompanyAttributeValues set AttributeOptionID = [Value] where Attributeid in (select AttributeID from attributes where attributedatatype in (0, 1, 9)) and IsNumeric([Value]+'.e0')= 1 and[Value] in (select AttributeOptionID from AttributeOptions);";

					lDb.Database.ExecuteSqlCommand(subQuery);
					lDb.Database.ExecuteSqlCommand(subQueryCompany);
				}

				// Follows the same per-project scheme as the item-attribute filter. The difference
				// is that matches are found through the involved persons' and companies' attribute
				// values, not the item's own values.
				if (aReportingHelper.FilterReportItemListAttributeInvolvedOptions != null &&
					aReportingHelper.FilterReportItemListAttributeInvolvedOptions.Any())
				{
					lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
					if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
					{
						using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
							       ? CurrentState.GetDefaultEntities(false)
							       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
						{
							lConnectionString = lDb.Database.Connection.ConnectionString;
							if (!string.IsNullOrWhiteSpace(lConnectionString))
							{
								var lProjectIds = new HashSet<int?>(aReportingHelper
									.FilterReportItemListAttributeInvolvedOptions
									.Select(s => s.Item1).Distinct());
								var appendedIds = new List<int>();
								var isFirstProjectId = true;
								lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
								foreach (var lProjectId in lProjectIds)
								{
									var lAttributeOptionIds = aReportingHelper
										.FilterReportItemListAttributeInvolvedOptions
										.Where(s => s.Item1 == lProjectId)
										.Select(s => s.Item2)
										.ToList();
									lAttributeOptionIds.AddRange(appendedIds);

									var writeProjectList = true;
									if (lProjectId == null && lProjectIds.Count() > 1)
									{
										appendedIds.AddRange(lAttributeOptionIds);
										writeProjectList = false;
									}

									if (writeProjectList)
									{
										if (!isFirstProjectId)
										{
											lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
										}


										// On the employee side, an item is found through
										// InvolvedEntities rows whose EmployeeProjectDataID
										// carries the options, grouped per item with the same
										// HAVING count.
										var subQuery = "SELECT ReportItemID FROM EmployeeAttributeValues Left Join InvolvedEntities on EmployeeAttributeValues.EmployeeProjectDataID = InvolvedEntities.EmployeeProjectDataID WHERE (";
										var isFirstAttributeOptionId = true;
										foreach (var lAttributeOptionId in lAttributeOptionIds)
										{
											if (!isFirstAttributeOptionId)
											{
												subQuery = string.Format("{0}OR ", subQuery);
											}

											subQuery = string.Format("{0}EmployeeAttributeValues.AttributeOptionID = {1} ", subQuery, lAttributeOptionId);
											isFirstAttributeOptionId = false;
										}

										subQuery = string.Format("{0}) AND EmployeeAttributeValues.IsDeleted = 0 GROUP BY InvolvedEntities.ReportItemID HAVING COUNT(ReportItemID) = {1}",
											subQuery, lAttributeOptionIds.Count());

										var lValidReportItemIds = lDb.Database.SqlQuery<int>(subQuery).ToList();

										// On the company side, the join goes through
										// CompanyProjectDataID. Its IDs are appended to the
										// employee results, so an item passes through either side.
										subQuery = "SELECT ReportItemID FROM CompanyAttributeValues Left Join InvolvedEntities on CompanyAttributeValues.CompanyProjectDataID = InvolvedEntities.CompanyProjectDataID WHERE (";
										isFirstAttributeOptionId = true;
										foreach (var lAttributeOptionId in lAttributeOptionIds)
										{
											if (!isFirstAttributeOptionId)
											{
												subQuery = string.Format("{0}OR ", subQuery);
											}

											subQuery = string.Format("{0}CompanyAttributeValues.AttributeOptionID = {1} ", subQuery, lAttributeOptionId);
											isFirstAttributeOptionId = false;
										}

										subQuery = string.Format("{0}) AND CompanyAttributeValues.IsDeleted = 0 GROUP BY InvolvedEntities.ReportItemID HAVING COUNT(ReportItemID) = {1}",
											subQuery, lAttributeOptionIds.Count());

										// The combined list may repeat IDs, which does no harm in
										// an IN list.
										lValidReportItemIds.AddRange(lDb.Database.SqlQuery<int>(subQuery).ToList());

										if (!lValidReportItemIds.Any())
										{
											lValidReportItemIds.Add(0);
										}

										lWhereAndSql = string.Format("{0}(ReportItems.ReportItemID in ({1})) ", lWhereAndSql, string.Join(", ", lValidReportItemIds));
										isFirstProjectId = false;
									}
								}

								lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
							}
							else
							{
								aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
									"Could not establish db connection during sql connection.", null);
								aReportingHelper.Successful = false;
							}
						}
					}
					else
					{
						// OR mode joins both value tables once from InvolvedEntities. A match in
						// either table is enough.
						if (!hasFlatAttributes)
						{
							lJoinAndSql =
								string.Format("{0}LEFT JOIN EmployeeAttributeValues on EmployeeAttributeValues.EmployeeProjectDataID = InvolvedEntities.EmployeeProjectDataID LEFT JOIN CompanyAttributeValues on CompanyAttributeValues.CompanyProjectDataID = InvolvedEntities.CompanyProjectDataID ",
									lJoinAndSql);
							hasFlatAttributes = true;
						}

						lWhereAndSql =
							string.Format("{0}((EmployeeAttributeValues.AttributeOptionID in ({1}) AND EmployeeAttributeValues.IsDeleted = 0) OR (CompanyAttributeValues.AttributeOptionID in ({1}) AND CompanyAttributeValues.IsDeleted = 0)) ",
								lWhereAndSql,
								string.Join(", ",
									aReportingHelper.FilterReportItemListAttributeInvolvedOptions.Select(s => s.Item2)));
					}
				}
			}

			// Item2 holds attribute IDs here, not option IDs. The entered values narrow the
			// selected attributes to those whose text contains one of them.
			if (aReportingHelper.Successful && aReportingHelper.ApplyReportItemFlatAttributesFilter &&
				aReportingHelper.FilterReportItemFlatAttributes != null &&
				aReportingHelper.FilterReportItemFlatAttributes.Any())
			{
				lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
				// Example: values "x" and "y" give "AND (ReportItemAttributeValues.Value LIKE
				// '%x%' OR ReportItemAttributeValues.Value LIKE '%y%' ) ". Without values the
				// string stays empty and adds nothing.
				var lAndOptions = aReportingHelper.FilterReportItemAttributeValues.Any() ? "AND (" : "";
				var isFirst = true;
				foreach (var lAttributeValueAndOption in aReportingHelper.FilterReportItemAttributeValues)
				{
					if (!isFirst)
					{
						lAndOptions = string.Format("{0}OR ", lAndOptions);
					}

					lAndOptions =
						string.Format("{0}ReportItemAttributeValues.Value LIKE '%{1}%' ", lAndOptions,
							EscapeSqlLiteral(lAttributeValueAndOption));
					isFirst = false;
				}

				if (aReportingHelper.FilterReportItemAttributeValues.Any())
				{
					lAndOptions = string.Format("{0}) ", lAndOptions);
				}

				if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
				{
					using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
						       ? CurrentState.GetDefaultEntities(false)
						       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
					{
						lConnectionString = lDb.Database.Connection.ConnectionString;
						if (!string.IsNullOrWhiteSpace(lConnectionString))
						{
							var lProjectIds = new HashSet<int?>(aReportingHelper
								.FilterReportItemFlatAttributes
								.Select(s => s.Item1).Distinct());
							var appendedIds = new List<int>();
							var isFirstProjectId = true;
							lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
							foreach (var lProjectId in lProjectIds)
							{
								var lAttributeIds = aReportingHelper
									.FilterReportItemFlatAttributes
									.Where(s => s.Item1 == lProjectId)
									.Select(s => s.Item2)
									.ToList();
								lAttributeIds.AddRange(appendedIds);

								var writeProjectList = true;
								if (lProjectId == null && lProjectIds.Count() > 1)
								{
									appendedIds.AddRange(lAttributeIds);
									writeProjectList = false;
								}

								if (writeProjectList)
								{
									if (!isFirstProjectId)
									{
										lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
									}

									var subQuery = "SELECT ReportItemID FROM ReportItemAttributeValues WHERE (";
									var isFirstAttributeId = true;
									foreach (var lAttributeId in lAttributeIds)
									{
										if (!isFirstAttributeId)
										{
											subQuery = string.Format("{0}OR ", subQuery);
										}

										subQuery = string.Format("{0}ReportItemAttributeValues.AttributeID = {1} ", subQuery, lAttributeId);
										isFirstAttributeId = false;
									}

									// The value condition is placed before the HAVING count. With
									// attributes 4 and 9 and value "x", an item needs both
									// attribute rows, and each must contain "x".
									subQuery = string.Format("{0}) {1}AND ReportItemAttributeValues.IsDeleted = 0 GROUP BY ReportItemID HAVING COUNT(ReportItemID) = {2}",
										subQuery, lAndOptions, lAttributeIds.Count);

									var lValidReportItemIds = lDb.Database.SqlQuery<int>(subQuery).ToList();
									if (!lValidReportItemIds.Any())
									{
										lValidReportItemIds.Add(0);
									}

									lWhereAndSql = string.Format("{0}(ReportItems.ReportItemID in ({1})) ", lWhereAndSql, string.Join(", ", lValidReportItemIds));
									isFirstProjectId = false;
								}
							}

							lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
						}
						else
						{
							aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
								"Could not establish db connection during sql connection.", null);
							aReportingHelper.Successful = false;
						}
					}
				}
				else
				{
					if (!hasInvolvedAttributes)
					{
						lJoinAndSql =
							string.Format("{0}LEFT JOIN ReportItemAttributeValues ON ReportItemAttributeValues.ReportItemID = ReportItems.ReportItemID ", lJoinAndSql);
						hasInvolvedAttributes = true;
					}

					// OR mode puts the value condition inside the same parentheses as the
					// attribute IN list, so both must hold for a single value row.
					lWhereAndSql = string.Format(
						"{0}(ReportItemAttributeValues.AttributeID in ({1}) {2}AND ReportItemAttributeValues.IsDeleted = 0) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.FilterReportItemFlatAttributes.Select(s => s.Item2).ToList()), lAndOptions);
				}
			}

			// Resolves matching items through four ID lookups and inlines the resulting item IDs.
			// Unlike the other attribute filters, AND or OR mode changes only the subquery text,
			// not the way the result is built.
			if (aReportingHelper.Successful && aReportingHelper.ApplyReportItemInvolvedAttributesFilter &&
			    aReportingHelper.FilterInvolvedAttributes != null && aReportingHelper.FilterInvolvedAttributes.Any())
			{
				lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
				// The value condition is built twice, once naming CompanyAttributeValues and once
				// naming EmployeeAttributeValues, because each subquery reads only its own table.
				var lAndOptions = aReportingHelper.FilterInvolvedAttributeValues.Any() ? "AND (" : "";
				var isFirst = true;
				foreach (var lAttributeValueAndOption in aReportingHelper.FilterInvolvedAttributeValues)
				{
					if (!isFirst)
					{
						lAndOptions = string.Format("{0}OR ", lAndOptions);
					}

					lAndOptions =
						string.Format("{0}CompanyAttributeValues.Value LIKE '%{1}%' ", lAndOptions,
							EscapeSqlLiteral(lAttributeValueAndOption));
					isFirst = false;
				}

				if (aReportingHelper.FilterInvolvedAttributeValues.Any())
				{
					lAndOptions = string.Format("{0}) ", lAndOptions);
				}

				var lAndEmployeeOptions = aReportingHelper.FilterInvolvedAttributeValues.Any() ? "AND (" : "";
				isFirst = true;
				foreach (var lAttributeValueAndOption in aReportingHelper.FilterInvolvedAttributeValues)
				{
					if (!isFirst)
					{
						lAndEmployeeOptions = string.Format("{0}OR ", lAndEmployeeOptions);
					}

					lAndEmployeeOptions =
						string.Format("{0}EmployeeAttributeValues.Value LIKE '%{1}%' ", lAndEmployeeOptions,
							EscapeSqlLiteral(lAttributeValueAndOption));
					isFirst = false;
				}

				if (aReportingHelper.FilterInvolvedAttributeValues.Any())
				{
					lAndEmployeeOptions = string.Format("{0}) ", lAndEmployeeOptions);
				}

				using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
					       ? CurrentState.GetDefaultEntities(false)
					       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
				{
					lConnectionString = lDb.Database.Connection.ConnectionString;
					if (!string.IsNullOrWhiteSpace(lConnectionString))
					{
						var lProjectIds = new HashSet<int?>(aReportingHelper
							.FilterInvolvedAttributes
							.Select(s => s.Item1).Distinct());
						var appendedIds = new List<int>();
						var isFirstProjectId = true;
						lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
						foreach (var lProjectId in lProjectIds)
						{
							var lIds = aReportingHelper
								.FilterInvolvedAttributes
								.Where(s => s.Item1 == lProjectId)
								.Select(s => s.Item2)
								.ToList();
							lIds.AddRange(appendedIds);

							var writeProjectList = true;
							if (lProjectId == null && lProjectIds.Count() > 1)
							{
								appendedIds.AddRange(lIds);
								writeProjectList = false;
							}

							if (writeProjectList)
							{
								if (!isFirstProjectId)
								{
									lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
								}

								// The company pre-query. Because it selects and groups by
								// CompanyID, it finds central companies carrying the attributes.
								var subQuery = "SELECT CompanyID FROM CompanyAttributeValues WHERE (";
								var isFirstId = true;
								foreach (var lId in lIds)
								{
									if (!isFirstId)
									{
										subQuery = string.Format("{0}OR ", subQuery);
									}

									subQuery = string.Format("{0}CompanyAttributeValues.AttributeID = {1} ", subQuery, lId);
									isFirstId = false;
								}

								// In AND mode, an owner must carry every listed attribute, e.g.
								// attributes 4 and 9 need COUNT = 2. In OR mode, any one matching
								// row is enough.
								if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
								{
									subQuery = string.Format("{0}) {1}AND CompanyAttributeValues.IsDeleted = 0 AND CompanyID is not NULL GROUP BY CompanyID HAVING COUNT(CompanyID) = {2}",
										subQuery, lAndOptions, lIds.Count);
								}
								else
								{
									subQuery = string.Format("{0}) {1}AND CompanyAttributeValues.IsDeleted = 0 AND CompanyID is not NULL",
										subQuery, lAndOptions);
								}

								// The project-level variant comes from text replacement: every
								// "CompanyID" becomes "CompanyProjectDataID", in the SELECT, the
								// GROUP BY and the HAVING alike. The table name has no such token
								// and stays as it is. Any later edit to this query that contains
								// "CompanyID" will be rewritten too.
								var subQueryIds = subQuery.Replace("CompanyID", "CompanyProjectDataID");

								var subQueryEmployee = "SELECT EmployeeID FROM EmployeeAttributeValues WHERE (";
								var isFirstEmployeeId = true;
								foreach (var lId in lIds)
								{
									if (!isFirstEmployeeId)
									{
										subQueryEmployee = string.Format("{0}OR ", subQueryEmployee);
									}

									subQueryEmployee = string.Format("{0}EmployeeAttributeValues.AttributeID = {1} ", subQueryEmployee, lId);
									isFirstEmployeeId = false;
								}

								if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
								{
									subQueryEmployee = string.Format("{0}) {1}AND EmployeeAttributeValues.IsDeleted = 0 AND EmployeeID is not NULL GROUP BY EmployeeID HAVING COUNT(EmployeeID) = {2}",
										subQueryEmployee, lAndEmployeeOptions, lIds.Count);
								}
								else
								{
									subQueryEmployee = string.Format("{0}) {1}AND EmployeeAttributeValues.IsDeleted = 0 AND EmployeeID is not NULL",
										subQueryEmployee, lAndEmployeeOptions);
								}

								// Derives the employee project-level query the same way, with
								// EmployeeID replaced by EmployeeProjectDataID.
								var subQueryEmployeesIds = subQueryEmployee.Replace("EmployeeID", "EmployeeProjectDataID");

								var lValidItemIds = new List<int>();
								var lValidCompanyIds = new List<int>();
								var lValidEmployeeIds = new List<int>();
								var lValidCompanyProjectDataIds = new List<int>();
								var lValidEmployeeProjectDataIds = new List<int>();

								// Four ID sets are loaded: central companies, project companies,
								// central employees and project employees. Central IDs are then
								// mapped to this project's project-level IDs (to those of every
								// project when the attributes have no project).
								lValidCompanyIds = lDb.Database.SqlQuery<int>(subQuery).ToList();

								lValidCompanyProjectDataIds = lDb.Database.SqlQuery<int>(subQueryIds).ToList();
								lValidEmployeeIds = lDb.Database.SqlQuery<int>(subQueryEmployee).ToList();
								lValidEmployeeProjectDataIds = lDb.Database.SqlQuery<int>(subQueryEmployeesIds).ToList();

								// Maps central companies to their project records. These are
								// restricted to the current project when it is not null, and cover
								// all projects otherwise.
								if (lValidCompanyIds.Any())
								{
									var subQueryCompanyProjectDatas = string.Format(
										"SELECT CompanyProjectDataID FROM CompanyProjectDatas where CompanyID in ({0}){1}",
										string.Join(", ", lValidCompanyIds), lProjectId != null ? $" and ProjectID = {lProjectId}" : "");
									lValidCompanyProjectDataIds.AddRange(lDb.Database.SqlQuery<int>(subQueryCompanyProjectDatas));
								}

								// Does the same mapping for central employees, adding the results
								// to the employee project records found directly.
								if (lValidEmployeeIds.Any())
								{
									var subQueryEmployeeProjectDatas = string.Format(
										"SELECT EmployeeProjectDataID FROM EmployeeProjectDatas where EmployeeID in ({0}){1}",
										string.Join(", ", lValidEmployeeIds), lProjectId != null ? $" and ProjectID = {lProjectId}" : "");
									lValidEmployeeProjectDataIds.AddRange(lDb.Database.SqlQuery<int>(subQueryEmployeeProjectDatas));

								}

								// The placeholder 0 keeps both IN lists valid when no record
								// matched on that side.
								if (!lValidEmployeeProjectDataIds.Any())
								{
									lValidEmployeeProjectDataIds.Add(0);
								}

								if (!lValidCompanyProjectDataIds.Any())
								{
									lValidCompanyProjectDataIds.Add(0);
								}

								// The final item set is every report item with an involved row
								// whose employee or company project record matched.
								var subQueryItems = string.Format("SELECT ReportItemID FROM InvolvedEntities where EmployeeProjectDataID in ({0}) or CompanyProjectDataID in ({1})",
									string.Join(", ", lValidEmployeeProjectDataIds), string.Join(", ", lValidCompanyProjectDataIds));
								lValidItemIds = lDb.Database.SqlQuery<int>(subQueryItems).ToList();

								if (!lValidItemIds.Any())
								{
									lValidItemIds.Add(0);
								}

								lWhereAndSql = string.Format("{0}(ReportItems.ReportItemID in ({1})) ", lWhereAndSql, string.Join(", ", lValidItemIds));
								isFirstProjectId = false;
							}
						}

						lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
					}
					else
					{
						aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
							"Could not establish db connection during sql connection.", null);
						aReportingHelper.Successful = false;
					}
				}
			}

			if (aUseMessageProgress)
			{
				InvokeMessageProgressStep();
			}

			if (aReportingHelper.Successful)
			{
				try
				{
					if (countProjectsPerReport)
					{
						// A single context serves the AND-mode subquery, the provider check, the
						// rights lookups and the involved lookups in the row loop. It is disposed
						// when this block ends.
						using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
							       ? CurrentState.GetDefaultEntities(false)
							       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
						{
							lConnectionString = lDb.Database.Connection.ConnectionString;

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}

							#region Data

							var reportItemRootAndParentList = new HashSet<Tuple<int, string, int>>();
							if (!string.IsNullOrWhiteSpace(lConnectionString))
							{
								// The involved AND-mode subquery runs only on Compact connections,
								// and its IDs are then inlined into the WHERE text.
								if (!string.IsNullOrWhiteSpace(lInvolvedsAndModeSql) && lDb.Database.Connection is SqlCeConnection)
								{
									var items = new HashSet<int>(lDb.Database.SqlQuery<int>(lInvolvedsAndModeSql));

									if (!items.Any())
									{
										items.Add(0);
									}

									lWhereAndSql = string.Format("{0}AND ReportItems.ReportItemID IN ({1}) ", lWhereAndSql, string.Join(", ", items));
								}

								try
								{
									// The provider is chosen by the runtime type of the EF
									// connection, and a new connection of that type is built from
									// its connection string. If neither type matches, the table
									// stays empty and only receives the computed columns.
									if (lDb.Database.Connection is SqlCeConnection)
									{
										lSqlText = string.Format("{0}{1}{2}{3}{4}", lTaskItemsSql, lJoinAndSql,
											lWhereAndSql, _sqlReportItemsWhereAndNoDeleted, lGroupAndSqlTasks);
										lConnection = new SqlCeConnection(lConnectionString);
										lCmd = new SqlCeCommand(lSqlText, (SqlCeConnection)lConnection);
										lDbAdapter = new SqlCeDataAdapter((SqlCeCommand)lCmd);
										// DbDataAdapter.Fill opens a closed connection itself and
										// closes it again afterwards.
										lDbAdapter.Fill(aReportingHelper.FilteredReportItemDataSource);

										// The joins can yield several rows for one item, so the
										// table goes through
										// DataTools.RemoveDuplicateRowsFromDataTable with
										// ReportItemID as the key.
										aReportingHelper.FilteredReportItemDataSource =
											DataTools.RemoveDuplicateRowsFromDataTable(aReportingHelper.FilteredReportItemDataSource, "ReportItemID");
									}
									else if (lDb.Database.Connection is SqlConnection)
									{
										lSqlText = string.Format(
											"{0}{1}{2}{3}{4}", lReportItemsSql, lJoinAndSql, lWhereAndSql,
											_sqlReportItemsWhereAndNoDeleted, lGroupAndSql);
										lConnection = new SqlConnection(lConnectionString);
										lCmd = new SqlCommand(lSqlText, (SqlConnection)lConnection);
										lDbAdapter = new SqlDataAdapter((SqlCommand)lCmd);
										lDbAdapter.Fill(aReportingHelper.FilteredReportItemDataSource);

										aReportingHelper.FilteredReportItemDataSource =
											DataTools.RemoveDuplicateRowsFromDataTable(aReportingHelper.FilteredReportItemDataSource, "ReportItemID");
									}
								}
								catch (Exception ex)
								{
									// Only a SqlException with number 308 gets the FATAL message,
									// and it sets ErrorNumber to 308 for the caller. Every other
									// error is logged as SEVERE, and both cases clear Successful.
									// Processing then continues with whatever rows the table
									// holds.
									if (ex.GetType() == typeof(SqlException) && ((SqlException)ex).Number == 308)
									{
										aEnvironment.Log(ErrorLogLevel.FATAL, "ReportingStatics.Analyze_ReportItems()",
											"Last database update/migration must be enhanced to cope with SQL Server changes. Please contact GARTETIX Support!",
											ex);
										aReportingHelper.ErrorNumber = 308;
									}
									else
									{
										aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
											"Error creating Connection.", ex);
									}

									aReportingHelper.Successful = false;
								}
							}
							else
							{
								aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
									"Could not establish db connection during sql connection.", null);
								aReportingHelper.Successful = false;
							}

							#endregion

							#region additional column handling

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}

							// Adds the computed columns after Fill, so they come after the query
							// columns and the index reads 0 to 28 still hold. Columns may only be
							// added once per table, since DataTable rejects a second column with
							// the same name.
							PrepareReportItemDataTable(aReportingHelper);

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}

							#endregion

							var lIndizesToDelete = new List<int>();
							// Caches the right for each collection ID, so each collection is
							// loaded and checked only once per run.
							var collectionHasPermission = new Dictionary<int, bool>();

							#region rowhandling

							for (var i = 0; i < aReportingHelper.FilteredReportItemDataSource.Rows.Count; i++)
							{
								var lCurrentRow = aReportingHelper.FilteredReportItemDataSource.Rows[i];
								// The not-deleted tail requires ReportCollections.IsDeleted = 0,
								// which drops rows whose LEFT JOINed collection is missing. That
								// is why index 23 can be cast to int directly here.
								var lCollectionId = (int)lCurrentRow.ItemArray[23];
								var containsCollection = false;
								if (!collectionHasPermission.TryGetValue(lCollectionId, out containsCollection))
								{
									// The collection's folder supplies the ProjectID for the
									// check. The right is taken for RightsManager.UserEnvironment,
									// not for aEnvironment.
									var lCurrentCollection = lDb.ReportCollections.AsNoTracking().Include(s => s.Folder)
										.FirstOrDefault(s => s.ReportCollectionID == lCollectionId);
									containsCollection = RightsManager.GetCurrentUserRight(RightsManager.UserEnvironment, lCollectionId,
										EntityForRights.ReportCollection,
										UserProjectRight.IsEnabled, lCurrentCollection.Folder.ProjectID);
									collectionHasPermission.Add(lCollectionId, containsCollection);
								}

								if (containsCollection)
								{
									var lParentID = 0;
									// For root items, the root report comes from the parent when
									// one exists (the parent itself if it is a root, otherwise the
									// parent's root). Without a parent it is the item's own
									// report.
									if ((bool)lCurrentRow.ItemArray[18])
									{
										var lReportItemId = (int)lCurrentRow.ItemArray[0];
										var lReportCode = (string)lCurrentRow.ItemArray[4];
										var lReportId = (int)lCurrentRow.ItemArray[14];
										// DBNull.ToString() gives an empty string. A missing
										// ParentReportItemID therefore fails TryParse and falls
										// through to the no-parent branch.
										if (int.TryParse(lCurrentRow.ItemArray[25].ToString(), out lParentID))
										{
											var lParentItem = lDb.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == lParentID);
											if (lParentItem.IsRoot)
											{
												// reportItemRootAndParentList caches root item ID →
												// (report code, report ID). Several rows sharing a
												// root need only one database lookup.
												if (!reportItemRootAndParentList.Any(s => s.Item1 == lParentItem.ReportItemID))
												{
													reportItemRootAndParentList.Add(new Tuple<int, string, int>(lParentItem.ReportItemID,
														lParentItem.Report.ReportCode, lParentItem.Report.ReportID));
													lCurrentRow.SetField("RootReportCode", lParentItem.Report.ReportCode);
													lCurrentRow.SetField("RootReportID", lParentItem.Report.ReportID);
												}
												else
												{
													var lInfo = reportItemRootAndParentList.First(s => s.Item1 == lParentID);
													lCurrentRow.SetField("RootReportCode", lInfo.Item2);
													lCurrentRow.SetField("RootReportID", lInfo.Item3);
												}
											}
											else
											{
												var lParentRootItem =
													lDb.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == lParentItem.RootID);
												if (!reportItemRootAndParentList.Any(s => s.Item1 == lParentRootItem.ReportItemID))
												{
													reportItemRootAndParentList.Add(new Tuple<int, string, int>(lParentRootItem.ReportItemID,
														lParentRootItem.Report.ReportCode, lParentRootItem.Report.ReportID));

													lCurrentRow.SetField("RootReportCode", lParentRootItem.Report.ReportCode);
													lCurrentRow.SetField("RootReportID", lParentRootItem.Report.ReportID);
												}
												else
												{
													var lInfo = reportItemRootAndParentList.First(s =>
														s.Item1 == lParentRootItem.ReportItemID);
													lCurrentRow.SetField("RootReportCode", lInfo.Item2);
													lCurrentRow.SetField("RootReportID", lInfo.Item3);
												}
											}
										}
										else
										{
											if (!reportItemRootAndParentList.Any(s => s.Item1 == lReportItemId))
											{
												reportItemRootAndParentList.Add(new Tuple<int, string, int>(lReportItemId,
													lReportCode, lReportId));
											}

											lCurrentRow.SetField("RootReportCode", lReportCode);
											lCurrentRow.SetField("RootReportID", lReportId);
										}
									}
									else
									{
										// For non-root items, RootID is cast directly, so the
										// column must be non-null for such rows. The parent rules
										// are the same as above, and without a parent the item's
										// RootID is looked up.
										var lReportItemRootId = (int)lCurrentRow.ItemArray[19];
										if (int.TryParse(lCurrentRow.ItemArray[25].ToString(), out lParentID))
										{
											var lParentItem = lDb.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == lParentID);
											if (lParentItem.IsRoot)
											{
												if (!reportItemRootAndParentList.Any(s => s.Item1 == lParentItem.ReportItemID))
												{
													reportItemRootAndParentList.Add(new Tuple<int, string, int>(lParentItem.ReportItemID,
														lParentItem.Report.ReportCode, lParentItem.Report.ReportID));
													lCurrentRow.SetField("RootReportCode", lParentItem.Report.ReportCode);
													lCurrentRow.SetField("RootReportID", lParentItem.Report.ReportID);
												}
												else
												{
													var lInfo = reportItemRootAndParentList.First(s => s.Item1 == lParentID);
													lCurrentRow.SetField("RootReportCode", lInfo.Item2);
													lCurrentRow.SetField("RootReportID", lInfo.Item3);
												}
											}
											else
											{
												var lParentRootItem =
													lDb.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == lParentItem.RootID);
												if (!reportItemRootAndParentList.Any(s => s.Item1 == lParentRootItem.ReportItemID))
												{
													reportItemRootAndParentList.Add(new Tuple<int, string, int>(lParentRootItem.ReportItemID,
														lParentRootItem.Report.ReportCode, lParentRootItem.Report.ReportID));

													lCurrentRow.SetField("RootReportCode", lParentRootItem.Report.ReportCode);
													lCurrentRow.SetField("RootReportID", lParentRootItem.Report.ReportID);
												}
												else
												{
													var lInfo = reportItemRootAndParentList.First(s =>
														s.Item1 == lParentRootItem.ReportItemID);
													lCurrentRow.SetField("RootReportCode", lInfo.Item2);
													lCurrentRow.SetField("RootReportID", lInfo.Item3);
												}
											}
										}
										else
										{
											if (!reportItemRootAndParentList.Any(s => s.Item1 == lReportItemRootId))
											{
												var lCurrentItem =
													lDb.ReportItems.Include(s => s.Report).FirstOrDefault(s => s.ReportItemID == lReportItemRootId);
												reportItemRootAndParentList.Add(new Tuple<int, string, int>(lReportItemRootId,
													lCurrentItem.Report.ReportCode, lCurrentItem.Report.ReportID));
											}

											var lInfo = reportItemRootAndParentList.First(s =>
												s.Item1 == lReportItemRootId);
											lCurrentRow.SetField("RootReportCode", lInfo.Item2);
											lCurrentRow.SetField("RootReportID", lInfo.Item3);
										}
									}

									var lReportAndReportItemCode =
										$"{lCurrentRow.Field<string>("RootReportCode")}.{lCurrentRow.ItemArray[8]}";
									lRootReportCodeList.Add(lReportAndReportItemCode);
									lCurrentRow.SetField("ReportAndReportItemCode", lReportAndReportItemCode);

									// The report status display name is skipped when the status is
									// null, blank or Unknown.
									if (lCurrentRow.ItemArray[7] != null &&
										!string.IsNullOrWhiteSpace(lCurrentRow.ItemArray[7].ToString()))
									{
										var lReportStatusType = (ReportStatusType)lCurrentRow.ItemArray[7];
										if (lReportStatusType != ReportStatusType.Unknown)
										{
											lCurrentRow.SetField("ReportStatusDisplayName",
												$"{lReportStatusType.GetDescription()}");
										}
									}

									// A DBNull item status becomes the default value and gets no
									// display name. The default value is still used for the
									// Canceled/Completed check below.
									var itemStatusType = lCurrentRow.IsNull(9) ? default(ReportItemStatusType) : (ReportItemStatusType)lCurrentRow.ItemArray[9];
									if (!lCurrentRow.IsNull(9))
									{
										lCurrentRow.SetField("ReportItemStatusTypeDisplayName",
											$"{itemStatusType.GetDescription()}");
									}

									// next due date and involveds handling
									var lNextDueInvolved = string.Empty;
									var dueDatesList = new List<string>();
									var dueDateDateList = new List<string>();
									// InvolvedCount above 1 sets AdditionalInvolved; a count of 1
									// clears it. A count of 0 leaves AdditionalInvolved,
									// NextDueDate, AllInvolved and AllDueDates as DBNull, while
									// NextDueInvolved is still written as an empty string.
									if (lCurrentRow.ItemArray[28] != null && (int)lCurrentRow.ItemArray[28] > 0)
									{
										if ((int)lCurrentRow.ItemArray[28] > 1)
										{
											lCurrentRow.SetField("AdditionalInvolved", true);
										}
										else
										{
											lCurrentRow.SetField("AdditionalInvolved", false);
										}

										// Canceled and completed items still get
										// AdditionalInvolved set, but no due-date or involved
										// details are loaded for them.
										if (itemStatusType != ReportItemStatusType.Canceled &&
										    itemStatusType != ReportItemStatusType.Completed)
										{
											var lReportItemId = (int)lCurrentRow.ItemArray[0];
											// Loads the navigation chains that the display-name
											// properties read, sorted by due date so the next due
											// entry can be picked without sorting again.
											var involveds = lDb.InvolvedEntities
												.Include(s => s.ReportItem.Report.ReportCollection.ReportCollectionSetting)
												.Include(s => s.EmployeeProjectData.CompanyProjectData)
												.Include(s => s.EmployeeProjectDataGroup)
												.Include(s => s.EmployeeProjectData.Employee.Company)
												.Where(s => s.ReportItemID == lReportItemId).OrderBy(s => s.DueDateIsToBe).ToList();
											if (involveds != null && involveds.Any())
											{
												if (involveds.Any(s => s.DueDateIsToBe != null))
												{
													// The list is sorted ascending, so the first entry
													// with a due date is the earliest one.
													// SettingForPrint is assigned before
													// DueToBeAndDisplayName is read.
													var involvedWithNextDueDate = involveds.First(s => s.DueDateIsToBe != null);
													involvedWithNextDueDate.SettingForPrint = involvedWithNextDueDate
														?.ReportItem
														?.Report
														?.ReportCollection
														?.ReportCollectionSetting;
													lNextDueInvolved = involvedWithNextDueDate.DueToBeAndDisplayName;
													if (involvedWithNextDueDate.DueDateIsToBe != null)
													{
														lCurrentRow.SetField("NextDueDate",
															(DateTime)involvedWithNextDueDate.DueDateIsToBe);
													}
												}

												// Each involved entity adds one line to both lists
												// in the same order, so line n of AllInvolved
												// belongs to line n of AllDueDates. A missing date
												// shows the localized NoDueDate text.
												foreach (var involved in involveds)
												{
													dueDatesList.Add(involved.InvolvedLongName);
													var dueDate = involved.DueDateIsToBe != null
														? involved.DueDateIsToBe.Value.ToShortDateString()
														: ProLocalization.resMan.GetString("NoDueDate");
													dueDateDateList.Add(dueDate);
												}
											}
										}
									}

									lCurrentRow.SetField("NextDueInvolved", lNextDueInvolved);
									lCurrentRow.SetField("ReportingCheck", true);

									if (dueDatesList.Any())
									{
										var lAllInvoleds = string.Join(Environment.NewLine, dueDatesList);
										lCurrentRow.SetField("AllInvolved", lAllInvoleds);
									}

									if (dueDateDateList.Any())
									{
										var lAllDueDates = string.Join(Environment.NewLine, dueDateDateList);
										lCurrentRow.SetField("AllDueDates", lAllDueDates);
									}
								}
								else
								{
									lIndizesToDelete.Add(i);
								}
							}

							//delete indizes from end to start
							lIndizesToDelete.Reverse();
							// Example: with indices [1, 3], removing 1 first would shift the old
							// row 3 to position 2. Reversed, row 3 goes first and index 1 still
							// points at the right row.
							foreach (var lIndex in lIndizesToDelete)
							{
								aReportingHelper.FilteredReportItemDataSource.Rows.RemoveAt(lIndex);
							}

							#endregion

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}
						}
					}
					else
					{
						// A null table tells callers that the query was skipped because the
						// filters allowed no items.
						aReportingHelper.FilteredReportItemDataSource = null;
					}

					// The HashSet removes duplicate codes. The set is empty when no rows were kept
					// or the query was skipped.
					aReportingHelper.ItemAndReportCodes = new HashSet<string>(lRootReportCodeList);
					if (aUseMessageProgress)
					{
						InvokeMessageProgressStep();
					}
				}
				catch (Exception lEx)
				{
					aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_ReportItems()",
						$"{ErrorLogger.ErrorCode(ErrorCodes.RepEd0001)}{"Error while executing sql: "}{lSqlText}",
						lEx);
					aReportingHelper.Successful = false;
				}
				finally
				{
					// The connection is closed only if it was left open, and the objects are
					// disposed in reverse order of creation. The null-conditional calls cover the
					// paths where no query was run.
					if (lConnection != null && lConnection.State == ConnectionState.Open)
					{
						lConnection.Close();
					}

					lDbAdapter?.Dispose();
					lCmd?.Dispose();
					lConnection?.Dispose();
				}
			}

			return aReportingHelper;
		}

		/// <summary>
		/// Adds the eleven computed columns that the row loop fills by name. Their types must match
		/// the values passed to SetField, e.g. a DateTime for NextDueDate.
		/// </summary>
		private static void PrepareReportItemDataTable(ReportingHelperModel aReportingHelper)
		{
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("RootReportCode", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("RootReportID", Type.GetType("System.Int32")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("ReportAndReportItemCode", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("ReportStatusDisplayName", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("ReportItemStatusTypeDisplayName", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("ReportingCheck", Type.GetType("System.Boolean")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("AdditionalInvolved", Type.GetType("System.Boolean")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("NextDueInvolved", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("NextDueDate", Type.GetType("System.DateTime")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("AllInvolved", Type.GetType("System.String")));
			aReportingHelper.FilteredReportItemDataSource
				.Columns.Add(new DataColumn("AllDueDates", Type.GetType("System.String")));
		}

		/// <summary>
		/// Works like the report-item part but is simpler. It has no GROUP BY, no rights filtering
		/// and no root resolution, and its attribute pre-queries cover only task attribute values.
		/// </summary>
		private static ReportingHelperModel Analyze_TaskItems(CurrentUserEnvironment aEnvironment,
			ReportingHelperModel aReportingHelper, bool aUseMessageProgress, string aOnlineConnectionString)
		{
			DbConnection lConnection = null;
			var lConnectionString = string.Empty;
			aReportingHelper.FilteredTaskItemDataSource = new DataTable();
			var lSqlText = string.Empty;
			var lTaskItemsSql = string.Empty;
			var lJoinAndSql = string.Empty;
			var lWhereAndSql = string.Empty;
			// Resets Successful, so a failure left over from an earlier stage does not block this
			// part once Analyze has let it run.
			aReportingHelper.Successful = true;
			var countProjectsPerReport = true;

			#region Sql-Statement

			try
			{
				// The row loop reads columns by position: 9 StatusName, 11 PriorityName, 13
				// TypeName, 18 EmployeeShort and 19 CompanyShort. Reordering these columns shifts
				// those indices.
				lTaskItemsSql = string.Format(
					"SELECT TaskItems.TaskItemID, " +
					"TaskItems.TaskItemCode, " +
					"TaskItems.Description, " +
					"TaskItems.Subject, " +
					"TaskItems.Phone, " +
					"TaskItems.Mail, " +
					"TaskItems.StartDateTime, " +
					"TaskItems.EndDateTime, " +
					"TaskItems.TaskItemStatusID, " +
					"TaskItemStatus.Name AS StatusName, " +
					"TaskItems.TaskItemPriorityID, " +
					"TaskItemPriorities.Name AS PriorityName, " +
					"TaskItems.TaskItemTypeID, " +
					"TaskItemTypes.Name AS TypeName, " +
					"TaskItems.ProjectID, " +
					"Projects.ProjectShort, " +
					"TaskItems.CreatedByID, " +
					"Users.UserName, " +
					"EmployeeProjectDatas.EmployeeShort, " +
					"CompanyProjectDatas.CompanyShort ");
				// TaskItemInvolveds produces one row per involved entity, and the duplicates are
				// removed after Fill using TaskItemID.
				lJoinAndSql = string.Format(
					"FROM TaskItems " +
					"LEFT JOIN TaskItemStatus ON TaskItems.TaskItemStatusID = TaskItemStatus.TaskItemStatusID " +
					"LEFT JOIN TaskItemPriorities ON TaskItems.TaskItemPriorityID = TaskItemPriorities.TaskItemPriorityID " +
					"LEFT JOIN TaskItemTypes ON TaskItems.TaskItemTypeID = TaskItemTypes.TaskItemTypeID " +
					"LEFT JOIN Projects ON TaskItems.ProjectID = Projects.ProjectID " +
					"LEFT JOIN Users ON TaskItems.CreatedByID = Users.UserID " +
					"LEFT JOIN TaskItemInvolveds ON TaskItems.TaskItemID = TaskItemInvolveds.TaskItemID " +
					"LEFT JOIN EmployeeProjectDatas ON TaskItemInvolveds.EmployeeProjectDataID = EmployeeProjectDatas.EmployeeProjectDataID " +
					"LEFT JOIN CompanyProjectDatas ON TaskItemInvolveds.CompanyProjectDataID = CompanyProjectDatas.CompanyProjectDataID ");
				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// As in the report part, this is the only "WHERE"; later fragments start with AND.
				// Without projects the statement is never run.
				if (aReportingHelper.FilterProjects.Any())
				{
					lWhereAndSql =
						string.Format("{0}WHERE TaskItems.ProjectID in ({1}) ", lWhereAndSql,
							string.Join(", ", aReportingHelper.FilterProjects));
				}
				else
				{
					aEnvironment.Log(ErrorLogLevel.INFO, "ReportingStatics.Analyze_TaskItems()",
						"No items valid for reporting.", null);
					countProjectsPerReport = false;
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// The whole task must lie inside the timeframe: it must start after the begin
				// value and end before the end value, both compared strictly.
				if (aReportingHelper.Successful && aReportingHelper.ApplyTimeframeFilter)
				{
					lWhereAndSql = string.Format(
						"{0}AND ({1} < TaskItems.StartDateTime AND {2} > TaskItems.EndDateTime) ",
						lWhereAndSql,
						SqlTools.GenerateDateTimeStringForDb(aReportingHelper.TimeframeBeginDate,
							aReportingHelper.DatabaseType),
						SqlTools.GenerateDateTimeStringForDb(aReportingHelper.TimeframeEndDate,
							aReportingHelper.DatabaseType));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// In this filter and the priority, type and user filters below, an empty ID list
				// leaves the filter off.
				if (aReportingHelper.Successful && aReportingHelper.ApplyTaskItemStatusFilter &&
				    aReportingHelper.TaskStatusIds.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND TaskItems.TaskItemStatusID IN ({1}) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.TaskStatusIds));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aReportingHelper.Successful && aReportingHelper.ApplyTaskItemPriorityFilter &&
				    aReportingHelper.TaskPriorityIds.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND TaskItems.TaskItemPriorityID IN ({1}) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.TaskPriorityIds));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aReportingHelper.Successful && aReportingHelper.ApplyTaskItemTypeFilter &&
				    aReportingHelper.TaskTypeIds.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND TaskItems.TaskItemTypeID IN ({1}) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.TaskTypeIds));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aReportingHelper.Successful && aReportingHelper.ApplyTaskItemUserFilter &&
				    aReportingHelper.TaskUserIds.Any())
				{
					lWhereAndSql = string.Format(
						"{0}AND TaskItems.CreatedByID IN ({1}) ",
						lWhereAndSql,
						string.Join(", ", aReportingHelper.TaskUserIds));
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Example with a date D: "AND (TaskItems.EndDateTime IS NOT NULL AND
				// TaskItems.EndDateTime <= D AND TaskItemStatus.Name NOT IN (...)) ". Without a
				// date, the server's GetDate() is the bound. Unlike the report part, the
				// comparison here includes the bound itself.
				if (aReportingHelper.Successful && aReportingHelper.FilterDueTaskItems)
				{
					lWhereAndSql =
						string.Format("{0}AND (TaskItems.EndDateTime IS NOT NULL AND TaskItems.EndDateTime <= ",
							lWhereAndSql);
					if (aReportingHelper.DueTaskDateByDate.HasValue)
					{
						lWhereAndSql =
							string.Format("{0}{1} ", lWhereAndSql,
								SqlTools.GenerateDateTimeStringForDb(aReportingHelper.DueTaskDateByDate,
									aReportingHelper.DatabaseType));
					}
					else
					{
						lWhereAndSql = string.Format("{0}GetDate() ", lWhereAndSql);
					}

					// The three status names are passed as format arguments and land inside quotes
					// in the NOT IN list.
					lWhereAndSql =
						string.Format("{0}AND TaskItemStatus.Name NOT IN ('{1}', '{2}', '{3}')) ", lWhereAndSql,
							"StatusCompleted", "FromAttributeTask", "FromInvolvedDue");
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// All involved conditions are ORed in one group. This part has no AND-mode
				// subquery.
				if (aReportingHelper.Successful && aReportingHelper.ApplyInvolvedFilter)
				{
					var lCountFilteredInvolveds = 0;
					var lInvolvedsFilters = new List<string> { };
					if (aReportingHelper.ApplyCentralCompanyFilter || aReportingHelper.ApplyCentralEmployeeFilter)
					{
						// Companies is aliased as CompaniesByEmployee, and the central company
						// condition refers to that alias.
						lJoinAndSql = string.Format("{0}LEFT JOIN Employees ON EmployeeProjectDatas.EmployeeID = Employees.EmployeeID " +
							"LEFT JOIN Companies AS CompaniesByEmployee ON Employees.CompanyID = CompaniesByEmployee.CompanyID ", lJoinAndSql);
						if (aReportingHelper.ApplyCentralCompanyFilter)
						{
							lInvolvedsFilters.Add(string.Format("(CompaniesByEmployee.CompanyID in ({0}) OR Employees.CompanyID IN ({0}))",
								string.Join(", ", aReportingHelper.FilterCentralCompanies)));
						}

						if (aReportingHelper.ApplyCentralEmployeeFilter)
						{
							lInvolvedsFilters.Add(string.Format("Employees.EmployeeID in ({0})",
							   string.Join(", ", aReportingHelper.FilterCentralEmployees)));
						}
					}

					if (aReportingHelper.ApplyProjectCompanyFilter || aReportingHelper.ApplyProjectEmployeeFilter)
					{
						if (aReportingHelper.ApplyProjectCompanyFilter)
						{
							// The alias cpd is needed because the base FROM already joins
							// CompanyProjectDatas through TaskItemInvolveds, and a second
							// unaliased join of that table would clash.
							lJoinAndSql = string.Format("{0}LEFT JOIN CompanyProjectDatas as cpd ON cpd.CompanyProjectDataID = EmployeeProjectDatas.CompanyProjectDataID ", lJoinAndSql);
							lInvolvedsFilters.Add(string.Format("(cpd.CompanyProjectDataID in ({0}) OR EmployeeProjectDatas.CompanyProjectDataID IN ({0}))",
								string.Join(", ", aReportingHelper.FilterProjectCompanies)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterProjectCompanies.Count();
						}

						if (aReportingHelper.ApplyProjectEmployeeFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDatas.EmployeeProjectDataID in ({0})",
							   string.Join(", ", aReportingHelper.FilterProjectEmployees)));
							lCountFilteredInvolveds = lCountFilteredInvolveds + aReportingHelper.FilterProjectEmployees.Count();
						}
					}

					if (aReportingHelper.ApplyProjectGroupFilter)
					{
						lJoinAndSql = string.Format("{0}LEFT JOIN EmployeeProjectDataGroups ON TaskItemInvolveds.EmployeeProjectDataGroupID = EmployeeProjectDataGroups.EmployeeProjectDataGroupID ", lJoinAndSql);
						if (aReportingHelper.ApplyAllParticipantsGroupFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDataGroups.ReportID IS NOT NULL",
								string.Join(", ", aReportingHelper.FilterProjects)));
							lCountFilteredInvolveds++;
						}

						if (aReportingHelper.ApplyAllProjectPartnersGroupFilter)
						{
							lInvolvedsFilters.Add(string.Format("EmployeeProjectDataGroups.ProjectID in ({0})",
								string.Join(", ", aReportingHelper.FilterProjects)));
							lCountFilteredInvolveds++;
						}
					}

					if (lInvolvedsFilters.Any())
					{
						lWhereAndSql = string.Format("{0}AND ({1}) ", lWhereAndSql,
							string.Join(" OR ", lInvolvedsFilters));
					}
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Builds the same keyword group structure as the report part, but uses only the
				// task categories and the task columns.
				if (aReportingHelper.Successful && aReportingHelper.ApplyKeywordsFilter &&
				    aReportingHelper.FilterKeywords != null && aReportingHelper.FilterKeywords.Any())
				{
					var lFilteredKeywords = aReportingHelper.FilterKeywordCategories;
					if (lFilteredKeywords.Any(s =>
						    s == ReportingKeywordCategoryFilter.TaskSubject ||
						    s == ReportingKeywordCategoryFilter.TaskDescription ||
						    s == ReportingKeywordCategoryFilter.TaskComments))
					{
						var isFirstKeyword = true;
						var keywordForJoinNotSet = true;
						foreach (var lKeyword in aReportingHelper.FilterKeywords)
						{
							var keywordText = EscapeSqlLiteral(lKeyword.KeywordText);
							var keywordIsFirstOfCategories = true;
							if (isFirstKeyword || lKeyword.UseAndOr == default(ReportingAndOr) || lKeyword.UseAndOr == ReportingAndOr.And)
							{
								if (isFirstKeyword)
								{
									lWhereAndSql = string.Format("{0}AND (( ", lWhereAndSql);
									isFirstKeyword = false;
								}
								else
								{
									lWhereAndSql = string.Format("{0}AND ( ", lWhereAndSql);
								}
							}
							else
							{
								lWhereAndSql = string.Format("{0}OR ( ", lWhereAndSql);
							}

							foreach (var lKeywordCategory in lFilteredKeywords.Where(s =>
								         s == ReportingKeywordCategoryFilter.TaskSubject ||
								         s == ReportingKeywordCategoryFilter.TaskDescription ||
								         s == ReportingKeywordCategoryFilter.TaskComments))
							{
								var keywordIsSet = true;
								if (!keywordIsFirstOfCategories)
								{
									lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
								}

								switch (lKeywordCategory)
								{
									case ReportingKeywordCategoryFilter.TaskSubject:
										lWhereAndSql = string.Format("{0}TaskItems.Subject LIKE '%{1}%' ", lWhereAndSql,
											keywordText);
										break;
									case ReportingKeywordCategoryFilter.TaskDescription:
										lWhereAndSql = string.Format("{0}TaskItems.Description LIKE '%{1}%' ", lWhereAndSql,
											keywordText);
										break;
									case ReportingKeywordCategoryFilter.TaskComments:
										// The comments table is joined once, the first time any
										// keyword needs it, and later keywords reuse that join.
										if (keywordForJoinNotSet)
										{
											lJoinAndSql =
												string.Format("{0}LEFT JOIN TaskItemComments ON TaskItems.TaskItemID = TaskItemComments.TaskItemID ", lJoinAndSql);
											keywordForJoinNotSet = false;
										}
										lWhereAndSql = string.Format("{0}TaskItemComments.Comment LIKE '%{1}%' ",
											lWhereAndSql, keywordText);
										break;
									default:
										keywordIsSet = false;
										break;
								}

								if (keywordIsSet)
								{
									keywordIsFirstOfCategories = false;
								}
							}

							lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
						}

						lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
					}
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				// Shared by the option filter and the attribute filter, so TaskItemAttributeValues
				// is joined at most once when both run in OR mode.
				var hasTaskAttributes = false;
				if (aReportingHelper.Successful && aReportingHelper.ApplyTaskItemAttributesFilter)
				{
					// Option and attribute filters can both apply, and each writes its own leading
					// "AND ". Their conditions must both hold.
					if (aReportingHelper.FilterTaskItemAttributeOptions != null &&
					    aReportingHelper.FilterTaskItemAttributeOptions.Any())
					{
						lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
						if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
						{
							using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
								       ? CurrentState.GetDefaultEntities(false)
								       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
							{
								lConnectionString = lDb.Database.Connection.ConnectionString;
								if (!string.IsNullOrWhiteSpace(lConnectionString))
								{
									var lProjectIds = new HashSet<int?>(aReportingHelper
										.FilterTaskItemAttributeOptions
										.Select(s => s.Item1).Distinct());
									var appendedIds = new List<int>();
									var isFirstProjectId = true;
									lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
									foreach (var lProjectId in lProjectIds)
									{
										var lAttributeOptionIds = aReportingHelper
											.FilterTaskItemAttributeOptions
											.Where(s => s.Item1 == lProjectId)
											.Select(s => s.Item2)
											.ToList();
										lAttributeOptionIds.AddRange(appendedIds);

										var writeProjectList = true;
										if (lProjectId == null && lProjectIds.Count() > 1)
										{
											appendedIds.AddRange(lAttributeOptionIds);
											writeProjectList = false;
										}

										if (writeProjectList)
										{
											if (!isFirstProjectId)
											{
												lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
											}

											// Example with options 7 and 8: only tasks that have
											// both options as non-deleted values, so COUNT = 2,
											// are listed for that project.
											var subQuery = "SELECT TaskItemID FROM TaskItemAttributeValues WHERE (";
											var isFirstAttributeOptionId = true;
											foreach (var lAttributeOptionId in lAttributeOptionIds)
											{
												if (!isFirstAttributeOptionId)
												{
													subQuery = string.Format("{0}OR ", subQuery);
												}

												subQuery = string.Format("{0}TaskItemAttributeValues.AttributeOptionID = {1} ", subQuery, lAttributeOptionId);
												isFirstAttributeOptionId = false;
											}

											subQuery = string.Format("{0}) AND TaskItemAttributeValues.IsDeleted = 0 GROUP BY TaskItemID HAVING COUNT(TaskItemID) = {1}",
												subQuery, lAttributeOptionIds.Count());

											var lValidTaskItemIds = lDb.Database.SqlQuery<int>(subQuery).ToList();
											if (!lValidTaskItemIds.Any())
											{
												lValidTaskItemIds.Add(0);
											}

											lWhereAndSql = string.Format("{0}(TaskItems.TaskItemID in ({1})) ", lWhereAndSql,
												string.Join(", ", lValidTaskItemIds));
											isFirstProjectId = false;
										}
									}

									lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
								}
								else
								{
									aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_TaskItems()",
										"Could not establish db connection during sql connection.", null);
									aReportingHelper.Successful = false;
								}
							}
						}
						else
						{
							if (!hasTaskAttributes)
							{
								lJoinAndSql =
									string.Format("{0}LEFT JOIN TaskItemAttributeValues ON TaskItemAttributeValues.TaskItemID = TaskItems.TaskItemID ", lJoinAndSql);
								hasTaskAttributes = true;
							}

							lWhereAndSql = string.Format("{0}(TaskItemAttributeValues.AttributeOptionID in ({1}) AND TaskItemAttributeValues.IsDeleted = 0) ",
								lWhereAndSql,
								string.Join(", ", aReportingHelper.FilterTaskItemAttributeOptions.Select(s => s.Item2)));
						}
					}

					// Task attributes are narrowed by value text the same way as the flat
					// report-item attributes, with the value condition placed before the HAVING
					// count.
					if (aReportingHelper.FilterTaskItemAttributes != null && aReportingHelper.FilterTaskItemAttributes.Any())
					{
						lWhereAndSql = string.Format("{0}AND ", lWhereAndSql);
						var lAndOptions = aReportingHelper.FilterTaskItemAttributeValues.Any() ? "AND (" : "";
						var isFirst = true;
						foreach (var lAttributeValueAndOption in aReportingHelper.FilterTaskItemAttributeValues)
						{
							if (!isFirst)
							{
								lAndOptions = string.Format("{0}OR ", lAndOptions);
							}

							lAndOptions =
								string.Format("{0}TaskItemAttributeValues.Value LIKE '%{1}%' ", lAndOptions,
									EscapeSqlLiteral(lAttributeValueAndOption));
							isFirst = false;
						}

						if (aReportingHelper.FilterTaskItemAttributeValues.Any())
						{
							lAndOptions = string.Format("{0}) ", lAndOptions);
						}

						if (aReportingHelper.AttributesUseAndOr == ReportingAndOr.And)
						{
							using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
								       ? CurrentState.GetDefaultEntities(false)
								       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
							{
								lConnectionString = lDb.Database.Connection.ConnectionString;
								if (!string.IsNullOrWhiteSpace(lConnectionString))
								{
									var lProjectIds = new HashSet<int?>(aReportingHelper
										.FilterTaskItemAttributes
										.Select(s => s.Item1).Distinct());
									var appendedIds = new List<int>();
									var isFirstProjectId = true;
									lWhereAndSql = string.Format("{0}( ", lWhereAndSql);
									foreach (var lProjectId in lProjectIds)
									{
										var lAttributeIds = aReportingHelper
											.FilterTaskItemAttributes
											.Where(s => s.Item1 == lProjectId)
											.Select(s => s.Item2)
											.ToList();
										lAttributeIds.AddRange(appendedIds);

										var writeProjectList = true;
										if (lProjectId == null && lProjectIds.Count() > 1)
										{
											appendedIds.AddRange(lAttributeIds);
											writeProjectList = false;
										}

										if (writeProjectList)
										{
											if (!isFirstProjectId)
											{
												lWhereAndSql = string.Format("{0}OR ", lWhereAndSql);
											}

											var subQuery = "SELECT TaskItemID FROM TaskItemAttributeValues WHERE (";
											var isFirstAttributeId = true;
											foreach (var lAttributeId in lAttributeIds)
											{
												if (!isFirstAttributeId)
												{
													subQuery = string.Format("{0}OR ", subQuery);
												}

												subQuery = string.Format("{0}TaskItemAttributeValues.AttributeID = {1} ", subQuery, lAttributeId);
												isFirstAttributeId = false;
											}

											subQuery = string.Format("{0}) {1}AND TaskItemAttributeValues.IsDeleted = 0 GROUP BY TaskItemID HAVING COUNT(TaskItemID) = {2}",
												subQuery, lAndOptions, lAttributeIds.Count);

											var lValidTaskItemIds = lDb.Database.SqlQuery<int>(subQuery).ToList();
											if (!lValidTaskItemIds.Any())
											{
												lValidTaskItemIds.Add(0);
											}

											lWhereAndSql = string.Format("{0}(TaskItems.TaskItemID in ({1})) ", lWhereAndSql, string.Join(", ", lValidTaskItemIds));
											isFirstProjectId = false;
										}
									}

									lWhereAndSql = string.Format("{0}) ", lWhereAndSql);
								}
								else
								{
									aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_TaskItems()",
										"Could not establish db connection during sql connection.", null);
									aReportingHelper.Successful = false;
								}
							}
						}
						else
						{
							if (!hasTaskAttributes)
							{
								lJoinAndSql =
									string.Format("{0}LEFT JOIN TaskItemAttributeValues ON TaskItemAttributeValues.TaskItemID = TaskItems.TaskItemID ", lJoinAndSql);
								hasTaskAttributes = true;
							}

							lWhereAndSql = string.Format(
								"{0}(TaskItemAttributeValues.AttributeID in ({1}) {2}AND TaskItemAttributeValues.IsDeleted = 0) ",
								lWhereAndSql,
								string.Join(", ", aReportingHelper.FilterTaskItemAttributes.Select(s => s.Item2).ToList()),
								lAndOptions);
						}
					}
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}

				if (aUseMessageProgress)
				{
					InvokeMessageProgressStep();
				}
			}
			catch (Exception lEx)
			{
				// Clearing Successful skips the execution stage below. The progress display is
				// hidden here and hidden again by Analyze.
				aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_TaskItems()",
					"Error while executing sql: " + lSqlText, lEx);
				aReportingHelper.Successful = false;
				if (aUseMessageProgress)
				{
					Application.OpenForms[0].SynchronizedInvoke(() => MessageProgress.Hide());
				}
			}

			#endregion

			if (aReportingHelper.Successful)
			{
				try
				{
					if (countProjectsPerReport)
					{
						using (var lDb = string.IsNullOrWhiteSpace(aOnlineConnectionString)
							       ? CurrentState.GetDefaultEntities(false)
							       : GartetixXDbConnector.GetDefaultConnectionEntities(aOnlineConnectionString))
						{
							lConnectionString = lDb.Database.Connection.ConnectionString;

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}

							#region Data

							if (!string.IsNullOrWhiteSpace(lConnectionString))
							{
								// The pieces are joined with spaces and there is no GROUP BY. The
								// not-deleted tail comes last and starts with AND, so it relies on
								// the WHERE written earlier.
								lSqlText = string.Format("{0} {1} {2} {3}", lTaskItemsSql, lJoinAndSql, lWhereAndSql,
									_sqlTaskItemsWhereAndNoDeleted);
								// Picks the provider the same way as the report part, from the
								// runtime type of the EF connection.
								if (lDb.Database.Connection is SqlCeConnection)
								{
									lConnection = new SqlCeConnection(lConnectionString);
									var lDbAdapter = new SqlCeDataAdapter(new SqlCeCommand(lSqlText, (SqlCeConnection)lConnection));
									lDbAdapter.Fill(aReportingHelper.FilteredTaskItemDataSource);
									aReportingHelper.FilteredTaskItemDataSource =
										DataTools.RemoveDuplicateRowsFromDataTable(aReportingHelper.FilteredTaskItemDataSource, "TaskItemID");
								}
								else if (lDb.Database.Connection is SqlConnection)
								{
									lConnection = new SqlConnection(lConnectionString);
									var lDbAdapter = new SqlDataAdapter(new SqlCommand(lSqlText, (SqlConnection)lConnection));
									lDbAdapter.Fill(aReportingHelper.FilteredTaskItemDataSource);
									aReportingHelper.FilteredTaskItemDataSource =
										DataTools.RemoveDuplicateRowsFromDataTable(aReportingHelper.FilteredTaskItemDataSource, "TaskItemID");
								}
							}
							else
							{
								aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_TaskItems()",
									"Could not establish db connection during sql connection.", null);
								aReportingHelper.Successful = false;
							}

							#endregion

							#region additional column handling

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}

							// Adds InvolvedShort and ReportingCheck after Fill, so the index-based
							// reads 9 to 19 keep their positions.
							PrepareTaskItemDataTable(aReportingHelper);

							#endregion

							#region rowhandling

							foreach (DataRow lCurrentRow in aReportingHelper.FilteredTaskItemDataSource.Rows)
							{
								// Localizes the stored names by using them as resource keys.
								// DBNull values fail the string test and are left as they are.
								if (lCurrentRow.ItemArray[9] is string)
								{
									lCurrentRow.SetField("StatusName", ProLocalization.resMan.GetString((string)lCurrentRow.ItemArray[9]));
								}

								if (lCurrentRow.ItemArray[11] is string)
								{
									lCurrentRow.SetField("PriorityName", ProLocalization.resMan.GetString((string)lCurrentRow.ItemArray[11]));
								}

								if (lCurrentRow.ItemArray[13] is string)
								{
									lCurrentRow.SetField("TypeName", ProLocalization.resMan.GetString((string)lCurrentRow.ItemArray[13]));
								}

								// Prefers the employee short name and falls back to the company
								// short name. When both are blank, the column gets an empty
								// string.
								var shortName = string.Empty;
								if (lCurrentRow.ItemArray[18] != null && !string.IsNullOrWhiteSpace(lCurrentRow.ItemArray[18].ToString()))
								{
									shortName = (string)lCurrentRow.ItemArray[18];
								}
								else if (lCurrentRow.ItemArray[19] != null && !string.IsNullOrWhiteSpace(lCurrentRow.ItemArray[19].ToString()))
								{
									shortName = (string)lCurrentRow.ItemArray[19];
								}

								lCurrentRow.SetField("InvolvedShort", shortName);
								lCurrentRow.SetField("ReportingCheck", true);
							}

							#endregion

							if (aUseMessageProgress)
							{
								InvokeMessageProgressStep();
							}
						}
					}
					else
					{
						// A null task table tells callers that no project was selected, so the
						// query never ran.
						aReportingHelper.FilteredTaskItemDataSource = null;
					}

					if (aUseMessageProgress)
					{
						InvokeMessageProgressStep();
					}
				}
				catch (Exception lEx)
				{
					aEnvironment.Log(ErrorLogLevel.SEVERE, "ReportingStatics.Analyze_TaskItems()",
						$"{ErrorLogger.ErrorCode(ErrorCodes.RepEd0001)}{"Error while executing sql: "}{lSqlText}",
						lEx);
					aReportingHelper.Successful = false;
				}
			}
			return aReportingHelper;
		}
		/// <summary>
		/// Adds the two computed columns that the task row loop fills by name.
		/// </summary>
		private static void PrepareTaskItemDataTable(ReportingHelperModel aReportingHelper)
		{
			aReportingHelper.FilteredTaskItemDataSource
				.Columns.Add(new DataColumn("InvolvedShort", Type.GetType("System.String")));
			aReportingHelper.FilteredTaskItemDataSource
				.Columns.Add(new DataColumn("ReportingCheck", Type.GetType("System.Boolean")));
		}

		/// <summary>
		/// Advances the progress bar by one step, through SynchronizedInvoke on the first open
		/// form.
		/// </summary>
		private static void InvokeMessageProgressStep()
		{
			Application.OpenForms[0].SynchronizedInvoke(() => MessageProgress.Step());
		}

		/// <summary>
		/// Doubles single quotes, so "it's" becomes "it''s" inside a quoted SQL literal. A null
		/// value is returned as null.
		/// </summary>
		private static string EscapeSqlLiteral(string aValue)
		{
			return aValue?.Replace("'", "''");
		}

		/// <summary>
		/// Step budget per part, used by Analyze to advance the bar when that part is skipped.
		/// </summary>
		private static int _stepsInAnalyzeReportItems = 22;
		private static int _stepsInAnalyzeTaskItems = 14;

		/// <summary>
		/// Static field initializers run in textual order, so this sum (22 + 14 = 36) needs both
		/// fields above to be declared before it. Moving it above them would compute 0.
		/// </summary>
		public static int StepsInAnalyze = _stepsInAnalyzeReportItems + _stepsInAnalyzeTaskItems;

		/// <summary>
		/// Appended after all filter fragments and before GROUP BY. The comparisons on the LEFT
		/// JOINed Reports and ReportCollections also drop rows whose report or collection is
		/// missing.
		/// </summary>
		private static string _sqlReportItemsWhereAndNoDeleted =
			"AND ReportItems.IsDeleted = 0 " + "AND Reports.IsDeleted = 0 " + "AND ReportCollections.IsDeleted = 0 ";
		/// <summary>
		/// Projects.IsDeleted = 0 on the LEFT JOIN also drops tasks that have no project row, since
		/// a NULL flag never equals 0.
		/// </summary>
		private static string _sqlTaskItemsWhereAndNoDeleted =
			"AND TaskItems.IsDeleted = 0 " + "AND Projects.IsDeleted = 0 ";

	}
}
