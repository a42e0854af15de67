using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Gartetix.GartetixX.Controls
{
    /// <summary>
    /// Fonts and small images shared by the report painting code.
    /// </summary>
    public static class ReportPaintingTools
    {
        private static Image _smallBulletCircleFilled;
        private static Image _smallBulletCircleEmpty;

        /// <summary>
        /// Fonts of the legacy templates, by template column id.
        /// </summary>
        public static Dictionary<string, Font> gTemplateFonts { get; } = new Dictionary<string, Font>();

        /// <summary>
        /// Fonts of the legacy core-data fields, by field id.
        /// </summary>
        public static Dictionary<string, Font> gCoreDataTemplateFonts { get; } = new Dictionary<string, Font>();

        public static Image gIcon_SmallBulletCircleFilled => _smallBulletCircleFilled ?? (_smallBulletCircleFilled = CreateBulletCircle(true));

        public static Image gIcon_SmallBulletCircleEmpty => _smallBulletCircleEmpty ?? (_smallBulletCircleEmpty = CreateBulletCircle(false));

        /// <summary>
        /// Draws a black circle of 12 x 12 pixels, filled or as an outline, on a transparent
        /// background.
        /// </summary>
        private static Image CreateBulletCircle(bool aFilled)
        {
            var lBitmap = new Bitmap(12, 12);
            using (Graphics lGraphics = Graphics.FromImage(lBitmap))
            {
                lGraphics.SmoothingMode = SmoothingMode.AntiAlias;
                lGraphics.Clear(Color.Transparent);
                if (aFilled)
                {
                    lGraphics.FillEllipse(Brushes.Black, 1, 1, 9, 9);
                }
                else
                {
                    lGraphics.DrawEllipse(Pens.Black, 1, 1, 9, 9);
                }
            }
            return lBitmap;
        }
    }
}
