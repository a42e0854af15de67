/*
 * An email address owned by an employee, with its own identity key and a required EmployeeID.
 * CreateAddress builds a new address that is not saved, stamped with the current user from
 * RightsManager.UserEnvironment as creator and last modifier.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    public class EmployeeMailAddress : MailAddress
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeMailAddressID { get; set; }     // Primary Key
     
        [NotMapped]
        public override int ID { get { return EmployeeMailAddressID; } }

        public int EmployeeID { get; set; }
        public Employee Employee { get; set; }

        /// <summary>
        /// The audit navigation properties are left null, so only the user IDs link the creator;
        /// anEmployeeID is not checked and the object is not added to any context.
        /// </summary>
        public static EmployeeMailAddress CreateAddress(EmailAddressType aType, string anAddress, int anEmployeeID, bool aDefaultFlag)
        {
            return new EmployeeMailAddress
            {
                CreatedBy = null,
                CreatedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                CreationDate = DateTime.Now,

                LastModifiedBy = null,
                LastModifiedByID = RightsManager.UserEnvironment.CurrentUser.UserID,

                Type = aType,
                Address = anAddress,
                EmployeeID = anEmployeeID,
                IsDefault = aDefaultFlag
            };
        }
    }
}
