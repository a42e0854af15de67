using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report section with the core data of a report (project, collection, meeting). Call
  /// PrepareSubReport before printing. It loads the stored layout and binds the core data fields;
  /// the texts of a template that is not a Phenix template are localized like in
  /// SubReport_Participants.
  /// </summary>
  public class SubReport_ReportCoreData : DevExpress.XtraReports.UI.XtraReport
  {
    private TemplateReportCoreData _template = null;
    private Report _report = null;
    private PrintType _printType = PrintType.Undefined;
    private ReportCollectionSetting _setting = null;
    private CurrentUserEnvironment _environment = null;
    private bool _printEmptyAreas = false;
    private float _zoomFactor = 1;
    private DevExpress.XtraReports.UI.DetailBand Detail;
    private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
    private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;

    public SubReport_ReportCoreData(CurrentUserEnvironment aEnvironment, TemplateReportCoreData aTemplate, Report aReport, PrintType aPrintType, ReportCollectionSetting aSetting, bool aPrintEmptyAreas, float aZoomFactor)
    {
      InitializeComponent();

      this._environment = aEnvironment;
      this._template = aTemplate;
      this._report = aReport;
      this._printType = aPrintType;
      this._setting = aSetting;
      this._printEmptyAreas = aPrintEmptyAreas;
      this._zoomFactor = aZoomFactor;
    }

    /// <summary>
    /// Returns true on success. A Phenix template is bound to the fields the caller set on the
    /// template; any other template gets the same fields made here. The page width is scaled by the
    /// zoom factor. On failure aStatus is ErrorLoadingTemplate, the error is logged and rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      aStatus = Status_PrintEngine.NoError;

      try
      {
        SubReportLayout.LoadTemplateLayout(this, this._template.TemplateXML);

        TemplateReportCoreDataFields lFields = this._template.Fields;
        if (!this._template.IsPhenixTemplate)
        {
          SubReportLayout.LocalizeReport(this, this._setting);
        }

        if (lFields == null)
        {
          ReportCollection lCollection = this._report.ReportCollection;
          lFields = new TemplateReportCoreDataFields(lCollection.Folder.Project, lCollection, this._report, this._report.DocumentNumberInPlainText(), this._printEmptyAreas,
            this._setting.CultureInfoForPrinting);
        }

        this.DataSource = new List<TemplateReportCoreDataFields> { lFields };
        this.PageWidth = XControllerXtraReportLoad.ApplyUserScalingFactorToPageWidth(this._zoomFactor, this.PageWidth);
        this.PrintingSystem.Document.ScaleFactor = this._zoomFactor;
      }
      catch (Exception)
      {
        this._environment.Log(Log.ErrorLogLevel.eError, this, "Error while loading ReportCoreDataTemplate from TemplateId: " + this._template?.TemplateID);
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
