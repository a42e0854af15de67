using System.Xml;
using DevExpress.XtraReports.UI;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;

namespace Gartetix.GartetixX.Printing
{
  /// <summary>
  /// Steps the report sections share with SubReport_Participants: loading a template layout and
  /// localizing the texts of its Gartetix 7 controls.
  /// </summary>
  internal static class SubReportLayout
  {
    /// <summary>
    /// Loads the stored layout XML into the report, the way SubReport_Participants does.
    /// Malformed XML throws.
    /// </summary>
    internal static void LoadTemplateLayout(XtraReport aReport, string aTemplateXML)
    {
      using (System.IO.MemoryStream lMemoryStream = new System.IO.MemoryStream())
      {
        using (XmlWriter lXmlWriter = XmlWriter.Create(lMemoryStream))
        {
          XmlDocument lXmlDoc = new XmlDocument();
          lXmlDoc.LoadXml(aTemplateXML);
          lXmlDoc.WriteTo(lXmlWriter);
          lXmlWriter.Flush();
          lMemoryStream.Position = 0;
          aReport.LoadLayoutFromXml(lMemoryStream);
        }
      }
    }

    /// <summary>
    /// Localizes every control of the report's bands (detail reports included) that carries the
    /// Gartetix 7 marker binding: the text stored for the print language is used and its binding
    /// removed; without one, the resource keyed by the control name is used when it exists.
    /// </summary>
    internal static void LocalizeReport(XtraReportBase aReport, ReportCollectionSetting aSetting)
    {
      foreach (Band lBand in aReport.Bands)
      {
        if (lBand is XtraReportBase lDetailReport)
        {
          LocalizeReport(lDetailReport, aSetting);
        }

        LocalizeControls(lBand.Controls, aSetting);
      }
    }

    private static void LocalizeControls(XRControlCollection aControls, ReportCollectionSetting aSetting)
    {
      foreach (XRControl lControl in aControls)
      {
        if (lControl.ExpressionBindings.Any(s => s.EventName == "expression_Gartetix.GartetixX.Localization"))
        {
          string lPropertyName;
          switch (aSetting.PrintLanguage)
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
            lControl.Text = ProLocalization.resMan.GetString(lControl.Name, aSetting.CultureInfoForPrinting) ?? lControl.Text;
          }
        }

        LocalizeControls(lControl.Controls, aSetting);
      }
    }

    /// <summary>
    /// Gives the page info controls of the report their text, "{0} / {1}" unless the layout sets a
    /// TextFormatString: {0} is the page number, {1} the page count.
    /// </summary>
    internal static void SetPageNumbers(XRControl aParent, int aPageNumber, int aPageCount)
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
