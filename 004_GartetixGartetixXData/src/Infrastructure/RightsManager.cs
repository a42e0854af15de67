using System;
using System.Collections.Generic;
using System.Linq;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Log;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Kind of entity a right is asked for.
    /// </summary>
    public enum EntityForRights
    {
        ReportCollection
    }

    /// <summary>
    /// The right asked for; the name is the column of UserRightsSets that holds it.
    /// </summary>
    public enum UserProjectRight
    {
        IsVisible,
        IsEnabled
    }

    /// <summary>
    /// The signed-in user's session and rights, and the application-wide user options.
    /// </summary>
    public static class RightsManager
    {
        private static float _userProtocollViewZoomFactor = 1f;

        /// <summary>
        /// Session of the signed-in user.
        /// </summary>
        public static CurrentUserEnvironment UserEnvironment { get; set; }

        public static GartetixApplicationFamily CurrentApplicationFamily { get; set; }

        /// <summary>
        /// The signed-in user's settings as JSON.
        /// </summary>
        public static string CurrentUserSettings { get; set; }

        public static bool OutlookEnabledByHosting { get; set; }

        public static bool CloseFlyoutPanelOnOuterClick { get; set; }

        public static bool UsePV2InsteadOfLegacyEditor { get; set; }

        public static StartUp_InitialTab StartUp_InitialTab { get; set; }

        /// <summary>
        /// Zoom of the protocol view; it is the zoom of the signed-in user's environment, so both
        /// give the same value.
        /// </summary>
        public static float UserProtocollViewZoomFactor
        {
            get { return UserEnvironment != null ? UserEnvironment.UserProtocollViewZoomFactor : _userProtocollViewZoomFactor; }
            set
            {
                _userProtocollViewZoomFactor = value;
                if (UserEnvironment != null)
                {
                    UserEnvironment.UserProtocollViewZoomFactor = value;
                }
            }
        }

        /// <summary>
        /// Tells whether the user of aEnvironment has aRight on the report collection
        /// aEntityId of project aProjectId, from the table UserRightsSets. The rights resolve in
        /// layers, as for the project lists: the user's own row decides when its flag is set
        /// (1 grants, 0 refuses); with no own row or a NULL flag the rows of the user's groups
        /// (UserUsers) decide; then the same two layers for the project; last, a default-project
        /// row with the flag set grants it. Rows with IsDeleted = 1 are skipped. A user who is
        /// not signed in, or a failing query, gets false.
        /// </summary>
        public static bool GetCurrentUserRight(CurrentUserEnvironment aEnvironment, int aEntityId, EntityForRights aEntityType, UserProjectRight aRight, int aProjectId)
        {
            if (aEnvironment == null || aEnvironment.CurrentUserId <= 0)
            {
                return false;
            }

            try
            {
                using (var lContext = CurrentState.GetDefaultEntities(false))
                {
                    if (lContext == null)
                    {
                        return false;
                    }

                    int lUserId = aEnvironment.CurrentUserId;
                    var lGroupIds = new HashSet<int>(lContext.Database.SqlQuery<int>(
                        "SELECT User_UserID FROM UserUsers WHERE User_UserID1 = {0}", lUserId));
                    var lRows = lContext.Database.SqlQuery<UserRightsRow>(
                        "SELECT UserId AS UserId, ProjectID AS ProjectID, ReportCollectionID AS ReportCollectionID, " +
                        "IsVisible AS IsVisible, IsEnabled AS IsEnabled, IsDefaultProject AS IsDefaultProject " +
                        "FROM UserRightsSets WHERE IsDeleted = 0 AND (UserId = {0} OR IsDefaultProject = 1 OR " +
                        "UserId IN (SELECT User_UserID FROM UserUsers WHERE User_UserID1 = {0}))", lUserId).ToList();

                    Func<UserRightsRow, bool?> lFlag = r => aRight == UserProjectRight.IsVisible ? r.IsVisible : r.IsEnabled;
                    Func<IEnumerable<UserRightsRow>, bool?> lDecide = rows =>
                    {
                        var lFlags = rows.Select(lFlag).Where(f => f.HasValue).ToList();
                        if (lFlags.Any(f => f.Value)) return true;
                        if (lFlags.Any()) return false;
                        return null;
                    };

                    var lOwnRows = lRows.Where(r => r.UserId == lUserId).ToList();
                    var lGroupRows = lRows.Where(r => r.UserId.HasValue && lGroupIds.Contains(r.UserId.Value)).ToList();

                    bool? lResult = null;
                    if (aEntityType == EntityForRights.ReportCollection)
                    {
                        lResult = lDecide(lOwnRows.Where(r => r.ReportCollectionID == aEntityId))
                                  ?? lDecide(lGroupRows.Where(r => r.ReportCollectionID == aEntityId));
                    }

                    lResult = lResult
                              ?? lDecide(lOwnRows.Where(r => r.ReportCollectionID == null && r.ProjectID == aProjectId))
                              ?? lDecide(lGroupRows.Where(r => r.ReportCollectionID == null && r.ProjectID == aProjectId))
                              ?? lRows.Any(r => r.IsDefaultProject == true && lFlag(r) == true);
                    return lResult.Value;
                }
            }
            catch (Exception lEx)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "RightsManager.GetCurrentUserRight",
                    $"Error while reading the right {aRight} on {aEntityType} {aEntityId}.", lEx);
                return false;
            }
        }

        /// <summary>
        /// One row of UserRightsSets as read by GetCurrentUserRight.
        /// </summary>
        internal class UserRightsRow
        {
            public int? UserId { get; set; }
            public int? ProjectID { get; set; }
            public int? ReportCollectionID { get; set; }
            public bool? IsVisible { get; set; }
            public bool? IsEnabled { get; set; }
            public bool? IsDefaultProject { get; set; }
        }
    }
}
