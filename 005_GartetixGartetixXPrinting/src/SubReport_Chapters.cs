using DevExpress.XtraReports.UI;
using DevExpress.XtraRichEdit;
using Gartetix.GartetixX.Data;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Chapter title section of a report. Call PrepareSubReport before printing. It loads the layout
  /// of the chapter template and binds the chapter fields. Without a chapter template the title
  /// prints in a single label bound to [ChapterComplete].
  /// </summary>
  public class SubReport_Chapters : SubReportBase
  {
    private TemplateChapter _templateChapter = null;
    private bool _printChapterTitle = true;
    private bool _prepareForProtocollView = false;
    private int _chapterId = 0;

    public SubReport_Chapters(CurrentUserEnvironment aEnvironment, RichEditDocumentServer aRichEditDocumentServer, TemplateChapter aTemplateChapter, TemplateReportItemChain aTemplateReportItemChain,
      Chapter aChapter, Report aReport, bool aIsSubChapter, float aWidth, PrintType aPrintType, ReportCollectionSetting aSetting, bool aPrintChapterTitle, bool aStartNewPage,
      bool aPrintEmptyAreas, bool aPrepareForProtocollView, int aChapterId)
      : base(aEnvironment, aSetting, (int)aWidth)
    {
      this._templateChapter = aTemplateChapter;
      this._printChapterTitle = aPrintChapterTitle;
      this._prepareForProtocollView = aPrepareForProtocollView;
      this._chapterId = aChapterId;
    }

    /// <summary>
    /// Returns true on success. The chapter is read by its id; a chapter not found gives
    /// ErrorGettingContentDataTable and false. The title is
    /// left out when it is not to be printed or the setting says not to print chapter titles. A
    /// template that fails to load gives ErrorLoadingTemplate; the error is logged and rethrown.
    /// </summary>
    public bool PrepareSubReport(Entities aContext, out Status_PrintEngine aStatus, bool aLoadChapter)
    {
      return this.Prepare(out aStatus, Status_PrintEngine.ErrorLoadingTemplate, "Error while loading ChapterTemplate from TemplateId: " + this._templateChapter?.TemplateID, () =>
      {
        int lPageWidth = this.PageWidth;
        Chapter lChapter = aContext.Chapters.FirstOrDefault(s => s.ChapterID == this._chapterId);
        if (lChapter == null)
        {
          this._environment.Log(Log.ErrorLogLevel.eError, this, "Chapter not found for ChapterId: " + this._chapterId);
          return Status_PrintEngine.ErrorGettingContentDataTable;
        }

        if (this._templateChapter != null)
        {
          this.LoadTemplate(this._templateChapter);
        }
        else
        {
          XRLabel lTitleLabel = new XRLabel();
          lTitleLabel.Name = "xrLabelChapter_ChapterComplete";
          lTitleLabel.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + nameof(TemplateChapterFields.ChapterComplete) + "]"));
          this.Detail.Controls.Add(lTitleLabel);
        }

        this.Detail.Visible = this._printChapterTitle && !this._setting.DoNotPrintChapterTitle;
        this.DataSource = new List<TemplateChapterFields> { new TemplateChapterFields(lChapter, this._prepareForProtocollView, this._setting.CultureInfoForPrinting) };
        this.PageWidth = lPageWidth;
        return Status_PrintEngine.NoError;
      });
    }
  }
}
