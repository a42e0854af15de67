/*
 * Models a stored watch entry that links a user to a target. The target is named by whichever of
 * several nullable foreign keys is set: a project, an employee, a company, their per-project data
 * records, an attribute or an attribute option. WatchType looks at which key holds a value, in a
 * fixed order, and every other computed property switches on that result to read the target's ID,
 * names, project and labels from the matching navigation object. None of the computed properties
 * is stored. Each read recomputes them from the keys and navigations, so the navigation for the
 * current kind must be loaded before they are used.
 */
using Gartetix.GartetixX.Localization;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    public class TaskWatchItem : ModelBase
    {
        #region Properties

        #region Primary and Foreign Keys

        /// <summary>
        /// Identity key the database generates on insert. Until the entity is saved it holds the
        /// int default of 0.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int TaskWatchItemID { get; set; }
        /// <summary>
        /// NotMapped keeps Entity Framework from adding a column for it; the base ID just returns
        /// the identity key.
        /// </summary>
        [NotMapped]
        public override int ID { get { return TaskWatchItemID; } }

        /// <summary>
        /// The owning user. Unlike the target keys below it is a non-nullable int, so every row
        /// references a user.
        /// </summary>
        public int UserID { get; set; }
        [ForeignKey("UserID")]
        public User User { get; set; }

        public Boolean EntityIsUser { get; set; }

        /// <summary>
        /// Target keys: all are nullable, and which one holds a value decides WatchType. Nothing in
        /// this class stops several from being set at once; the order of tests in WatchType then
        /// decides which one counts.
        /// </summary>
        public int? ProjectID { get; set; }
        [ForeignKey("ProjectID")]
        public Project Project { get; set; }

        public int? EmployeeID { get; set; }
        [ForeignKey("EmployeeID")]
        public Employee Employee { get; set; }

        public int? EmployeeProjectDataID { get; set; }
        [ForeignKey("EmployeeProjectDataID")]
        public EmployeeProjectData EmployeeProjectData { get; set; }

        public int? CompanyID { get; set; }
        [ForeignKey("CompanyID")]
        public Company Company { get; set; }

        public int? CompanyProjectDataID { get; set; }
        [ForeignKey("CompanyProjectDataID")]
        public CompanyProjectData CompanyProjectData { get; set; }

        public int? AttributeID { get; set; }
        [ForeignKey("AttributeID")]
        public Gartetix.GartetixX.Data.Attribute Attribute { get; set; }

        public int? AttributeOptionID { get; set; }
        [ForeignKey("AttributeOptionID")]
        public AttributeOption AttributeOption { get; set; }
        #endregion Primary and Foreign Keys

        #region Supporting Properties
        /// <summary>
        /// Tests the keys in this order and the first with a value wins: Project, Employee,
        /// EmployeeProjectData, Company, CompanyProjectData, AttributeOption, Attribute. Example:
        /// ProjectID 5 and EmployeeID 7 both set gives Project.
        /// </summary>
        [NotMapped]
        public TaskWatchType WatchType
        {
            get
            {
                // Starting at Project means the getter returns Project when none of the keys below
                // has a value.
                TaskWatchType _watchType = TaskWatchType.Project;

                if (this.ProjectID.HasValue)
                {
                    _watchType = TaskWatchType.Project;
                }
                else if (this.EmployeeID.HasValue)
                {
                    _watchType = TaskWatchType.Employee;
                }
                else if (this.EmployeeProjectDataID.HasValue)
                {
                    _watchType = TaskWatchType.EmployeeProjectData;
                }
                else if (this.CompanyID.HasValue)
                {
                    _watchType = TaskWatchType.Company;
                }
                else if (this.CompanyProjectDataID.HasValue)
                {
                    _watchType = TaskWatchType.CompanyProjectData;
                }
                else if (this.AttributeOptionID.HasValue)
                {
                    // AttributeOption is tested before Attribute, so a row carrying both an option
                    // key and an attribute key counts as an option watch.
                    _watchType = TaskWatchType.AttributeOption;
                }
                else if (this.AttributeID.HasValue)
                {
                    if (!this.AttributeOptionID.HasValue)
                    {
                        _watchType = TaskWatchType.Attribute;
                    }
                }

                return _watchType;
            }
        }

        /// <summary>
        /// Returns the target's key by reading it from the navigation object for the current
        /// WatchType, not from the foreign key column, so that navigation must be loaded. 0 is the
        /// fallback when no case matches.
        /// </summary>
        [NotMapped]
        public int WatchItemID
        {
            get
            {
                int _return = 0;

                switch (this.WatchType)
                {
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectID;
                        break;
                    case TaskWatchType.Employee:
                        _return = this.Employee.EmployeeID;
                        break;
                    case TaskWatchType.Company:
                        _return = this.Company.CompanyID;
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = this.EmployeeProjectData.EmployeeProjectDataID;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.CompanyProjectDataID;
                        break;
                    case TaskWatchType.Attribute:
                        _return = this.Attribute.AttributeID;
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = this.AttributeOption.AttributeOptionID;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Short display name of the target. The two project-data kinds supply the employee or
        /// company short name they carry, and string.Empty is the fallback when no case matches.
        /// </summary>
        [NotMapped]
        public string WatchItemShort
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectShort;
                        break;
                    case TaskWatchType.Employee:
                        _return = this.Employee.EmployeeShort;
                        break;
                    case TaskWatchType.Company:
                        _return = this.Company.CompanyShort;
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = this.EmployeeProjectData.EmployeeShort;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.CompanyShort;
                        break;
                    case TaskWatchType.Attribute:
                        _return = this.Attribute.AttributeShort;
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = this.AttributeOption.AttributeOptionShort;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Long counterpart of WatchItemShort, chosen the same way; the employee kinds use
        /// EmployeeLongName.
        /// </summary>
        [NotMapped]
        public string WatchItemLong
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectLong;
                        break;
                    case TaskWatchType.Employee:
                        _return = this.Employee.EmployeeLongName;
                        break;
                    case TaskWatchType.Company:
                        _return = this.Company.CompanyLong;
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = this.EmployeeProjectData.EmployeeLongName;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.CompanyLong;
                        break;
                    case TaskWatchType.Attribute:
                        _return = this.Attribute.AttributeLong;
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = this.AttributeOption.AttributeOptionLong;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Project the target belongs to, with 0 meaning none. Employee and Company targets give 0,
        /// and the project-data kinds give their own ProjectID. Attributes use their nullable
        /// ProjectID, and options go through their parent Attribute.
        /// </summary>
        [NotMapped]
        public int WatchItemProjectID
        {
            get
            {
                int _return = 0;

                switch (this.WatchType)
                {
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectID;
                        break;
                    case TaskWatchType.Employee:
                        // No direct relation to any project :: Only the company
                        _return = 0;
                        break;
                    case TaskWatchType.Company:
                        // No direct relation to any project :: Only the company project data
                        _return = 0;
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = this.EmployeeProjectData.ProjectID;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.ProjectID;
                        break;
                    case TaskWatchType.Attribute:
                        // Example: an Attribute with ProjectID 12 gives 12; with ProjectID null it
                        // gives 0.
                        _return = this.Attribute.ProjectID.HasValue ? this.Attribute.ProjectID.Value : 0;
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = this.AttributeOption.Attribute.ProjectID.HasValue ? this.AttributeOption.Attribute.ProjectID.Value : 0;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Project label for display. Project-based kinds give ProjectComplete, reached through the
        /// project-data record's Project navigation when needed. Employee and company targets give
        /// the localized "Central" entry, and both attribute kinds give the localized "Attributes"
        /// entry.
        /// </summary>
        [NotMapped]
        public string WatchItemProjectComplete
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectComplete;
                        break;
                    case TaskWatchType.Employee:
                        {
                            _return = ProLocalization.resMan.GetString("Central");
                            break;
                        }
                    case TaskWatchType.Company:
                        _return = ProLocalization.resMan.GetString("Central");
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = this.EmployeeProjectData.Project.ProjectComplete;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.Project.ProjectComplete;
                        break;
                    case TaskWatchType.Attribute:
                        _return = ProLocalization.resMan.GetString("Attributes");
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = ProLocalization.resMan.GetString("Attributes");
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Employees and employee project data show "(company short) employee long name", and an
        /// option shows "(attribute short) option long name". The remaining kinds give only their
        /// long name. This walks two levels of navigation, such as Employee.Company, so those
        /// objects must be loaded too.
        /// </summary>
        [NotMapped]
        public string TaskWatchItemNameAndParent
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Employee:
                        _return = string.Format("({0}) {1}", this.Employee.Company.CompanyShort, this.Employee.EmployeeLongName);
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = string.Format("({0}) {1}", this.EmployeeProjectData.CompanyProjectData.CompanyShort, this.EmployeeProjectData.EmployeeLongName);
                        break;
                    case TaskWatchType.Company:
                        _return = this.Company.CompanyLong;
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = this.CompanyProjectData.CompanyLong;
                        break;
                    case TaskWatchType.Project:
                        _return = this.Project.ProjectLong;
                        break;
                    case TaskWatchType.Attribute:
                        _return = this.Attribute.AttributeLong;
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = string.Format("({0}) {1}", this.AttributeOption.Attribute.AttributeShort, this.AttributeOption.AttributeOptionLong);
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Prefixes WatchItemShort with a localized label for the exact kind. Example: an employee
        /// target with short name E reads "(Employee label) E".
        /// </summary>
        [NotMapped]
        public string TaskWatchItemTypeAndName
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Employee:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Employee"), this.WatchItemShort);
                        break;
                    case TaskWatchType.EmployeeProjectData:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("EmployeeProjectData"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Company:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Company"), this.WatchItemShort);
                        break;
                    case TaskWatchType.CompanyProjectData:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("CompanyProjectData"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Project:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Project"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Attribute:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Attribute"), this.WatchItemShort);
                        break;
                    case TaskWatchType.AttributeOption:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("AttributeOption"), this.WatchItemShort);
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Coarser variant of TaskWatchItemTypeAndName. Project-data kinds share the Employee or
        /// Company label and options share the Attribute label, so only four labels appear.
        /// </summary>
        [NotMapped]
        public string TaskWatchItemSimpleTypeAndName
        {
            get
            {
                string _return = string.Empty;

                switch (this.WatchType)
                {
                    case TaskWatchType.Employee:
                    case TaskWatchType.EmployeeProjectData:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Employee"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Company:
                    case TaskWatchType.CompanyProjectData:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Company"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Project:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Project"), this.WatchItemShort);
                        break;
                    case TaskWatchType.Attribute:
                    case TaskWatchType.AttributeOption:
                        _return = string.Format("({0}) {1}", ProLocalization.resMan.GetString("Attribute"), this.WatchItemShort);
                        break;
                }

                return _return;
            }
        }


        /// <summary>
        /// True only for attribute or option targets whose attribute has IsReportItem set. Unlike
        /// the getters above, it checks each navigation for null and returns false when one is
        /// missing.
        /// </summary>
        [NotMapped]
        public bool TaskWatchItemIsAttributeAndReportItem
        {
            get
            {
                bool _return = false;

                switch (this.WatchType)
                {
                    case TaskWatchType.Attribute:
                        if (this.Attribute != null && this.Attribute.IsReportItem)
                        {
                            _return = true;
                        }
                        break;
                    case TaskWatchType.AttributeOption:
                        if (this.AttributeOption != null && this.AttributeOption.Attribute != null && this.AttributeOption.Attribute.IsReportItem)
                        {
                            _return = true;
                        }
                        break;
                    default:
                        _return = false;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Same check as TaskWatchItemIsAttributeAndReportItem, but against IsTaskItem.
        /// </summary>
        [NotMapped]
        public bool TaskWatchItemIsAttributeAndTaskItem
        {
            get
            {
                bool _return = false;

                switch (this.WatchType)
                {
                    case TaskWatchType.Attribute:
                        if (this.Attribute != null && this.Attribute.IsTaskItem)
                        {
                            _return = true;
                        }
                        break;
                    case TaskWatchType.AttributeOption:
                        if (this.AttributeOption != null && this.AttributeOption.Attribute != null && this.AttributeOption.Attribute.IsTaskItem)
                        {
                            _return = true;
                        }
                        break;
                    default:
                        _return = false;
                        break;
                }

                return _return;
            }
        }

        /// <summary>
        /// Set by callers and neither stored nor computed here; an assigned value lives only on
        /// this instance.
        /// </summary>
        [NotMapped]
        public string CustomDisplayName { get; set; }
        #endregion Supporting Properties

        #endregion Properties
    }
}
