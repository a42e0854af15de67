/*
 * Maps one option row for Entity Framework: its identity key, its short and long texts, and the
 * AttributeID that links it to its Attribute, whose AttributeOptions collection is the other side
 * of that relation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// One option of a list based attribute.
    /// </summary>
    public class AttributeOption : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int AttributeOptionID { get; set; }

        [NotMapped]
        public override int ID => AttributeOptionID;

        public string AttributeOptionShort { get; set; }

        public string AttributeOptionLong { get; set; }

        /// <summary>
        /// "(Short) Long".
        /// </summary>
        [NotMapped]
        public string AttributeOptionComplete => $"({AttributeOptionShort}) {AttributeOptionLong}";

        /// <summary>
        /// A non-nullable int, so every option has to belong to an attribute.
        /// </summary>
        public int AttributeID { get; set; }

        [ForeignKey(nameof(AttributeID))]
        public Attribute Attribute { get; set; }
    }
}
