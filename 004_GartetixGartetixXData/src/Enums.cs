/*
 * Turns enum values into display text. LocalEnumDescription stores a resource key and looks it up
 * through ProLocalization.resMan each time Description is read, using Culture when one is set.
 * GetDescription finds that attribute on the enum member by reflection and falls back to the
 * member name. getEnumValues applies GetDescription to every value of an enum type and returns
 * key/text pairs.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text;

namespace Gartetix.GartetixX.Data {
    /// <summary>
    /// enumRecord
    /// </summary>
    public class enumRecord {

        /// <summary>
        /// gets or sets the key value.
        /// </summary>
        /// <value>The key value.</value>
        public Enum KeyValue { get; set; }

        /// <summary>
        /// gets or sets the string value.
        /// </summary>
        /// <value>The string value.</value>
        public string StringValue { get; set; }
    }

    /// <summary>
    /// Attribute class for translated DescriptionAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
    public sealed class LocalEnumDescription : DescriptionAttribute {

        /// <summary>
        /// Holds the resource key, not the translated text; the lookup is repeated on every read of
        /// Description.
        /// </summary>
        private string description;
        public System.Globalization.CultureInfo Culture { get; set; }
        public LocalEnumDescription(string resxString) {
            this.description = resxString;
        }
        public override string Description {
            get {
                if (this.Culture != null) {
                    return Localization.ProLocalization.resMan.GetString(this.description, this.Culture);
                }

                return Localization.ProLocalization.resMan.GetString(this.description);
            }
        }
    }

    /// <summary>
    /// EnumHelper
    /// </summary>
    public static class EnumHelper {

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>string</returns>
        /// <exception cref="ArgumentNullException">value</exception>
        public static string GetDescription(this Enum value, System.Globalization.CultureInfo aCulture = null) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }

            string description = value.ToString();
            // The field is looked up by the ToString name. A number with no named member (e.g. 7)
            // or a combined flags value ("A, B") has no such field.
            FieldInfo fieldInfo = value.GetType().GetField(description);

            if (fieldInfo == null) {
                // Those unnamed or combined values get an empty string, not their ToString text.
                return "";
            }

            LocalEnumDescription[] attributes = (LocalEnumDescription[])fieldInfo.GetCustomAttributes(typeof(LocalEnumDescription), false);
            // The culture is set on the attribute instance just fetched, so it must happen before
            // Description is read below.
            if (aCulture != null && attributes != null && attributes.Length > 0) {
                attributes[0].Culture = aCulture;
            }

            // Without the attribute the member name from ToString is returned unchanged.
            if (attributes != null && attributes.Length > 0) {
                description = attributes[0].Description;
            }

            return description;
        }

        /// <summary>
        /// Gets the enum values.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>enumRecord[]</returns>
        /// <exception cref="ArgumentNullException">type</exception>
        public static enumRecord[] getEnumValues(this Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            Array EnumValues = Enum.GetValues(type);
            enumRecord[] res = new enumRecord[EnumValues.Length];
            int i = 0;
            // No culture is passed, so every text uses resMan's default culture; the order follows
            // Enum.GetValues.
            foreach (Enum val in EnumValues) {
                res[i] = new enumRecord {
                    KeyValue = val,
                    StringValue = GetDescription(val)
                };

                i++;
            }

            return res;
        }
    }
}
