// Runs the data layer on the SQLite stand-in: creates the database in the folder named on the command line (default: a
// folder in TEMP), signs a user in, creates a project with a folder, a report collection, a report and an item through
// Entities, and prints what XControllerDataLoad.LoadInitalLayerProject reads back.
using System;
using System.IO;
using Gartetix.GartetixX.Data;
using SQLite.Stubs;

class Program
{
    static void Main(string[] args)
    {
        // Without an argument the folder is GartetixXDataExample under the user's temp path. It is
        // reused across runs.
        string folder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "GartetixXDataExample");
        Directory.CreateDirectory(folder);
        // Creating the folder first is needed because File.Delete throws when the directory is
        // missing, though not when only the file is. Removing the old file makes each run start
        // from an empty database.
        File.Delete(Path.Combine(folder, "GartetixX.db"));
        AppDomain.CurrentDomain.SetData("DataDirectory", folder);

        int projectId;
        using (Entities context = CurrentState.GetDefaultEntities(false))
        {
            SQLiteSchemaCreator.CreateDatabase(context);
            User user = context.Users.Add(new User { UserName = "example" });
            // Saving here gives the user its key before the environment and the rights row use it.
            context.SaveChanges();
            // The environment is set globally and also passed to the loader later, so both reads
            // see the same signed-in user.
            RightsManager.UserEnvironment = new CurrentUserEnvironment { CurrentUser = user };
            Console.WriteLine("Signed in: " + user.UserName + " (user " + RightsManager.UserEnvironment.CurrentUserId + ")");

            var project = context.Projects.Add(new Project { ProjectShort = "EX", ProjectLong = "Example project", CreationDate = DateTime.Now, CreatedBy = user });
            var folderEntity = context.Folders.Add(new Folder { Project = project, CreationDate = DateTime.Now, CreatedBy = user });
            var collection = context.ReportCollections.Add(new ReportCollection { Folder = folderEntity, CollectionShort = "JF", CollectionLong = "Jour fixe", CreationDate = DateTime.Now, CreatedBy = user });
            var chapter = context.Chapters.Add(new Chapter { ReportCollection = collection, ChapterShort = "1", ChapterLong = "General", CreationDate = DateTime.Now, CreatedBy = user });
            var report = context.Reports.Add(new Report { ReportCollection = collection, ReportCode = "001", ReportSubject = "Kick-off", CreationDate = DateTime.Now, CreatedBy = user });
            var status = context.ReportItemStatus.Add(new ReportItemStatus { ReportCollection = collection, StatusType = ReportItemStatusType.Open, CreationDate = DateTime.Now, CreatedBy = user });
            context.ReportItems.Add(new ReportItem { Report = report, Chapter = chapter, ItemStatus = status, ReportItemCode = "1.1", ReportItemShort = "Agree on the schedule", IsRoot = true, CreationDate = DateTime.Now, CreatedBy = user });
            // This save must come before the rights row, which copies project.ProjectID and
            // user.UserID; those keys exist only once the rows are stored.
            context.SaveChanges();
            // The signed-in user may see the project.
            context.UserRightsSets.Add(new UserRightsSet { UserID = user.UserID, ProjectID = project.ProjectID, IsVisible = true, IsEnabled = true, CreationDate = DateTime.Now, CreatedBy = user });
            context.SaveChanges();
            // The ID is kept because this context is disposed. The next context starts with
            // nothing tracked, so everything printed is read back from the database.
            projectId = project.ProjectID;
        }

        using (Entities context = CurrentState.GetDefaultEntities(false))
        {
            // What comes back depends on the rights row added above. The loops then walk the
            // loaded tree of folders, report collections, chapters and items.
            Project project = XControllerDataLoad.LoadInitalLayerProject(RightsManager.UserEnvironment, context, projectId);
            Console.WriteLine("Project " + project.ProjectComplete);
            foreach (Folder folderEntity in project.Folders)
            {
                Console.WriteLine("  Folder " + folderEntity.FolderID);
                foreach (ReportCollection collection in folderEntity.ReportCollections)
                {
                    Console.WriteLine("    Report collection " + collection.DisplayName);
                    foreach (Chapter chapter in collection.Chapters)
                    {
                        Console.WriteLine("      Chapter " + chapter.ChapterComplete);
                        // The item shows up here because it was created with Chapter set, not
                        // through the report.
                        foreach (ReportItem item in chapter.ReportItems)
                        {
                            Console.WriteLine("        Item " + item.ReportItemCode + " " + item.ReportItemShort);
                        }
                    }
                }
            }
        }
        Console.WriteLine("Database: " + Path.Combine(folder, "GartetixX.db"));
    }
}
