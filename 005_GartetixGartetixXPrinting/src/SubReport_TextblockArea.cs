using System.Data.Entity;
using DevExpress.Drawing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Text block area of a report: the default text blocks of the report's collection at one
  /// position, each printed as rich text. Call PrepareSubReport before printing.
  /// </summary>
  public class SubReport_TextblockArea : SubReportBase
  {
    private Report _report = null;
    private TextblockPosition _position;
    private bool _printEmptyAreas = false;

    public SubReport_TextblockArea(CurrentUserEnvironment aEnvironment, Report aReport, TextblockPosition aPosition, bool aPrintEmptyAreas, ReportCollectionSetting aSetting,
      float aLeftOffset, float aTopOffset, float aWidth, RichEditDocumentServer aRichEditDocumentServer, ReportCollection aCollection, bool aPrepareForProtocollView = false)
      : base(aEnvironment, aSetting, 1760)
    {
      this._report = aReport;
      this._position = aPosition;
      this._printEmptyAreas = aPrintEmptyAreas;
    }

    /// <summary>
    /// Returns true on success. The text blocks are the report collection's default text blocks at
    /// the position, read from the database. They print in the setting's text font. Without text blocks the area stays empty unless empty
    /// areas are printed. On failure aStatus is ErrorGettingContentDataTable, the error is logged
    /// and rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus, List<ReportCollectionDefaultTextblock> aTextblocks, DXFont aFont)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorGettingContentDataTable, "Error while loading the " + this._position + " text blocks of ReportId: " + this._report?.ReportID, () =>
      {
        List<ReportCollectionDefaultTextblock> lTextblocks = aContext.ReportCollectionDefaultTextblocks.Include(s => s.TextBlockTemplate)
          .Where(s => s.ReportCollectionID == this._report.ReportCollectionID && s.ReportTextBlockPosition == this._position)
          .OrderBy(s => s.ReportCollectionDefaultTextblockID).ToList();

        DXFont lFont = null;
        if (!String.IsNullOrWhiteSpace(this._setting.Font_TextAndHeader_FontName))
        {
          lFont = new DXFont(this._setting.Font_TextAndHeader_FontName, this._setting.Font_TextAndHeader_Size);
        }

        foreach (ReportCollectionDefaultTextblock lTextblock in lTextblocks)
        {
          XRRichText lRichText = new XRRichText();
          lRichText.Name = "xrRichTextTextblock_" + lTextblock.TextBlockTemplateID;
          lRichText.Rtf = lTextblock.TextBlockTemplate.ContentRTF;
          lRichText.Text = lTextblock.TextBlockTemplate.ContentText;
          if (lFont != null)
          {
            lRichText.Font = lFont;
          }

          this.Detail.Controls.Add(lRichText);
        }

        this.Detail.Visible = lTextblocks.Any() || this._printEmptyAreas;
        return Status_PrintEngine.NoError;
      });
    }
  }
}
