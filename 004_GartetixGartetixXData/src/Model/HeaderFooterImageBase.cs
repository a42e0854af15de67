namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// Marks an image printed in the page header or footer of a report.
    /// </summary>
    public interface IHeaderFooterImage
    {
    }

    /// <summary>
    /// Image printed in the page header or footer, with its print size in millimetres.
    /// </summary>
    public abstract class HeaderFooterImageBase : ModelBase
    {
        public HeaderOrFooter ImagePositionIsHeaderOrFooter { get; set; }

        public long ImageFileSize { get; set; }

        public float ImageWidthPrintInMM { get; set; }

        public float ImageHeightPrintInMM { get; set; }

        public float ImagePaddingLeftPrintInMM { get; set; }

        public bool PrintToEdge { get; set; }

        public int? BinaryImageID { get; set; }

        public BinaryImage BinaryImage { get; set; }
    }
}
