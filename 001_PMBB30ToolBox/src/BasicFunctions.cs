/*
 * Declares the COM contracts through which outside callers reach the toolbox: one general
 * interface for logging, file and folder checks, mail, Active Directory lookups, RTF text, week
 * dates, database queries and INI access, and two image-control interfaces. Each interface is
 * COM-visible and carries a fixed GUID, so implementing classes and registered clients stay bound
 * to the same identity. Every member has an explicit DispId, the number IDispatch callers use to
 * invoke it, so changing or reusing a number changes what an existing late-bound caller reaches.
 * The two picture-box interfaces have the same members under DispIds 1 to 13. After that, one adds
 * text measurement and millimetre sizing and the other adds zoom commands.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;
using System.DirectoryServices;



namespace PMBB30ToolBox
{
    /// <summary>
    /// The Guid attribute fixes this interface's identifier, and ComVisible exposes it to COM
    /// whatever the assembly-wide default is.
    /// </summary>
    [
        Guid("27db4efd-e85d-449e-834c-2e185db9ec39"),
        ComVisible(true)]

    public interface iInterface
    {
        /// <summary>
        /// Dispatch numbers start at 1 and are scoped to this interface, so the same number can
        /// name a different member in the other interfaces.
        /// </summary>
        [DispId(1)]
        void PMBB30ToolBox_setLogPath(string logpath, string username);
        [DispId(2)]
        int checkWLAN_Interface(string ProjektPfad);
        [DispId(3)]
        void Log4NetInfo(string ToLogString);
        [DispId(4)]
        void Log4NetError(string ToLogString);
        /// <summary>
        /// TimeUnits is an optional parameter with default 0, recorded in metadata, so COM callers
        /// may leave it out; WaitForDir below follows the same pattern.
        /// </summary>
        [DispId(5)]
        bool WaitForFile(string PathAndFilename, int TimeUnits = 0);
        [DispId(6)]
        bool WaitForDir(string PathAndDirName, int TimeUnits = 0);

        [DispId(7)]
        bool CheckWriteRithtsforFolder(string dirPath, bool throwIfFails = false);

        /// <summary>
        /// The last two flags are optional, defaulting to false and true, so a caller passing only
        /// the four strings gets those values.
        /// </summary>
        [DispId(8)]
        bool xMail_senden_Outlook(string strEmpfaenger, string strAttachments, string strBetreff, string strInhalt, bool entwurf = false, bool openOutlookModal = true);

        [DispId(9)]
        string StingPadLeft(int InputInt, int totalWidth, string paddingChar);

        [DispId(10)]
        bool FileCopy(string Source, string Destinationfolder, bool overwrite);

        [DispId(11)]
        string GetUserSystemTemp(string SubfolderPath);

        /// <summary>
        /// Both parameters default to an empty string, which lets a caller invoke it with no
        /// arguments at all.
        /// </summary>
        [DispId(12)]
        string betterDIR(string SubfolderPath = "", string Parameter = "");

        [DispId(13)]
        string[] GetADGroupList(string LDAPPath);

        [DispId(14)]
        bool CheckADGroupExists(string GroupName, string Domainname = "");

        [DispId(15)]
        bool checkUserIsInGroup(string GroupName);

        [DispId(16)]
        string Hypenation_RTF(string RTFText);

        [DispId(17)]
        DateTime FirstDateOfWeekISO8601(int year, int weekOfYear);

        [DispId(18)]
        DateTime LastDateOfWeekISO8601(int year, int weekOfYear);

        [DispId(19)]
        string RTF_FontResizer(string RTFText, float Resizefactor);

        /// <summary>
        /// The connection type is passed as an int rather than the enum so it crosses COM as a
        /// plain integer; its default is the NOT_DEFINED member cast to int.
        /// </summary>
        [DispId(21)]
        int check_DB_Table_Exists(string Tablename, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED);

        [DispId(22)]
        int Count_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED);

        [DispId(23)]
        string RetrunString_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED);

        [DispId(24)]
        string INIRead(string Section, string Key, string Default, string INIFile);

        [DispId(25)]
        bool INIWrite(string Section, string Key, string Parameter, string INIFile);

        [DispId(26)]
        bool INIWriteReadTest(string INIFile);

        [DispId(27)]
        string GetCurrentUICulture();

        [DispId(28)]
        long DateValue(string DateInstring);

        [DispId(29)]
        string DateFormat(string zDatum, string zFormat);

        [DispId(30)]
        string RTF_Remove_Special_Char(string rtfInput);

        [DispId(31)]
        bool DeleteFile(string Filetodelete);

        [DispId(32)]
        int Lizenz_extract(string poolfolder, string binfolder, string tmpfolder, int userid);

    }


    /// <summary>
    /// A second, distinct GUID gives this image interface an identity separate from the general
    /// one.
    /// </summary>
    [
       Guid("59c3558c-41df-4a58-86a9-414ae5821f78"),
       ComVisible(true)]
    public interface iInterface_PictureBox
    {
        [DispId(1)]
        void setLogPath(string logpath, string username);

        [DispId(2)]
        void size(int width, int height);

        [DispId(3)]
        void setTmpPath(string tmppath);

        [DispId(4)]
        bool LoadImage(string ImageFile);

        [DispId(5)]
        bool LoadImagefromStImage(object ImageStImage);

        [DispId(6)]
        object SaveImagetoStImageStream();

        /// <summary>
        /// The compression factor is optional and defaults to 90 when the caller omits it.
        /// </summary>
        [DispId(7)]
        bool SaveImagetoFile(string SaveToFileName, int compressionfaktor = 90);

        /// <summary>
        /// The optional values default to width 0, compression 90 and 110 dpi; RotateImage uses the
        /// same compression and dpi defaults.
        /// </summary>
        [DispId(8)]
        bool ResizeImage(string origImage, string saveas, int withmm = 0, int compressionfaktor = 90, int dpi = 110);

        [DispId(9)]
        double GetImageHeight();

        [DispId(10)]
        double GetImageWidth();

        [DispId(11)]
        bool RotateImage(string origImage, string saveas, int degree, int compressionfaktor = 90, int dpi = 110);

        [DispId(12)]
        short getImageDPI(string origImage);

        [DispId(13)]
        short getCurrentImageDPI();

        /// <summary>
        /// DispIds 14 to 20 here belong to text measurement and millimetre sizing, while the same
        /// numbers in the zoom interface name other members.
        /// </summary>
        [DispId(14)]
        double getStingHigh(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize, double MaxWith);

        [DispId(15)]
        double getStingWith(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize);

        [DispId(16)]
        double getStingWith_mm(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize);

        [DispId(17)]
        double getStingWith_tw(string InputText, string Fontname, bool TypeBold, bool TypeItalic, double Fontsize);


        [DispId(18)]
        double GetImageHeight_mm();

        [DispId(19)]
        double GetImageWidth_mm();

        [DispId(20)]
        double GetScreenDPIFactor();
    }


    /// <summary>
    /// This third GUID separates the zoom variant from the plain picture-box interface even though
    /// their first thirteen members match.
    /// </summary>
    [
     Guid("2f08f359-a4f1-4e4c-a8c2-06d5ff228fc4"),
     ComVisible(true)]
    public interface iInterface_PictureBoxZoom
    {
        [DispId(1)]
        void setLogPath(string logpath, string username);

        [DispId(2)]
        void size(int width, int height);

        [DispId(3)]
        void setTmpPath(string tmppath);

        [DispId(4)]
        bool LoadImage(string ImageFile);

        [DispId(5)]
        bool LoadImagefromStImage(object ImageStImage);

        [DispId(6)]
        object SaveImagetoStImageStream();

        [DispId(7)]
        bool SaveImagetoFile(string SaveToFileName, int compressionfaktor = 90);

        [DispId(8)]
        bool ResizeImage(string origImage, string saveas, int withmm = 0, int compressionfaktor = 90, int dpi = 110);

        [DispId(9)]
        double GetImageHeight();

        [DispId(10)]
        double GetImageWidth();

        [DispId(11)]
        bool RotateImage(string origImage, string saveas, int degree, int compressionfaktor = 90, int dpi = 110);

        [DispId(12)]
        short getImageDPI(string origImage);

        [DispId(13)]
        short getCurrentImageDPI();

        /// <summary>
        /// The zoom members take no arguments and report their outcome only through the returned
        /// bool.
        /// </summary>
        [DispId(14)]
        bool ZoomIN();

        [DispId(15)]
        bool ZoomOUT();

        [DispId(16)]
        bool ZoomFitToScreen();

    }
}
