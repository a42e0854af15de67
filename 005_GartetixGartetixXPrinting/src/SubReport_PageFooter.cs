using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Page footer section of a report. Call PrepareSubReport before printing. It loads the layout of
  /// the header and footer template, binds the header and footer fields and prints the page number
  /// as "page x of y". Without a template it prints the licence line and the page number alone.
  /// </summary>
  public class SubReport_PageFooter : SubReportBase
  {
    private TemplateHeaderFooter _template = null;
    private LicenceCoreData _licence = null;
    private float _dpi = 0;
    private Report _report = null;
    private ReportCollection _collection = null;
    private Project _project = null;
    private int _currentPageNumberInPage = 1;
    private int _totalPagesInReport = 1;

    /// <summary>
    /// The page width and Dpi are the caller's, so all sections line up.
    /// </summary>
    public SubReport_PageFooter(CurrentUserEnvironment aEnvironment, TemplateHeaderFooter aTemplate, LicenceCoreData aLicence, float aPageWidth, float aDpi, Report aReport,
      ReportCollection aCollection, ReportCollectionSetting aSetting, Project aProject, bool aProtocollViewMode, int aCurrentPageNumberInPage = 1, int aTotalPagesInReport = 1)
      : base(aEnvironment, aSetting, (int)aPageWidth)
    {
      this._template = aTemplate;
      this._licence = aLicence;
      this._dpi = aDpi;
      this._report = aReport;
      this._collection = aCollection;
      this._project = aProject;
      this._currentPageNumberInPage = aCurrentPageNumberInPage;
      this._totalPagesInReport = aTotalPagesInReport;
    }

    /// <summary>
    /// Returns true on success. On failure aStatus is ErrorLoadingTemplate, the error is logged and
    /// rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorLoadingTemplate, "Error while loading HeaderFooterTemplate for the footer from TemplateId: " + this._template?.TemplateID, () =>
      {
        int lPageWidth = this.PageWidth;
        TemplateHeaderFooterFields lFields = new TemplateHeaderFooterFields(this._project, this._collection, this._setting, this._report, this._licence);
        if (this._template != null)
        {
          this.LoadTemplate(this._template);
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

        SetPageNumbers(this, this._currentPageNumberInPage, this._totalPagesInReport);
        this.DataSource = new List<TemplateHeaderFooterFields> { lFields };

        // The layout's width and Dpi give way to the caller's.
        this.PageWidth = lPageWidth;
        this.Dpi = this._dpi;
        return Status_PrintEngine.NoError;
      });
    }
  }
}
