using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Right of a user (or user group) on a project, or on one report collection of it. A null
    /// flag means "not set here": the group right or the default project right decides then.
    /// </summary>
    public class UserRightsSet : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int UserRightsSetID { get; set; }

        [NotMapped]
        public override int ID => UserRightsSetID;

        public int UserID { get; set; }

        public int? ProjectID { get; set; }

        public int? ReportCollectionID { get; set; }

        public bool? IsVisible { get; set; }

        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Marks the rights row that applies to every project without rows of its own.
        /// </summary>
        public bool IsDefaultProject { get; set; }

        public bool IsDeleted { get; set; }
    }
}
