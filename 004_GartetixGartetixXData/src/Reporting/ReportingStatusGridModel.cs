/*
 * Represents one status row of a reporting grid, holding the status ids it covers and the projects
 * that use it, and supplies the ModelBase display and filter values.
 */
using System.Collections.Generic;

namespace Gartetix.GartetixX.Data.Reporting
{
    public class ReportingStatusGridModel : ModelBase
    {
        private List<int> _applicableStatusIds = new List<int>();
        private List<string> _usedInProjects = new List<string>();

        public bool IsStatusType { get; set; }
        public string StatusName { get; set; }
        public ReportItemStatusType StatusType { get; set; }
        public List<int> ApplicableStatusIds
        {
            get { return _applicableStatusIds; }
            set { _applicableStatusIds = value; }
        }
        public List<string> UsedInProjects
        {
            get { return _usedInProjects; }
            set { _usedInProjects = value; }
        }
        /// <summary>
        /// For example, projects "A" and "B" join to "A, B", and an empty list gives an empty
        /// string.
        /// </summary>
        public string UsedInProjectsDisplayString => string.Join(", ", UsedInProjects);
        public string LocalizedItemStatusTypeName => EnumHelper.GetDescription(StatusType, null);
        public override int ID => 0;
        public override string DisplayName => StatusName;
        /// <summary>
        /// Filtering uses the lowercased name here and the lowercased localized type description
        /// below.
        /// </summary>
        public override string FilterDisplayName => DisplayName.ToLower();
        public override string FilterPropertyOne => LocalizedItemStatusTypeName.ToLower();
    }
}
