using Gartetix.GartetixX.Localization;
using System;
using System.Globalization;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Supplies the texts of one report item for the item rows of a template, plus localized column
/// header labels.
/// </summary>
public class TemplateReportItemChainFields : TemplateFieldsBase
{
    private const string TemplateControlName_ReportItem_ChainVersion = "xrLabelReportItem_LabelChainVersion";
    private const string TemplateControlName_ReportItem_Short = "xrLabelReportItem_LabelShort";
    private const string TemplateControlName_ReportItem_Status = "xrLabelReportItem_LabelStatus";
    private const string TemplateControlName_ReportItem_Version = "xrLabelReportItem_LabelVersion";
    private const string TemplateControlName_ReportItem_Content = "xrRichTextReportItem_Content";

    private ReportItem _reportItem = null;
    private bool _disposed = false;

    /// <summary>
    /// .ctor
    /// </summary>
    /// <param name="aReportItem">The report item.</param>
    /// <param name="aPrepareForProtocolView">indicates if the template should be prepared for protocols view</param>
    /// <param name="aCultureInfo">The requested culture info.</param>
    public TemplateReportItemChainFields(ReportItem aReportItem, bool aPrepareForProtocolView = false, CultureInfo aCultureInfo = null)
    {
        // The item must not be null, because every value getter reads it without a check. After
        // Dispose those getters throw NullReferenceException.
        _reportItem = aReportItem;
        this.CultureInfo = aCultureInfo;
        ForProtocolView = aPrepareForProtocolView;
    }
    /// <summary>
    /// Gets the report item code.
    /// </summary>
    /// <value>
    /// The report item code.
    /// </value>
    public string ReportItemCode
    {
        get
        {
            // The formatted code, status and version texts are taken from ReportItem as they are;
            // no formatting happens here.
            return _reportItem.ReportItemCodeFormatted;
        }
    }

    /// <summary>
    /// Gets the short.
    /// </summary>
    /// <value>
    /// The short.
    /// </value>
    public string Short
    {
        get
        {
            return _reportItem.ReportItemShort;
        }
    }

    /// <summary>
    /// Gets the status.
    /// </summary>
    /// <value>
    /// The status.
    /// </value>
    public string Status
    {
        get
        {
            return _reportItem.StatusDate_FormattedForReport;
        }
    }

    /// <summary>
    /// Gets the version.
    /// </summary>
    /// <value>
    /// The version.
    /// </value>
    public string Version
    {
        get
        {
            return _reportItem.ReportItemVersion_FormattedForReport;
        }
    }

    /// <summary>
    /// Gets the content rtf.
    /// </summary>
    /// <value>
    /// The content rtf.
    /// </value>
    public string ContentRtf
    {
        get
        {
            return _reportItem.ReportItemContentRTF;
        }
    }

    /// <summary>
    /// Gets the header label item.
    /// </summary>
    /// <value>
    /// The header label item.
    /// </value>
    public string HeaderLabel_Item
    {
        get
        {
            // Header labels use resource keys named after the header controls. They have no entry
            // in SetTemplateControlNameByExpression, so binding them gives an empty control name.
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelVersion", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label text.
    /// </summary>
    /// <value>
    /// The header label text.
    /// </value>
    public string HeaderLabel_Text
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelShort", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label reposonsible abbreviated.
    /// </summary>
    /// <value>
    /// The header label reposonsible abbreviated.
    /// </value>
    public string HeaderLabel_ReposonsibleAbbreviated
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelIsResponsible", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label involved.
    /// </summary>
    /// <value>
    /// The header label involved.
    /// </value>
    public string HeaderLabel_Involved
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelInvolved", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label due date.
    /// </summary>
    /// <value>
    /// The header label due date.
    /// </value>
    public string HeaderLabel_DueDate
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelDueDate", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label attribute.
    /// </summary>
    /// <value>
    /// The header label attribute short.
    /// </value>
    public string HeaderLabel_AttributeShort
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelAttributeShort", this.CultureInfo);
        }
    }

    /// <summary>
    /// Gets the header label attribute.
    /// </summary>
    /// <value>
    /// The header label attribute long.
    /// </value>
    public string HeaderLabel_AttributeLong
    {
        get
        {
            return ProLocalization.resMan.GetString("xrLabelReportItemPageHeader_LabelAttributeLong", this.CultureInfo);
        }
    }

    #region IDisposable
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        // Releasing the item makes every value getter throw afterwards, while the label getters
        // keep working.
        _reportItem = null;

        _disposed = true;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Sets the name of the template control.
    /// </summary>
    /// <param name="aExpression">The a expression.</param>
    /// <returns></returns>
    public override string SetTemplateControlNameByExpression(DevExpress.XtraReports.UI.ExpressionBinding aExpression)
    {
        string result = string.Empty;
        string expression = (aExpression != null) ? aExpression.Expression : string.Empty;

        // Only exact "[PropertyName]" expressions match, and renaming a property stops existing
        // templates from matching it. Unmatched expressions return string.Empty.
        if (!string.IsNullOrEmpty(expression) && expression.StartsWith("[") && expression.EndsWith("]"))
        {
            // The item code is bound to the control whose name ends in ChainVersion, which is
            // separate from the control for Version.
            if (expression == "[" + nameof(this.ReportItemCode) + "]")
            {
                result = TemplateControlName_ReportItem_ChainVersion;
            }
            else if (expression == "[" + nameof(this.Short) + "]")
            {
                result = TemplateControlName_ReportItem_Short;
            }
            else if (expression == "[" + nameof(this.Status) + "]")
            {
                result = TemplateControlName_ReportItem_Status;
            }
            else if (expression == "[" + nameof(this.Version) + "]")
            {
                result = TemplateControlName_ReportItem_Version;
            }
            else if (expression == "[" + nameof(this.ContentRtf) + "]")
            {
                result = TemplateControlName_ReportItem_Content;
            }
        }
        return result;
    }
    #endregion
}
