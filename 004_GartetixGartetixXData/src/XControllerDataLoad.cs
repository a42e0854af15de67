/*
 * Loads a project's layers (project, folders, report collections, chapters, report items) and the
 * projects a user may see, through an Entity Framework context passed in by the caller. The
 * rights-filter methods build raw SQL over Projects and UserRightsSets and run it through the
 * context. The layer loaders use eager Include calls or explicit Entry(...).Load() calls.
 * LoadInitalLayerProject and LoadAllLayersProject also drop report collections that RightsManager
 * reports as not visible to the current user. The class keeps no state of its own, and failures
 * are logged and reported as null or false.
 */
using Gartetix.GartetixX.Log;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Text;
using SQL = System.Data.SqlClient;

namespace Gartetix.GartetixX.Data;
/// <summary>
/// Controller for reading different project layers from the database.
/// </summary>
public static partial class XControllerDataLoad
{
    /// <summary>
    /// The result is a List&lt;T&gt; typed as object. T picks the selected columns: a single
    /// ProjectId for int, the core columns for ProjectCoreData, or every column for Project. Any
    /// other T returns null without logging.
    /// </summary>
    public static object GetProjectComponentsByRightsAsList<T>(CurrentUserEnvironment aEnvironment, Gartetix.GartetixX.Data.Entities aContext, int aUserId, bool aCheckIsEnabled, ICollection<int> aIncludedProjectIds = null, ICollection<int> aExcludedProjectIds = null, bool aShowArchived = false, bool aShowDeleted = false)
    {
        // A user id of zero or below is logged and gives null, so callers must handle null as well
        // as an empty list.
        if (aUserId <= 0)
        {
            aEnvironment.Log(ErrorLogLevel.ERROR, "XControllerDataLoad.GetProjectComponentsByRightsAsList",$"aUserID = {aUserId}");
            return null;
        }

        var qry = new StringBuilder("Select ");

        if (typeof(T) == typeof(int))
        {
            qry.Append("ProjectId from Projects where ");
        }
        else if (typeof(T) == typeof(ProjectCoreData))
        {
            qry.Append("ProjectID, ProjectNumber, ProjectShort, ProjectLong, IsArchived, IsDeleted from Projects where ");
        }
        else if (typeof(T) == typeof(Project))
        {
            qry.Append("* from Projects where ");
        }
        else
        {
            return null;
        }
        
        
        // Each filter fragment ends in " and " so the next one continues the WHERE clause. For
        // example, aShowDeleted false, aShowArchived true and excluded {3,5} give "IsDeleted = 0
        // and ProjectID not in (3,5) and (...)".
        if (! aShowDeleted)
        {
            qry.Append("IsDeleted = 0 and ");
        }
        if(!aShowArchived)
        {
            qry.Append($"IsArchived = 0 and ");
        }
        if (aExcludedProjectIds != null && aExcludedProjectIds.Any())
        {
            qry.Append($"ProjectID not in (");
            qry.Append(string.Join(",", aExcludedProjectIds));
            qry.Append($") and ");
        }
        // The bracket opened here groups the included-ids branch with the rights branch. The
        // deleted, archived and excluded filters above therefore apply to both alternatives.
        qry.Append("(");
        // Included ids are OR'd in, so they bypass the rights check but still pass the deleted,
        // archived and exclusion filters.
        if (aIncludedProjectIds != null && aIncludedProjectIds.Any())
        {
            qry.Append($"ProjectID in (");
            qry.Append(string.Join(",", aIncludedProjectIds));
            qry.Append($") or ");
        }
        // Only project-level rows count (ReportCollectionID NULL, IsDeleted 0), with the flag
        // column IsEnabled when aCheckIsEnabled is true and IsVisible otherwise. A project passes
        // if the user's own row has the flag at 1. If that row has a NULL flag or does not exist,
        // rows of users linked through UserUsers (User_UserID1 = aUserId) are checked the same
        // way. If those are also NULL or missing, the project passes when any UserRightsSets row
        // is a default project with the flag at 1.
        qry.Append($"ProjectID in (" +
                       $"Select ProjectId from Projects where ProjectID in (" +
                           $"select ProjectID from UserRightsSets " +
                           $"where [Userid] = {aUserId} and ReportCollectionID is NULL and " +
                           $"[{(aCheckIsEnabled ? "IsEnabled" : "IsVisible")}] = 1 and [IsDeleted] = 0) " +                                    
                       $"or ((ProjectID in (select ProjectID from UserRightsSets where [Userid] = {aUserId} and ReportCollectionID is NULL and " +
                           $"[{(aCheckIsEnabled ? "IsEnabled" : "IsVisible")}] is NULL  and [IsDeleted] = 0) or " +
                           $"ProjectID not in (select ProjectID from UserRightsSets where [Userid] = {aUserId} and ProjectID is not NULL and ReportCollectionID is NULL and [IsDeleted] = 0)) and " +
                       $"(ProjectID in (select ProjectID from UserRightsSets as urs " +
                           $"left join UserUsers as uu on uu.User_UserID = urs.UserId where uu.User_UserID1 = {aUserId} and " +
                           $"ReportCollectionID is NULL and [{(aCheckIsEnabled ? "IsEnabled" : "IsVisible")}] = 1 and [IsDeleted] = 0) or " +
                       $"((ProjectID in (select ProjectID from UserRightsSets as urs " +
                           $"left join UserUsers as uu on uu.User_UserID = urs.UserId where uu.User_UserID1 = {aUserId} and " +
                           $"ReportCollectionID is NULL and [{(aCheckIsEnabled ? "IsEnabled" : "IsVisible")}] is NULL and [IsDeleted] = 0) or " +
                           $"ProjectID not in (select ProjectID from UserRightsSets as urs " +
                           $"left join UserUsers as uu on uu.User_UserID = urs.UserId " +
                               $"where uu.User_UserID1 = {aUserId} and ProjectID is not NULL and ReportCollectionID is NULL and [IsDeleted] = 0)) and " +
                               $"exists (select ProjectId from UserRightsSets where [IsDefaultProject] = 1 and " +
                               $"[{(aCheckIsEnabled ? "IsEnabled" : "IsVisible")}] = 1 and [IsDeleted] = 0))))));");

        try
        {
            // SqlQuery<T> maps result columns to T by name, which is why the column list must
            // match T's properties. For int it reads the single ProjectId column.
            return aContext.Database.SqlQuery<T>(qry.ToString()).ToList();
        }
        catch (Exception lE)
        {
            // Query or mapping errors are logged with the exception and fall through to a null
            // return.
            aEnvironment.Log(ErrorLogLevel.ERROR, "XControllerDataLoad.GetProjectComponentsByRightsAsList", "", lE);
        }
        return null;
    }

    /// <summary>
    /// When aCheckIsEnabled is false, "IsEnabled = 1 or IsEnabled = 0" accepts both non-NULL
    /// values, so effectively only IsVisible decides. A NULL IsEnabled still fails that test.
    /// </summary>
    public static List<Gartetix.GartetixX.Data.Project> GetProjectsByRightsButNotSureIfNeeded(Gartetix.GartetixX.Data.Entities aEntities, int aUserId, bool aCheckIsEnabled, int aProjectId)
    {
        // Returns every row that passes one of the OR branches, except aProjectId: the branches
        // are bracketed, so the ProjectID not in ({aProjectId}) exclusion restricts both.
        string lSqlQuery = $"Select * from Projects where ProjectID not in ({aProjectId}) and (ProjectID in\r\n                " +
                           $"(select ProjectID from UserRightsSets where Userid = {aUserId} and ReportCollectionID is NULL and IsVisible = 1 and (IsEnabled = 1 or IsEnabled ={(aCheckIsEnabled ? "1" : "0")})) or\r\n                " +
                           $"(ProjectID not in (select ProjectID from UserRightsSets where Userid = {aUserId} and ProjectID is not NULL and ReportCollectionID is NULL) and exists\r\n                " +
                           $"(select ProjectId from UserRightsSets where IsDefaultProject = 1 and IsVisible = 1 and (IsEnabled = 1 or IsEnabled = {(aCheckIsEnabled ? "1" : "0")})) and ProjectID not in\r\n                " +
                           $"(SELECT ProjectID FROM UserRightsSets WHERE Userid = {aUserId} and ProjectID is not NULL)));";

        // DbSet.SqlQuery returns Project entities that the context tracks, unlike
        // Database.SqlQuery in the method above.
        return aEntities.Projects.SqlQuery(lSqlQuery).ToList();
    }

    /// <summary>
    /// Queries the database for all Project layers.
    /// </summary>
    /// <param name="aEnvironment">Current user environment.</param>
    /// <param name="aContext">Database entity context.</param>
    /// <param name="aProjectId">Current project id.</param>
    /// <returns>Returns the project, or null if it was not found.</returns>
    public static Project LoadInitalLayerProject(CurrentUserEnvironment aEnvironment, Entities aContext, int aProjectId)
    {
        
        // Folders are eager-loaded with the project. A missing id yields null and skips all
        // further loading.
        var project = aContext.Projects
            .Include(p => p.Folders)
            .FirstOrDefault(p => p.ProjectID == aProjectId);

        if (project != null)
        {
            foreach (var folder in project.Folders)
            {
                // Explicit loading runs one query per folder, limited to that folder's collections
                // and sorted by CollectionShort.
                aContext.Entry(folder).Collection(f => f.ReportCollections).Query().OrderBy(rc => rc.CollectionShort).Load();
                // Reverse() buffers the collection before iterating, so removing items inside the
                // loop does not invalidate the enumeration.
                foreach (var reportCollection in folder.ReportCollections.Reverse())
                {
                    // The visibility check is made per collection in the folder's project. A
                    // collection that fails it is removed from the loaded graph, so the next loop
                    // never loads its chapters.
                    if (!RightsManager.GetCurrentUserRight(aEnvironment, reportCollection.ReportCollectionID,
                            EntityForRights.ReportCollection, UserProjectRight.IsVisible, folder.ProjectID))
                    {
                        folder.ReportCollections.Remove(reportCollection);
                    }
                }

                foreach (var reportCollection in folder.ReportCollections)
                {
                    // Chapters are loaded only for the collections that survived the visibility
                    // filter, then report items are loaded for each chapter. This costs one query
                    // per collection and one per chapter.
                    aContext.Entry(reportCollection).Collection(x => x.Chapters).Query().OrderBy(x => x.ChapterID)
                        .Load();
                    foreach (var chapter in reportCollection.Chapters)
                    {
                        aContext.Entry(chapter).Collection(x => x.ReportItems).Query().OrderBy(x => x.ChapterID).Load();
                    }
                }
            }
        }

        return project;
    }

    public static Project LoadAllLayersProject(CurrentUserEnvironment aEnvironment, Entities aContext, int aProjectId)
    {
        // The loading and filtering steps below follow LoadInitalLayerProject exactly.
        var project = aContext.Projects
            .Include(p => p.Folders)
            .FirstOrDefault(p => p.ProjectID == aProjectId);

        if (project != null)
        {
            foreach (var folder in project.Folders)
            {
                aContext.Entry(folder).Collection(f => f.ReportCollections).Query().OrderBy(rc => rc.CollectionShort).Load();
                // The loop works on a buffered reversed copy, so the Remove call below is allowed
                // while iterating.
                foreach (var reportCollection in folder.ReportCollections.Reverse())
                {
                    if (!RightsManager.GetCurrentUserRight(aEnvironment, reportCollection.ReportCollectionID,
                            EntityForRights.ReportCollection, UserProjectRight.IsVisible, folder.ProjectID))
                    {
                        folder.ReportCollections.Remove(reportCollection);
                    }
                }

                foreach (var reportCollection in folder.ReportCollections)
                {
                    aContext.Entry(reportCollection).Collection(x => x.Chapters).Query().OrderBy(x => x.ChapterID).Load();
                    foreach (var chapter in reportCollection.Chapters)
                    {
                        aContext.Entry(chapter).Collection(x => x.ReportItems).Query().OrderBy(x => x.ChapterID).Load();
                    }
                }
            }
        }

        return project;
    }

    public static List<Report> LoadLayerReports(Entities aContext, int aReportCollectionId)
    {
        // Each report comes with its collection's setting and folder, sorted by ReportCode.
        return aContext.Reports
            .Include(r => r.ReportCollection.ReportCollectionSetting)
            .Include(r => r.ReportCollection.Folder)
            .Where(r => r.ReportCollectionID == aReportCollectionId)
            .OrderBy(r => r.ReportCode)
            .ToList();
    }
    public static List<Chapter> LoadLayerReportChapters(Entities aContext, int aCollectionId, int aReportId)
    {
        // Chapters are selected by collection only and carry their report items plus the
        // collection's reports.
        return aContext.Chapters
            .Include(r => r.ReportItems)
            .Include(r => r.ReportCollection.Reports)
            .Where(r => r.ReportCollectionID == aCollectionId)
            .OrderBy(r => r.ChapterID)
            .ToList();
    }
    public static List<ReportItem> LoadLayerReportItems(Entities aContext, int aReportID, bool aIncludeSubReportItems)
    {
        List<ReportItem> lResults;
        // With sub items, every item of the report is returned along with its ChildReportItems.
        // Without them, only top-level items (no ParentReportItemID) are returned and children are
        // not included.
        if (aIncludeSubReportItems)
        {
            // String include paths are used here because they pass through the InvolvedEntities
            // collection, which a simple lambda member chain cannot express.
            lResults = aContext.ReportItems.Where(ri => ri.ReportID == aReportID)
                .Include(ri => ri.ItemStatus)
                .Include("InvolvedEntities.EmployeeProjectData.CompanyProjectData.Company")
                .Include("InvolvedEntities.EmployeeProjectData.Employee.Company")
                .Include("InvolvedEntities.CompanyProjectData.Company") //Fixes missing company if CompanyProjectData is diffrent. 


                .Include(ri => ri.ChildReportItems)
                .Include(ri => ri.Report.ReportCollection.Folder.Project)
                .Include(ri => ri.Report.ReportCollection.ReportCollectionSetting)
                .OrderBy(ri => ri.ReportItemCode).ToList();
        }
        else
        {
            lResults = aContext.ReportItems.Where(ri => ri.ReportID == aReportID && !ri.ParentReportItemID.HasValue)
                .Include(ri => ri.ItemStatus)
                .Include("InvolvedEntities.EmployeeProjectData.CompanyProjectData.Company")
                .Include("InvolvedEntities.EmployeeProjectData.Employee.Company")
                .Include("InvolvedEntities.CompanyProjectData.Company") //Fixes missing company if CompanyProjectData is diffrent. 


                .Include(ri => ri.Report.ReportCollection.Folder.Project)
                .Include(ri => ri.Report.ReportCollection.ReportCollectionSetting)
                .OrderBy(ri => ri.ReportItemCode).ToList();
        }

        return lResults;
    }

    /// <summary>
    /// Gets the project including its images and addresses.
    /// </summary>
    /// <param name="aEnvironment"></param>
    /// <param name="aProjectId">ProjectId of wanted project.</param>
    /// <param name="aContext">Database Entitiy context.</param>
    /// <param name="aProject">Returns the aktual project.</param>
    /// <returns>If succussfull, returns true.</returns>
    public static bool GetProjectWithAllLayers(CurrentUserEnvironment aEnvironment, int aProjectId, Entities aContext, out Project aProject, bool aIncludeImages = true, bool aIncludeAddresses = true)
    {
        // aProject is assigned before the try so the out parameter is set even when loading
        // throws.
        aProject = null;
        bool lSucsess = true;
        try
        {
            // FirstOrDefault gives null for an unknown id. Any exception raised from there on is
            // caught below and turns into a false result.
            aProject = aContext.Projects.FirstOrDefault(s => s.ProjectID == aProjectId);

            /** Loads image dependecies **/
            if( aIncludeImages )
            {
                // Images are loaded as a collection, then each image's BinaryImage is loaded with
                // its own query.
                aContext.Entry(aProject).Collection(e => e.HeaderFooterImages).Load();
                foreach (ProjectHeaderFooterImage lImage in aProject.HeaderFooterImages)
                    aContext.Entry(lImage).Reference(s => s.BinaryImage).Load();
            }


            if (aIncludeAddresses )
            {
                /** Load project author **/
                if (aProject.ProjectAuthorID.HasValue || aProject.ClientID.HasValue)
                {
                    if ( aProject.ProjectAuthorID.HasValue )
                    {
                        aContext.Entry(aProject).Reference(s => s.ProjectAuthor).Load();
                        if (aProject.ProjectAuthor != null )
                        {
                            aContext.Entry(aProject.ProjectAuthor).Collection(s => s.CompanyProjectDataMailAddresses).Load();
                            aContext.Entry(aProject.ProjectAuthor).Collection(s => s.CompanyProjectDataTelephones).Load();
                            aContext.Entry(aProject.ProjectAuthor).Collection(s => s.CompanyProjectDataFunctions).Load();
                        }
                        if (aProject.ProjectAuthor.CompanyID.HasValue )
                        {
                            aContext.Entry(aProject.ProjectAuthor).Reference(s => s.Company).Load();
                            if (aProject.ProjectAuthor.Company != null )
                            {
                                aContext.Entry(aProject.ProjectAuthor.Company).Collection(s => s.CompanyMailAddresses).Load();
                                aContext.Entry(aProject.ProjectAuthor.Company).Collection(s => s.CompanyTelephones).Load();
                                aContext.Entry(aProject.ProjectAuthor.Company).Collection(s => s.CompanyFunctions).Load();
                            }
                        }
                    }

                    if ( aProject.ClientID.HasValue )
                    {
                        aContext.Entry(aProject).Reference(s => s.Client).Load();
                        if (aProject.Client != null)
                        {
                            aContext.Entry(aProject.Client).Collection(s => s.CompanyProjectDataMailAddresses).Load();
                            aContext.Entry(aProject.Client).Collection(s => s.CompanyProjectDataTelephones).Load();
                            aContext.Entry(aProject.Client).Collection(s => s.CompanyProjectDataFunctions).Load();
                        }
                        if (aProject.Client.CompanyID.HasValue)
                        {
                            aContext.Entry(aProject.Client).Reference(s => s.Company).Load();
                            if (aProject.Client.Company != null)
                            {
                                aContext.Entry(aProject.Client.Company).Collection(s => s.CompanyMailAddresses).Load();
                                aContext.Entry(aProject.Client.Company).Collection(s => s.CompanyTelephones).Load();
                                aContext.Entry(aProject.Client.Company).Collection(s => s.CompanyFunctions).Load();
                            }
                        }
                    }
                }
            }
        }
        catch (Exception lException)
        {
            // On any failure the error is logged and false is returned. aProject may then still
            // hold a partly loaded project.
            aEnvironment.Log(ErrorLogLevel.ERROR,"XControllerDataLoad.GetProjectWithAllLayers", $"Error while loading ProjectID: {aProjectId} from database.", lException);
            lSucsess = false;
        }

        return lSucsess;
    }

    public static List<ReportCollection> GetReportCollections(int aProjectID, Entities aContext, bool aIncludeReports, bool aIncludeCollectionSettings)
    {
        // The list starts empty, so a project with no collections returns an empty list rather
        // than null.
        List<ReportCollection> lReportCollections = new List<ReportCollection>();
        try
        {
            // Collections are found through their folder's ProjectID, with the folder
            // eager-loaded.
            lReportCollections = aContext.ReportCollections.Include(s => s.Folder).Where(s => s.Folder.ProjectID == aProjectID).ToList();
            if( aIncludeReports || aIncludeCollectionSettings )
            {
                foreach (ReportCollection lReportCollection in lReportCollections)
                {
                    // Reports and settings are loaded per collection, one query each, and only
                    // when requested.
                    if( aIncludeReports ) aContext.Entry(lReportCollection).Collection(s => s.Reports).Load();
                    if( aIncludeCollectionSettings ) aContext.Entry(lReportCollection).Reference(s => s.ReportCollectionSetting).Load();
                }
            }
        }
        catch (Exception lException)
        {
            // Errors go to the static logger and return null, unlike the empty list returned when
            // nothing matches.
            ErrorLogger.StaticLogger.Log(ErrorLogLevel.ERROR, "ReportCollectionController.GetReportCollections", $"Error while fetching ReportCollections for ProjectId:{aProjectID}. Include: Reports:{aIncludeReports} | ReportCollectionSetting :{aIncludeCollectionSettings}", lException);
            return null;
        }

        return lReportCollections;
    }
}
