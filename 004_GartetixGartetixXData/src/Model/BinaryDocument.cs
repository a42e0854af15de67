using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Document data of a stored document: the original file and, once edited, the modified one.
    /// </summary>
    public class BinaryDocument : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int BinaryDocumentID { get; set; }

        [NotMapped]
        public override int ID => BinaryDocumentID;

        [MaxLength]
        public byte[] OriginalDocument { get; set; }

        [MaxLength]
        public byte[] ModifiedDocument { get; set; }
    }
}
