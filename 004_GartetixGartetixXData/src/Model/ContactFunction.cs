using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Assignment of a job function to a contact (company or employee, central or per project).
    /// </summary>
    public abstract class ContactFunction : ModelBase
    {
        public int FunctionID { get; set; }

        public virtual Function Function { get; set; }

        [NotMapped]
        public virtual string FunctionShort => Function?.FunctionShort ?? "";

        [NotMapped]
        public virtual string FunctionLong => Function?.FunctionLong ?? "";

        /// <summary>
        /// "(Short) Long", the form of the other complete names.
        /// </summary>
        [NotMapped]
        public string FunctionComplete => $"({FunctionShort}) {FunctionLong}";
    }
}
