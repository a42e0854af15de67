using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data {

    /// <summary>
    /// Telephone information with one telephone number. The number __must__ follow the
    /// international format: "+country 'blank' area number for local caller '-' number".
    /// </summary>
    public class EmployeeTelephone : Telephone {

        /// <summary>
        /// PK - Definition der Beziehung Employee - EmployeeTelephone
        /// 1:n [0..n --- 1..1]
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeTelephoneID { get; set; }

        /// <summary>
        /// __ALWAYS__ use ID property of the base class
        /// when working with EmployeeTelephones in generic functions
        /// </summary>
        [NotMapped]
        public override int ID => EmployeeTelephoneID;

        /// <summary>
        /// FK der Beziehung
        /// </summary>
        public int EmployeeID { get; set; }

        /// <summary>
        /// Navigationsproperty - Employee [0..n --- 1..1]
        /// </summary>
        public Employee Employee { get; set; }

        /// <summary>
        /// Creates the number.
        /// </summary>
        /// <param name="aType">a type.</param>
        /// <param name="aNumber">a number.</param>
        /// <param name="anEmployeeID">a employee id.</param>
        /// <param name="aDefaultFlag">default indicator.</param>
        /// <returns>EmployeeTelephone Entity</returns>
        public static EmployeeTelephone CreateNumber(PhoneNumberType aType, string aNumber, int anEmployeeID, bool aDefaultFlag) {
            // Creator and modifier come from the static current user.
            return new EmployeeTelephone() {
                CreatedBy = null,
                CreatedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                CreationDate = DateTime.Now,
                LastModifiedBy = null,
                LastModifiedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                Type = aType,
                Number = aNumber,
                EmployeeID = anEmployeeID,
                IsDefault = aDefaultFlag
            };
        }

    }
}
