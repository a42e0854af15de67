/*
 * Checks the zoom viewer control on a shown form, sized 400x200 in the constructor. It covers
 * loading, fitting to the client area, zoom steps by call and by button, saving, and the false
 * results when no image is loaded. It reuses MakeImage and SizeOf from ImageBoxTests and finds the
 * inner picture control by name to read the size it shows.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    /// <summary>The zoom viewer as a host form holds it.</summary>
    public class ImageBoxZoomTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "imagezoom-" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form();
        readonly PMIToolBox_PictureBoxZoom zoom = new PMIToolBox_PictureBoxZoom();

        public ImageBoxZoomTests()
        {
            Directory.CreateDirectory(dir);
            form.Controls.Add(zoom);
            form.Show();
            // The tests compare the fitted picture with the viewer's client area, so the viewer is
            // sized before any image is loaded.
            zoom.size(400, 200);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Single() fails the test unless exactly one control with that name exists anywhere inside
        /// the viewer.
        /// </summary>
        Control Picture => zoom.Controls.Find("pictureBox_Image", true).Single();

        Size Shown => Picture.Size;

        [Fact]
        public void LoadedImageIsShownZoomedAndSaved()
        {
            Assert.True(zoom.LoadImage(ImageBoxTests.MakeImage(dir, "a.jpg")));
            Assert.Equal(3000, zoom.GetImageWidth());
            Assert.Equal(1500, zoom.GetImageHeight());
            Assert.Equal(150, zoom.getCurrentImageDPI());
            Size fitted = Shown;
            Assert.Equal(zoom.ClientSize, fitted);
            using (var screen = new Bitmap(400, 200))
            {
                Picture.DrawToBitmap(screen, new Rectangle(0, 0, 400, 200));
                Color middle = screen.GetPixel(200, 100);
                // JPEG is lossy, so the middle pixel is compared with SteelBlue using a tolerance
                // of 8 on blue and red.
                Assert.True(Math.Abs(middle.B - Color.SteelBlue.B) < 8 && Math.Abs(middle.R - Color.SteelBlue.R) < 8, middle.ToString());
            }

            Assert.True(zoom.ZoomIN());
            // One zoom in scales by 1.25, from 400x200 to 500x250; each zoom out multiplies by
            // 0.8, so two steps back give 400x200 and then 320x160.
            Assert.Equal(new Size(500, 250), Shown);
            Assert.True(zoom.ZoomOUT());
            Assert.True(zoom.ZoomOUT());
            Assert.Equal(new Size(320, 160), Shown);
            Assert.True(zoom.ZoomFitToScreen());
            Assert.Equal(fitted, Shown);

            string jpg = Path.Combine(dir, "out.jpg");
            Assert.True(zoom.SaveImagetoFile(jpg));
            // Saving writes the image at its 200x100 pixel size, not at the zoomed size.
            Assert.Equal(new Size(200, 100), ImageBoxTests.SizeOf(jpg));
            object picture = zoom.SaveImagetoStImageStream();
            Assert.True(zoom.LoadImage(""));
            Assert.Equal(0, zoom.GetImageWidth());
            Assert.True(zoom.LoadImagefromStImage(picture));
            Assert.Equal(3000, zoom.GetImageWidth());
        }

        [Fact]
        public void ButtonsAreShownAndZoom()
        {
            zoom.LoadImage(ImageBoxTests.MakeImage(dir, "a.jpg"));
            var buttons = zoom.Controls.OfType<Button>().ToDictionary(b => b.Name);
            // Every button directly on the viewer is visible once an image is loaded.
            Assert.All(buttons.Values, b => Assert.True(b.Visible));
            Size fitted = Shown;
            buttons["button_ZoomIN"].PerformClick();
            Assert.Equal(new Size(500, 250), Shown);
            buttons["buttonZoomOut"].PerformClick();
            Assert.Equal(new Size(400, 200), Shown);
            buttons["button_ZoomIN"].PerformClick();
            // Fit to screen returns to the fitted size from any zoom level.
            buttons["button_FullScreen"].PerformClick();
            Assert.Equal(fitted, Shown);
        }

        [Fact]
        public void WithoutImageNothingZoomsOrSaves()
        {
            Assert.False(zoom.ZoomIN());
            Assert.False(zoom.ZoomOUT());
            Assert.False(zoom.ZoomFitToScreen());
            string jpg = Path.Combine(dir, "none.jpg");
            Assert.False(zoom.SaveImagetoFile(jpg));
            // Without an image, no file is written at all.
            Assert.False(File.Exists(jpg));
            Assert.Null(zoom.SaveImagetoStImageStream());
            Assert.Equal(0, zoom.getCurrentImageDPI());

            Assert.True(zoom.LoadImage(ImageBoxTests.MakeImage(dir, "a.jpg")));
            Assert.False(zoom.LoadImage(Path.Combine(dir, "missing.jpg")));
            // The failed load of a missing file drops the image loaded before it, so zooming is
            // refused again.
            Assert.False(zoom.ZoomIN());
            Assert.False(zoom.LoadImagefromStImage("no picture"));

            string bad = Path.Combine(dir, "bad.png");
            File.WriteAllText(bad, "no image");
            Assert.False(zoom.ResizeImage(bad, jpg, 20));
            Assert.False(zoom.RotateImage(bad, jpg, 90));
        }
    }
}
