// Stand-in for DevExpress.Drawing (DevExpress cross-platform drawing types used by XtraReports).
// DevExpress is not served by NuGet; this file holds only the members the GartetixX code calls.
using System;

namespace DevExpress.Drawing
{
    /// <summary>Font style flags of a DXFont.</summary>
    [Flags]
    public enum DXFontStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    /// <summary>A font described by name, size in points and style.</summary>
    public class DXFont
    {
        public DXFont(string name, float size, DXFontStyle style = DXFontStyle.Regular)
        {
            this.Name = name;
            this.Size = size;
            this.Style = style;
        }

        public string Name { get; }

        public float Size { get; }

        public DXFontStyle Style { get; }
    }

    /// <summary>Page margins (left, right, top, bottom) in report units; the stand-in lays nothing out, so it keeps no value.</summary>
    public class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
        }
    }
}

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind
    {
        Custom = 0
    }
}
