/*
 * Exposes a Chapter's short, long and complete texts as properties for report template
 * expressions, maps each bracketed chapter expression to a label control name, and holds optional
 * XRControlStyle objects that Dispose releases. The constructor stores the chapter that every text
 * property reads from. Once Dispose has cleared that reference, reading any of these properties
 * throws.
 */
using System;
using System.Globalization;
using DevExpress.XtraReports.UI;

namespace Gartetix.GartetixX.Data;

public class TemplateChapterFields : TemplateFieldsBase
{
    /// <summary>
    /// The chapter is stored as given, while the culture and the protocol-view flag go to
    /// properties inherited from the base class.
    /// </summary>
    public TemplateChapterFields(Chapter aChapter, bool aPrepareForProtocolView = false,
        CultureInfo? aCultureInfo = null)
    {
        this._chapter = aChapter;
        CultureInfo = aCultureInfo;
        ForProtocolView = aPrepareForProtocolView;
    }

    public string ChapterShort => _chapter.ChapterShort;
    public string ChapterLong => _chapter.ChapterLong;
    public string ChapterComplete => _chapter.ChapterComplete;
    public string ChapterCompleteWithoutBrackets => _chapter.ChapterCompleteWOBrackets;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The _disposed flag makes this run only once, so repeated calls return early. The chapter
    /// reference is dropped on the first call whatever the argument, but the styles are disposed
    /// only when disposing is true, as Dispose() passes.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        _chapter = null;

        if (disposing && XrControlStyle_ChapterLevel1 != null)
        {
            XrControlStyle_ChapterLevel1.Dispose();
            XrControlStyle_ChapterLevel1 = null;
        }

        if (disposing)
        {
            XrControlStyle_ChapterLevel2?.Dispose();
            XrControlStyle_ChapterLevel3?.Dispose();
            XrControlStyle_ChapterLevel4?.Dispose();
            XrControlStyle_ChapterLevel5AndBelow?.Dispose();
        }

        _disposed = true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "[ChapterLong]" gives "xrLabelChapter_ChapterLong"
    /// while "[chapterlong]" or "[ChapterLong] " give an empty string. A null binding or any
    /// unlisted expression also gives an empty string.
    /// </summary>
    public override string SetTemplateControlNameByExpression(ExpressionBinding aExpression)
    {
        var result = string.Empty;

        var expressionString = aExpression?.Expression ?? string.Empty;
        if (!string.IsNullOrEmpty(expressionString) &&
            expressionString.StartsWith("[")
            && expressionString.EndsWith("]")
           )
        {
            if ("[ChapterShort]" == expressionString)
            {
                result = "xrLabelChapter_ChapterShort";
            }
            else if ("[ChapterLong]" == expressionString)
            {
                result = "xrLabelChapter_ChapterLong";
            }
            else if ("[ChapterComplete]" == expressionString)
            {
                result = "xrLabelChapter_ChapterComplete";
            }
            else if ("[ChapterCompleteWithoutBrackets]" == expressionString)
            {
                result = "xrLabelChapter_ChapterCompleteWithoutBrackets";
            }
        }

        return result;
    }

    #region Fields

    /// <summary>
    /// Lists the same four expressions that SetTemplateControlNameByExpression recognises.
    /// </summary>
    public static readonly string[] AllChapterExpressions =
    {
        "[ChapterShort]", "[ChapterLong]", "[ChapterComplete]",
        "[ChapterCompleteWithoutBrackets]"
    };

    private Chapter _chapter;

    /// <summary>
    /// One style per chapter nesting depth, with level 5 and deeper sharing the last one; those
    /// that are set are disposed with this object.
    /// </summary>
    public XRControlStyle XrControlStyle_ChapterLevel1;
    public XRControlStyle XrControlStyle_ChapterLevel2;
    public XRControlStyle XrControlStyle_ChapterLevel3;
    public XRControlStyle XrControlStyle_ChapterLevel4;
    public XRControlStyle XrControlStyle_ChapterLevel5AndBelow;
    private bool _disposed;

    #endregion
}
