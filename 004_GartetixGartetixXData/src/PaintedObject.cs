using Newtonsoft.Json;
using Gartetix.GartetixX.Constants;
using Gartetix.GartetixX.Tools;
using GartetixX.CoreDataHelper;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Gartetix.GartetixX.Data;

/// <summary>
/// Object that contains Size and Locationinformations.
/// </summary>
public class PaintedObject : IDisposable
{
    /// <summary>
    /// The number of lines in the content. E.g. for multi-option buttons that are stacked vertically.
    /// </summary>
    public int LinesInContent
    {
        get;
        set;
    } = 1;

    /// <summary>
    /// default constructor.
    /// </summary>
    public PaintedObject(string aName, SizeF aSizeF, PointF aPointF, FoldPanelControlType aControlType = FoldPanelControlType.NoneVisible, bool aBoundDataSourceIsEmpty = false, Font aAdditionalFont = null, int aLinesInContent = 1)
    {
        this.Name = aName;
        this.SizeF = aSizeF;
        this.LocationF = aPointF;
        this.ControlType = aControlType;
        this.BoundDataSourceIsEmpty = aBoundDataSourceIsEmpty;
        this.AdditionalFont = aAdditionalFont;
        this.LinesInContent = aLinesInContent;
    }

    /// <summary>
    /// Name of INSTANCE
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Type of the instance control.
    /// </summary>
    public FoldPanelControlType ControlType { get; set; }

    /// <summary>
    /// Indicates if the type of BaseFoldPanel BoundDataSource Properties,(e.g. : StaticFoldPanel.GartetixPartnerContactControl : BaseFoldPanel.BoundDataSource);
    /// can hold an object(true) or the object is emtpy(false)
    /// </summary>
    public bool BoundDataSourceIsEmpty
    {
        get;
        set;
    }

    /// <summary>
    /// Font if other font used than this.Font(Could be : this.GlobalFontForFoldPanels)
    /// </summary>
    public Font AdditionalFont { get; set; }

    /// <summary>
    /// Size
    /// </summary>
    public SizeF SizeF { get; set; }

    /// <summary>
    /// Location
    /// </summary>
    public PointF LocationF { get; set; }

    /// <summary>
    /// RectangleF
    /// </summary>
    public RectangleF RectangleF
    {
        get { return new RectangleF(LocationF, SizeF); }
    }

    /// <summary>
    /// Rectangle
    /// </summary>
    public Rectangle Rectangle
    {
        // Each value is truncated separately, e.g. X 10.7 with width 5.6 gives X 10 and width 5.
        // This can differ from RectangleF by under a pixel.
        get { return new Rectangle((int) LocationF.X, (int) LocationF.Y, (int) SizeF.Width, (int) SizeF.Height); }
    }

    /// <summary>
    /// Buttonrectangle relevant vor the fold symbol to the RIGHT to handle maoumover, clickpos etc.
    /// </summary>
    public Rectangle ButtonRectangleToTheRight
    {
        // A square with side Height, placed right of the object. Its top is Y + 1. For location
        // (10,20) and size (100,24), this gives (110, 21, 24, 24).
        get { return new Rectangle((int) RectangleF.Right, (int) (RectangleF.Bottom - RectangleF.Height + 1), (int) (RectangleF.Height), (int) RectangleF.Height); }
    }

    /// <summary>
    /// Buttonrectangle relevant vor the fold symbol to the RIGHT to handle maoumover, clickpos etc.
    /// </summary>
    public Rectangle ButtonRectangleToTheRightByLines
    {
        // Width and height are divided by LinesInContent, so LinesInContent must be at least 1.
        // For height 60 and 3 lines, this gives a 20x20 button.
        get { return new Rectangle((int) RectangleF.Right, (int) (RectangleF.Bottom - RectangleF.Height + 1), (int) (Math.Round(RectangleF.Height) / this.LinesInContent), (int) (RectangleF.Height / this.LinesInContent)); }
    }

    /// <summary>
    /// Buttonrectangle relevant vor the fold symbol to the LEFT to handle maoumover, clickpos etc.
    /// </summary>
    public Rectangle ButtonRectangleToTheLeft
    {
        // A square with side Height whose right edge ends one pixel inside the object's left edge.
        // For X 10 and height 24, it starts at -13.
        get { return new Rectangle((int) (RectangleF.X - RectangleF.Height + 1), (int) (RectangleF.Bottom - RectangleF.Height + 1), (int) (RectangleF.Height), (int) RectangleF.Height); }
    }

    /// <summary>
    /// Returns a rectangle for a button in the bottom right corner.
    /// </summary>
    public Rectangle ButtonInPlaceBottomRight
    {
        get
        {
            // Base size 16 is scaled by the zoom factor. Outside the Online family it is also
            // scaled by DPI, e.g. 16 * 1.5 * 1.0 = 24.
            int buttonSize = 16;
            if (RightsManager.CurrentApplicationFamily != GartetixApplicationFamily.GartetixXOnline)
            {
                buttonSize = (int) (buttonSize * DpiTools.DpiScaling * RightsManager.UserProtocollViewZoomFactor);
            }
            else
            {
                buttonSize = (int) (buttonSize * RightsManager.UserProtocollViewZoomFactor);
            }

            // The +1 keeps the button's last pixel on Right and Bottom rather than one pixel
            // beyond them.
            return new((int) (RectangleF.Right - buttonSize + 1), (int) (RectangleF.Bottom - buttonSize + 1), buttonSize, buttonSize);
        }
    }

    /// <summary>
    /// Bottom minus intheight of the object.
    /// </summary>
    public float BottomF
    {
        get { return SizeF.Height + LocationF.Y; }
    }

    /// <summary>
    /// Bottom minus intheight of the object.
    /// </summary>
    public int Bottom
    {
        // Truncates toward zero, so it can be one less than BottomF rounded.
        get { return (int) (SizeF.Height + LocationF.Y); }
    }

    /// <summary>
    /// Get new PointF of the upper right corner of the instance.
    /// </summary>
    public PointF TopRightPointF
    {
        get { return new PointF(SizeF.Width + LocationF.X, LocationF.Y); }
    }

    /// <summary>
    /// Returns the right font of the FoldPanel if set.
    /// </summary>
    public Font GetFont(Font aCurrentFont)
    {
        var lReturn = aCurrentFont;
        if (AdditionalFont != null)
        {
            lReturn = AdditionalFont;
        }

        return lReturn;
    }

    /// <summary>
    /// Does a check if point x,y is inside this control.
    /// </summary>
    /// <param name="aX">The x coordinate.</param>
    /// <param name="aY">The y coordinate.</param>
    /// <returns>true if is, false if not.</returns>
    public bool IsPointInRect(int aX, int aY)
    {
        // Uses the truncated integer Rectangle. Points on the right or bottom edge count as
        // outside.
        return Rectangle.Contains(aX, aY);
    }

    /// <summary>
    /// Disposes of the resources used by the object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    private bool _disposed;
    /// <summary>
    /// Implement this method to release resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Only drops the reference. The font is not disposed here and stays with whoever passed it
        // in.
        if (this._disposed)
        {
            return;
        }

        this.AdditionalFont = null;
        this._disposed = true;
    }
};
