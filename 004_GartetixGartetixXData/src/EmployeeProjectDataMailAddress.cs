using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data {

    /// <summary>
    /// MailInfo <see cref="EmployeeProjectData">EmployeeProjectData</see> e-mail
    /// entity class. Represents e-mail address for EmployeeProjectData.
    /// </summary>
    public class EmployeeProjectDataMailAddress : MailAddress {

        /// <summary>
        /// 1:n
        /// part of PK - Definition der Beziehung Employee - EmployeeProjectDetailMail [0..n]
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeProjectDataMailAddressID { get; set; }

        /// <summary>
        /// FK der Beziehung 
        /// </summary>
        public int EmployeeProjectDataID { get; set; }

        /// <summary>
        /// PK/FK - Navigationsproperty - EmployeeProjectData [0..n --- 1..1]
        /// </summary>
        public EmployeeProjectData EmployeeProjectData { get; set; }


        /// <summary>
        /// __ALWAYS__ use ID property of the base class
        /// when working with EmployeeProjectDataMailAddresss in generic functions
        /// </summary>
        [NotMapped]
        public override int ID => EmployeeProjectDataMailAddressID;

        /// <summary>
        /// Creates the address.
        /// </summary>
        /// <param name="aType">a type.</param>
        /// <param name="aAddress">a adress.</param>
        /// <param name="aEmployeeProjectDataID">Employee ProjectData ID</param>
        /// <param name="aDefaultFlag">default indicator.</param>
        /// <returns>EmployeeProjectDataMailAddress Entity</returns>
        public static EmployeeProjectDataMailAddress CreateAddress(EmailAddressType aType, string aAddress, int aEmployeeProjectDataID, bool aDefaultFlag) {
            return new EmployeeProjectDataMailAddress() {
                CreatedBy = null,
                CreatedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                CreationDate = DateTime.Now,
                LastModifiedBy = null,
                LastModifiedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                Type = aType,
                Address = aAddress,
                EmployeeProjectDataID = aEmployeeProjectDataID,
                IsDefault = aDefaultFlag
            };
        }

        /// <summary>
        /// erstellt eine flache Kopie, jedoch nicht die Navigation-Properties (somit auch nicht die Keys)
        /// </summary>
        /// <param name="aEnvironment">The a environment.</param>
        /// <param name="aContext">The a context.</param>
        /// <param name="aSourceEmployeeProjectDataMailAddressId">a source mail address id.</param>
        /// <exception cref="System.Exception">Error while creating deep copy source: + aSourceEmployeeProjectDataMailAddressId</exception>

        public static EmployeeProjectDataMailAddress DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceEmployeeProjectDataMailAddressId) {
            // Copies address data and sorting number into a new entity; the ID and the
            // EmployeeProjectDataID are left at 0, so the caller must set the owner before saving.
            try {
                var result = new EmployeeProjectDataMailAddress();

                var source = aContext.EmployeeProjectDataMailAddresses.AsNoTracking().FirstOrDefault(s => s.EmployeeProjectDataMailAddressID == aSourceEmployeeProjectDataMailAddressId);

                // A missing source gives back a blank address rather than null, with no audit
                // fields set.
                if (source != null) {
                    result.Address = source.Address;
                    result.Comment = source.Comment;
                    result.IsDefault = source.IsDefault;
                    result.Type = source.Type;

                    result.SortingNumber = source.SortingNumber;
                    result.CreationDate = System.DateTime.Now;
                    result.CreatedByID = aEnvironment.CurrentUserId;
                    result.LastModifiedDate = System.DateTime.Now;
                    result.LastModifiedByID = aEnvironment.CurrentUserId;
                }
                return result;
            } catch (System.Exception) {
                // Failures are logged with the source ID and rethrown.
                aEnvironment.Log(GartetixX.Log.ErrorLogLevel.ERROR, "EmployeeProjectDataMailAddress.DeepCopy", $"Error while generating deep copy for EmployeeProjectDataMailAddress: {aSourceEmployeeProjectDataMailAddressId}", null);
                throw;
            }
        }
    }
}
