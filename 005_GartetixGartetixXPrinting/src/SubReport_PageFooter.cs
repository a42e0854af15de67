using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Page footer section of a report. Call PrepareSubReport before printing. It loads the layout of
  /// the header and footer template, binds the header and footer fields and prints the page number
  /// as "page x of y". Without a template it prints the licence line and the page number alone.
  /// </summary>
  public class SubReport_PageFooter : DevExpress.XtraReports.UI.XtraReport
  {
    private CurrentUserEnvironment _environment = null;
    private TemplateHeaderFooter _template = null;
    private LicenceCoreData _licence = null;
    private float _pageWidth = 0;
    private float _dpi = 0;
    private Report _report = null;
    private ReportCollection _collection = null;
    private ReportCollectionSetting _setting = null;
    private Project _project = null;
    private bool _protocollViewMode = false;
    private int _currentPageNumberInPage = 1;
    private int _totalPagesInReport = 1;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;

    public SubReport_PageFooter(CurrentUserEnvironment aEnvironment, TemplateHeaderFooter aTemplate, LicenceCoreData aLicence, float aPageWidth, float aDpi, Report aReport,
      ReportCollection aCollection, ReportCollectionSetting aSetting, Project aProject, bool aProtocollViewMode, int aCurrentPageNumberInPage = 1, int aTotalPagesInReport = 1)
    {
      InitializeComponent();

      this._environment = aEnvironment;
      this._template = aTemplate;
      this._licence = aLicence;
      this._pageWidth = aPageWidth;
      this._dpi = aDpi;
      this._report = aReport;
      this._collection = aCollection;
      this._setting = aSetting;
      this._project = aProject;
      this._protocollViewMode = aProtocollViewMode;
      this._currentPageNumberInPage = aCurrentPageNumberInPage;
      this._totalPagesInReport = aTotalPagesInReport;
    }

    /// <summary>
    /// Returns true on success. On failure aStatus is ErrorLoadingTemplate, the error is logged and
    /// rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      aStatus = Status_PrintEngine.NoError;

      try
      {
        TemplateHeaderFooterFields lFields = new TemplateHeaderFooterFields(this._project, this._collection, this._setting, this._report, this._licence);
        if (this._template != null)
        {
          SubReportLayout.LoadTemplateLayout(this, this._template.TemplateXML);
          if (!this._template.IsPhenixTemplate)
          {
            SubReportLayout.LocalizeReport(this, this._setting);
          }

          this._template.Fields = lFields;
        }
        else
        {
          // Without a template the footer holds the licence line and the page number.
          XRLabel lLicenceLabel = new XRLabel();
          lLicenceLabel.Name = "xrLabelFooter_Licence";
          lLicenceLabel.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + nameof(TemplateHeaderFooterFields.LicenceWithLeadingText) + "]"));
          XRPageInfo lPageInfo = new XRPageInfo();
          lPageInfo.Name = "xrPageInfoFooter";
          this.Detail.Controls.AddRange(new XRControl[] { lLicenceLabel, lPageInfo });
        }

        SubReportLayout.SetPageNumbers(this, this._currentPageNumberInPage, this._totalPagesInReport);
        this.DataSource = new List<TemplateHeaderFooterFields> { lFields };

        // The caller's width and Dpi win over those of the layout, so all sections line up.
        this.PageWidth = (int)this._pageWidth;
        this.Dpi = this._dpi;
      }
      catch (Exception)
      {
        this._environment.Log(Log.ErrorLogLevel.eError, this, "Error while loading HeaderFooterTemplate for the footer from TemplateId: " + this._template?.TemplateID);
        aStatus = Status_PrintEngine.ErrorLoadingTemplate;
        throw;
      }

      return true;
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
