using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data {

    /// <summary>
    /// FinalizedReport Entity
    /// </summary>
    public class FinalizedReport : ModelBase {

        /// <summary>
        /// _PK_
        /// part of PK
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int FinalizedReportsID { get; set; }

        /// <summary>
        /// __ALWAYS__ use ID property of the base class
        /// when working with proposal in generic functions
        /// </summary>
        [NotMapped]
        public override int ID => FinalizedReportsID;

        /// <summary>
        /// This is a pdf (byte[]) document of the final selection report.
        /// This Data may be needed for the @ mailinglist selection
        /// </summary>
        [MaxLength]
        public byte[] FinalizedReportsPdf { get; set; }

        /// <summary>
        /// FK to Report
        /// </summary>
        public int ReportID { get; set; }

        /// <summary>
        /// Navigationproperty to Class Report
        /// </summary>
        [ForeignKey("ReportID")]
        public Report Report { get; set; }
    }
}
