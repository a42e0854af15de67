using Gartetix.GartetixX.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One report (e.g. the minutes of one meeting) of a report collection. A report continues
    /// its predecessor, whose open items it takes over.
    /// </summary>
    public class Report : ModelBase
    {
        private ICollection<ReportItem> _reportItems;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportID { get; set; }

        [NotMapped]
        public override int ID => ReportID;

        /// <summary>
        /// Number of the report within its collection; sorts the reports of a collection.
        /// </summary>
        public string ReportCode { get; set; }

        public string ReportSubject { get; set; }

        public string Comment { get; set; }

        public int ReportCollectionID { get; set; }

        [ForeignKey(nameof(ReportCollectionID))]
        public ReportCollection ReportCollection { get; set; }

        /// <summary>
        /// The report this one continues; null for the first report of a collection.
        /// </summary>
        public int? PredecessorID { get; set; }

        public int? ReportStatusID { get; set; }

        [ForeignKey(nameof(ReportStatusID))]
        public ReportStatusModel ReportStatusModel { get; set; }

        public DateTime? ReportCreationDate { get; set; }

        public DateTime? MeetingDate { get; set; }

        public DateTime? MeetingDateTimeFrom { get; set; }

        public DateTime? MeetingDateTimeTill { get; set; }

        public string MeetingPlace { get; set; }

        public int? MeetingLeaderID { get; set; }

        [ForeignKey(nameof(MeetingLeaderID))]
        public EmployeeProjectData MeetingLeader { get; set; }

        public int? AuthorID { get; set; }

        [ForeignKey(nameof(AuthorID))]
        public EmployeeProjectData Author { get; set; }

        /// <summary>
        /// Sign of the author as printed (e.g. initials).
        /// </summary>
        public string AuthorSign { get; set; }

        public string OutgoingMailCode { get; set; }

        public bool IsDeleted { get; set; }

        [InverseProperty(nameof(ReportItem.Report))]
        public virtual ICollection<ReportItem> ReportItems
        {
            get => _reportItems ??= new HashSet<ReportItem>();
            set => _reportItems = value;
        }

        /// <summary>
        /// Document number of the report: project number, collection short and report code joined
        /// by the separator ("-" by default). Each argument left null is taken from the report's
        /// collection, folder and project as far as they are loaded; empty parts are left out.
        /// </summary>
        public string DocumentNumberInPlainText(Project aProject = null, ReportCollection aReportCollection = null, string aProjectNumber = null, string aCollectionShort = null, string aReportCode = null, string aSeparator = null)
        {
            ReportCollection lReportCollection = aReportCollection ?? ReportCollection;
            Project lProject = aProject ?? lReportCollection?.Folder?.Project;

            string[] lParts =
            {
                aProjectNumber ?? lProject?.ProjectNumber,
                aCollectionShort ?? lReportCollection?.CollectionShort,
                aReportCode ?? ReportCode
            };

            return string.Join(aSeparator ?? "-", lParts.Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        /// <summary>
        /// Localized name of the report status, with the localized label "ReportStatus" in front
        /// when leadingTextNeeded ("Status: Final"). Empty without a status.
        /// </summary>
        public string GetReportStatusLocalizedString(CultureInfo aCultureInfo, bool leadingTextNeeded)
        {
            if (ReportStatusModel == null)
            {
                return string.Empty;
            }

            string lStatus = ReportStatusModel.StatusType.GetDescription(aCultureInfo);
            if (!leadingTextNeeded)
            {
                return lStatus;
            }
            return $"{ProLocalization.resMan.GetString("ReportStatus", aCultureInfo)}: {lStatus}";
        }
    }
}
