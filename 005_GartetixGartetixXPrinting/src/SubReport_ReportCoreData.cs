using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report section with the core data of a report (project, collection, meeting). Call
  /// PrepareSubReport before printing. It loads the stored layout and binds the core data fields;
  /// the texts of a template that is not a Phenix template are localized like in
  /// SubReport_Participants.
  /// </summary>
  public class SubReport_ReportCoreData : SubReportBase
  {
    private TemplateReportCoreData _template = null;
    private Report _report = null;
    private bool _printEmptyAreas = false;
    private float _zoomFactor = 1;

    public SubReport_ReportCoreData(CurrentUserEnvironment aEnvironment, TemplateReportCoreData aTemplate, Report aReport, PrintType aPrintType, ReportCollectionSetting aSetting, bool aPrintEmptyAreas, float aZoomFactor)
      : base(aEnvironment, aSetting, 1760)
    {
      this._template = aTemplate;
      this._report = aReport;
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
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorLoadingTemplate, "Error while loading ReportCoreDataTemplate from TemplateId: " + this._template?.TemplateID, () =>
      {
        this.LoadTemplate(this._template);

        TemplateReportCoreDataFields lFields = this._template.Fields;
        if (lFields == null)
        {
          ReportCollection lCollection = this._report.ReportCollection;
          lFields = new TemplateReportCoreDataFields(lCollection.Folder.Project, lCollection, this._report, this._report.DocumentNumberInPlainText(), this._printEmptyAreas,
            this._setting.CultureInfoForPrinting);
        }

        this.DataSource = new List<TemplateReportCoreDataFields> { lFields };
        this.PageWidth = XControllerXtraReportLoad.ApplyUserScalingFactorToPageWidth(this._zoomFactor, this.PageWidth);
        this.PrintingSystem.Document.ScaleFactor = this._zoomFactor;
        return Status_PrintEngine.NoError;
      });
    }
  }
}
