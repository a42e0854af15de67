using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// A GartetixX user. A user can also be a group of users: its rights (UserRightsSets) then
    /// apply to its member users.
    /// </summary>
    public class User
    {
        private ICollection<User> _memberUsers;
        private ICollection<User> _userGroups;
        private ICollection<ReportItemComment> _alreadyReadReportItemComments;

        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int UserID { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Users belonging to this user group.
        /// </summary>
        public virtual ICollection<User> MemberUsers
        {
            get => _memberUsers ??= new HashSet<User>();
            set => _memberUsers = value;
        }

        /// <summary>
        /// Groups this user belongs to.
        /// </summary>
        public virtual ICollection<User> UserGroups
        {
            get => _userGroups ??= new HashSet<User>();
            set => _userGroups = value;
        }

        /// <summary>
        /// Report item comments the user has already read.
        /// </summary>
        public virtual ICollection<ReportItemComment> AlreadyReadReportItemComments
        {
            get => _alreadyReadReportItemComments ??= new HashSet<ReportItemComment>();
            set => _alreadyReadReportItemComments = value;
        }
    }
}
