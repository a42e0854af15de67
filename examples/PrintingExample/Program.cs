/*
 * Builds a throwaway database in a new temp folder and fills it row by row through Add, which
 * saves each row at once so the next row can use its generated key. The rows form one report with
 * its project, participants, a header text block, a chapter and an item. Template XML strings
 * built by Label hold the controls and their bindings for each section. One
 * ReportCollectionSetting points at these templates and carries the print language. The same
 * context, environment and setting then go into each XControllerXtraReportLoad preparation, Print
 * dumps what each section produced, and the folder is deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Printing;
using SQLite.Stubs;

// Prepares the sections of one report from a database it creates on the SQLite stand-in (in a temp folder) and prints
// what each section holds. Usage: PrintingExample.exe [de|en|fr|it]
class Program
{
    static int Main(string[] args)
    {
        // The "N" format gives the Guid as 32 hex digits without hyphens, so every run gets a
        // fresh folder and never meets an older database.
        string folder = Path.Combine(Path.GetTempPath(), "PrintingExample-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // ADO.NET resolves a |DataDirectory| placeholder in connection strings from this AppDomain
        // value, so it must be set before the first context is created.
        AppDomain.CurrentDomain.SetData("DataDirectory", folder);
        // The environment has no user set; this one object goes to RightsManager and to every
        // preparation call below.
        var environment = new CurrentUserEnvironment();
        RightsManager.UserEnvironment = environment;
        var licence = new LicenceCoreData { FullLicenceString = "Example licence" };

        using (Entities context = CurrentState.GetDefaultEntities(false))
        {
            SQLiteSchemaCreator.CreateDatabase(context);
            // Each Add saves at once, so project.ProjectID already holds its generated key when
            // the folder row uses it on the next line.
            var project = Add(context, new Project { ProjectShort = "P-100", ProjectLong = "Bridge" });
            var folderEntity = Add(context, new Folder { ProjectID = project.ProjectID });
            var collection = Add(context, new ReportCollection { FolderID = folderEntity.FolderID, CollectionShort = "SM", CollectionLong = "Site meetings" });
            var company = Add(context, new CompanyProjectData { ProjectID = project.ProjectID, CompanyShort = "ACME" });
            var employee = Add(context, new EmployeeProjectData { ProjectID = project.ProjectID, CompanyProjectDataID = company.CompanyProjectDataID, EmployeeShort = "MM" });
            var report = Add(context, new Report { ReportCollectionID = collection.ReportCollectionID, ReportCode = "7", ReportSubject = "Site meeting", MeetingPlace = "Berlin", MeetingDate = DateTime.Today });
            // The second participant leaves Present unset, so the participant section shows one
            // present and one not.
            Add(context, new ParticipantMailingItem { ReportID = report.ReportID, EmployeeProjectDataID = employee.EmployeeProjectDataID, ParticipantShortName = "Meier", ParticipantGender = Gender.Male, Present = true });
            Add(context, new ParticipantMailingItem { ReportID = report.ReportID, EmployeeProjectDataID = employee.EmployeeProjectDataID, ParticipantShortName = "Schulz", ParticipantGender = Gender.Female });
            var block = Add(context, new TextBlockTemplate { TextBlockTemplateName = "Welcome", ContentText = "Welcome to the meeting.", ContentRTF = @"{\rtf1\ansi Welcome to the meeting.}" });
            // TextblockPosition.Header matches the position asked for at the text block
            // preparation below, so that area finds exactly this block.
            Add(context, new ReportCollectionDefaultTextblock { ReportCollectionID = collection.ReportCollectionID, TextBlockTemplateID = block.TextBlockTemplateID, ReportTextBlockPosition = TextblockPosition.Header });
            var chapter = Add(context, new Chapter { ReportCollectionID = collection.ReportCollectionID, ChapterShort = "1", ChapterLong = "General" });
            var status = Add(context, new ReportItemStatus { ReportCollectionID = collection.ReportCollectionID, StatusType = ReportItemStatusType.Open });
            var item = Add(context, new ReportItem { ReportID = report.ReportID, ItemStatusID = status.ItemStatusID, ReportItemCode = "1", ReportItemShort = "Concrete works", ReportItemContentRTF = @"{\rtf1\ansi Pour on Monday}" });
            // The chain template serves two sections: the header band (label bound to
            // HeaderLabel_Text) for the item header, and the detail band (code and short text) for
            // the item itself.
            var chain = Add(context, new TemplateReportItemChain
            {
                IsPhenixTemplate = true,
                TemplateXML = "<Report><Band Kind='ReportHeader' Name='ReportHeader'>" + Label("xrLabelHeaderShort", "[HeaderLabel_Text]") + "</Band>"
                    + "<Band Kind='Detail' Name='Detail'>" + Label("xrLabelCode", "[ReportItemCode]") + Label("xrLabelShort", "[Short]") + "</Band></Report>"
            });
            Add(context, new TemplateReportItem { TemplateReportItemChainID = chain.TemplateReportItemChainID });
            Add(context, new TemplateInvolved { TemplateReportItemChainID = chain.TemplateReportItemChainID });

            // The setting takes the collection's ID as its own key. The language comes from the
            // first argument: "en", "fr" or "it" pick English, French or Italian, and anything
            // else, such as "es" or no argument, gives German.
            var setting = Add(context, new ReportCollectionSetting
            {
                ReportCollectionSettingID = collection.ReportCollectionID,
                PrintLanguage = (args.Length > 0 ? args[0] : "de") switch { "en" => PrintLanguage.English, "fr" => PrintLanguage.French, "it" => PrintLanguage.Italian, _ => PrintLanguage.German },
                SalutationForGartetix7Participants = SalutationForGartetix.Hr_Fr,
                Font_ParticipantMailing_FontName = "Arial",
                Font_ParticipantMailing_Size = 9,
                TemplateReportCoreDataID = Add(context, new TemplateReportCoreData { IsPhenixTemplate = true, TemplateXML = "<Report><Band Kind='Detail' Name='Detail'>" + Label("xrLabelProject", "[ProjectComplete]") + Label("xrLabelPlace", "[MeetingPlace]") + "</Band></Report>" }).TemplateReportCoreDataID,
                TemplateHeaderFooterID = Add(context, new TemplateHeaderFooter { IsPhenixTemplate = true, TemplateXML = "<Report><Band Kind='Detail' Name='Detail'>" + Label("xrLabelHeader", "[ReportCodeAndMeetingDateFormatted]") + Label("xrLabelLicence", "[LicenceWithLeadingText]") + "<Control Type='PageInfo' Name='xrPageInfo' TextFormatString='{0} / {1}'/></Band></Report>" }).TemplateHeaderFooterID,
                TemplateParticipantsID = Add(context, new TemplateParticipant
                {
                    Gartetix7Template = true,
                    DefaultTemplate = true,
                    TemplateXML = "<Report><Band Kind='DetailReport' Name='DetailReportParticipants'><Band Kind='Detail' Name='DetailParticipants'>"
                        + Label("xrLabelParticipantContentRow_ShortName", "[ParticipantShortName]") + "<Control Type='PictureBox' Name='xrLabelParticipantContentRow_Present'/></Band></Band></Report>"
                }).TemplateParticipantID,
                TemplateChapterID = Add(context, new TemplateChapter { IsPhenixTemplate = true, TemplateXML = "<Report><Band Kind='Detail' Name='Detail'>" + Label("xrLabelChapter_ChapterComplete", "[ChapterComplete]") + "</Band></Report>" }).TemplateChapterID,
                TemplateReportItemChainsID = chain.TemplateReportItemChainID
            });
            // The rows were linked by IDs only, so the report is read again with
            // ReportCollection.Folder.Project included, which gives the preparations the full
            // chain of navigation properties.
            report = context.Reports.Include(s => s.ReportCollection.Folder.Project).Single(s => s.ReportID == report.ReportID);
            // Only this report's two participants exist, so the whole table is its participant
            // list.
            var participants = context.ParticipantMailingItems.ToList();

            Print("Core data and header", XControllerXtraReportLoad.PrepareCoreDataAndHeaderXtraReports(environment, licence, context, false, report, report.ReportCollection, setting, project, out List<XtraReport> coreData, out string message), message, coreData.ToArray());
            Print("Participants", XControllerXtraReportLoad.PrepareParticipantXtraReport(environment, context, participants, setting, out XtraReport participantReport, out message), message, participantReport);
            Print("Chapter", XControllerXtraReportLoad.PrepareChapterXtraReport(environment, context, chapter.ChapterID, setting, out XtraReport chapterReport, out message), message, chapterReport);
            Print("Text blocks", XControllerXtraReportLoad.PrepareTextblockAreaXtraReport(environment, context, report, TextblockPosition.Header, setting, false, out XtraReport textblocks, out message), message, textblocks);
            Print("Report item header", XControllerXtraReportLoad.PrepareReportItemHeaderXtraReport(environment, context, setting, out XtraReport itemHeader, out message), message, itemHeader);
            Print("Report item", XControllerXtraReportLoad.PrepareReportItemXtraReport(environment, context, item, report, setting, false, out XtraReport itemReport, out message), message, itemReport);
            // Tuple.Create(1, 1) is the page number and page count passed to the footer, as the
            // title says.
            Print("Footer, page 1 of 1", XControllerXtraReportLoad.PrepareFooterXtraReports(environment, licence, context, report, setting, project, Tuple.Create(1, 1), false, out List<XtraReport> footer, out message), message, footer.ToArray());
        }

        // Pooled SQLite connections keep the database file open, so pools are cleared first and
        // the recursive Directory.Delete can remove the file.
        System.Data.SQLite.SQLiteConnection.ClearAllPools();
        Directory.Delete(folder, true);
        return 0;
    }

    /// <summary>
    /// Stamps CreationDate, adds the entity to its own DbSet, saves at once and returns the same
    /// instance, which then holds its generated key.
    /// </summary>
    static T Add<T>(Entities context, T entity) where T : ModelBase
    {
        entity.CreationDate = DateTime.Now;
        context.Set<T>().Add(entity);
        context.SaveChanges();
        return entity;
    }

    /// <summary>
    /// Single quotes mark the XML attributes and double quotes the expression. For example,
    /// Label("xrLabelCode", "[ReportItemCode]") gives &lt;Control Type='Label'
    /// Name='xrLabelCode'&gt;&lt;Binding Property='Text'
    /// Expression="[ReportItemCode]"/&gt;&lt;/Control&gt;.
    /// </summary>
    static string Label(string name, string expression) => $"<Control Type='Label' Name='{name}'><Binding Property='Text' Expression=\"{expression}\"/></Control>";

    /// <summary>What each prepared section printed: the text or image of each control per data row.</summary>
    static void Print(string title, bool success, string message, params XtraReport[] reports)
    {
        // The title line gets ": failed, " and the message only when the preparation returned
        // false.
        Console.WriteLine("== " + title + (success ? string.Empty : ": failed, " + message));
        // Null reports are skipped, so a preparation that gave no report prints just its title
        // line.
        foreach (XtraReport report in reports.Where(s => s != null))
        {
            Console.WriteLine("  " + report.Name + " (page width " + report.PageWidth + ")");
            foreach (var brick in report.PrintingSystem.Document.Bricks)
            {
                // A brick with an image prints as "[image WxH]" from the image size, any other as
                // its text.
                Console.WriteLine("    " + brick.ControlName + ": " + (brick.Image != null ? "[image " + brick.Image.Width + "x" + brick.Image.Height + "]" : brick.Text));
            }
        }
    }
}
