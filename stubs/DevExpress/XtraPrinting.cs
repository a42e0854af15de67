// Stand-in for DevExpress.XtraPrinting (the DevExpress printing system behind XtraReports).
// DevExpress is not served by NuGet; this file holds only the members the GartetixX code calls, plus the
// printed-controls list that the stand-in's CreateDocument fills instead of rendering pages.
using System.Collections.Generic;

namespace DevExpress.XtraPrinting
{
    public enum TextAlignment
    {
        TopLeft
    }

    public enum ImageSizeMode
    {
        Squeeze
    }

    /// <summary>Padding of a control in the given dpi; the stand-in lays nothing out, so it keeps no value.</summary>
    public struct PaddingInfo
    {
        public PaddingInfo(int left, int right, int top, int bottom, float dpi)
        {
        }
    }

    public class PrintingSystemBase
    {
        public Document Document { get; } = new Document();
    }

    /// <summary>The created document: its scale factor and the controls printed by CreateDocument, in print order.</summary>
    public class Document
    {
        private List<PrintedBrick> _bricks = new List<PrintedBrick>();

        public float ScaleFactor { get; set; } = 1f;

        public IReadOnlyList<PrintedBrick> Bricks => this._bricks;

        internal void SetBricks(List<PrintedBrick> aBricks) => this._bricks = aBricks;
    }

    /// <summary>One printed control: its name, text and image as they were printed.</summary>
    public class PrintedBrick
    {
        internal PrintedBrick(string aControlName, string aText, System.Drawing.Image aImage)
        {
            this.ControlName = aControlName;
            this.Text = aText;
            this.Image = aImage;
        }

        public string ControlName { get; }

        public string Text { get; }

        public System.Drawing.Image Image { get; }
    }
}
