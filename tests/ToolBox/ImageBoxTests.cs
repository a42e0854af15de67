/*
 * Checks the picture box control hosted on a shown form. It covers loading, size and density
 * readings, saving to a file and to a picture object, resizing, rotating and text measuring, plus
 * false or empty results on failing input. Each test gets its own temp folder and form, created in
 * the constructor and removed in Dispose. MakeImage gives each test a 200x100 JPEG at 150 dpi.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    /// <summary>The image box as a host form holds it.</summary>
    public class ImageBoxTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own folder, form and
        /// control.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "imagebox-" + Guid.NewGuid().ToString("N"));
        readonly Form form = new Form();
        readonly PMIToolBox_PictureBox box = new PMIToolBox_PictureBox();

        public ImageBoxTests()
        {
            Directory.CreateDirectory(dir);
            form.Controls.Add(box);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>Writes a 200x100 JPEG and sets its JFIF density to 150 dpi (libgdiplus writes 0).</summary>
        internal static string MakeImage(string dir, string name)
        {
            string file = Path.Combine(dir, name);
            using (var bitmap = new Bitmap(200, 100))
            {
                using (var g = Graphics.FromImage(bitmap)) g.Clear(Color.SteelBlue);
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            byte[] bytes = File.ReadAllBytes(file);
            // In a JFIF header, byte 13 holds the density unit, where 1 means dots per inch, and
            // bytes 15 and 17 hold the low bytes of the horizontal and vertical density; the high
            // bytes at 14 and 16 stay as saved.
            bytes[13] = 1; bytes[15] = 150; bytes[17] = 150;
            File.WriteAllBytes(file, bytes);
            return file;
        }

        internal static Size SizeOf(string file)
        {
            // The using block disposes the image so the file is not left locked for later writes
            // or for the folder delete.
            using (var image = Image.FromFile(file)) return image.Size;
        }

        [Fact]
        public void LoadShowsImageAndExportsIt()
        {
            Assert.True(box.LoadImage(MakeImage(dir, "a.jpg")));
            // 3000 and 1500 are the 200x100 pixels times 15, which is 1440 twips per inch over 96
            // dpi; the millimetre check also uses 96 dpi, not the file's 150 dpi.
            Assert.Equal(3000, box.GetImageWidth());
            Assert.Equal(1500, box.GetImageHeight());
            Assert.Equal(200 / 96.0 * 25.4, box.GetImageWidth_mm(), 3);
            Assert.Equal(150, box.getCurrentImageDPI());
            Assert.Equal(1, box.GetScreenDPIFactor());

            string jpg = Path.Combine(dir, "out.jpg");
            Assert.True(box.SaveImagetoFile(jpg, 80));
            Assert.Equal(new Size(200, 100), SizeOf(jpg));

            object picture = box.SaveImagetoStImageStream();
            Assert.NotNull(picture);
            // Loading an empty path succeeds and clears the image, so the width reads 0 until the
            // picture object restores it.
            Assert.True(box.LoadImage(""));
            Assert.Equal(0, box.GetImageWidth());
            Assert.True(box.LoadImagefromStImage(picture));
            Assert.Equal(3000, box.GetImageWidth());
        }

        [Fact]
        public void ResizeAndRotateWriteJpegs()
        {
            string src = MakeImage(dir, "a.jpg");
            string target = Path.Combine(dir, "t.jpg");
            File.WriteAllText(target, "old");
            Assert.True(box.ResizeImage(src, target, 20));
            Assert.Equal(new Size(87, 43), SizeOf(target));
            // The old target is replaced, and no other file starting with t is left in the folder.
            Assert.Equal(new[] { target }, Directory.GetFiles(dir, "t*"));

            // Source and target can be the same file; a 90 degree turn swaps width and height.
            Assert.True(box.RotateImage(target, target, 90));
            Assert.Equal(new Size(43, 87), SizeOf(target));
            Assert.Equal(150, box.getImageDPI(src));
        }

        [Fact]
        public void MeasuresTextWidthInTwipsAndMillimetres()
        {
            double twips = box.getStingWith("Hallo Welt", "DejaVu Sans", false, false, 20);
            Assert.True(twips > 0);
            Assert.Equal(twips / 1440 * 25.4, box.getStingWith_mm("Hallo Welt", "DejaVu Sans", false, false, 20), 6);
            // Millimetres are twips / 1440 × 25.4, and the _tw result is those millimetres × 56.7
            // rounded up.
            Assert.Equal(Math.Ceiling(twips / 1440 * 25.4 * 56.7), box.getStingWith_tw("Hallo Welt", "DejaVu Sans", false, false, 20));

            double line = box.getStingHigh("Hallo Welt", "DejaVu Sans", false, false, 20, 20000);
            Assert.True(line > 0);
            Assert.Equal(twips, box.getStingWith("Hallo Welt", "DejaVu Sans", false, false, 20));
            // A narrow limit of 1000 and a line break both make the text wrap, so the height
            // grows; empty text measures 0.
            Assert.True(box.getStingHigh("Hallo Welt", "DejaVu Sans", false, false, 20, 1000) > line);
            Assert.True(box.getStingHigh("Hallo\nWelt", "DejaVu Sans", false, false, 20, 20000) > line);
            Assert.Equal(0, box.getStingHigh("", "DejaVu Sans", false, false, 20, 20000));
        }

        [Fact]
        public void MeasuresBoldAndItalicTogether()
        {
            double italic = box.getStingWith("Hallo Welt", "DejaVu Sans", false, true, 20);
            Assert.True(box.getStingWith("Hallo Welt", "DejaVu Sans", true, true, 20) > italic);
            // The width limit is the italic-only width, so the wider bold italic text no longer
            // fits on that line and measures taller.
            Assert.True(box.getStingHigh("Hallo Welt", "DejaVu Sans", true, true, 20, italic) > box.getStingHigh("Hallo Welt", "DejaVu Sans", false, true, 20, italic));
        }

        [Fact]
        public void FailuresReturnFalseAndKeepFiles()
        {
            Assert.False(box.SaveImagetoFile(Path.Combine(dir, "none.jpg")));
            Assert.Null(box.SaveImagetoStImageStream());
            Assert.False(box.LoadImagefromStImage("no picture"));

            string src = MakeImage(dir, "a.jpg");
            Assert.True(box.LoadImage(src));
            Assert.False(box.LoadImage(Path.Combine(dir, "missing.png")));
            // A failed load also drops the image loaded before it, so the height reads 0.
            Assert.Equal(0, box.GetImageHeight());
            File.WriteAllText(Path.Combine(dir, "bad.png"), "no image");
            Assert.False(box.LoadImage(Path.Combine(dir, "bad.png")));

            string target = Path.Combine(dir, "t.jpg");
            File.WriteAllText(target, "old");
            // A 45 degree turn is refused, and the existing target keeps its content.
            Assert.False(box.RotateImage(src, target, 45));
            Assert.Equal("old", File.ReadAllText(target));
            Assert.False(box.ResizeImage(Path.Combine(dir, "missing.png"), target, 20));
            // A factor of 100 writes the source at its full 200x100 size.
            Assert.True(box.ResizeImage(src, target, 100));
            Assert.Equal(new Size(200, 100), SizeOf(target));
            Assert.Equal(0, box.getImageDPI(Path.Combine(dir, "bad.png")));
            Assert.False(box.ResizeImage(Path.Combine(dir, "bad.png"), target, 20));
            Assert.False(box.RotateImage(Path.Combine(dir, "bad.png"), target, 90));
            // The failing calls on bad.png leave the target as the last good resize wrote it.
            Assert.Equal(new Size(200, 100), SizeOf(target));
        }
    }
}
