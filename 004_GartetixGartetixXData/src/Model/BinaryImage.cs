using Gartetix.GartetixX.Log;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Image data: the original image and, once edited, the modified one.
    /// </summary>
    public class BinaryImage : ModelBase
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int BinaryImageID { get; set; }

        [NotMapped]
        public override int ID => BinaryImageID;

        [MaxLength]
        public byte[] OriginalImage { get; set; }

        [MaxLength]
        public byte[] ModifiedImage { get; set; }

        /// <summary>
        /// The modified image if there is one, else the original.
        /// </summary>
        [NotMapped]
        public byte[] ModifiedOrOriginalImage => ModifiedImage ?? OriginalImage;

        /// <summary>
        /// Returns an unsaved copy of the image with fresh audit stamps. With copyBlob the copy
        /// holds its own copies of the image bytes; without, it is created without image data.
        /// Null when the source does not exist.
        /// </summary>
        public static BinaryImage DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext, int aSourceBinaryImageId, bool copyBlob)
        {
            try
            {
                BinaryImage lSource = aContext.BinaryImages.AsNoTracking().FirstOrDefault(s => s.BinaryImageID == aSourceBinaryImageId);
                if (lSource == null)
                {
                    return null;
                }

                BinaryImage lCopy = new BinaryImage
                {
                    SortingNumber = lSource.SortingNumber,
                    CreationDate = DateTime.Now,
                    CreatedByID = aEnvironment.CurrentUserId,
                    LastModifiedDate = DateTime.Now,
                    LastModifiedByID = aEnvironment.CurrentUserId
                };
                if (copyBlob)
                {
                    lCopy.OriginalImage = (byte[])lSource.OriginalImage?.Clone();
                    lCopy.ModifiedImage = (byte[])lSource.ModifiedImage?.Clone();
                }
                return lCopy;
            }
            catch (Exception)
            {
                aEnvironment.Log(ErrorLogLevel.Error, "BinaryImage.DeepCopy", $"Error while generating deep copy for BinaryImage: {aSourceBinaryImageId}");
                throw;
            }
        }
    }
}
