using System.Data.Entity;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report section with one image of a report collection or, when the collection has none, of its
  /// project, at one position (header, footer or centre). Call PrepareSubReport before printing.
  /// </summary>
  public class SubReport_ReportImage : SubReportBase
  {
    private float _dpi = 0;
    private int _collectionId = 0;
    private int _projectId = 0;
    private HeaderOrFooter _position;
    private DevExpress.XtraReports.UI.XRPictureBox xrPictureBoxImage;

    public SubReport_ReportImage(CurrentUserEnvironment aEnvironment, float aPageWidth, float aDpi, int aReportCollectionId, int aProjectId, HeaderOrFooter aPosition, ReportCollectionSetting aSetting)
      : base(aEnvironment, aSetting, (int)aPageWidth)
    {
      this._dpi = aDpi;
      this._collectionId = aReportCollectionId;
      this._projectId = aProjectId;
      this._position = aPosition;
      this.xrPictureBoxImage = new DevExpress.XtraReports.UI.XRPictureBox();
      this.xrPictureBoxImage.Dpi = 254F;
      this.xrPictureBoxImage.Name = "xrPictureBoxImage";
      this.xrPictureBoxImage.WidthF = aPageWidth;
      this.xrPictureBoxImage.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
      this.Detail.Controls.Add(this.xrPictureBoxImage);
    }

    /// <summary>
    /// Returns true on success. The collection's image for the position is read from the database,
    /// else the project's. Without an image, or with a centre image while the setting says not to
    /// print the project image, the section stays empty. On failure aStatus is
    /// ErrorGettingContentDataTable, the error is logged and rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorGettingContentDataTable,
        "Error while loading the " + this._position + " image of ReportCollectionId: " + this._collectionId + ", ProjectId: " + this._projectId, () =>
      {
        this.Dpi = this._dpi;
        this.xrPictureBoxImage.Visible = false;
        if (this._position == HeaderOrFooter.Center && this._setting.DoNotPrintProjectImage)
        {
          return Status_PrintEngine.NoError;
        }

        // Only images with binary data count, as in TemplateHeaderFooterFields.
        HeaderFooterImageBase lImage = aContext.ReportCollectionHeaderFooterImages.Include(s => s.BinaryImage)
          .Where(s => s.ReportCollectionID == this._collectionId && s.ImagePositionIsHeaderOrFooter == this._position).ToList()
          .FirstOrDefault(s => s.BinaryImage != null);
        if (lImage == null)
        {
          lImage = aContext.ProjectHeaderFooterImages.Include(s => s.BinaryImage)
            .Where(s => s.ProjectID == this._projectId && s.ImagePositionIsHeaderOrFooter == this._position).ToList()
            .FirstOrDefault(s => s.BinaryImage != null);
        }

        byte[] lBytes = lImage?.BinaryImage.ModifiedOrOriginalImage;
        if (lBytes != null && lBytes.Length > 0)
        {
          this.xrPictureBoxImage.Image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(lBytes));
          this.xrPictureBoxImage.Visible = true;
        }

        return Status_PrintEngine.NoError;
      });
    }
  }
}
