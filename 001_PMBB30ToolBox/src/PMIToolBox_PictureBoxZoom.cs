/*
 * A WinForms user control registered for COM that shows one image in a picture box inside an
 * auto-scrolling panel, with buttons for zoom in, zoom out and fit. Loading from a file or from a
 * COM picture object replaces the shown image and refits it; ZoomBy resizes the undocked picture
 * box and ZoomFitToScreen docks it again. The shown image can be written out as JPEG to a file or
 * back to a COM picture. ResizeImage and RotateImage work file to file without touching the
 * display: they move an existing output aside to a numbered copy from
 * Utils.GenerateUniqueFilename, write JPEG, then delete the copy.
 */
using Microsoft.VisualBasic;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace PMBB30ToolBox
{
    /// <summary>
    /// The GUIDs in these attributes are the same strings as the ClassId, InterfaceId and EventsId
    /// constants below, so a change must be made in both places; COM clients create the control by
    /// the ProgId.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("2f9e11d6-5c6f-4861-9df2-111e7b06d968"), ComVisible(true), ComSourceInterfaces(typeof(PMToolBox_PictureBoxZoom_MaskeEvents))]
    [ComClass("2f9e11d6-5c6f-4861-9df2-111e7b06d968", "2f08f359-a4f1-4e4c-a8c2-06d5ff228fc4", "d0c3be20-df8a-45de-abd0-8eb29bf5beea")]
    [ProgId("PMBB30ToolBox.PMIToolBox_IZoom")]
    public class PMIToolBox_PictureBoxZoom : UserControl, iInterface_PictureBoxZoom
    {
        /// <summary>
        /// Read-only handle to the machine font list, opened once when the type is first used;
        /// OpenSubKey gives null if the key is absent.
        /// </summary>
        private static RegistryKey fontsKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Fonts");

        public delegate void DblClickEventHandler();
        public delegate void ClickEventHandler();
        /// <summary>
        /// This nested EventHandler hides System.EventHandler inside the class, which is why
        /// InitializeComponent spells the button handlers out as System.EventHandler.
        /// </summary>
        public delegate void EventHandler();

        private Button button_ZoomIN;
        private Button buttonZoomOut;
        private Button button_FullScreen;
        private Panel panel_Image;
        private PictureBox pictureBox_Image;

        public const string ClassId = "2f9e11d6-5c6f-4861-9df2-111e7b06d968";

        public const string InterfaceId = "2f08f359-a4f1-4e4c-a8c2-06d5ff228fc4";

        public const string EventsId = "d0c3be20-df8a-45de-abd0-8eb29bf5beea";

        /// <summary>
        /// Runs during COM registration of the assembly and hands the work to
        /// ComRegistration.RegisterControl; Unregister below is its counterpart.
        /// </summary>
        [ComRegisterFunction, EditorBrowsable(EditorBrowsableState.Never)]
        private static void Register(Type t)
        {
            ComRegistration.RegisterControl(t);
        }

        [ComUnregisterFunction, EditorBrowsable(EditorBrowsableState.Never)]
        private static void Unregister(Type t)
        {
            ComRegistration.UnregisterControl(t);
        }

        /// <summary>
        /// Set only by setTmpPath when it is given a directory that does not exist; nothing resets
        /// it.
        /// </summary>
        private bool errorflag = false;
        /// <summary>
        /// Becomes true once setLogPath has configured the logger.
        /// </summary>
        private bool setupLogDone = false;
        private string local_tmpPath = "";

        /// <summary>
        /// Setting null stores the system temp path instead, so after any set the getter returns a
        /// non-null path; before any set it returns the empty string.
        /// </summary>
        private string TmpPath
        {
            get
            {
                return local_tmpPath;
            }
            set
            {
                local_tmpPath = value;
                if (local_tmpPath == null) local_tmpPath = System.IO.Path.GetTempPath();
            }
        }


        public PMIToolBox_PictureBoxZoom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three 27-pixel buttons sit in a row at the top left, at x 3, 43 and 86. They are
        /// added before the panel, so they stay in front of the image that fills the control.
        /// </summary>
        private void InitializeComponent()
        {
            button_ZoomIN = new Button();
            buttonZoomOut = new Button();
            button_FullScreen = new Button();
            panel_Image = new Panel();
            pictureBox_Image = new PictureBox();

            SuspendLayout();
            // 
            // button_ZoomIN
            // 
            button_ZoomIN.BackColor = Color.Transparent;
            button_ZoomIN.FlatAppearance.BorderColor = Color.Black;
            button_ZoomIN.FlatAppearance.BorderSize = 0;
            button_ZoomIN.FlatStyle = FlatStyle.Popup;
            button_ZoomIN.Image = Properties.Resources.zoom_in;
            button_ZoomIN.Location = new Point(86, 3);
            button_ZoomIN.Margin = new Padding(0);
            button_ZoomIN.Name = "button_ZoomIN";
            button_ZoomIN.Size = new Size(27, 27);
            button_ZoomIN.TabIndex = 1;
            button_ZoomIN.UseVisualStyleBackColor = false;
            button_ZoomIN.Click += new System.EventHandler(button_ZoomIN_Click);
            // 
            // buttonZoomOut
            // 
            buttonZoomOut.BackColor = Color.Transparent;
            buttonZoomOut.FlatAppearance.BorderColor = Color.Black;
            buttonZoomOut.FlatAppearance.BorderSize = 0;
            buttonZoomOut.FlatStyle = FlatStyle.Popup;
            buttonZoomOut.Image = Properties.Resources.zoom_out;
            buttonZoomOut.Location = new Point(43, 3);
            buttonZoomOut.Margin = new Padding(0);
            buttonZoomOut.Name = "buttonZoomOut";
            buttonZoomOut.Size = new Size(27, 27);
            buttonZoomOut.TabIndex = 2;
            buttonZoomOut.UseVisualStyleBackColor = false;
            buttonZoomOut.Click += new System.EventHandler(buttonZoomOut_Click);
            // 
            // button_FullScreen
            // 
            button_FullScreen.BackColor = Color.Transparent;
            button_FullScreen.FlatAppearance.BorderColor = Color.Black;
            button_FullScreen.FlatAppearance.BorderSize = 0;
            button_FullScreen.FlatStyle = FlatStyle.Popup;
            button_FullScreen.ForeColor = Color.Transparent;
            button_FullScreen.Image = Properties.Resources.maximize_24;
            button_FullScreen.Location = new Point(3, 3);
            button_FullScreen.Margin = new Padding(0);
            button_FullScreen.Name = "button_FullScreen";
            button_FullScreen.Size = new Size(27, 27);
            button_FullScreen.TabIndex = 3;
            button_FullScreen.UseVisualStyleBackColor = false;
            button_FullScreen.Click += new System.EventHandler(button_FullScreen_Click);
            // 
            // pictureBox_Image: Zoom keeps the aspect ratio at every size the zoom methods set
            // 
            pictureBox_Image.Dock = DockStyle.Fill;
            pictureBox_Image.Name = "pictureBox_Image";
            pictureBox_Image.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox_Image.TabStop = false;
            // 
            // panel_Image: scrolls a zoomed image that is larger than the control
            // 
            panel_Image.AutoScroll = true;
            panel_Image.Controls.Add(pictureBox_Image);
            panel_Image.Dock = DockStyle.Fill;
            panel_Image.Name = "panel_Image";
            // 
            Controls.Add(button_FullScreen);
            Controls.Add(button_ZoomIN);
            Controls.Add(buttonZoomOut);
            Controls.Add(panel_Image);
            Name = "PMIToolBox_PictureBoxZoom";
            Size = new Size(394, 242);
            ResumeLayout(false);

        }


        // Log path settings
        // --------------------------------------------------------------------------------
        public void setLogPath(string logpath, string username)
        {
            // A missing log directory falls back to the user's temp folder instead of failing.
            if (!Directory.Exists(logpath))
            {
                logpath = System.IO.Path.GetTempPath();
            }

            Assembly assembly = this.GetType().Assembly;
            string client = assembly.GetName().Name;

            // Points logging at this assembly; a second call replaces the log target set by the
            // first.
            logging.Logger.Setup(assembly, logpath, username);

            setupLogDone = true;
        }


        public void size(int width, int height)
        {
            // Width and height are in pixels; the docked panel and a fitted image follow the new
            // size.
            this.Size = new Size(width, height);
        }

        public void setTmpPath(string tmppath)
        {
            // A missing directory keeps the previous TmpPath and only sets errorflag; the caller
            // gets no return value to see it.
            if (System.IO.Directory.Exists(tmppath))
                this.TmpPath = tmppath;
            else
                errorflag = true;
        }

//METHOD -- LoadImage - START
        public bool LoadImage(string ImageFile)
        {
            // The result is true for an empty or null name, where the display is cleared, and for
            // a decoded file. It is false when the file is missing or cannot be decoded.
            bool rc_t = false;
            Image image_t = null;
            if (String.IsNullOrEmpty(ImageFile))
            {
                rc_t = true;
            }
            else 
            {
                if (System.IO.File.Exists(ImageFile))
                {
                    // Decoding from an in-memory copy leaves no GDI+ lock on the file; the stream
                    // stays open as long as the image is shown.
                    try
                    {
                        byte[] bytes = File.ReadAllBytes(ImageFile);
                        image_t = Image.FromStream(new MemoryStream(bytes));
                        rc_t = true;
                    }
                    catch (Exception Exc)
                    {
                        rc_t = false;
                    }
                }
                else
                {
                    rc_t = false;
                }
            }
            // As in PMIToolBox_PictureBox, an empty name or a failed load clears the display; a
            // new image is shown whole.
            pictureBox_Image.Image = image_t;
            // Refitting also cancels any zoom the previous image had.
            ZoomFitToScreen();
            return rc_t;

        }
        //METHOD -- LoadImage - END


//METHOD -- LoadImagefromStImage - START
        public bool LoadImagefromStImage(object ImageStImage)
        {
            bool rc_t = false;

            try
            {
                // Converts the COM picture object handed in by the client into a GDI+ Image;
                // anything that cannot be converted lands in the catch, which clears the display.
                Image image = Microsoft.VisualBasic.Compatibility.VB6.Support.IPictureToImage(ImageStImage);
                pictureBox_Image.Image = image;
                 rc_t = true;
            }
            catch (Exception Exc)
            {
                pictureBox_Image.Image = null;
                rc_t = false;
            }
            ZoomFitToScreen();
            return rc_t;

        }
        //METHOD -- LoadImagefromStImage - END

//METHOD -- SaveImagetoStImageStream - START
        public object SaveImagetoStImageStream()
        {
            try
            {
                // Recoded through JPEG as in PMIToolBox_PictureBox; with no image loaded this
                // throws and null is returned.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                pictureBox_Image.Image.Save(ms, ImageFormat.Jpeg);
                ms.Position = 0;
                // The stream is not disposed because a Bitmap built from a stream needs it for its
                // lifetime; the copy carries the JPEG quality loss.
                Image jpegCopy = new Bitmap(ms);

                return Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPicture(jpegCopy);

            }
            catch (Exception Exc)
            {
                return null;
            }

        }
        //METHOD -- SaveImagetoStImageStream - END


//METHOD -- SaveImagetoFile - START
        public bool SaveImagetoFile(string SaveToFileName, int compressionfaktor = 90)
        {
            try
            {
                // An existing target is deleted before encoding, so a failed save afterwards
                // leaves no file at that path. A delete that fails, or that leaves the file in
                // place, returns false.
                if (System.IO.File.Exists(SaveToFileName))
                {
                    try
                    {
                        System.IO.File.Delete(SaveToFileName);
                    }
                    catch (Exception Exc)
                    {
                        return false;
                    }
                    if (System.IO.File.Exists(SaveToFileName))
                       return false;
                }

                /////////////////
                ImageCodecInfo myImageCodecInfo;
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters;
                // Get an ImageCodecInfo object that represents the JPEG codec.
                myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);
                myEncoder = System.Drawing.Imaging.Encoder.Quality;
                myEncoderParameters = new EncoderParameters(1);
                // compressionfaktor is the JPEG quality setting from 0 to 100; higher values give
                // larger, better-looking files.
                myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                myEncoderParameters.Param[0] = myEncoderParameter;
                // With no image loaded this throws, and the method returns false.
                pictureBox_Image.Image.Save(SaveToFileName, myImageCodecInfo, myEncoderParameters);

                return true;
            }
            catch (Exception Exc)
            {
                return false;
            }
        }
        //METHOD -- SaveImagetoFile - END



        //METHOD -- ResizeImage - START
        public bool ResizeImage(string origImage, string saveas, int withmm = 0, int compressionfaktor = 90, int dpi = 110)
        {
            // Backup name beside the output, e.g. C:\out\a.jpg gives C:\out\a_0.jpg, or a_1.jpg if
            // a_0.jpg exists; it is worked out before origImage is checked.
            string tmpFilepath = Utils.GenerateUniqueFilename(saveas, true);

            if (File.Exists(origImage))
            {
                Image image;
                try
                {
                    byte[] bytes = File.ReadAllBytes(origImage);
                    // Decoding from a byte copy leaves the source file unlocked, so origImage may
                    // be the same path as saveas.
                    image = Image.FromStream(new MemoryStream(bytes));
                }
                catch (Exception Exc)
                {
                    return false;
                }

                if (File.Exists(saveas))
                {
                    // The previous output is copied aside and then deleted. The copy stays on disk
                    // if the later save fails and is removed only after a successful one.
                    try
                    {
                        File.Copy(saveas, tmpFilepath);
                        File.Delete(saveas);
                        if (File.Exists(saveas))
                            return false;
                    }
                    catch (Exception Exc)
                    {
                        return false;
                    }
                }

                // mmToPixel(50, 110) is 50 / 25.4 * 110 = 216.5, rounded to 217, so only images
                // wider than 217 pixels shrink and narrower ones keep their size. With withmm 0
                // the limit is 0 pixels, which is why the inner check stops a resize to zero
                // width.
                if (image.Width > mmToPixel(withmm, dpi))
                {
                    //size correction necessary but don't strech the picture
                    if (withmm != 0)
                       image = ResizeImageFixedWidth(image, mmToPixel(withmm, dpi));    
                }
                else { }

                /////////////////
                ImageCodecInfo myImageCodecInfo;
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameter myEncoderParameter;
                EncoderParameters myEncoderParameters;
                // Get an ImageCodecInfo object that represents the JPEG codec.
                myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);
                myEncoder = System.Drawing.Imaging.Encoder.Quality;
                myEncoderParameters = new EncoderParameters(1);
                myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                myEncoderParameters.Param[0] = myEncoderParameter;

                try
                {
                    // Always JPEG at the chosen quality, whatever extension saveas has.
                    image.Save(saveas, myImageCodecInfo, myEncoderParameters);
                    File.Delete(tmpFilepath);
                    // A backup that cannot be removed makes the call return false although the new
                    // file has been written.
                    if (File.Exists(tmpFilepath))
                        return false;
                }
                catch (System.Exception excpt)
                {
                    return false;
                }

                return true;

            }
            else
            {
                return false;
            }
        }
        //METHOD -- ResizeImage - END


        //METHODE -- GetImageHeight - START
        public double GetImageHeight()
        {
            try
            {
                // Twips are 1/1440 inch, and the conversion uses the screen resolution, not the
                // image's: at 96 DPI a 200-pixel-high image gives 3000. With no image the call
                // gives 0.
                return Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(pictureBox_Image.Image.Height);

            }                
            catch 
            {
                return 0;
            }
        }
        //METHODE -- GetImageHeight - END


        //METHODE -- GetImageWidth - START
        public double GetImageWidth()
        {
            try
            {
                return Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(pictureBox_Image.Image.Width);

            } 
            catch 
            {
                return 0;
            }
        }
        //METHODE -- GetImageWidth - END

        //METHODE -- getImageDPI - START
        public short getImageDPI(string origImage)
        {
            try
            {
                if (File.Exists(origImage))
                {
                    byte[] bytes = File.ReadAllBytes(origImage);
                    Image image = Image.FromStream(new MemoryStream(bytes));

                    // Only the horizontal resolution counts, rounded to a whole number, e.g. 95.9
                    // gives 96. A file that is missing, cannot be decoded or is not a Bitmap gives
                    // 0.
                    Bitmap bitmap = (Bitmap)image;
                    short DPIvalue = Convert.ToInt16(Math.Round(bitmap.HorizontalResolution));

                    return DPIvalue;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }
        //METHODE - getImageDPI - END

        //METHODE -- getCurerntImageDPI - START
        public short getCurrentImageDPI()
        {
            try
            {
                // Same rounding as getImageDPI, taken from the image in memory; with none loaded
                // the call throws and 0 comes back.
                return Convert.ToInt16(Math.Round(pictureBox_Image.Image.HorizontalResolution));
            }
            catch 
            {
                return 0;
            }
        }
        //METHODE -- getCurerntImageDPI - END


        //METHODE -- ZoomIN - START
        public bool ZoomIN()
        {
            // 1.25 and 0.8 undo each other apart from truncation: width 394 goes to 492, and
            // zooming out again gives 393.
            return ZoomBy(1.25);
        }
        //METHODE -- ZoomIN - END

        //METHODE -- ZoomOUT - START
        public bool ZoomOUT()
        {
            return ZoomBy(0.8);
        }
        //METHODE -- ZoomOUT - END


        //METHODE -- ZoomFitToScreen - START
        public bool ZoomFitToScreen()
        {
            // Docked, the picture box fills the control again and shows the whole image.
            pictureBox_Image.Dock = DockStyle.Fill;
            // Returns false when nothing is loaded, but the picture box is docked either way.
            return pictureBox_Image.Image != null;
        }
        //METHODE -- ZoomFitToScreen - END


        //METHODE -- RotateImage - START
        public bool RotateImage(string origImage, string saveas, int degree, int compressionfaktor = 90, int dpi = 110)
        {
            // Same backup scheme as ResizeImage.
            string tmpFilepath = Utils.GenerateUniqueFilename(saveas, true); 

            try
            {
                if (File.Exists(origImage))
                {
                    byte[] bytes = File.ReadAllBytes(origImage);

                    using (var ms = new MemoryStream(bytes))
                    {
                        // The bitmap is used only inside the using block, so its source stream
                        // stays open until the save is done.
                        Bitmap bitmap = (Bitmap)Image.FromStream(ms);
                        Console.Write(bitmap.HorizontalResolution);

                        RotateFlipType flip;

                        //rotate right
                        switch (degree)
                        {
                            case 90:
                                flip = RotateFlipType.Rotate90FlipNone;
                                break;
                            case 180:
                                flip = RotateFlipType.Rotate180FlipNone;
                                break;
                            case 270:
                                flip = RotateFlipType.Rotate270FlipNone;
                                break;
                            // Any other angle, including 0 and negative values, returns false
                            // before any file is touched.
                            default:
                                return false;
                        }

                        bitmap.RotateFlip(flip);


                        // The old output is moved aside; if the copy or the delete fails, false is
                        // returned and no new file is written.
                        if (File.Exists(saveas))
                        {
                            try
                            {
                                File.Copy(saveas, tmpFilepath);
                                File.Delete(saveas);
                            }
                            catch (Exception Exc)
                            {
                                return false;
                            }
                        }


                        /////////////////
                        ImageCodecInfo myImageCodecInfo;
                        System.Drawing.Imaging.Encoder myEncoder;
                        EncoderParameter myEncoderParameter;
                        EncoderParameters myEncoderParameters;
                        // Get an ImageCodecInfo object that represents the JPEG codec.
                        myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);
                        myEncoder = System.Drawing.Imaging.Encoder.Quality;
                        myEncoderParameters = new EncoderParameters(1);
                        myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                        myEncoderParameters.Param[0] = myEncoderParameter;

                        try
                        {
                            // Written as JPEG at the given quality; on success the backup copy is
                            // deleted, and false comes back if it remains.
                            bitmap.Save(saveas, myImageCodecInfo, myEncoderParameters);
                            File.Delete(tmpFilepath);
                            if (File.Exists(tmpFilepath))
                                return false;

                        }
                        catch (System.Exception excpt)
                        {
                            return false;
                        }

                        return true;
                    }

                }
                else
                {
                    return false;
                }
            }
            catch (FileNotFoundException notfoundErr)
            {
                // A missing file is reported to the user in a message box; every other failure
                // returns false without a message.
                MessageBox.Show("GARTETIX: There was an error.Check the path to the bitmap.");
                return false;
            }
            catch (Exception Exc)
            {
                return false;
            }
        }
        //METHODE -- RotateImage - END


        #region HELPER
        /// <summary>
        /// Scales the shown size from the current one, e.g. 1.25 from the fitted size; the panel
        /// scrolls what no longer fits. False when no image is loaded.
        /// </summary>
        private bool ZoomBy(double factor)
        {
            if (pictureBox_Image.Image == null)
                return false;
            // Read while still docked, so the first zoom after a fit starts from the fitted size;
            // later zooms multiply the last size set.
            Size shown = pictureBox_Image.Size;
            pictureBox_Image.Dock = DockStyle.None;
            // Sizes are truncated toward zero, e.g. 242 * 0.8 = 193.6 becomes 193, so repeated
            // zooms drift slightly.
            pictureBox_Image.Size = new Size((int)(shown.Width * factor), (int)(shown.Height * factor));
            return true;
        }

        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Returns the first codec whose FormatID matches the format's GUID, or null when none
            // does.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Keeps the aspect ratio: shrinking 2000 x 1500 to width 217 uses factor 0.1085, giving
        /// height 162.75, truncated to 162. The Graphics object is disposed; the source image is
        /// not.
        /// </summary>
        public static Image ResizeImageFixedWidth(Image imgToResize, int width)
        {
            //Get the image current width  
            int sourceWidth = imgToResize.Width;
            //Get the image current height  
            int sourceHeight = imgToResize.Height;
            float nPercent = 0;
            //Calculate the scale factor for the desired width  
            nPercent = ((float)width / (float)sourceWidth);

            //New Width  
            int destWidth = (int)(sourceWidth * nPercent);
            //New Height  
            int destHeight = (int)(sourceHeight * nPercent);
            Bitmap bitmap = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Draw image with new width and height  
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            try
            {
                // Property items such as EXIF data are copied one by one. A failure stops the
                // copying but is ignored, so the resized bitmap is still returned.
                foreach (int id in imgToResize.PropertyIdList) bitmap.SetPropertyItem(imgToResize.GetPropertyItem(id));
            }
            catch (Exception Exc)
            { }

            return bitmap;
        }



        #endregion HELPER

        #region ROTATE IMAGE

        public static Image byteArrayToImage(byte[] byteArrayIn)
        {
            // The stream is left open because the returned Image reads from it for its lifetime.
            MemoryStream ms = new MemoryStream(byteArrayIn);
            ms.Seek(0, SeekOrigin.Begin);
            ms.Position = 0;
            Image returnImage = Image.FromStream(ms);
            return returnImage;
        }

        public static int mmToPixel(float mm, float dpi)
        {
            // 25.4 mm per inch: 10 mm at 300 DPI is 118.1, rounded to 118 pixels.
            return (int)(Math.Round(((mm / 25.4) * dpi)));
        }

        public static Bitmap ResizeImage(Bitmap imgToResize, int newWidth, int newHeight)
        {
            // Stretches to exactly newWidth x newHeight, without keeping the aspect ratio or
            // copying property items.
            Bitmap bitmap = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // Draw image with new width and height  
            g.DrawImage(imgToResize, 0, 0, newWidth, newHeight);
            g.Dispose();
            return bitmap;
        }


        private void buttonZoomOut_Click(object sender, EventArgs e)
        {
            // The return value is ignored, so with no image the button does nothing.
            ZoomOUT();
        }

        private void button_ZoomIN_Click(object sender, EventArgs e)
        {
            ZoomIN();
        }

        private void button_FullScreen_Click(object sender, EventArgs e)
        {
            ZoomFitToScreen();
        }

        public static Bitmap RotateImageUtil(Bitmap img, int rotationAngle)
        {
            // The canvas keeps the source size and the image turns about its centre. For angles
            // other than 0 or 180 on a non-square image, parts outside the canvas are cut off and
            // uncovered areas stay transparent.
            Bitmap bmp = new Bitmap(img.Width, img.Height);
            Graphics gfx = Graphics.FromImage(bmp);
            gfx.TranslateTransform(bmp.Width / 2f, bmp.Height / 2f);
            gfx.RotateTransform(rotationAngle);
            gfx.TranslateTransform(-(float)bmp.Width / 2, -(float)bmp.Height / 2);
            gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gfx.DrawImage(img, new Point(0, 0));
            gfx.Dispose();
            return bmp;
        }
        #endregion ROTATE IMAGE

    }
}
