using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Time measurement of a user action (start and end), optionally for one row of a table.
    /// </summary>
    public class MeasurementPoint
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int MeasurementPointID { get; set; }

        public MeasurementPointType MeasureType { get; set; }

        public MeasurementPointSubType MeasureSubType { get; set; }

        public int? MeasuredEntityId { get; set; }

        public string MeasuredEntityTableName { get; set; }

        public DateTime MeasurementStart { get; set; }

        /// <summary>
        /// DateTime.MaxValue while the measurement is running.
        /// </summary>
        public DateTime MeasurementEnd { get; set; }

        public int CreatedByID { get; set; }

        public DateTime CreationDate { get; set; }
    }
}
