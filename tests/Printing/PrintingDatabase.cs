using System;
using System.Data.Entity;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using SQLite.Stubs;

namespace Printing.Tests
{
    /// <summary>
    /// A database made for each test on the SQLite stand-in: project P-100 "Bridge", its folder, report collection SM
    /// "Site meetings" with a German print setting, and report 7 "Site meeting" in Berlin, read back with its chain
    /// (collection, folder, project) as the program loads it. The signed-in user's zoom is 1.
    /// </summary>
    public abstract class PrintingDatabase : IDisposable
    {
        private readonly string _folder = TestDataDirectory.Create("printing-");
        protected readonly Entities Context;
        protected readonly CurrentUserEnvironment Environment = new CurrentUserEnvironment();
        protected readonly LicenceCoreData Licence = new LicenceCoreData { FullLicenceString = "L-4711 Muster AG" };
        protected readonly Project Project;
        protected readonly ReportCollection Collection;
        protected readonly ReportCollectionSetting Setting;
        protected readonly Report Report;

        protected PrintingDatabase()
        {
            Context = CurrentState.GetDefaultEntities(false);
            SQLiteSchemaCreator.CreateDatabase(Context);
            var lProject = Add(new Project { ProjectShort = "P-100", ProjectLong = "Bridge", ProjectNumber = "100" });
            var lFolder = Add(new Folder { ProjectID = lProject.ProjectID });
            var lCollection = Add(new ReportCollection { FolderID = lFolder.FolderID, CollectionShort = "SM", CollectionLong = "Site meetings" });
            Add(new ReportCollectionSetting { ReportCollectionSettingID = lCollection.ReportCollectionID, PrintLanguage = PrintLanguage.German });
            var lReport = Add(new Report { ReportCollectionID = lCollection.ReportCollectionID, ReportCode = "7", ReportSubject = "Site meeting", MeetingPlace = "Berlin", MeetingDate = new DateTime(2024, 3, 5) });

            Report = Context.Reports.Include(s => s.ReportCollection.Folder.Project).Single(s => s.ReportID == lReport.ReportID);
            Collection = Report.ReportCollection;
            Project = Collection.Folder.Project;
            Setting = Context.ReportCollectionSettings.Single();
            RightsManager.UserEnvironment = Environment;
        }

        public void Dispose()
        {
            RightsManager.UserEnvironment = null;
            Context.Dispose();
            TestDataDirectory.Delete(_folder);
        }

        protected T Add<T>(T aEntity) where T : ModelBase
        {
            aEntity.CreationDate = DateTime.Now;
            Context.Set<T>().Add(aEntity);
            Context.SaveChanges();
            return aEntity;
        }

        /// <summary>A layout in the stand-in's plain XML form with the given bands.</summary>
        protected static string Layout(params string[] aBands) => "<Report>" + string.Concat(aBands) + "</Report>";

        protected static string Band(string aKind, string aName, params string[] aControls) => $"<Band Kind='{aKind}' Name='{aName}'>" + string.Concat(aControls) + "</Band>";

        /// <summary>A control; aBindings are "Property=Expression" pairs evaluated before print.</summary>
        protected static string Control(string aType, string aName, string aText = "", params string[] aBindings) =>
            $"<Control Type='{aType}' Name='{aName}' Text='{aText}'>"
            + string.Concat(aBindings.Select(s => $"<Binding Property='{s.Substring(0, s.IndexOf('='))}' Expression=\"{s.Substring(s.IndexOf('=') + 1)}\"/>"))
            + "</Control>";

        /// <summary>A Gartetix 7 label: the marker binding plus its text per language ("German=Ort", ...).</summary>
        protected static string LocalizedLabel(string aName, params string[] aTexts) =>
            $"<Control Type='Label' Name='{aName}'><Binding Event='expression_Gartetix.GartetixX.Localization' Property='Localization' Expression=''/>"
            + string.Concat(aTexts.Select(s => $"<Binding Event='expression_Gartetix.GartetixX.Localization' Property='gartetixX_{s.Substring(0, s.IndexOf('='))}' Expression='{s.Substring(s.IndexOf('=') + 1)}'/>"))
            + "</Control>";

        /// <summary>The texts a control printed, in print order.</summary>
        protected static string[] Printed(XtraReport aReport, string aControlName) =>
            aReport.PrintingSystem.Document.Bricks.Where(s => s.ControlName == aControlName).Select(s => s.Text).ToArray();

        protected static byte[] Png(Color aColor)
        {
            using (var lBitmap = new Bitmap(4, 2))
            using (var lStream = new MemoryStream())
            {
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                {
                    lGraphics.Clear(aColor);
                }
                lBitmap.Save(lStream, ImageFormat.Png);
                return lStream.ToArray();
            }
        }
    }
}
