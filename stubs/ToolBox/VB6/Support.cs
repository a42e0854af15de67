// Stand-in for Microsoft.VisualBasic.Compatibility.VB6.Support (not on Mono): the five members the tool box calls.
using System;
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
    public static class Support
    {
        private static float DpiX, DpiY;

        private static void ReadDpi()
        {
            if (DpiX > 0) return;
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                DpiX = graphics.DpiX > 0 ? graphics.DpiX : 96;
                DpiY = graphics.DpiY > 0 ? graphics.DpiY : 96;
            }
        }

        public static double PixelsToTwipsX(double x) { ReadDpi(); return x * 1440 / DpiX; }

        public static double PixelsToTwipsY(double y) { ReadDpi(); return y * 1440 / DpiY; }

        public static double TwipsToPixelsX(double x) { ReadDpi(); return x * DpiX / 1440; }

        /// <summary>Without COM the picture object is the Image itself.</summary>
        public static Image IPictureToImage(object objPicture)
        {
            if (objPicture == null || objPicture is Image) return (Image)objPicture;
            throw new ArgumentException("Not a picture.", nameof(objPicture));
        }

        /// <summary>
        /// Hands back the Image itself, where the library's version wraps it in a COM picture
        /// object.
        /// </summary>
        public static object ImageToIPicture(Image img) => img;
    }
}
