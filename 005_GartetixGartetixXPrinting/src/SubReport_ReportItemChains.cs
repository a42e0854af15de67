using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Report item section: the rows of the given report items, or, without items, the column
  /// header of the item chain. Call PrepareSubReport before printing. It loads the layout of the
  /// item chain template and binds one TemplateReportItemChainFields row per item.
  /// </summary>
  public class SubReport_ReportItemChains : SubReportBase
  {
    private TemplateReportItemChain _template = null;
    private List<ReportItem> _reportItems = null;
    private XRReportReportItemType _reportItemType = XRReportReportItemType.XRReportReportItem;
    private bool _prepareForProtocollView = false;
    private bool _printItemContent = true;
    private DevExpress.XtraReports.UI.ReportHeaderBand ReportHeader;

    /// <summary>
    /// aReportItems null gives the header of the chain only.
    /// </summary>
    public SubReport_ReportItemChains(CurrentUserEnvironment aEnvironment, RichEditDocumentServer aRichEditDocumentServer, TemplateReportItemChain aTemplate, List<ReportItem> aReportItems,
      XRReportReportItemType aReportItemType, Report aOriginReport, bool aPrepareForProtocollView, float aWidth, PrintType aPrintType, ReportCollectionSetting aSetting,
      bool aPrintItemContent, bool aShowEmptyAttributes)
      : base(aEnvironment, aSetting, (int)aWidth)
    {
      this._template = aTemplate;
      this._reportItems = aReportItems;
      this._reportItemType = aReportItemType;
      this._prepareForProtocollView = aPrepareForProtocollView;
      this._printItemContent = aPrintItemContent;
      this.ReportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
      this.ReportHeader.Dpi = 254F;
      this.ReportHeader.Name = "ReportHeader";
      this.Bands.Add(this.ReportHeader);
    }

    /// <summary>
    /// Returns true on success. Code and short text print in the setting's font for items, or for
    /// sub items when the section shows a sub item. The content is left out when it is not to be
    /// printed or the setting says so. On failure aStatus is ErrorLoadingTemplate, the error is
    /// logged and rethrown.
    /// </summary>
    public bool PrepareSubReport(out Status_PrintEngine aStatus)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorLoadingTemplate, "Error while loading ReportItemChainTemplate from TemplateId: " + this._template?.TemplateID, () =>
      {
        int lPageWidth = this.PageWidth;
        this.LoadTemplate(this._template);

        DXFont lShortAndCodeFont = null;
        if (this._reportItemType == XRReportReportItemType.SubReport && !String.IsNullOrWhiteSpace(this._setting.Font_SubItem_ShortAndCode_FontName))
        {
          lShortAndCodeFont = new DXFont(this._setting.Font_SubItem_ShortAndCode_FontName, this._setting.Font_SubItem_ShortAndCode_Size);
        }
        else if (this._reportItemType == XRReportReportItemType.XRReportReportItem && !String.IsNullOrWhiteSpace(this._setting.Font_ShortAndCode_FontName))
        {
          lShortAndCodeFont = new DXFont(this._setting.Font_ShortAndCode_FontName, this._setting.Font_ShortAndCode_Size);
        }

        // The header labels need no item, so the header gets one row without an item.
        List<TemplateReportItemChainFields> lRows = this._reportItems == null
          ? new List<TemplateReportItemChainFields> { new TemplateReportItemChainFields(null, this._prepareForProtocollView, this._setting.CultureInfoForPrinting) }
          : this._reportItems.Select(s => new TemplateReportItemChainFields(s, this._prepareForProtocollView, this._setting.CultureInfoForPrinting)).ToList();
        this.HandleItemControls(this.Detail.Controls, lRows[0], lShortAndCodeFont);

        this.ReportHeader.Visible = this._reportItems == null;
        this.Detail.Visible = this._reportItems != null;
        this.DataSource = lRows;
        this.PageWidth = lPageWidth;
        return Status_PrintEngine.NoError;
      });
    }

    /// <summary>
    /// Finds the item controls by their bound field, as TemplateReportItemChainFields names them,
    /// and sets the code and short text font and the content visibility.
    /// </summary>
    private void HandleItemControls(XRControlCollection aControls, TemplateReportItemChainFields aFields, DXFont aShortAndCodeFont)
    {
      foreach (XRControl lControl in aControls)
      {
        ExpressionBinding lBinding = lControl.ExpressionBindings.FirstOrDefault(s => s.EventName == "BeforePrint");
        string lControlName = aFields.SetTemplateControlNameByExpression(lBinding);
        if (aShortAndCodeFont != null && (lControlName == "xrLabelReportItem_LabelShort" || lControlName == "xrLabelReportItem_LabelChainVersion"))
        {
          lControl.Font = aShortAndCodeFont;
        }
        else if (lControlName == "xrRichTextReportItem_Content")
        {
          lControl.Visible = this._printItemContent && !this._setting.DoNotPrintItemContent;
        }

        this.HandleItemControls(lControl.Controls, aFields, aShortAndCodeFont);
      }
    }
  }
}
