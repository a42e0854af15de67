using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Image attached to a report item; the image data is a BinaryImage.
    /// </summary>
    public class ReportItemImage : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ReportItemImageID { get; set; }

        [NotMapped]
        public override int ID => ReportItemImageID;

        public int ReportItemID { get; set; }

        [ForeignKey(nameof(ReportItemID))]
        public ReportItem ReportItem { get; set; }

        public int? BinaryImageID { get; set; }

        /// <summary>
        /// The image data, loaded on demand without tracking (it is not a navigation, so loading
        /// items does not load the blobs).
        /// </summary>
        [NotMapped]
        public BinaryImage BindingNotMappedBinaryImage { get; set; }
    }
}
