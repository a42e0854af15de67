using System.ComponentModel;
using System.Xml;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// What the report sections share with SubReport_Participants: a detail band on a custom page at
  /// 254 dpi, loading a template layout, localizing the texts of its Gartetix 7 controls, and
  /// reporting the status of the preparation.
  /// </summary>
  public abstract class SubReportBase : DevExpress.XtraReports.UI.XtraReport
  {
    protected CurrentUserEnvironment _environment = null;
    protected ReportCollectionSetting _setting = null;
    protected DevExpress.XtraReports.UI.DetailBand Detail;

    protected SubReportBase(CurrentUserEnvironment aEnvironment, ReportCollectionSetting aSetting, int aPageWidth)
    {
      this._environment = aEnvironment;
      this._setting = aSetting;
      this.Detail = new DevExpress.XtraReports.UI.DetailBand();
      ((ISupportInitialize)(this)).BeginInit();
      this.Detail.Dpi = 254F;
      this.Detail.Name = "Detail";
      this.Bands.Add(this.Detail);
      this.Dpi = 254F;
      this.Margins = new DevExpress.Drawing.DXMargins(0F, 0F, 0F, 0F);
      this.PageHeight = 2794;
      this.PageWidth = aPageWidth;
      this.PaperKind = DevExpress.Drawing.Printing.DXPaperKind.Custom;
      this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
      ((ISupportInitialize)(this)).EndInit();
    }

    /// <summary>
    /// Runs aPrepare and gives its status; true only for the good status. When aPrepare throws,
    /// aFailureMessage is logged, aStatus is aFailureStatus and the exception is rethrown, as in
    /// SubReport_Participants.
    /// </summary>
    protected bool Prepare(out Status_PrintEngine aStatus, Status_PrintEngine aFailureStatus, string aFailureMessage, Func<Status_PrintEngine> aPrepare)
    {
      aStatus = Status_PrintEngine.NoError;

      try
      {
        aStatus = aPrepare();
      }
      catch (Exception)
      {
        this._environment.Log(Log.ErrorLogLevel.eError, this, aFailureMessage);
        aStatus = aFailureStatus;
        throw;
      }

      return aStatus == Status_PrintEngine.OK;
    }

    /// <summary>
    /// Loads the stored layout of the template the way SubReport_Participants does (malformed XML
    /// throws), then localizes it unless it is a Phenix template.
    /// </summary>
    protected void LoadTemplate(TemplateXBase aTemplate)
    {
      using (System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream())
      {
        using (XmlWriter lXmlWriter = XmlWriter.Create(lMemoryStream))
        {
          XmlDocument lXmlDoc = new XmlDocument();
          lXmlDoc.LoadXml(aTemplate.TemplateXML);
          lXmlDoc.WriteTo(lXmlWriter);
          lXmlWriter.Flush();
          lMemoryStream.Position = 0;
          this.LoadLayoutFromXml(lMemoryStream);
        }
      }

      if (!aTemplate.IsPhenixTemplate)
      {
        this.LocalizeBands(this);
      }
    }

    /// <summary>
    /// Localizes every control of the bands (detail reports included) that carries the Gartetix 7
    /// marker binding: the text stored for the print language is used and its binding removed;
    /// without one, the resource keyed by the control name is used when it exists.
    /// </summary>
    private void LocalizeBands(XtraReportBase aReport)
    {
      foreach (Band lBand in aReport.Bands)
      {
        if (lBand is XtraReportBase lDetailReport)
        {
          this.LocalizeBands(lDetailReport);
        }

        this.LocalizeControls(lBand.Controls);
      }
    }

    private void LocalizeControls(XRControlCollection aControls)
    {
      foreach (XRControl lControl in aControls)
      {
        if (lControl.ExpressionBindings.Any(s => s.EventName == "expression_Gartetix.GartetixX.Localization"))
        {
          string lPropertyName;
          switch (this._setting.PrintLanguage)
          {
            case PrintLanguage.German:
              lPropertyName = "gartetixX_German";
              break;
            case PrintLanguage.French:
              lPropertyName = "gartetixX_French";
              break;
            case PrintLanguage.Italian:
              lPropertyName = "gartetixX_Italian";
              break;
            default:
              lPropertyName = "gartetixX_English";
              break;
          }

          ExpressionBinding lLocalizationBinding = lControl.ExpressionBindings.FirstOrDefault(s => s.PropertyName == lPropertyName);
          if (lLocalizationBinding != null)
          {
            lControl.Text = lLocalizationBinding.Expression;
            lControl.ExpressionBindings.Remove(lLocalizationBinding);
          }
          else
          {
            lControl.Text = ProLocalization.resMan.GetString(lControl.Name, this._setting.CultureInfoForPrinting) ?? lControl.Text;
          }
        }

        this.LocalizeControls(lControl.Controls);
      }
    }

    /// <summary>
    /// Gives the page info controls below aParent their text, "{0} / {1}" unless the layout sets a
    /// TextFormatString: {0} is the page number, {1} the page count.
    /// </summary>
    protected static void SetPageNumbers(XRControl aParent, int aPageNumber, int aPageCount)
    {
      foreach (XRControl lControl in aParent is XtraReportBase lReport ? lReport.Bands.Cast<XRControl>() : aParent.Controls)
      {
        if (lControl is XRPageInfo lPageInfo)
        {
          lPageInfo.Text = string.Format(string.IsNullOrEmpty(lPageInfo.TextFormatString) ? "{0} / {1}" : lPageInfo.TextFormatString, aPageNumber, aPageCount);
        }

        SetPageNumbers(lControl, aPageNumber, aPageCount);
      }
    }
  }
}
