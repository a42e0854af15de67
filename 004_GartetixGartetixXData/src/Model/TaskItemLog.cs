/*
 * Change-log row for a task item; the change details go through the ItemLog base, and the row has
 * its own generated key.
 */
using Gartetix.GartetixX.EntityLogging;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Change-log row of a task item.
    /// </summary>
    public class TaskItemLog : ItemLog
    {
        /// <summary>
        /// Always passes null as the base's sub-entity argument.
        /// </summary>
        public TaskItemLog(LogModule aModule, LogMethod aMethod, LogType aType, string aEntityChangeFrom, string aEntityChangeTo)
            : base(aModule, aMethod, aType, aEntityChangeFrom, aEntityChangeTo, null)
        {
        }

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TaskItemLogID { get; set; }

        [NotMapped]
        public override int ID => TaskItemLogID;
    }
}
