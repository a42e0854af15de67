/*
 * Maps a project-level header or footer image to its table and builds an unsaved copy of one. The
 * entity joins a project through ProjectID and exposes its identity key as ID for the shared base
 * and interface. DeepCopy reads the source untracked, copies its layout values, stamps new audit
 * fields and attaches a copied binary image.
 */
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Log;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Linq;

namespace Gartetix.GartetixX.Data
{


    public class ProjectHeaderFooterImage : HeaderFooterImageBase, IHeaderFooterImage
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ProjectHeaderFooterImageID { get; set; }

        public int ProjectID { get; set; }

        [ForeignKey(nameof(ProjectID))]
        public Project Project { get; set; }

        /// <summary>
        /// Not mapped to a column; it only forwards the identity key so code working through the
        /// base type can read it.
        /// </summary>
        [NotMapped]
        public override int ID => this.ProjectHeaderFooterImageID;

        /// <summary>
        /// Returns a new, unsaved entity; if no row has the given ID, the result is an empty entity
        /// rather than null. ProjectID is never set, so the copy belongs to no project until one is
        /// assigned.
        /// </summary>
        public static ProjectHeaderFooterImage DeepCopy(CurrentUserEnvironment aEnvironment, Entities aContext,
            int aSourceHeaderFooterId)
        {
            try
            {
                ProjectHeaderFooterImage lTargetImageHeaderFooter = new ProjectHeaderFooterImage();
                // AsNoTracking keeps the context from tracking the source while the copy is built.
                ProjectHeaderFooterImage lSourceHeaderFooter = aContext.ProjectHeaderFooterImages.AsNoTracking()
                    .FirstOrDefault(s => s.ProjectHeaderFooterImageID == aSourceHeaderFooterId);
                if (lSourceHeaderFooter != null)
                {
                    lTargetImageHeaderFooter.ImagePositionIsHeaderOrFooter =
                        lSourceHeaderFooter.ImagePositionIsHeaderOrFooter;
                    lTargetImageHeaderFooter.ImageFileSize = lSourceHeaderFooter.ImageFileSize;
                    lTargetImageHeaderFooter.ImageWidthPrintInMM = lSourceHeaderFooter.ImageWidthPrintInMM;
                    lTargetImageHeaderFooter.ImageHeightPrintInMM = lSourceHeaderFooter.ImageHeightPrintInMM;
                    lTargetImageHeaderFooter.ImagePaddingLeftPrintInMM = lSourceHeaderFooter.ImagePaddingLeftPrintInMM;
                    lTargetImageHeaderFooter.PrintToEdge = lSourceHeaderFooter.PrintToEdge;
                    lTargetImageHeaderFooter.SortingNumber = lSourceHeaderFooter.SortingNumber;
                    lTargetImageHeaderFooter.CreationDate = DateTime.Now;
                    lTargetImageHeaderFooter.CreatedByID = aEnvironment.CurrentUserId;
                    lTargetImageHeaderFooter.LastModifiedDate = DateTime.Now;
                    lTargetImageHeaderFooter.LastModifiedByID = aEnvironment.CurrentUserId;
                    // Value throws when the source has no BinaryImageID; that exception, like any
                    // from BinaryImage.DeepCopy, reaches the catch below.
                    BinaryImage lBinaryImage = BinaryImage.DeepCopy(aEnvironment, aContext,
                        lSourceHeaderFooter.BinaryImageID.Value, copyBlob: true);
                    lTargetImageHeaderFooter.BinaryImage = lBinaryImage;
                }

                return lTargetImageHeaderFooter;
            }
            catch (Exception)
            {
                aEnvironment.Log(ErrorLogLevel.ERROR, "ProjectHeaderFooterImage.DeepCopy",
                    $"Error while generating deep copy for ProjectHeaderFooterImage: {aSourceHeaderFooterId}", null);
                // Rethrows with the original stack trace; the log entry records only the source
                // ID, not the exception.
                throw;
            }
        }
    }
}
