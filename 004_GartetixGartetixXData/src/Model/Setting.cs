using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One application, admin or user setting, found by category, group and name.
    /// </summary>
    public class Setting
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SettingID { get; set; }

        public string SettingCategory { get; set; }

        public string SettingGroup { get; set; }

        public string SettingName { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Yes/no value of the setting, null where the setting has none.
        /// </summary>
        public bool? BinaryValue { get; set; }

        public SettingType SettingType { get; set; }

        /// <summary>
        /// Only administrators see and change admin settings.
        /// </summary>
        public bool AdminSetting { get; set; }

        public bool isVisible { get; set; }

        public bool isVisibleLaptop { get; set; }

        public bool isVisibleCollab { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? DeletionDate { get; set; }
    }
}
