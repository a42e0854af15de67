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
    public class DXFont : IDisposable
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

        public bool Bold => (this.Style & DXFontStyle.Bold) != 0;

        public bool Italic => (this.Style & DXFontStyle.Italic) != 0;

        public bool Underline => (this.Style & DXFontStyle.Underline) != 0;

        public bool Strikeout => (this.Style & DXFontStyle.Strikeout) != 0;

        public void Dispose()
        {
        }

        public override string ToString() => this.Name + ", " + this.Size + "pt, " + this.Style;
    }
}

namespace DevExpress.Drawing
{
    /// <summary>Page margins (left, right, top, bottom) in report units.</summary>
    public class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
            this.Left = left;
            this.Right = right;
            this.Top = top;
            this.Bottom = bottom;
        }

        public float Left { get; set; }

        public float Right { get; set; }

        public float Top { get; set; }

        public float Bottom { get; set; }
    }
}

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind
    {
        Custom = 0,
        Letter = 1,
        A4 = 9
    }
}
