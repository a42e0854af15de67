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
  public class SubReport_PageHeader : SubReportBase
  {
    private LicenceCoreData _licence = null;
    private TemplateHeaderFooter _template = null;
    private float _dpi = 0;
    private Report _report = null;
    private ReportCollection _collection = null;
    private Project _project = null;
    private bool _printEmptyAreas = false;
    private int _currentPageNumberInPage = 1;
    private int _totalPagesInReport = 1;

    /// <summary>
    /// The page width and Dpi are the caller's, so all sections line up. Page info controls print
    /// aCurrentPageNumberInPage and aTotalPagesInReport.
    /// </summary>
    public SubReport_PageHeader(CurrentUserEnvironment aEnvironment, LicenceCoreData aLicence, TemplateHeaderFooter aTemplate, float aPageWidth, float aDpi, Report aReport,
      ReportCollection aCollection, Project aProject, bool aPrintEmptyAreas, ReportCollectionSetting aSetting, DXFont aFont = null, int aFirstPageNumber = 1,
      bool aPrepareForProtocollView = false, int aCurrentPageNumberInPage = 1, int aTotalPagesInReport = 1)
      : base(aEnvironment, aSetting, (int)aPageWidth)
    {
      this._licence = aLicence;
      this._template = aTemplate;
      this._dpi = aDpi;
      this._report = aReport;
      this._collection = aCollection;
      this._project = aProject;
      this._printEmptyAreas = aPrintEmptyAreas;
      this._currentPageNumberInPage = aCurrentPageNumberInPage;
      this._totalPagesInReport = aTotalPagesInReport;
    }

    /// <summary>
    /// Returns true on success. Unless empty areas are printed, a label whose text is empty at
    /// print time is left out. On failure aStatus is ErrorLoadingTemplate, the error is logged and
    /// rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorLoadingTemplate, "Error while loading HeaderFooterTemplate from TemplateId: " + this._template?.TemplateID, () =>
      {
        int lPageWidth = this.PageWidth;
        if (this._template != null)
        {
          this.LoadTemplate(this._template);
          SetPageNumbers(this, this._currentPageNumberInPage, this._totalPagesInReport);
          if (!this._printEmptyAreas)
          {
            foreach (XRControl lControl in this.Detail.Controls)
            {
              lControl.BeforePrint += xrControlEmpty_BeforePrint;
            }
          }

          this._template.Fields = new TemplateHeaderFooterFields(this._project, this._collection, this._setting, this._report, this._licence);
          this.DataSource = new List<TemplateHeaderFooterFields> { this._template.Fields };
        }

        // The layout's width and Dpi give way to the caller's.
        this.PageWidth = lPageWidth;
        this.Dpi = this._dpi;
        return Status_PrintEngine.NoError;
      });
    }

    private void xrControlEmpty_BeforePrint(object sender, System.ComponentModel.CancelEventArgs e)
    {
      XRControl lSender = (XRControl)sender;
      e.Cancel = lSender is XRLabel && String.IsNullOrWhiteSpace(lSender.Text);
    }
  }
}
