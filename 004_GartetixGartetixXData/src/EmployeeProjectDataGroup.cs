using Gartetix.GartetixX.Localization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data {

    /// <summary>
    /// EmployeeProjectDataGroup Entity
    /// </summary>
    public class EmployeeProjectDataGroup : ModelBase {

        /// <summary>
        /// Primary Key
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeProjectDataGroupID { get; set; }

        /// <summary>
        /// Short name of the group
        /// </summary>
        [Column(TypeName = "nvarchar")]
        public string GroupShortName { get; set; }

        /// <summary>
        /// Long name of the group
        /// </summary>
        [Column(TypeName = "nvarchar")]
        public string GroupLongName { get; set; }

        /// <summary>
        /// Default Group containing all participants of a report
        /// </summary>
        public bool IsAllParticipants { get; set; }

        /// <summary>
        /// Default Group containing all EmployeeProject-DataRows
        /// </summary>
        public bool IsAllEmployeeProjectData { get; set; }


        /// <summary>
        /// Foreign Key to Project
        /// </summary>
        public int? ProjectID { get; set; }

        /// <summary>
        /// Navigation Property to Class Project
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        /// Foreign Key to Report
        /// </summary>
        public int? ReportID { get; set; }

        /// <summary>
        /// Navigation property to class Report
        /// </summary>
        public Report Report { get; set; }

        /// <summary>
        /// 1:n collection of entities of the class EmployeeProjectData
        /// Inverse Property of the 2-nd ctor param (name of the FK in target class)
        /// </summary>
        [InverseProperty("EmployeeProjectDataGroups")]
        public virtual ICollection<EmployeeProjectData> EmployeeProjectData {
            // Lazily creates an empty HashSet so callers can add to the collection without a null
            // check; a value assigned through the setter replaces it as is.
            get => _employeeProjectData ??= new HashSet<EmployeeProjectData>();
            set => _employeeProjectData = value;
        }

        private ICollection<EmployeeProjectData> _employeeProjectData;


        #region NotMapped

        /// <summary>
        /// __ALWAYS__ use ID property of the base class
        /// when working with EmployeeProjectDataGroups in generic functions
        /// </summary>
        [NotMapped]
        public override int ID => EmployeeProjectDataGroupID;

        /// <summary>
        /// Collection als DataBinding-Helfer bei AllParticipants
        /// </summary>
        [NotMapped]
        public virtual ICollection<EmployeeProjectData> EmployeeProjectDataForDataBinding {
            // Default groups are not filled from the mapped collection: their members are queried
            // fresh on every get, so a binding that reads this repeatedly runs a database query
            // each time.
            get {
                // An all-participants group is resolved through the report's mailing items, so it
                // only has members once ParticipantMailingItems exist for that ReportID.
                if (IsAllParticipants && ReportID != null) {
                    // A separate context is opened and disposed here, so the returned rows are
                    // detached from whatever context loaded this group.
                    using var ctx = CurrentState.GetDefaultEntities(false);

                    //es geht hier doch nur um die EmployeeProjectDataIDs
                    var participantIds = ctx.ParticipantMailingItems
                        .Where(pp => pp.ReportID == ReportID)
                        .Select(p => p.EmployeeProjectDataID)
                        .ToList();

                    // The ID list is materialized first and then used as a Contains filter, which
                    // becomes an IN list in SQL; an empty list yields an empty result.
                    return ctx.EmployeeProjectData
                               .Where(epd => participantIds.Contains(epd.EmployeeProjectDataID))
                               .ToList();
                }

                // The all-records group takes every EmployeeProjectData row of its project; the
                // participants check above runs first, so a group with both flags set follows the
                // participants rule.
                if (IsAllEmployeeProjectData && ProjectID != null) {
                    using var ctx = CurrentState.GetDefaultEntities(false);
                    return ctx.EmployeeProjectData
                               .Where(epd => epd.ProjectID == ProjectID.Value)
                               .ToList();
                }

                // Ordinary groups, or default groups whose ReportID or ProjectID is null, fall
                // back to the locally held collection, created empty on first read.
                return _employeeProjectDataForDataBinding ??= new HashSet<EmployeeProjectData>();
            }
            set => _employeeProjectDataForDataBinding = value;
        }

        /// <summary>
        /// Not persisted; only holds the binding collection for groups that are not resolved by
        /// query.
        /// </summary>
        [NotMapped]
        private ICollection<EmployeeProjectData> _employeeProjectDataForDataBinding;

        /// <summary>
        /// Property for the Grid
        /// </summary>
        [NotMapped]
        public override string DisplayName => ProLocalization.resMan.GetString(GroupShortName);

        /// <summary>
        /// Property for the Filter
        /// </summary>
        [NotMapped]
        public override string FilterDisplayName => DisplayName.ToLower();

        #endregion

        /// <summary>
        /// Get the default group AllParticipantsGroup if exists. Create, save
        /// and add it to the default collection otherwise. Return entity.
        /// </summary>
        /// <param name="aEnvironment">CurrentUserEnvironment of the current thread.</param>
        /// <param name="aContext">GarteTix X (Domain) data context.</param>
        /// <returns>Default for All Participants EmployeeProjectDataGroup entity.</returns>
        public static EmployeeProjectDataGroup AllParticipantsGroup(CurrentUserEnvironment aEnvironment, int aReportID, Entities aContext) {
            // Looks up the report's default group by ReportID, both fixed resource names and the
            // flag; a row that differs in any of these is not found and a new one gets created.
            EmployeeProjectDataGroup result = null;

            // The short and long names are resource keys, not display text; DisplayName translates
            // the short key through the resource manager.
            result = aContext.EmployeeProjectDataGroups.FirstOrDefault(d => d.ReportID == aReportID && d.GroupShortName == "DefaultGroupAllParticipantsGroupShort" && d.GroupLongName == "DefaultGroupAllParticipantsGroupLong" && d.IsAllParticipants == true);

            // Nothing guards against two callers creating the same default group at once, so
            // duplicates for one report are possible.
            if (result == null) {
                result = new EmployeeProjectDataGroup() {
                    GroupShortName = "DefaultGroupAllParticipantsGroupShort",
                    GroupLongName = "DefaultGroupAllParticipantsGroupLong",
                    IsAllParticipants = true,
                    ReportID = aReportID,
                    CreationDate = System.DateTime.Now
                };

                aContext.EmployeeProjectDataGroups.Add(result);

                // A failed save is only logged: the unsaved entity stays added to the context and
                // is still returned, with EmployeeProjectDataGroupID still 0.
                try {
                    aContext.SaveChanges();
                } catch (System.Exception e) {
                    aEnvironment.Log(GartetixX.Log.ErrorLogLevel.ERROR, "AllParticipantsGroup", e.Message, null);
                }
            }

            return result;
        }

        /// <summary>
        /// Get the default group AllEmployeeProjectDataGroup if exists. Create, save
        /// and add it to the default collection otherwise. Return entity.
        /// </summary>
        /// <param name="aEnvironment">CurrentUserEnvironment of the current thread.</param>
        /// <param name="aContext">GarteTix X (Domain) data context.</param>
        /// <returns>Default for All EmployeeProjectData(rows) EmployeeProjectDataGroup entity.</returns>
        public static EmployeeProjectDataGroup AllEmployeeProjectDataGroup(CurrentUserEnvironment aEnvironment, int aProjectID, Entities aContext) {
            // Same lookup-or-create pattern as AllParticipantsGroup, keyed on ProjectID and the
            // all-records flag instead of the report.
            EmployeeProjectDataGroup result = aContext.EmployeeProjectDataGroups.FirstOrDefault(d => d.ProjectID == aProjectID && d.GroupShortName == "DefaultGroupAllEmployeeProjectDataGroupShort" && d.GroupLongName == "DefaultGroupAllEmployeeProjectDataGroupLong" && d.IsAllEmployeeProjectData == true);

            if (result == null) {
                result = new EmployeeProjectDataGroup() {
                    GroupShortName = "DefaultGroupAllEmployeeProjectDataGroupShort",
                    GroupLongName = "DefaultGroupAllEmployeeProjectDataGroupLong",
                    IsAllEmployeeProjectData = true,
                    ProjectID = aProjectID,
                    CreationDate = System.DateTime.Now
                };

                aContext.EmployeeProjectDataGroups.Add(result);
                // On a save error the caller still gets the added but unsaved group, so its ID may
                // be 0 and a later SaveChanges on this context will try to insert it again.
                try {
                    aContext.SaveChanges();
                } catch (System.Exception e) {
                    aEnvironment.Log(GartetixX.Log.ErrorLogLevel.ERROR, "AllEmployeeProjectDataGroup(int aProjectID)", e.Message, null);
                }
            }

            return result;
        }

        /// <summary>
        /// erstellt eine flache Kopie, jedoch nicht die Navigation-Properties (somit auch nicht die Keys)
        /// </summary>
        /// <param name="aEnvironment">The a environment.</param>
        /// <param name="aContext">Repository object.</param>
        /// <param name="aSourceGroupId">ID of the source group.</param>
        /// <exception cref="System.Exception">Error while creating deep copy of EmployeeProjectDataGroup: + aSourceGroupId</exception>
        public static EmployeeProjectDataGroup DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceGroupId) {
            // Copies only names and sorting number into a new, untracked entity; no keys, no
            // ProjectID/ReportID and no member rows are carried over.
            try {
                var result = new EmployeeProjectDataGroup();

                // AsNoTracking keeps the source out of the change tracker so the copy cannot be
                // confused with it.
                var source = aContext.EmployeeProjectDataGroups.AsNoTracking().FirstOrDefault(s => s.EmployeeProjectDataGroupID == aSourceGroupId);

                // Default groups are never copied: for them, or a missing source, an empty group
                // with no audit fields set is returned instead of null.
                if (source != null && !source.IsAllParticipants && !source.IsAllEmployeeProjectData) {
                    result.GroupShortName = source.GroupShortName;
                    result.GroupLongName = source.GroupLongName;

                    result.SortingNumber = source.SortingNumber;
                    result.CreationDate = System.DateTime.Now;
                    result.CreatedByID = aEnvironment.CurrentUserId;
                    result.LastModifiedDate = System.DateTime.Now;
                    result.LastModifiedByID = aEnvironment.CurrentUserId;
                };

                return result;
            } catch (System.Exception) {
                // Any failure is logged with the source ID and then rethrown unchanged.
                aEnvironment.Log(GartetixX.Log.ErrorLogLevel.ERROR, "EmployeeProjectDataGroup.DeepCopy", $"Error while generating deep copy for EmployeeProjectDataGroup: {aSourceGroupId}", null);
                throw;
            }
        }

    }
}
