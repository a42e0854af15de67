using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Gartetix.GartetixX.Data {

    /// <summary>
    /// Telephone information with one telephone number. The number __must__ follow the
    /// international format: "+country 'blank' area number for local caller '-' number".
    /// </summary>
    public class EmployeeProjectDataTelephone : Telephone {

        /// <summary>
        /// PK - Property
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int EmployeeProjectDataTelephoneID { get; set; }

        /// <summary>
        ///  FK - Der Beziehung 1:n -  EmployeeProjectDetail
        /// </summary>
        public int EmployeeProjectDataID { get; set; }

        /// <summary>
        ///  Navigationsproperty EmployeeProjectData [0..n --- 1..1]
        /// </summary>
        public EmployeeProjectData EmployeeProjectData { get; set; }

        /// <summary>
        /// __ALWAYS__ use ID property of the base class
        /// when working with EmployeeProjectDataTelephones in generic functions
        /// </summary>
        [NotMapped]
        public override int ID => EmployeeProjectDataTelephoneID;

        /// <summary>
        /// Creates the number.
        /// </summary>
        /// <param name="aType">a type.</param>
        /// <param name="aNumber">a number.</param>
        /// <param name="anEmployeeProjectDataID">a employee project data id.</param>
        /// <param name="aDefaultFlag">default indicator.</param>
        /// <returns>EmployeeProjectDataTelephone Entity</returns>
        public static EmployeeProjectDataTelephone CreateNumber(PhoneNumberType aType, string aNumber, int anEmployeeProjectDataID, bool aDefaultFlag) {
            // Audit IDs come from the static current user, not a passed environment.
            return new EmployeeProjectDataTelephone() {
                CreatedBy = null,
                CreatedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                CreationDate = DateTime.Now,
                LastModifiedBy = null,
                LastModifiedByID = RightsManager.UserEnvironment.CurrentUser.UserID,
                Type = aType,
                Number = aNumber,
                EmployeeProjectDataID = anEmployeeProjectDataID,
                IsDefault = aDefaultFlag
            };
        }

        /// <summary>
        /// erstellt eine flache Kopie, jedoch nicht die Navigation-Properties (somit auch nicht die Keys)
        /// </summary>
        /// <param name="aEnvironment">The a environment.</param>
        /// <param name="aContext">The a context.</param>
        /// <param name="aSourceEmployeeProjectDataTelephoneId">a source telephone id.</param>
        /// <exception cref="System.Exception">Error while creating deep copy source: + aSourceEmployeeProjectDataTelephoneId</exception>

        public static EmployeeProjectDataTelephone DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceEmployeeProjectDataTelephoneId) {
            // Copies number data and sorting number only; the key and EmployeeProjectDataID stay
            // 0, so the caller has to attach the copy to its owner.
            try {
                var result = new EmployeeProjectDataTelephone();

                var source = aContext.EmployeeProjectDataTelephones.AsNoTracking().FirstOrDefault(s => s.EmployeeProjectDataTelephoneID == aSourceEmployeeProjectDataTelephoneId);

                // When the source is not found, an empty telephone without audit fields is
                // returned instead of null.
                if (source != null) {
                    result.Number = source.Number;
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
                aEnvironment.Log(GartetixX.Log.ErrorLogLevel.ERROR, "EmployeeProjectDataTelephone.DeepCopy", $"Error while generating deep copy for EmployeeProjectDataTelephone: {aSourceEmployeeProjectDataTelephoneId}", null);
                throw;
            }
        }
    }
}
