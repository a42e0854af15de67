using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One participant (or mail recipient) of a report: the employee project data with the
    /// names, functions and numbers as they were when the report was written, and the
    /// participant's attendance.
    /// </summary>
    public class ParticipantMailingItem : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ParticipantMailingItemID { get; set; }

        [NotMapped]
        public override int ID => ParticipantMailingItemID;

        public int ReportID { get; set; }

        public int EmployeeProjectDataID { get; set; }

        /// <summary>
        /// The employee who attended in place of this participant.
        /// </summary>
        public int? SubstituteEmployeeProjectDataID { get; set; }

        [ForeignKey(nameof(SubstituteEmployeeProjectDataID))]
        public EmployeeProjectData SubstituteEmployeeProjectData { get; set; }

        public Gender ParticipantGender { get; set; }

        public string ParticipantShortName { get; set; }

        public string ParticipantLongName { get; set; }

        public string ParticipantAbbreviation { get; set; }

        public string ParticipantFunctionShort { get; set; }

        public string ParticipantFunctionLong { get; set; }

        public string ParticipantPosition { get; set; }

        public string ParticipantCompanyShort { get; set; }

        public string ParticipantCompanyLong { get; set; }

        public string ParticipantCompanyFunctionShort { get; set; }

        public string ParticipantCompanyFunctionLong { get; set; }

        public string ParticipantProjectPhone { get; set; }

        public string ParticipantCompanyPhone { get; set; }

        public string ParticipantCompanyFax { get; set; }

        public string ParticipantEmployeeFax { get; set; }

        public string ParticipantCompanyMail { get; set; }

        public string ParticipantMail { get; set; }

        /// <summary>
        /// Time the participant came, as entered (e.g. "09:30").
        /// </summary>
        public string ParticipantAttendedFrom { get; set; }

        /// <summary>
        /// Time the participant left, as entered.
        /// </summary>
        public string ParticipantAttendedTill { get; set; }

        public bool ParticipantInvitation { get; set; }

        public bool ReceivesMail { get; set; }

        public bool Present { get; set; }

        public bool PartiallyPresent { get; set; }
    }
}
