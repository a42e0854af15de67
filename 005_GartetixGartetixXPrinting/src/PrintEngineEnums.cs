namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Result of preparing a report section. OK and NoError are the same good status: the sections
  /// start with NoError, the callers check for OK.
  /// </summary>
  public enum Status_PrintEngine
  {
    OK = 0,
    NoError = OK,
    ErrorLoadingTemplate,
    ErrorGettingContentDataTable
  }

  /// <summary>
  /// Outcome of refreshing a template of a report collection setting. The name is also the end of
  /// the resource key "Status_ReportCollectionSettingTemplateRefresh_" + name.
  /// </summary>
  public enum Status_ReportCollectionSettingTemplateRefresh
  {
    TemplateNotFound,
    OtherErrors
  }

  /// <summary>
  /// Output the sections are prepared for.
  /// </summary>
  public enum PrintType
  {
    Undefined,
    Pdf
  }

  /// <summary>
  /// Entity a print run belongs to.
  /// </summary>
  public enum PrintEntity
  {
    Undefined
  }

  /// <summary>
  /// Whether a report item section shows a report item or a sub item.
  /// </summary>
  public enum XRReportReportItemType
  {
    XRReportReportItem,
    SubReport
  }
}
