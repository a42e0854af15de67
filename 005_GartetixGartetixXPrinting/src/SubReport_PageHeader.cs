using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Page header section of a report. Call PrepareSubReport before printing. It loads the layout of
  /// the header and footer template and binds the header and footer fields (project, collection,
  /// report, licence, header image and rich text). Without a template the header stays empty.
  /// </summary>
  public class SubReport_PageHeader : DevExpress.XtraReports.UI.XtraReport
  {
    private CurrentUserEnvironment _environment = null;
    private LicenceCoreData _licence = null;
    private TemplateHeaderFooter _template = null;
    private float _pageWidth = 0;
    private float _dpi = 0;
    private Report _report = null;
    private ReportCollection _collection = null;
    private Project _project = null;
    private bool _printEmptyAreas = false;
    private ReportCollectionSetting _setting = null;
    private DXFont _font = null;
    private int _firstPageNumber = 1;
    private bool _prepareForProtocollView = false;
    private int _currentPageNumberInPage = 1;
    private int _totalPagesInReport = 1;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;

    /// <summary>
    /// aFont, when given, replaces the layout font of every control. Page info controls print
    /// aCurrentPageNumberInPage and aTotalPagesInReport, counted from aFirstPageNumber.
    /// </summary>
    public SubReport_PageHeader(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicence, TemplateHeaderFooter aTemplate, float aPageWidth, float aDpi, Report aReport,
      ReportCollection aCollection, Project aProject, bool aPrintEmptyAreas, ReportCollectionSetting aSetting, DXFont aFont = null, int aFirstPageNumber = 1,
      bool aPrepareForProtocollView = false, int aCurrentPageNumberInPage = 1, int aTotalPagesInReport = 1)
    {
      InitializeComponent();

      this._environment = aEnvironment;
      this._licence = aLicence;
      this._template = aTemplate;
      this._pageWidth = aPageWidth;
      this._dpi = aDpi;
      this._report = aReport;
      this._collection = aCollection;
      this._project = aProject;
      this._printEmptyAreas = aPrintEmptyAreas;
      this._setting = aSetting;
      this._font = aFont;
      this._firstPageNumber = aFirstPageNumber;
      this._prepareForProtocollView = aPrepareForProtocollView;
      this._currentPageNumberInPage = aCurrentPageNumberInPage;
      this._totalPagesInReport = aTotalPagesInReport;
    }

    /// <summary>
    /// Returns true on success. Unless empty areas are printed, a control whose text is empty at
    /// print time is left out. On failure aStatus is ErrorLoadingTemplate, the error is logged and
    /// rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      aStatus = Status_PrintEngine.NoError;

      try
      {
        if (this._template != null)
        {
          SubReportLayout.LoadTemplateLayout(this, this._template.TemplateXML);
          if (!this._template.IsPhenixTemplate)
          {
            SubReportLayout.LocalizeReport(this, this._setting);
          }

          SubReportLayout.SetPageNumbers(this, this._firstPageNumber - 1 + this._currentPageNumberInPage, this._firstPageNumber - 1 + this._totalPagesInReport);
          foreach (XRControl lControl in this.Detail.Controls)
          {
            if (this._font != null)
            {
              lControl.Font = this._font;
            }

            if (!this._printEmptyAreas)
            {
              lControl.BeforePrint += xrControlEmpty_BeforePrint;
            }
          }

          this._template.Fields = new TemplateHeaderFooterFields(this._project, this._collection, this._setting, this._report, this._licence);
          this.DataSource = new List<TemplateHeaderFooterFields> { this._template.Fields };
        }

        // The caller's width and Dpi win over those of the layout, so all sections line up.
        this.PageWidth = (int)this._pageWidth;
        this.Dpi = this._dpi;
      }
      catch (Exception)
      {
        this._environment.Log(Log.ErrorLogLevel.eError, this, "Error while loading HeaderFooterTemplate from TemplateId: " + this._template?.TemplateID);
        aStatus = Status_PrintEngine.ErrorLoadingTemplate;
        throw;
      }

      return true;
    }

    private void xrControlEmpty_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
      XRControl lSender = (XRControl)sender;
      e.Cancel = lSender is XRLabel && String.IsNullOrWhiteSpace(lSender.Text);
    }

    private void InitializeComponent()
    {
      this.Detail = new DevExpress.XtraReports.UI.DetailBand();
      this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
      this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      this.Detail.Dpi = 254F;
      this.Detail.Name = "Detail";
      this.TopMargin.Dpi = 254F;
      this.TopMargin.Name = "TopMargin";
      this.BottomMargin.Dpi = 254F;
      this.BottomMargin.Name = "BottomMargin";
      this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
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
