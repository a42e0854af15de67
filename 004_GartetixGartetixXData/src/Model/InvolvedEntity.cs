using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A party involved in a report item: an employee, a company or a group (project data), with
    /// its responsibility and dates.
    /// </summary>
    public class InvolvedEntity : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int InvolvedEntityID { get; set; }

        [NotMapped]
        public override int ID => InvolvedEntityID;

        public int ReportItemID { get; set; }

        [ForeignKey(nameof(ReportItemID))]
        public ReportItem ReportItem { get; set; }

        public int? EmployeeProjectDataID { get; set; }

        [ForeignKey(nameof(EmployeeProjectDataID))]
        public EmployeeProjectData EmployeeProjectData { get; set; }

        public int? CompanyProjectDataID { get; set; }

        [ForeignKey(nameof(CompanyProjectDataID))]
        public CompanyProjectData CompanyProjectData { get; set; }

        public int? EmployeeProjectDataGroupID { get; set; }

        [ForeignKey(nameof(EmployeeProjectDataGroupID))]
        public EmployeeProjectDataGroup EmployeeProjectDataGroup { get; set; }

        public bool EntityIsResponsible { get; set; }

        public DateTime? StartDateIsToBe { get; set; }

        public DateTime? StartDateActual { get; set; }

        public DateTime? DueDateIsToBe { get; set; }

        public DateTime? DueDateActual { get; set; }

        /// <summary>
        /// The due date is an appointment after the meeting.
        /// </summary>
        public bool IsPostAppointment { get; set; }

        public bool PrintCompany { get; set; }

        public bool PrintAbbreviation { get; set; }

        public bool PrintEmployee { get; set; }

        public bool PrintFunction { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Settings of the printed report collection; set before DueToBeAndDisplayName is read.
        /// </summary>
        [NotMapped]
        public ReportCollectionSetting SettingForPrint { get; set; }

        /// <summary>
        /// Long name of the involved employee, else company, else group.
        /// </summary>
        [NotMapped]
        public string InvolvedLongName
        {
            get
            {
                if (EmployeeProjectData != null)
                {
                    return EmployeeProjectData.EmployeeLongName;
                }
                if (CompanyProjectData != null)
                {
                    return CompanyProjectData.CompanyLong;
                }
                return EmployeeProjectDataGroup?.GroupLongName ?? string.Empty;
            }
        }

        /// <summary>
        /// Planned due date (short date in the print culture of SettingForPrint) and the involved
        /// party's long name; only the name without a due date.
        /// </summary>
        [NotMapped]
        public string DueToBeAndDisplayName
        {
            get
            {
                if (!DueDateIsToBe.HasValue)
                {
                    return InvolvedLongName;
                }
                CultureInfo lCulture = SettingForPrint?.CultureInfoForPrinting ?? CultureInfo.CurrentCulture;
                return $"{DueDateIsToBe.Value.ToString("d", lCulture)} {InvolvedLongName}";
            }
        }
    }
}
