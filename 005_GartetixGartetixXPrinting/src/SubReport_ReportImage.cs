using System.Data.Entity;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report section with one image of a report collection or, when the collection has none, of its
  /// project, at one position (header, footer or centre). Call PrepareSubReport before printing.
  /// </summary>
  public class SubReport_ReportImage : DevExpress.XtraReports.UI.XtraReport
  {
    private CurrentUserEnvironment _environment = null;
    private float _pageWidth = 0;
    private float _dpi = 0;
    private int _collectionId = 0;
    private int _projectId = 0;
    private HeaderOrFooter _position;
    private ReportCollectionSetting _setting = null;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.XRPictureBox xrPictureBoxImage;

    public SubReport_ReportImage(CurrentUserEnvironment aEnvironment, float aPageWidth, float aDpi, int aReportCollectionId, int aProjectId, HeaderOrFooter aPosition, ReportCollectionSetting aSetting)
    {
      InitializeComponent();

      this._environment = aEnvironment;
      this._pageWidth = aPageWidth;
      this._dpi = aDpi;
      this._collectionId = aReportCollectionId;
      this._projectId = aProjectId;
      this._position = aPosition;
      this._setting = aSetting;
    }

    /// <summary>
    /// Returns true on success. The collection's image for the position is read from the database,
    /// else the project's. Without an image, or with a centre image while the setting says not to
    /// print the project image, the section stays empty. On failure aStatus is
    /// ErrorGettingContentDataTable, the error is logged and rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      aStatus = Status_PrintEngine.NoError;

      try
      {
        this.PageWidth = (int)this._pageWidth;
        this.Dpi = this._dpi;
        this.xrPictureBoxImage.WidthF = this._pageWidth;

        if (this._position == HeaderOrFooter.Center && this._setting != null && this._setting.DoNotPrintProjectImage)
        {
          this.xrPictureBoxImage.Visible = false;
          return true;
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
        }
        else
        {
          this.xrPictureBoxImage.Visible = false;
        }
      }
      catch (Exception)
      {
        this._environment.Log(Log.ErrorLogLevel.eError, this, "Error while loading the " + this._position + " image of ReportCollectionId: " + this._collectionId + ", ProjectId: " + this._projectId);
        aStatus = Status_PrintEngine.ErrorGettingContentDataTable;
        throw;
      }

      return true;
    }

    private void InitializeComponent()
    {
      this.Detail = new DevExpress.XtraReports.UI.DetailBand();
      this.xrPictureBoxImage = new DevExpress.XtraReports.UI.XRPictureBox();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrPictureBoxImage});
      this.Detail.Dpi = 254F;
      this.Detail.Name = "Detail";
      this.xrPictureBoxImage.Dpi = 254F;
      this.xrPictureBoxImage.Name = "xrPictureBoxImage";
      this.xrPictureBoxImage.Sizing = DevExpress.XtraPrinting.ImageSizeMode.Squeeze;
      this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail});
      this.Dpi = 254F;
      this.Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
      this.PageHeight = 2794;
      this.PageWidth = 1760;
      this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
      this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
    }
  }
}
