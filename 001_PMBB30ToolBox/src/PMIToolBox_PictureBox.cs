/*
 * A COM-visible Windows Forms user control that wraps one docked PictureBox and offers COM callers
 * several services: loading images from files or IPicture objects, JPEG export with a quality
 * value, file-to-file resizing and rotation, size and DPI queries, and text measurement in twips.
 * File reads go through a MemoryStream, so the source file is not held locked. Resize and rotate
 * back up an existing target, delete it, save the new JPEG and then delete the backup. The
 * measuring methods share the cached measureGraphics and currentFont, so whichever of getStingHigh
 * or getStingWith runs first decides whether later measurements use screen or printer metrics.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Compatibility.VB6;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO.Pipes;
using System.Drawing.Printing;
using System.Text;
using Microsoft.Win32;
using System.Reflection.Emit;
using PMBB30ToolBox.logging;
using System.Text.RegularExpressions;
using System.Linq;

namespace PMBB30ToolBox
{
    /// <summary>
    /// COM identity: the ProgId, the class GUID from ClassId, no generated class interface, and
    /// events raised through PMToolBox_PictureBox_MaskeEvents; the ComClass attribute repeats the
    /// three GUIDs declared below.
    /// </summary>
    [ProgId("PMBB30ToolBox.PMIToolBox_ImageBox")]
    [Guid(PMIToolBox_PictureBox.ClassId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(PMToolBox_PictureBox_MaskeEvents))]
	[Microsoft.VisualBasic.ComClass(PMIToolBox_PictureBox.ClassId, PMIToolBox_PictureBox.InterfaceId, PMIToolBox_PictureBox.EventsId)]
	public class PMIToolBox_PictureBox : System.Windows.Forms.UserControl, iInterface_PictureBox
	{

		#region "Upgrade Support "
		/// <summary>
		/// These GUIDs identify the class, its interface and its event interface in the registry;
		/// COM clients built against them stop resolving the control if they change.
		/// </summary>
		public const string ClassId = "823f2581-0c5e-4994-a1b1-db65ffe88602";
		public const string InterfaceId = "59c3558c-41df-4a58-86a9-414ae5821f78";
        public const string EventsId = "e8d70f9d-d643-4ee3-9a58-13cb7bd069d6";

        /// <summary>
        /// The only child control; every image method reads or replaces its Image, and several
        /// getters fall back to 0 when it is null.
        /// </summary>
        private System.Windows.Forms.PictureBox PictureBox1;

        /// <summary>
        /// Set to true by setTmpPath when the given directory does not exist; nothing in this class
        /// resets it.
        /// </summary>
        private bool errorflag = false;//flag for debug functions

        /// <summary>
        /// Called when the assembly is registered for COM; the work is handed to
        /// ComRegistration.RegisterControl.
        /// </summary>
        [ComRegisterFunction(), EditorBrowsable(EditorBrowsableState.Never)]
		private static void Register(System.Type t)
		{
			ComRegistration.RegisterControl(t);
		}

		/// <summary>
		/// Counterpart of Register, called when the assembly is unregistered.
		/// </summary>
		[ComUnregisterFunction(), EditorBrowsable(EditorBrowsableState.Never)]
		private static void Unregister(System.Type t)
		{
			ComRegistration.UnregisterControl(t);
		}
		/// <summary>
		/// Opened once, read-only, when the type is first used; SearchFontInRegisty reads its
		/// values. OpenSubKey gives null if the key is absent, and each lookup then ends in that
		/// method's catch.
		/// </summary>
		private static Microsoft.Win32.RegistryKey fontsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Fonts");
		#endregion

		public PMIToolBox_PictureBox()
		{
            InitializeComponent();
			
			// Zoom scales the image to fit the control while keeping its aspect ratio; it is set
			// after InitializeComponent, which leaves the default mode.
			PictureBox1.SizeMode = PictureBoxSizeMode.Zoom; //we have to do this manually, desigter bug
		}
		
		#region "local vars"
		/// <summary>
		/// Set by setLogPath once Logger.Setup has run.
		/// </summary>
		private bool setupLogDone = false;//flag for setupLog
		
		/// <summary>
		/// Replaced by each getStingHigh or getStingWith call; if both the requested font and the
		/// Arial fallback fail, the previous call's font is measured with instead, or a null font
		/// makes the measurement return 0.
		/// </summary>
		private Font currentFont;//font for strung with measurements
		
		#endregion

        #region properties
        /// <summary>
        /// A null value falls back to the system temp folder; the backing field stays an empty
        /// string until setTmpPath succeeds.
        /// </summary>
        private string TmpPath
        {
            set
            {
                local_tmpPath = value;
                if (local_tmpPath == null) local_tmpPath = System.IO.Path.GetTempPath();
            }
            get { return local_tmpPath; }
        }
        private string local_tmpPath = "";
        #endregion

        //for measuring strings
        private Graphics measureGraphics = null;

        #region interface
        /// <summary>
        /// A missing log folder is replaced by the system temp folder instead of failing, so
        /// Logger.Setup receives a directory that existed when checked.
        /// </summary>
        public void setLogPath(string logpath, string username)
        {
            if (!Directory.Exists(logpath))
            {
                //Directory doesnt exist, uselocal temp
                logpath = Path.GetTempPath();
            }

            var asm = this.GetType().Assembly;
            string prefix = asm.GetName().Name;//Assembly prefix for logfilename
            Logger.Setup(asm, logpath, username);
            setupLogDone = true;
        }
        /// <summary>
        /// Width and height are in pixels; the inner PictureBox follows because it is docked to
        /// fill.
        /// </summary>
        public void size(int width, int height)
        {
            this.Size = new Size(width, height);
        }
        /// <summary>
        /// Only an existing directory is accepted; otherwise TmpPath keeps its value and errorflag
        /// is raised.
        /// </summary>
        public void setTmpPath(string tmppath)
        {

            if (Directory.Exists(tmppath))
                TmpPath = tmppath;
            else
                errorflag = true;
        }

        /// <summary>
        /// Null or empty input clears the picture and counts as success; a missing file, or one
        /// GDI+ cannot decode, clears it and returns false. The whole file is read into memory and
        /// the MemoryStream is left open, because an image from Image.FromStream needs its stream
        /// for its lifetime; this also leaves the file on disk unlocked.
        /// </summary>
        public bool LoadImage(string ImageFile)
        {

            if (String.IsNullOrEmpty(ImageFile))
            {
                PictureBox1.Image = null;
                return true;
            }
            if (System.IO.File.Exists(ImageFile))
            {

                //LoadFile
                try
                {
                    //Load Image withou locked file
                    MemoryStream ms = new MemoryStream(System.IO.File.ReadAllBytes(ImageFile));
                    Image returnImage = Image.FromStream(ms);


                    PictureBox1.Image = returnImage;

                    return true;
                }
                catch (Exception e)
                {
                    PictureBox1.Image = null;
                    return false;
                }
            }
            else
            {
                PictureBox1.Image = null;
                return false;
            }
        }

        /// <summary>
        /// Converts a COM IPicture into a .NET Image through the VB6 compatibility layer; a failed
        /// conversion clears the picture and returns false.
        /// </summary>
        public bool LoadImagefromStImage(object ImageStImage)
        {
            try
            {
                Image con_Img = Microsoft.VisualBasic.Compatibility.VB6.Support.IPictureToImage(ImageStImage);
                PictureBox1.Image = con_Img;
            }
            catch (Exception E)
            {
                PictureBox1.Image = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Re-encodes the current image as JPEG in memory, decodes that into a new Bitmap and wraps
        /// it as an IPicture, so the caller gets a lossy copy; with no image loaded the exception
        /// is caught and null is returned.
        /// </summary>
        public object SaveImagetoStImageStream()
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                PictureBox1.Image.Save(ms, ImageFormat.Jpeg);
                ms.Position = 0;
                Image newImg = new Bitmap(ms);
                object cont_New_Img = Microsoft.VisualBasic.Compatibility.VB6.Support.ImageToIPicture(newImg);
                return cont_New_Img;
            }
            catch (Exception E)
            {
                return null;
            }
        }

        //------------------------------------------------------------------
        //  Name:SaveImagetoFile
        //  Kurzbeschreibung: Save Current Image to File
        //  Inputs: SaveToFileName , quality of image 0..100
        //  Returns: Boolean  (True or False)
        //------------------------------------------------------------------		
        public bool SaveImagetoFile(string SaveToFileName, int compressionfaktor = 90)
        {
            // An existing target is deleted first, and false is returned if the delete throws or
            // the file is still there, so Save does not start while the old file remains.
            try
            {
                if (File.Exists(SaveToFileName))
                {
                    //If old file exist, del the old file... but save...
                    try
                    {
                        File.Delete(SaveToFileName);
                    }
                    catch (Exception Ex)
                    {
                        return false;
                    }

                    //After delete, check
                    if (File.Exists(SaveToFileName))
                    {
                        return false;
                    }
                }

                ImageCodecInfo myImageCodecInfo;
                System.Drawing.Imaging.Encoder myEncoder;
                EncoderParameters myEncoderParameters;
                EncoderParameter myEncoderParameter;


                // The codec is chosen by format GUID, so the file is written as JPEG whatever
                // extension SaveToFileName has.
                myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);


                // for the Quality parameter category.
                myEncoder = System.Drawing.Imaging.Encoder.Quality;

                // Create an EncoderParameters object.
                // An EncoderParameters object has an array of EncoderParameter
                // objects. In this case, there is only one
                // EncoderParameter object in the array.
                myEncoderParameters = new EncoderParameters(1);

                // Quality goes in as a 64-bit encoder value, e.g. 90 by default.
                myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                myEncoderParameters.Param[0] = myEncoderParameter;
                // Throws when no image is loaded, which the outer catch turns into false.
                PictureBox1.Image.Save(SaveToFileName, myImageCodecInfo, myEncoderParameters);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        //------------------------------------------------------------------
        //  Name: ResizeImage
        //  Kurzbeschreibung: Function ResizeImage
        //  Inputs: OrigImage As String, saveas As String, withmm As Integer, compressionfaktor As Integer=90
        //  Returns: Boolean 
        //------------------------------------------------------------------	
        public bool ResizeImage(string origImage, string saveas, int withmm = 0, int compressionfaktor = 90, int dpi = 110)
        {

            // use a "unique" filename for saving old in tmp
            string SaveBakFilename = Utils.GenerateUniqueFilename(saveas, true);


            // Only an existing source is processed; because it is decoded from memory, saveas may
            // be the same path as origImage.
            if (File.Exists(origImage))
            {

                //LoadFile
                //'Load Image withou locked file

                Image returnImage;
                try
                {
                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(origImage));
                    returnImage = Image.FromStream(ms);
                }
                catch (Exception)
                {
                    return false;
                }

                System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo;
                System.Drawing.Imaging.Encoder myEncoder;
                System.Drawing.Imaging.EncoderParameters myEncoderParameters;
                System.Drawing.Imaging.EncoderParameter myEncoderParameter;

                //'Delete File on TmpDir if a File exist or rename file

                if (File.Exists(saveas))
                {
                    try
                    {
                        // The existing target is copied to the backup name and then deleted; if
                        // either step throws, or the file survives, false is returned and nothing
                        // new is written.
                        File.Copy(saveas, SaveBakFilename);
                        File.Delete(saveas);
                        if (File.Exists(saveas))
                        {
                            return false;
                        }
                    }
                    catch (Exception E)
                    {
                        return false;
                    }
                }

                //'resize image 
                if (returnImage.Width > mmToPixel(withmm, dpi))
                {
                    // A width of 0 mm means keep the size: mmToPixel(0, dpi) is 0, so the outer
                    // test passes for any image and this guard stops the resize. Example: withmm
                    // 50 at dpi 110 gives round(50 / 25.4 * 110) = round(216.535) = 217 px, so a
                    // 1000 px wide image is scaled down to 217 px, while one 217 px or narrower is
                    // saved at its own size.
                    if (withmm != 0)
                        returnImage = ResizeImageFixedWidth
                            (returnImage, mmToPixel(withmm, dpi));
                }
                else
                {
                    //Size is smaler, no resize done
                }

                //' Get an ImageCodecInfo object that represents the JPEG codec.
                myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);


                //' for the Quality parameter category.
                myEncoder = System.Drawing.Imaging.Encoder.Quality;

                //' Create an EncoderParameters object.
                //' An EncoderParameters object has an array of EncoderParameter
                //' objects. In this case, there is only one
                //' EncoderParameter object in the array.
                myEncoderParameters = new EncoderParameters(1);

                myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                myEncoderParameters.Param[0] = myEncoderParameter;
                try
                {
                    // The backup is deleted only after a successful save; if Save throws, the
                    // backup stays under its unique name and false is returned, and a backup that
                    // cannot be removed also gives false even though the new file was written.
                    returnImage.Save(saveas, myImageCodecInfo, myEncoderParameters);
                    File.Delete(SaveBakFilename);

                    if (File.Exists(SaveBakFilename))
                    {
                        return false; ;
                    }

                }
                catch (Exception)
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

        //Returns the height of the image in twips
        public double GetImageHeight()
        {
            // Converts pixels with the screen's twips per pixel from the VB6 support layer, e.g.
            // 15 at 96 DPI, so 100 px gives 1500 twips; with no image the exception yields 0.
            try
            {
                double Height;
                Height = Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(PictureBox1.Image.Height);
                return Height;
            }
            catch
            {
                return 0;
            }
        }

        //Returns the Width of the image in twips
        public double GetImageWidth()
        {
            // The same conversion as in GetImageHeight, applied to the image width.
            try
            {
                double Width;
                Width = Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(PictureBox1.Image.Width);
                return Width;
            }
            catch
            {
                return 0;
            }
        }

        //Returns the height of the image in milimiters
        public double GetImageHeight_mm()
        {
            // Millimetres come from pixels / DPI * 25.4 using the control's horizontal DPI, e.g.
            // 480 px at 96 DPI gives 127 mm; the image's own resolution is not consulted.
            try
            {
                double Height_mm;
                float dpiX;
                Graphics graphics = this.CreateGraphics();
                dpiX = graphics.DpiX;
                Height_mm = (PictureBox1.Image.Height / dpiX) * 25.4;
                graphics = null;
                return Height_mm;
            }
            catch
            {
                return 0;
            }
        }

        //Returns the Width of the image in milimiters
        public double GetImageWidth_mm()
        {
            // The same computation as in GetImageHeight_mm, applied to the width.
            try
            {
                double Width_mm;
                float dpiX;
                Graphics graphics = this.CreateGraphics();
                dpiX = graphics.DpiX;
                Width_mm = (PictureBox1.Image.Width / dpiX) * 25.4;
                graphics = null;
                return Width_mm;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Maps the screen DPI values 96, 120, 144 and 192 to the factors 1, 1.25, 1.5 and 2; any
        /// other DPI, or a failure to create graphics, gives 1.
        /// </summary>
        public double GetScreenDPIFactor()
        {
            try
            {
                float dpiX;
                Graphics graphics = this.CreateGraphics();
                dpiX = graphics.DpiX;
                graphics = null;

                double returnValue = 1;

                if (dpiX == 96)
                {
                    returnValue = 1;
                }
                else if (dpiX == 120)
                {
                    returnValue = 1.25;
                }
                else if (dpiX == 144)
                {
                    returnValue = 1.5;
                }
                else if (dpiX == 192)
                {
                    returnValue = 2;
                }
                return returnValue;
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns the file's horizontal resolution rounded to a short, e.g. 299.9994 becomes 300;
        /// a missing file, an undecodable one or a value outside short's range gives 0.
        /// </summary>
        public short getImageDPI(string origImage)
        {
            try
            {
                if (File.Exists(origImage))
                {
                    //'LoadFile
                    //'Load Image withou locked file
                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(origImage));
                    Bitmap returnImage = (Bitmap)Image.FromStream(ms);
                    short returnDPI = Convert.ToInt16(Math.Round(returnImage.HorizontalResolution));
                    return returnDPI;
                }

                return 0;
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Works like getImageDPI but on the loaded image; gives 0 when none is loaded.
        /// </summary>
        public short getCurrentImageDPI()
        {
            try
            {
                if (PictureBox1.Image != null)
                {

                    short returnDPI = Convert.ToInt16(Math.Round(PictureBox1.Image.HorizontalResolution));
                    return returnDPI;
                }

                return 0;
            }
            catch
            {
                return 0;
            }

        }

        /// <summary>
        /// Rotates origImage clockwise by 90, 180 or 270 degrees and writes it to saveas as JPEG
        /// with the quality in compressionfaktor.
        /// </summary>
        public bool RotateImage(string origImage, string saveas, int degree, int compressionfaktor = 90, int dpi = 110)
        {

            Bitmap myBitmap;

            // use a "unique" filename for saving old in tmp
            string SaveBakFilename = Utils.GenerateUniqueFilename(saveas, true);

            try
            {
                if (File.Exists(origImage))
                {
                    MemoryStream ms = new MemoryStream(File.ReadAllBytes(origImage));
                    Bitmap returnImage = (Bitmap)Image.FromStream(ms);
                    Console.Write(returnImage.HorizontalResolution.ToString());
                    myBitmap = returnImage;

                    RotateFlipType myRotateFlipType;

                    // Any other angle, including 0 or 360, returns false before the target file is
                    // touched.
                    switch (degree)
                    {
                        case 90:
                            myRotateFlipType = RotateFlipType.Rotate90FlipNone;
                            break;
                        case 180:
                            myRotateFlipType = RotateFlipType.Rotate180FlipNone;
                            break;
                        case 270:
                            myRotateFlipType = RotateFlipType.Rotate270FlipNone;
                            break;
                        default:
                            //unknowm or 0 degree, return
                            return false;
                    }

                    // RotateFlip works in place on the decoded bitmap; for 90 and 270 the width
                    // and height swap.
                    myBitmap.RotateFlip(myRotateFlipType);


                    System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo;
                    System.Drawing.Imaging.Encoder myEncoder;
                    System.Drawing.Imaging.EncoderParameters myEncoderParameters;
                    System.Drawing.Imaging.EncoderParameter myEncoderParameter;

                    //'Delete File on TmpDir if a File exist or rename file

                    if (File.Exists(saveas))
                    {
                        // An existing target is copied to the backup and deleted; if either step
                        // throws, false is returned before anything is written.
                        try
                        {
                            //backup and delete old file
                            File.Copy(saveas, SaveBakFilename);
                            File.Delete(saveas);
                        }
                        catch (Exception Except)
                        {
                            //on rename error exit
                            return false;
                        }
                    }


                    //' Get an ImageCodecInfo object that represents the JPEG codec.
                    myImageCodecInfo = GetEncoder(ImageFormat.Jpeg);


                    //' for the Quality parameter category.
                    myEncoder = System.Drawing.Imaging.Encoder.Quality;

                    //' Create an EncoderParameters object.
                    //' An EncoderParameters object has an array of EncoderParameter
                    //' objects. In this case, there is only one
                    //' EncoderParameter object in the array.
                    myEncoderParameters = new EncoderParameters(1);

                    myEncoderParameter = new EncoderParameter(myEncoder, System.Convert.ToInt64(compressionfaktor));
                    myEncoderParameters.Param[0] = myEncoderParameter;
                    try
                    {
                        // After a successful save the backup is removed; if the backup survives or
                        // the save throws, the result is false, and after a failed save the backup
                        // keeps the old content.
                        myBitmap.Save(
                            saveas,
                            myImageCodecInfo,
                            myEncoderParameters);
                        File.Delete(
                            SaveBakFilename);

                        if (File.Exists(SaveBakFilename))
                        {
                            return false;
                        }

                    }
                    catch (Exception)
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
            catch (FileNotFoundException)
            {
                // Shown only for FileNotFoundException; other exceptions thrown outside the inner
                // catch blocks give false without a message.
                MessageBox.Show("GARTETIX: There was an error.Check the path to the bitmap.");
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region string measurements

        //----------Sting size method with hight border by word wrap-----
        public double getStingHigh(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize, double MaxWith)
        {
            // Null or empty text measures as 0 without touching measureGraphics. Otherwise the
            // control's screen Graphics is created once and cached, unless getStingWith has
            // already cached a printer one.
            if (!String.IsNullOrEmpty(InputText))
            {
                try
                {
                    if (measureGraphics == null)
                    {
                        measureGraphics = this.CreateGraphics();
                    }

                    //Set Typ of character
                    FontStyle fontStyle = FontStyle.Regular;
                    try
                    {
                        if (TypeBold)
                            fontStyle = FontStyle.Bold;
                        if (TypeItalic)
                            fontStyle |= FontStyle.Italic;
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Fontsize is rounded up and taken in pixels, e.g. 10.2 becomes an
                        // 11-pixel font; a family that cannot be created shows a message box and
                        // falls back to Arial.
                        currentFont = new Font(new FontFamily(Fontname), (float)(Math.Ceiling(Fontsize)), fontStyle, GraphicsUnit.Pixel);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Bei der Auswahl der Schriftart ist ein Fehler aufgetreten. Bitte überprüfen Sie Ihre Einstellungen zur Schrift " + Fontname, @"GARTETIX");
                        //Set Typ of character
                        try
                        {
                            currentFont = new Font(new FontFamily("Arial"), (float)(Math.Ceiling(Fontsize)), fontStyle, GraphicsUnit.Pixel);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    ////Get max with in pixel
                    int FormatMaxWith = (int)(Math.Ceiling(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsX(MaxWith)));

                    // The wrap width comes from MaxWith in twips, rounded up to pixels, e.g. 1440
                    // twips at 96 DPI gives 96 px.
                    StringFormat drawFormat = new StringFormat(StringFormatFlags.LineLimit);
                    
                    string normalizedText = InputText;

                    // Turns CRLF, a lone CR or a lone LF into Environment.NewLine, so each kind of
                    // break is measured the same way.
                    string regex = "\\r\\n?|\\n";
                    if (Regex.IsMatch(InputText, regex, RegexOptions.IgnoreCase))
                        normalizedText = Regex.Replace(InputText, regex, Environment.NewLine);
                    else
                        normalizedText = InputText;

                    measureGraphics.PageUnit = GraphicsUnit.Pixel;
                    // The height is measured with wrapping at FormatMaxWith, rounded up to whole
                    // pixels and returned in twips; any failure returns 0.
                    SizeF FormatAusgabeString = measureGraphics.MeasureString(normalizedText, currentFont, FormatMaxWith, drawFormat);

                    return Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(Math.Ceiling(FormatAusgabeString.Height));
                }
                catch (Exception)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

        }

        //----------Sting size method with border-----
        public double getStingWith(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize)
        {
            // Unlike getStingHigh, this measures the text on one line without wrapping, and empty
            // text is not short-circuited.
            try
            {
                if (measureGraphics == null)
                {
                    // Without a cached graphics object, this one measures against the default
                    // printer rather than the screen; without a printer, against the screen.
                    PrintDocument doc = new PrintDocument();
                    try
                    {
                        measureGraphics = doc.PrinterSettings.CreateMeasurementGraphics();
                    }
                    catch (Exception)
                    {
                        measureGraphics = this.CreateGraphics();
                    }
                }

                //Set Typ of character
                FontStyle fontStyle = FontStyle.Regular;
                try
                {
                    if (TypeBold)
                        fontStyle = FontStyle.Bold;
                    if (TypeItalic)
                        fontStyle |= FontStyle.Italic;
                }
                catch (Exception)
                {
                }

                try
                {
                    currentFont = new Font(new FontFamily(Fontname), (float)(Math.Ceiling(Fontsize)), fontStyle, GraphicsUnit.Pixel);
                }
                catch (Exception)
                {
                    MessageBox.Show("Bei der Auswahl der Schriftart ist ein Fehler aufgetreten. Bitte überprüfen Sie Ihre Einstellungen zur Schrift " + Fontname, @"GARTETIX");
                    //Set Typ of character
                    try
                    {
                        currentFont = new Font(new FontFamily("Arial"), (float)(Math.Ceiling(Fontsize)), fontStyle, GraphicsUnit.Pixel);
                    }
                    catch (Exception)
                    {
                    }
                }


                // PageUnit is set on every call, so the pixel-sized font and the result share one
                // unit whichever Graphics was cached.
                measureGraphics.PageUnit = GraphicsUnit.Pixel;
                ////useType GrapicsUnit.Pixel


                SizeF FormatAusgabeString = measureGraphics.MeasureString(InputText, currentFont);
                // The pixel width is rounded up and converted with the screen's twips per pixel,
                // even when measureGraphics is printer-based.
                return Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(Math.Ceiling(FormatAusgabeString.Width));
            }
            catch (Exception)
            {
                return 0;
            }

        }

        //----------Sting size method with border-----
        public double getStingWith_tw(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize)
        {
            // 56.7 is twips per millimetre (1440 / 25.4 ≈ 56.69). The width goes from twips to mm
            // and back to twips, rounded up, e.g. 720 twips → 12.7 mm → 720.09 → 721.
            double varTwipsToMM = 56.7;

            double Width;
            double WithMM;
            WithMM = getStingWith_mm(InputText, Fontname, TypeBold, TypeItalic, Fontsize);
            Width = Math.Ceiling((WithMM * varTwipsToMM));

            return Width;
        }

        /// <summary>
        /// Looks up a font's value under the Fonts registry key. Several specific family names are
        /// first mapped, case-sensitively, to fixed value names. Then the name plus Fontaddonname
        /// is tried, followed by versions with " Light", "-Light", " Medium" and "-Regular"
        /// inserted before Fontaddonname. The first non-empty value is returned with foundtype
        /// true; if none matches, "" is returned with foundtype false. An exception leaves
        /// foundtype unchanged and returns what Result held.
        /// </summary>
        private string SearchFontInRegisty(string Fontname, string Fontaddonname, ref bool foundtype)
        {
            string Result = "";
            try
            {
                if (string.Compare(Fontname, "BrownStd Light", false) == 0)
                {
                    Fontname = "BrownStd-Light";
                }
                else if (string.Compare(Fontname, "BrownStd", false) == 0)
                {
                    Fontname = "BrownStd-Regular";
                }
                else if (string.Compare(Fontname, "RotisSansSerif", false) == 0)
                {
                    Fontname = "Rotis Sans Serif 55 (TrueType)";
                    // For this family, Bold selects a bold value name, or an extra-bold one when
                    // Italic is also present, and clears the suffix so the italic test below
                    // cannot override it; Italic alone selects an italic name. The suffix is
                    // cleared in every case for this family.
                    if (Fontaddonname.Contains("Bold"))
                    {
                        if (Fontaddonname.Contains("Italic"))
                        {
                            Fontname = "Rotis Sans Serif Extra Bold 75 (TrueType)";
                        }
                        else
                        {
                            Fontname = "Rotis Sans Serif Bold 65 (TrueType)";
                        }

                        Fontaddonname = "";
                    }
                    if (Fontaddonname.Contains("Italic"))
                    {
                        Fontname = "Rotis Sans Serif Italic 56 (TrueType)";
                    }
                    Fontaddonname = "";
                }
                else if (string.Compare(Fontname, "RotisSansSerif Light", false) == 0)
                {
                    Fontname = "Rotis Sans Serif Light 45 (TrueType)";
                    Fontaddonname = "";
                }

                // GetValue returns string.Empty for a missing value, which drives the fallback
                // chain below.
                Result = fontsKey.GetValue((Fontname + Fontaddonname), string.Empty) as string;
                if (Result == string.Empty)

                {
                    Result = fontsKey.GetValue((Fontname + " Light" + Fontaddonname), string.Empty) as string;
                    if (Result == string.Empty)
                    {

                        Result = fontsKey.GetValue((Fontname + "-Light" + Fontaddonname), string.Empty) as string;
                        if (Result == string.Empty)
                        {
                            Result = fontsKey.GetValue((Fontname + " Medium" + Fontaddonname), string.Empty) as string;
                            if (Result == string.Empty)
                            {
                                Result = fontsKey.GetValue((Fontname + "-Regular" + Fontaddonname), string.Empty) as string;

                                //not found return to empty
                                if (Result == string.Empty)
                                {
                                    foundtype = false;
                                }
                                else
                                {
                                    foundtype = true;
                                }
                            }
                            else
                            {
                                foundtype = true;
                            }
                        }

                        else
                        {
                            foundtype = true;
                        }
                    }
                    else
                    {
                        foundtype = true;
                    }

                }
                else
                {
                    //found
                    foundtype = true;
                }
            }
            catch (Exception)
            {

            }

            return Result;
        }

        //----------Sting size method with border-----
        public double getStingWith_mm(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize)
        {
            // 1440 twips per inch, 25.4 mm per inch.
            return getStingWith(InputText, Fontname, TypeBold, TypeItalic, Fontsize) / 1440 * 25.4;
        }
        #endregion

        
        #region static and private functions

        /// <summary>
        /// The stream is left open because the returned Image reads from it; a null or undecodable
        /// array throws to the caller.
        /// </summary>
        public static Image byteArrayToImage(byte[] byteArrayIn)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArrayIn);
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            ms.Position = 0;
            Image returnImage = Image.FromStream(ms);
            return returnImage;
        }

        /// <summary>
        /// Example: 25.4 mm at 110 dpi gives 110 px, and 50 mm at 110 dpi gives 217 px; Math.Round
        /// rounds exact halves to even.
        /// </summary>
        public static int mmToPixel(float mm, float dpi)
        {
            return (int)Math.Round((mm / 25.4) * dpi);
        }

        /// <summary>
        /// Scans the installed GDI+ decoders for one whose FormatID equals the format's GUID and
        /// returns null when none matches; callers pass the result straight to Image.Save.
        /// </summary>
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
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

        //http://stackoverflow.com/questions/5119298/resize-img-locking-file
        public static Image ResizeImageFixedWidth(Image imgToResize, int width)
        {
            //Set Size
            int srcWidth = imgToResize.Width;
            // The height is scaled by the same ratio as the width to keep the aspect ratio, and
            // both results are truncated, e.g. 800×600 to width 200 gives a ratio of 0.25 and
            // 200×150.
            int srcHeight = imgToResize.Height;
            float ResizeRatioWidth = (float)width / (float)srcWidth;
            var destWidth = (int)(srcWidth * ResizeRatioWidth);
            var destHeight = (int)(srcHeight * ResizeRatioWidth);

            //Draw image
            Bitmap returnBitmap;
            returnBitmap = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(returnBitmap);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            // Copies each metadata property item from the source; the first one that fails ends
            // the loop silently, keeping the items set before it.
            try
            {
                // Fill properties
                foreach (int id in imgToResize.PropertyIdList)
                    returnBitmap.SetPropertyItem(imgToResize.GetPropertyItem(id));
            }
            catch (Exception)
            {
                //DPI not settable to 300, resolution high
                //too expensive processing
            }
            return returnBitmap;
        }

        /// <summary>
        /// Stretches to exactly newWidth × newHeight, with no aspect-ratio correction and no
        /// metadata copy.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap imgToResize, int newWidth, int newHeight)
        {
            Bitmap returnBitmap;
            returnBitmap = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(returnBitmap);

            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, newWidth, newHeight);
            g.Dispose();
            return returnBitmap;
        }

        /// <summary>
        /// Rotates clockwise by rotationAngle degrees around the image centre onto a canvas of the
        /// same size, so parts that leave the original bounds are cut off and uncovered areas stay
        /// transparent.
        /// </summary>
        public static Bitmap RotateImageUtil(Bitmap img, int rotationAngle)
        {

            //Create a new empty bitmap to hold rotated image
            Bitmap returnBitmap = new Bitmap(img.Width, img.Height);
            //Make a graphics object from the empty bitmap
            Graphics g = Graphics.FromImage(returnBitmap);

            //move rotation point to center of image
            g.TranslateTransform((float)img.Width / 2, (float)img.Height / 2);
            //Rotate
            g.RotateTransform(rotationAngle);
            //Move image back
            g.TranslateTransform(-(float)returnBitmap.Width / 2, -(float)returnBitmap.Height / 2);
            //Draw passed in image onto graphics object
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(img, new Point(0, 0));
            g.Dispose();

            return returnBitmap;
        }
        #endregion

        /// <summary>
        /// Parameterless delegate types; the nested EventHandler hides System.EventHandler for code
        /// inside this class.
        /// </summary>
        public delegate void ClickEventHandler();
        public delegate void DblClickEventHandler();

        public delegate void EventHandler();

        /// <summary>
        /// Designer-style layout: the PictureBox fills the control, both start at 394×242, and
        /// AutoScaleMode.Dpi rescales the control with the screen DPI.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureBox1
            // 
            this.PictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PictureBox1.Location = new System.Drawing.Point(0, 0);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(394, 242);
            this.PictureBox1.TabIndex = 0;
            this.PictureBox1.TabStop = false;
            // 
            // PMIToolBox_PictureBox
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.PictureBox1);
            this.Name = "PMIToolBox_PictureBox";
            this.Size = new System.Drawing.Size(394, 242);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
