using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using IniParser;
using IniParser.Model;
using Microsoft.Win32;
using PMBB30ToolBox.DBUtils;
using PMBB30ToolBox.logging;
using System.Reflection;
using RC = System.Configuration.ConfigurationManager;
using VB = Microsoft.VisualBasic;

namespace PMBB30ToolBox
{
    /// <summary>
    /// Provides access to the ToolBox functions.
    /// </summary>
    [Guid("c448c0f5-0104-4f06-866e-4460ca774c6d")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("PMBB30ToolBox.PMIBB30ToolBox")]
    [ComSourceInterfaces(typeof(PMBB30ToolBox_MaskeEvents))]
    [Microsoft.VisualBasic.ComClass(PMIBB30ToolBox.ClassId, PMIBB30ToolBox.InterfaceId, PMIBB30ToolBox.EventsId)]
    public class PMIBB30ToolBox : iInterface
    {
        #region COM Registration

        /// <summary>
        /// COM Class Id.
        /// </summary>
        public const string ClassId = "c448c0f5-0104-4f06-866e-4460ca774c6d";

        /// <summary>
        /// COM Events Id.
        /// </summary>
        public const string EventsId = "e25cc191-4178-4ca5-ac6a-2622d8daf793";

        /// <summary>
        /// COM Interface Id.
        /// </summary>
        public const string InterfaceId = "27db4efd-e85d-449e-834c-2e185db9ec39";

        /// <summary>
        /// The ComRegisterFunction attribute makes COM registration tools call this with the type
        /// being registered; the actual registry work is handed to ComRegistration.RegisterControl.
        /// EditorBrowsable hides it from IntelliSense.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComRegisterFunction]
        private static void Register(Type t)
        {
            ComRegistration.RegisterControl(t);
        }

        /// <summary>
        /// Counterpart of Register, called by COM registration tools when the type is unregistered,
        /// and handed to ComRegistration.UnregisterControl.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComUnregisterFunction]
        private static void Unregister(Type t)
        {
            ComRegistration.UnregisterControl(t);
        }

        #endregion



        #region Event Handlers

        /// <summary>
        /// Delegate for handling Click event.
        /// </summary>
        public delegate void ClickEventHandler();

        /// <summary>
        /// Delegate for handling Double Click event.
        /// </summary>
        public delegate void DblClickEventHandler();

        /// <summary>
        /// Delegate for handling Load event.
        /// </summary>
        public delegate void EventHandler();

        #endregion

        private bool errorflag = false;
        /// <summary>
        /// Filled by betterDIR with the file names of the folder it lists, together with
        /// ListofFilesPosition, which it resets to 0 at the same time.
        /// </summary>
        private string[] ListofFiles;
        private int ListofFilesPosition;
        /// <summary>
        /// Becomes true once PMBB30ToolBox_setLogPath has run. Methods that log check it first and,
        /// while it is false, set logging up with an empty path, which means the temp folder, and
        /// the user name USR_not_defined.
        /// </summary>
        private bool setupLogDone = false;
        /// <summary>
        /// The DBUtil instance that the three database pass-through methods forward to; each
        /// toolbox object has its own.
        /// </summary>
        private DBUtils.DBUtil TableExistsfunctions;
        public PMIBB30ToolBox()
        {
            try
            {
                // The handler only casts the exception object; subscribing to UnhandledException
                // does not stop the runtime from ending the process afterwards.
                AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                {
                    var x = (Exception)e.ExceptionObject;
                };
            }
            catch (Exception ex)
            {
            }

            TableExistsfunctions = new DBUtil();
            // ServerCertificateValidationCallback is static and process-wide, so every toolbox
            // constructed adds one more delegate. This one accepts a server certificate only when
            // SSL reported no policy errors.
            ServicePointManager.ServerCertificateValidationCallback += (se, cert, chain, sslerror) => {
                return sslerror == SslPolicyErrors.None;
            };
        }

        /// <summary>
        /// Sets up logging; falls back to the temp folder when the log path does not exist.
        /// </summary>
        /// <param name="logpath"></param>
        /// <param name="username"></param>
        public void PMBB30ToolBox_setLogPath(string logpath, string username)
        {
            // Directory.Exists returns false for an empty or null path, which is what the lazy
            // callers pass, so they end up logging to the user's temp folder.
            if (!Directory.Exists(logpath))
            {
                logpath = Path.GetTempPath();
            }

            Assembly l_assembly = GetType().Assembly;
            string l_assemblyname = l_assembly.GetName().Name;

            // Logger.Setup receives the toolbox assembly, the checked folder and the user name.
            // setupLogDone is set only after Setup returns, so if Setup throws, the next logging
            // call tries again.
            logging.Logger.Setup(l_assembly, logpath, username);
            setupLogDone = true;
        }

        /// <summary>
        /// Creates a COM object from its CLSID and calls its Lizenz_extract with mode 1, passing
        /// the folders by reference as that interface's signature requires. Its return value is
        /// passed through, and any failure, including a class that is not registered, gives 9999.
        /// </summary>
        public int Lizenz_extract(string poolfolder, string binfolder, string tmpfolder,int userid)
        {
            int res = 0;
            try
            {
                PMLicDLL.PMLic tmpclass = (PMLicDLL.PMLic)Activator.CreateInstance(System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("067D3C78-EE8D-47D9-9852-E3B40ED085F7")));
                short mode = 1;
                res = tmpclass.Lizenz_extract(ref poolfolder, ref binfolder, ref tmpfolder, ref mode);
                Console.WriteLine(res);
            }
            catch (Exception e)
            {
                return 9999;
            }
            return res;
        }

        //0 Fehler
        //1 WLAN und Netzlaufwerk gemappt
        public int checkWLAN_Interface(string ProjektPfad)
        {
            if (!setupLogDone)
                PMBB30ToolBox_setLogPath("", "USR_not_defined");
            try
            {
                // ProjektPfad must be an absolute path or URI; a relative one makes the Uri
                // constructor throw, and the method returns 0. For a drive-letter path IsFile is
                // true and serverDriveRoot becomes e.g. "Z:\"; otherwise it stays empty and no
                // drive name can match it.
                Uri serverUri = new Uri(ProjektPfad);
                string serverDriveRoot = "";
                if (serverUri.IsFile)
                {
                    DriveInfo serverDrive = new DriveInfo(serverUri.LocalPath);
                    serverDriveRoot = serverDrive.Name;
                }

                DriveInfo[] allDrives = DriveInfo.GetDrives();

                // Only a network drive whose root equals the project's root, compared
                // case-insensitively, leads on; if none matches, the loop ends and 0 is returned.
                foreach (DriveInfo drive in allDrives)
                {
                    String label = drive.IsReady ? String.Format(" - {0}", drive.VolumeLabel) : null;
                    if (drive.DriveType == DriveType.Network)
                    {
                        if (string.Compare(drive.Name, serverDriveRoot, true) == 0)
                        {
                            bool hasWLAN = false;
                            // Once the drive matches, any wireless adapter that is up sets
                            // hasWLAN. Wired adapters are ignored, so a mapped drive reached over
                            // cable alone gives 0.
                            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
                            foreach (NetworkInterface adapter in nics)
                            {
                                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && adapter.OperationalStatus == OperationalStatus.Up)
                                {
                                    hasWLAN = true;

                                    // netsh.exe is looked for in system32 first and SysWOW64
                                    // second. The folder found only becomes the working directory,
                                    // because the process itself is started by the bare name
                                    // netsh.
                                    string windir = Environment.GetEnvironmentVariable("windir");
                                    string netshWow64Path = Path.Combine(windir, "SysWOW64");
                                    string netshPath = Path.Combine(windir, "system32");
                                    string FileNaming = "netsh.exe";
                                    string netshname = "";
                                    if (!System.IO.File.Exists(Path.Combine(netshPath, FileNaming)))
                                    {
                                        // If neither folder has netsh.exe, a message goes to the
                                        // console and netsh is not started, but hasWLAN is already
                                        // true, so 1 is still returned.
                                        if (!System.IO.File.Exists(Path.Combine(netshWow64Path, FileNaming)))
                                        {

                                            Console.Write("no netsh.exe found!");
                                        }
                                        else
                                        {
                                            netshname = netshWow64Path;
                                        }

                                    }
                                    else
                                    {
                                        netshname = netshPath;
                                    }

                                    if (netshname != "")
                                    {
                                        // ReadToEnd waits until netsh closes its output. The value
                                        // returned further down depends only on hasWLAN, not on
                                        // this text.
                                        ProcessStartInfo processInfo = new ProcessStartInfo("netsh", "wlan show interfaces");
                                        processInfo.WorkingDirectory = netshname;
                                        processInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                        processInfo.CreateNoWindow = true;
                                        processInfo.RedirectStandardOutput = true;
                                        processInfo.UseShellExecute = false;
                                        Process process = new Process();
                                        process.StartInfo = processInfo;
                                        process.Start();
                                        var result = process.StandardOutput.ReadToEnd();
                                    }
                                }
                            }
                            // Returns 1 from inside the drive loop as soon as the matching network
                            // drive has a live wireless adapter. Without one, the loop goes on
                            // through the remaining drives, and no other drive can have the same
                            // root.
                            if (!hasWLAN)
                            {

                            }
                            else
                            {
                                return 1;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            { return 0; }
            return 0;

        }


        /// <summary>
        /// Both logging wrappers set logging up on first use, then write one entry through
        /// logging.Logger, at INFO level here and at ERROR level in Log4NetError.
        /// </summary>
        public void Log4NetInfo(string ToLogString)
        {
            if (!setupLogDone)
                PMBB30ToolBox_setLogPath("", "USR_not_defined");
            logging.Logger.Write(LogLevelL4N.INFO, ToLogString);
        }
        public void Log4NetError(string ToLogString)
        {
            if (!setupLogDone)
                PMBB30ToolBox_setLogPath("", "USR_not_defined");
            logging.Logger.Write(LogLevelL4N.ERROR, ToLogString);
        }


        /// <summary>
        /// Clearing the attributes first lets File.Delete remove read-only files. A file that does
        /// not exist counts as success, so false comes only from an exception such as a locked file
        /// or denied access.
        /// </summary>
        public bool DeleteFile(string Filetodelete)
        {
            try
            {
                if (File.Exists(Filetodelete))
                {
                    File.SetAttributes(Filetodelete, FileAttributes.Normal);
                    File.Delete(Filetodelete);

                }
                else
                {
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// After the immediate checks, TimeUnits sets the polling: 10 × TimeUnits checks with a 5
        /// ms sleep before each. For example, TimeUnits 4 gives 40 checks and at least 200 ms
        /// before false. The default 0, or a negative value, skips polling entirely.
        /// </summary>
        public bool WaitForFile(string PathAndFilename, int TimeUnits = 0)
        {
            if (!setupLogDone)
                PMBB30ToolBox_setLogPath("", "USR_not_defined");
            if (File.Exists(PathAndFilename))
                return true;
            string dir = Path.GetDirectoryName(PathAndFilename);
            string FileName = Path.GetFileName(PathAndFilename);
            string Extension = Path.GetExtension(PathAndFilename);


            bool fileexists = false;
            try
            {
                if (File.Exists(PathAndFilename))
                    fileexists = true;
            }
            catch (Exception e)
            {
            }
            if (!fileexists)
            {
            }

            if (File.Exists(PathAndFilename))
                return true;

            if (TimeUnits != 0)
            {
                for (int j = 0; j < 10 * TimeUnits; j++)
                {
                    Thread.Sleep(5);
                    if (!File.Exists(PathAndFilename))
                    {
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Probes whether a directory path is reachable. UNC paths go straight to netUse, and
        /// drive-letter paths on a network drive also go to netUse. A path on any other drive is
        /// first passed through MappedDriveResolver.GetUNCPath and then tested with
        /// Directory.Exists. Every exception yields false.
        /// </summary>
        private bool NetworkDIRcheck_AntiviursSecure(string PathAndDirName)
        {
            if (string.IsNullOrEmpty(PathAndDirName))
            {
                return false;
            }
            try
            {
                // A relative path makes the Uri constructor throw, which the outer catch turns
                // into false.
                Uri serverUri = new Uri(PathAndDirName);
                string serverDriveRoot = "";
                if (serverUri.IsUnc)
                {
                    try
                    {
                        return netUse(PathAndDirName);
                    }
                    catch (Exception e)
                    {
                        return false;
                    }
                }
                if (serverUri.IsFile)
                {
                    try
                    {
                        DriveInfo serverDrive = new DriveInfo(serverUri.LocalPath);
                        serverDriveRoot = serverDrive.Name;
                    }
                    catch (Exception e)
                    {
                        return false;
                    }
                }

                DriveInfo[] allDrives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in allDrives)
                {
                    String label = drive.IsReady ? String.Format(" - {0}", drive.VolumeLabel) : null;
                    if (drive.DriveType == DriveType.Network)
                    {
                        if (string.Compare(drive.Name, serverDriveRoot, true) == 0)
                        {
                            return netUse(PathAndDirName);
                        }
                    }
                    // This branch is reached only for drives that are not network drives, since a
                    // matching network drive has already returned above.
                    if (string.Compare(drive.Name, serverDriveRoot, true) == 0)
                    {
                        PathAndDirName = MappedDriveResolver.GetUNCPath(PathAndDirName);
                        if (Directory.Exists(PathAndDirName))
                            return true;
                    }
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Mimics VB's Dir(pattern, attributes), with the attributes named as words in Parameter.
        /// The words are matched as case-sensitive substrings, so a single string such as "vbHidden
        /// vbDirectory" can set several flags, and each match raises howMany.
        /// </summary>
        public string betterDIR(string SubfolderPath = "", string Parameter = "")
        {
            bool vbNormal = false;
            bool vbReadOnly = false;
            bool vbHidden = false;
            bool vbSystem = false;
            bool vbDirectory = false;
            bool vbLongName = false;
            VB.FileAttribute AttributeType = VB.FileAttribute.Archive;
            int howMany = 0;
            // Each match overwrites AttributeType, so the last one in this order wins: with
            // "vbHidden vbDirectory", howMany is 2 and Dir is asked for Directory.
            if (Parameter.Contains("vbnormal"))
            {
                AttributeType = VB.FileAttribute.Normal;
                vbNormal = true;
                howMany++;
            }
            if (Parameter.Contains("vbReadOnly"))
            {
                AttributeType = VB.FileAttribute.ReadOnly;
                howMany++;
                vbReadOnly = true;
            }
            if (Parameter.Contains("vbHidden"))
            {
                AttributeType = VB.FileAttribute.Hidden;
                howMany++;
                vbHidden = true;
            }
            if (Parameter.Contains("vbSystem"))
            {
                AttributeType = VB.FileAttribute.System;
                howMany++;
                vbSystem = true;
            }
            if (Parameter.Contains("vbVolume"))
            {
                AttributeType = VB.FileAttribute.Volume;
                howMany++;
                vbLongName = true;
            }
            if (Parameter.Contains("vbDirectory"))
            {
                AttributeType = VB.FileAttribute.Directory;
                howMany++;
                vbDirectory = true;
            }

            string DirectoryName = "";
            string FileName = "";
            string ext = "";
            if (!string.IsNullOrEmpty(SubfolderPath))
            {
                DirectoryName = System.IO.Path.GetDirectoryName(SubfolderPath);
                FileName = System.IO.Path.GetFileName(SubfolderPath);
                ext = System.IO.Path.GetExtension(SubfolderPath);
            }

            // Only "vbnormal" without vbDirectory returns "" here: "vbnormal" or "vbnormal
            // vbHidden" gives "", while "vbnormal vbDirectory" and an empty Parameter go on.
            if (!vbNormal || vbDirectory || howMany == 0)
            {

                bool isthere = false;
                if (!string.IsNullOrEmpty(SubfolderPath))
                    isthere = WaitForDir(SubfolderPath);

                if (string.IsNullOrEmpty(SubfolderPath))
                {
                    // The next name of the first call's pattern, as VB's Dir() gives it (Mono's
                    // gives null at the end, and throws when called again after that).
                    try
                    {
                        return VB.FileSystem.Dir() ?? "";
                    }
                    catch
                    { }
                    return "";
                }

                if (howMany > 0)
                {
                    try
                    {
                        // GetFiles reads the pattern's folder, e.g. C:\data for C:\data\*.txt. A
                        // missing folder throws, so "" is returned before Dir is called. The list
                        // goes to ListofFiles, and the position is reset.
                        ListofFiles = Directory.GetFiles(DirectoryName);
                        ListofFilesPosition = 0;
                        // Dir starts a new enumeration and returns the first matching name without
                        // its folder, or "" when nothing matches. Later names come from calls with
                        // an empty path.
                        return VB.FileSystem.Dir(SubfolderPath, AttributeType);
                    }
                    catch
                    { return ""; }
                }
                else
                {
                    try
                    {
                        ListofFiles = Directory.GetFiles(DirectoryName);
                        ListofFilesPosition = 0;
                        // With no attribute words at all, the enumeration uses
                        // FileAttribute.Normal.
                        return VB.FileSystem.Dir(SubfolderPath, VB.FileAttribute.Normal);
                    }
                    catch
                    { return ""; }
                }

            }
            else
                return "";
        }

        /// <summary>
        /// Uses the same polling as WaitForFile: one check, then 10 × TimeUnits checks 5 ms apart,
        /// so TimeUnits 2 waits at least 100 ms. An exception on the first check is ignored and
        /// treated as the folder not existing.
        /// </summary>
        public bool WaitForDir(string PathAndDirName, int TimeUnits = 0)
        {
            bool folderexists = false;

            try
            {
                folderexists = Directory.Exists(PathAndDirName);
            }
            catch (Exception e)
            { }
            if (folderexists)
                return true;

            for (int j = 0; j < 10 * TimeUnits; j++)
            {
                Thread.Sleep(5);
                if (!Directory.Exists(PathAndDirName))
                {
                    continue;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tests by doing. It creates a randomly named file in dirPath with a 1-byte buffer and
        /// DeleteOnClose, so the system removes the file when the using block disposes the stream.
        /// Any failure, from a missing folder to denied access, gives false, or is rethrown with
        /// its original stack when throwIfFails is true.
        /// </summary>
        public bool CheckWriteRithtsforFolder(string dirPath, bool throwIfFails = false)
        {
            try
            {
                using (FileStream fs = File.Create(
                    Path.Combine(dirPath, Path.GetRandomFileName()),
                    1,
                    FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch
            {
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }

        /// <summary>
        /// Combines the folder's ACL with two real probes. The loop records whether Write,
        /// CreateDirectories, CreateFiles and AppendData are allowed or denied, over all explicit
        /// and inherited rules and for every account, not only the current user. GetAccessControl
        /// is outside any try, so a missing folder throws to the caller.
        /// </summary>
        public bool CheckWriteRithtsforFolder_Broken(string PathAndDirName)
        {
            bool allow = false;
            bool deny = false;
            bool write_allow = false;
            bool write_deny = false;
            bool add_allow = false;
            bool add_deny = false;
            bool append_allow = false;
            bool append_deny = false;


            DirectorySecurity ds = System.IO.Directory.GetAccessControl(PathAndDirName);
            if (ds == null)
                return false;

            AuthorizationRuleCollection rules;
            rules = ds.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (rules == null)
                return false;

            foreach (FileSystemAccessRule rule in rules)
            {
                // FileSystemRights.Write is a combination of several rights, so this test holds
                // only for a rule that grants or denies all of them.
                if ((FileSystemRights.Write & rule.FileSystemRights) == FileSystemRights.Write)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        allow = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        deny = true;
                }

                // In the FileSystemRights enum, CreateDirectories has the same value as
                // AppendData, and CreateFiles the same as WriteData, so add_* and append_* test
                // the same bit.
                if ((FileSystemRights.CreateDirectories & rule.FileSystemRights) == FileSystemRights.CreateDirectories)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        add_allow = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        add_deny = true;
                }

                if ((FileSystemRights.CreateFiles & rule.FileSystemRights) == FileSystemRights.CreateFiles)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        write_allow = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        write_deny = true;
                }

                if ((FileSystemRights.AppendData & rule.FileSystemRights) == FileSystemRights.AppendData)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        append_allow = true;
                    else if (rule.AccessControlType == AccessControlType.Deny)
                        append_deny = true;
                }
            }
            // The file probe replaces whatever the ACL loop found for write_allow and write_deny:
            // creating and then deleting a GUID-named .tmp file decides them.
            string _filePath = Path.Combine(PathAndDirName, System.Guid.NewGuid().ToString() + ".tmp");
            try
            {
                using (File.Create(_filePath))
                {
                }
                File.Delete(_filePath);
                write_allow = true;
                write_deny = false;
            }
            catch
            {
                write_allow = false;
                write_deny = true;
            }

            // The folder probe likewise decides add_allow. On failure add_allow becomes false,
            // which alone makes the result false.
            string _DirPath = Path.Combine(PathAndDirName, System.Guid.NewGuid().ToString() + ".tmp");
            try
            {
                Directory.CreateDirectory(_DirPath);
                Directory.Delete(_DirPath);
                add_allow = true;
                add_deny = false;
            }
            catch
            {
                add_allow = false;
                add_deny = false;
            }

            // True needs a Write allow and no Write deny in the ACL, AppendData allowed and not
            // denied in the ACL, and both probes to succeed.
            return allow && !deny && add_allow && !add_deny && write_allow && !write_deny && append_allow && !append_deny;

        }

        /// <summary>
        /// Creates a mail item through late-bound COM automation and fills in the recipients,
        /// subject and plain-text body. With entwurf true the item is saved without being shown;
        /// otherwise Display is called with openOutlookModal, where true opens the window modally.
        /// Any failure, including no registered mail application, returns false.
        /// </summary>
        public bool xMail_senden_Outlook(string strEmpfaenger, string strAttachments, string strBetreff, string strInhalt, bool entwurf = false, bool openOutlookModal = true)
        {
            try
            {
                // Outlook's automation object, bound late: 0 = olMailItem.
                dynamic outlook = VB.Interaction.CreateObject("Outlook.Application");
                dynamic mail = outlook.CreateItem(0);
                mail.To = strEmpfaenger;
                mail.Subject = strBetreff;
                mail.Body = strInhalt;
                // The attachments are file paths separated by ';'.
                if (!string.IsNullOrEmpty(strAttachments))
                {
                    foreach (string attachment in strAttachments.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        mail.Attachments.Add(attachment.Trim());
                    }
                }
                if (entwurf)
                    mail.Save();
                else
                    mail.Display(openOutlookModal);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Pads with the first character of paddingChar only. (42, 5, "0") gives "00042", and (-7,
        /// 4, "0") gives "00-7", since the sign is part of the text. A width not above the text
        /// length returns the number unchanged, and an empty paddingChar throws.
        /// </summary>
        public string StingPadLeft(int InputInt, int totalWidth, string paddingChar)
        {
            return InputInt.ToString().PadLeft(totalWidth, paddingChar[0]);
        }


        /// <summary>
        /// Copies Source into the folder Destinationfolder under its own file name, so C:\a\x.txt
        /// to D:\out gives D:\out\x.txt. If Source is not visible at first,
        /// NetworkDIRcheck_AntiviursSecure runs on its folder, which can bring up a mapped or UNC
        /// connection. The file is then checked again; the probe's return value itself is not used.
        /// </summary>
        public bool FileCopy(string Source, string Destinationfolder, bool overwrite)
        {
            if (string.IsNullOrEmpty(Source) || string.IsNullOrEmpty(Destinationfolder))
            {
                return false;
            }

            string dir = Path.GetDirectoryName(Source);
            string FileName = Path.GetFileName(Source);
            string Extension = Path.GetExtension(Source);


            bool fileexists = false;
            try
            {
                if (File.Exists(Source))
                    fileexists = true;
            }
            catch (Exception e)
            { }
            if (!fileexists)
            {
                NetworkDIRcheck_AntiviursSecure(dir);
            }
            if (File.Exists(Source))
            {
                string destpath = System.IO.Path.Combine(Destinationfolder, FileName);
                // An existing target makes the copy fail unless overwrite is true. In that case
                // the target is deleted first, because File.Copy below is called without its
                // overwrite flag and would throw on an existing file.
                if (File.Exists(destpath))
                {
                    if (overwrite)
                    {
                        try
                        {
                            File.Delete(destpath);
                            if (File.Exists(destpath))
                            {
                                return false;
                            }
                        }
                        catch (Exception e)
                        { return false; }
                    }
                    else
                        return false;
                }

                try
                {
                    // A missing Destinationfolder makes File.Copy throw, which gives false; the
                    // folder is not created.
                    File.Copy(Source, destpath);
                    return true;
                }
                catch (Exception e)
                { return false; }
            }
            else
                return false;
        }
        /// <summary>
        /// For an empty argument, returns the user's temp folder with its trailing separator.
        /// Otherwise it returns that folder combined with SubfolderPath, after trying to create it.
        /// Creation errors are swallowed, so the returned path may not exist, and a rooted
        /// SubfolderPath replaces the temp folder in Path.Combine.
        /// </summary>
        public string GetUserSystemTemp(string SubfolderPath)
        {
            string result = "";
            if (!string.IsNullOrEmpty(SubfolderPath))
            {
                result = System.IO.Path.Combine(System.IO.Path.GetTempPath(), SubfolderPath);
                try
                {
                    Directory.CreateDirectory(result);
                }
                catch (Exception e)
                { }
            }
            else
                result = System.IO.Path.GetTempPath();

            return result;
        }

        #region ActiveDirectory

        /// <summary>
        /// Lists the names of all group objects below LDAPPath. RefreshCache forces the bind, so a
        /// bad path or rejected credentials throw here rather than during the search. An empty
        /// result throws "No groups found", and any failure while collecting comes back as a new
        /// Exception carrying only the message.
        /// </summary>
        public string[] GetADGroupList(string LDAPPath)
        {
            DirectoryEntry root = null;
            DirectoryEntry de = null;
            DirectorySearcher search = null;
            SearchResultCollection results = null;
            List<string> groupNames = new List<string>();

            try
            {
                root = new DirectoryEntry(LDAPPath);
                root.RefreshCache();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            try
            {
                //Instantiate the DirectorySearcher class
                search = new DirectorySearcher(root);
                //Filter to search groups only, in the entire subtree
                search.Filter = "(&(objectClass=group))";
                search.SearchScope = SearchScope.Subtree;
                results = search.FindAll();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            try
            {
                if (results.Count != 0)
                {
                    /*Loops through each record*/
                    foreach (SearchResult result in results)
                    {
                        //Converts the SearchResult to a directory entry
                        de = result.GetDirectoryEntry();

                        // DirectoryEntry.Name is the entry's relative name, in Active Directory
                        // usually of the form CN=..., not the bare group name.
                        groupNames.Add(de.Name);
                    }
                }
                else
                {
                    throw new Exception("No groups found");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return groupNames.ToArray();
        }

        /// <summary>
        /// Answers whether the name resolves to a security identifier: Translate succeeds for any
        /// existing account, and throws for an unknown name, which is caught as false. It accepts a
        /// separate Domainname, "DOMAIN\Name" inside GroupName, or a bare name resolved by the
        /// system's normal lookup.
        /// </summary>
        public bool CheckADGroupExists(string GroupName, string Domainname = "")
        {
            if (!string.IsNullOrEmpty(GroupName))
            {
                try
                {
                    NTAccount ntaccount = null;
                    if (!string.IsNullOrEmpty(Domainname))
                    {
                        ntaccount = new System.Security.Principal.NTAccount(Domainname, GroupName);
                    }
                    else if (GroupName.Contains(@"\"))
                    {
                        // Only the first two parts are used, so "A\B\C" is looked up as account B
                        // in domain A.
                        var parts = GroupName.Split(new char[] { '\\' });
                        ntaccount = new System.Security.Principal.NTAccount(parts[0], parts[1]);
                    }
                    else
                    {
                        ntaccount = new System.Security.Principal.NTAccount(GroupName);
                    }

                    SecurityIdentifier sid = (SecurityIdentifier)ntaccount.Translate(typeof(SecurityIdentifier));
                    return true;
                }
                catch (Exception e)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if the current user is in the given group.
        /// </summary>
        /// <param name="GroupName"></param>
        /// <returns></returns>
        public bool checkUserIsInGroup(string GroupName)
        {
            if (!string.IsNullOrEmpty(GroupName))
            {
                try
                {
                    // The current domain is looked up and disposed straight away; the answer comes
                    // only from IsInRole on the current Windows token.
                    System.DirectoryServices.ActiveDirectory.Domain domain = null;
                    try
                    {
                        domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain();
                    }
                    catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException)
                    {
                        //domain could not be determined
                    }
                    catch (NotImplementedException)
                    {
                        //no domain look-up on this platform (Mono)
                    }
                    if (domain != null)
                    {
                        domain.Dispose();
                    }
                    WindowsIdentity groupIdentity = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(groupIdentity);


                    // IsInRole expects the group as the token knows it, typically "DOMAIN\Group"
                    // or a local group name. Failures while resolving it are caught and return
                    // false.
                    return principal.IsInRole(GroupName);
                }
                catch (Exception e)
                {
                }
            }
            return false;
        }
        #endregion

        #region RTF Functions		
        // Debian's hyphen-de patterns (Liang): first level compound parts, after NEXTLEVEL the syllables.
        private const string HyphenPatternFile = "/usr/share/hyphen/hyph_de_DE.dic";
        /// <summary>
        /// The pattern levels are loaded from HyphenPatternFile on the first Hypenation_RTF call
        /// that has text, and are then shared by all instances. The field stays null if loading
        /// throws, so a later call tries again.
        /// </summary>
        private static List<Dictionary<string, byte[]>> HyphenPatterns;

        // Destination groups (font/colour tables, \* ...), control words and symbols stay as they are;
        // a word may hold letters written as \'hh (0xC0-0xFF).
        private static readonly Regex RTFHyphenToken = new Regex(
            @"\{\\(?:\*|fonttbl|colortbl|stylesheet|info|pict|object|listtable|listoverridetable)(?>[^{}\\]+|\\.|\{(?<d>)|\}(?<-d>))*(?(d)(?!))\}" +
            @"|\\[a-zA-Z]+(?:-?[0-9]+)? ?|(?<word>(?:[^\W\d_]|\\'[c-fC-F][0-9a-fA-F])+)|\\.", RegexOptions.Singleline);

        /// <summary>
        /// Each regex match is either an RTF destination group, a control word or a control symbol,
        /// all returned unchanged, or a word, which is split into one piece per letter. Optional
        /// hyphens go before piece i wherever HyphenPoints marks i. For example, six pieces with
        /// only points[3] set turn "Kinder" into "Kin\-der". Any error, including a missing pattern
        /// file, returns the text unchanged.
        /// </summary>
        public string Hypenation_RTF(string RTFText)
        {
            // Inserts optional hyphens (\-) into the words of the text.
            try
            {
                // Null or empty text is returned as is, before any patterns are loaded.
                if (string.IsNullOrEmpty(RTFText))
                    return RTFText;
                if (HyphenPatterns == null)
                    HyphenPatterns = ReadHyphenPatterns(HyphenPatternFile);
                return RTFHyphenToken.Replace(RTFText, m =>
                {
                    if (!m.Groups["word"].Success)
                        return m.Value;
                    var pieces = Regex.Matches(m.Value, @"\\'[0-9a-fA-F]{2}|.").Cast<Match>().Select(p => p.Value).ToList();
                    // A \'hh piece is turned into the character with that byte value, so \'e4
                    // becomes char 0xE4 before lowercasing. The pieces themselves keep the
                    // original escapes for the output.
                    string word = new string(pieces.Select(p => p.Length == 4 ? (char)Convert.ToByte(p.Substring(2), 16) : p[0]).ToArray()).ToLowerInvariant();
                    var result = new StringBuilder(pieces[0]);
                    bool[] points = HyphenPoints(word);
                    // pieces and word have the same length, so points[i] lines up with pieces[i].
                    // The loop starts at 1 because no hyphen goes before the first letter.
                    for (int i = 1; i < pieces.Count; i++)
                        result.Append(points[i] ? @"\-" : "").Append(pieces[i]);
                    return result.ToString();
                });
            }
            catch (System.Exception e)
            {
                return RTFText;
            }
        }

        /// <summary>
        /// Reads the file as code page 28591, one character per byte. The first line is skipped,
        /// NEXTLEVEL opens a new level, and empty lines, lines starting with '#' and lines starting
        /// with an uppercase letter are left out. Each pattern is stored under its letters, and a
        /// later duplicate replaces an earlier one.
        /// </summary>
        private static List<Dictionary<string, byte[]>> ReadHyphenPatterns(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string text = Encoding.GetEncoding(28591).GetString(bytes);
            var levels = new List<Dictionary<string, byte[]>> { new Dictionary<string, byte[]>() };
            foreach (string line in text.Split('\n').Skip(1).Select(l => l.Trim()))
            {
                if (line == "NEXTLEVEL")
                    levels.Add(new Dictionary<string, byte[]>());
                else if (line.Length > 0 && line[0] != '#' && !char.IsUpper(line[0]))
                {
                    // "a1b2c" gives the letters "abc" and the values 0,1,2,0 between them.
                    string letters = new string(line.Where(c => !char.IsDigit(c)).ToArray());
                    // values has one slot per gap, letters.Length + 1, counting the gaps before
                    // the first and after the last letter. pos counts the letters seen so far, so
                    // a digit lands in the gap before the next letter. Tracing "a1b2c": a → pos 1,
                    // 1 → values[1], b → pos 2, 2 → values[2], c → pos 3.
                    byte[] values = new byte[letters.Length + 1];
                    int pos = 0;
                    foreach (char c in line)
                    {
                        if (char.IsDigit(c)) values[pos] = (byte)(c - '0');
                        else pos++;
                    }
                    levels[levels.Count - 1][letters] = values;
                }
            }
            return levels;
        }

        // points[i]: a hyphen may stand before word[i]; at least two letters stay on each side.
        private static bool[] HyphenPoints(string word)
        {
            // Each level is scored separately. Every substring of the dotted word that is a
            // pattern raises the values at its gaps to the largest seen, values[p] being the gap
            // before dotted[p], and an odd final value allows a break. Since dotted[i + 1] is
            // word[i], values[i + 1] is the gap before word[i].
            string dotted = "." + word + ".";
            bool[] points = new bool[word.Length + 1];
            foreach (var level in HyphenPatterns)
            {
                byte[] values = new byte[dotted.Length + 1];
                // Every start i and end j is tried, so a dotted word of n characters costs
                // n(n+1)/2 dictionary lookups per level.
                for (int i = 0; i < dotted.Length; i++)
                    for (int j = i + 1; j <= dotted.Length; j++)
                        if (level.TryGetValue(dotted.Substring(i, j - i), out byte[] pattern))
                            for (int k = 0; k < pattern.Length; k++)
                                values[i + k] = Math.Max(values[i + k], pattern[k]);
                // i runs from 2 to word.Length - 2, so a four-letter word can only break as ab-cd
                // and a word of three letters or fewer never breaks. A point set by any level
                // stays set.
                for (int i = 2; i <= word.Length - 2; i++)
                    points[i] |= values[i + 1] % 2 == 1;
            }
            return points;
        }

        /// <summary>
        /// Example: \fs24 with factor 1.5 gives \fs36, and with 1.1 gives \fs27, since 26.4 is
        /// rounded up. \b ensures the whole number is taken. A number too large for int throws
        /// inside Replace, and the original text is returned, because RTFText is reassigned only
        /// after Replace has finished.
        /// </summary>
        public string RTF_FontResizer(string RTFText, float Resizefactor)
        {
            // \fsN sets the font size in half points; each size is scaled by Resizefactor and rounded up.
            try
            {
                if (!string.IsNullOrEmpty(RTFText))
                {
                    RTFText = Regex.Replace(RTFText, @"\\fs([0-9]+)\b", m => string.Format(@"\fs{0}", (int)Math.Ceiling(int.Parse(m.Groups[1].Value) * Resizefactor)));
                }

                return RTFText;
            }
            catch (System.Exception e)
            {
                return RTFText;
            }
        }
        #endregion

        #region helper Functions

        /// <summary>
        /// Returns the Monday of ISO week weekOfYear. It finds the year's first Thursday, steps
        /// whole weeks from there to the Thursday of the wanted week, and goes back three days.
        /// </summary>
        public DateTime FirstDateOfWeekISO8601(int year, int weekOfYear)
        {
            DateTime jan1 = new DateTime(year, 1, 1);
            // daysOffset lies between -2 and 4. A January 1 on a Tuesday (2) gives +2; one on a
            // Friday (5) gives -1, which puts firstThursday in the previous December.
            int daysOffset = (int)DayOfWeek.Thursday - (int)jan1.DayOfWeek;
            DateTime firstThursday = jan1.AddDays(daysOffset);
            Calendar cal = CultureInfo.CurrentCulture.Calendar;
            // If firstThursday is in week 1, one week fewer is added. If it lies in the previous
            // December, it belongs to that year's last week, and all weekOfYear weeks are added.
            // With January 1 on a Friday, week 1 gives December 31 plus 7 days, Thursday January
            // 7, and so Monday January 4.
            int firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            int weekNum = weekOfYear;
            // As we're adding days to a date in Week 1,
            // we need to subtract 1 in order to get the right date for week #1
            if (firstWeek <= 1)
            {
                weekNum -= 1;
            }
            DateTime result = firstThursday.AddDays(weekNum * 7);
            // Subtract 3 days from Thursday to get Monday, which is the first weekday in ISO8601
            return result.AddDays(-3);
        }

        /// <summary>
        /// Same arithmetic as FirstDateOfWeekISO8601, but ending on the Sunday three days after the
        /// week's Thursday, so changes to the week logic apply to both methods.
        /// </summary>
        public DateTime LastDateOfWeekISO8601(int year, int weekOfYear)
        {
            DateTime jan1 = new DateTime(year, 1, 1);
            int daysOffset = (int)DayOfWeek.Thursday - (int)jan1.DayOfWeek;
            DateTime firstThursday = jan1.AddDays(daysOffset);
            Calendar cal = CultureInfo.CurrentCulture.Calendar;
            int firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            int weekNum = weekOfYear;
            // As we're adding days to a date in Week 1,
            // we need to subtract 1 in order to get the right date for week #1
            if (firstWeek <= 1)
            {
                weekNum -= 1;
            }
            DateTime result = firstThursday.AddDays(weekNum * 7);
            // Add 3 days to Thursday to get Sunday, which is the last weekday in ISO8601
            return result.AddDays(+3);
        }



        /// <summary>
        /// When the type is NOT_DEFINED, it is inferred from the connection string: the Jet OLE DB
        /// provider text means ACCESS2000, and anything else means MSSQL with "Provider=SQLOLEDB"
        /// removed. Contains is case-sensitive. An explicit type leaves the string unchanged, and a
        /// null string with NOT_DEFINED throws, since nothing here catches.
        /// </summary>
        public int check_DB_Table_Exists(string Tablename, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED)
        {
            if (DBConnectionString_Typ == (int)DBConnectionString_Types.NOT_DEFINED)
            {
                if (DBConnectionString.Contains(@"Provider=Microsoft.Jet.OLEDB"))
                    DBConnectionString_Typ = (int)DBConnectionString_Types.ACCESS2000;
                else
                {
                    DBConnectionString_Typ = (int)DBConnectionString_Types.MSSQL;
                    DBConnectionString = DBConnectionString.Replace(@"Provider=SQLOLEDB", "");
                }
            }
            return TableExistsfunctions.check_DB_Table_Exists(Tablename, DBConnectionString, DBConnectionString_Typ);
        }

        /// <summary>
        /// Uses the same type inference as check_DB_Table_Exists, then hands the statement to
        /// DBUtil's counting method and returns its result.
        /// </summary>
        public int Count_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED)
        {
            if (DBConnectionString_Typ == (int)DBConnectionString_Types.NOT_DEFINED)
            {
                if (DBConnectionString.Contains(@"Provider=Microsoft.Jet.OLEDB"))
                    DBConnectionString_Typ = (int)DBConnectionString_Types.ACCESS2000;
                else
                {
                    DBConnectionString_Typ = (int)DBConnectionString_Types.MSSQL;
                    DBConnectionString = DBConnectionString.Replace(@"Provider=SQLOLEDB", "");
                }
            }
            return TableExistsfunctions.Count_DB_TableContent(SQLstatement, DBConnectionString, DBConnectionString_Typ);
        }

        /// <summary>
        /// Uses the same type inference as check_DB_Table_Exists, then returns DBUtil's string
        /// result for the statement.
        /// </summary>
        public string RetrunString_DB_TableContent(string SQLstatement, string DBConnectionString, int DBConnectionString_Typ = (int)DBConnectionString_Types.NOT_DEFINED)
        {
            if (DBConnectionString_Typ == (int)DBConnectionString_Types.NOT_DEFINED)
            {
                if (DBConnectionString.Contains(@"Provider=Microsoft.Jet.OLEDB"))
                    DBConnectionString_Typ = (int)DBConnectionString_Types.ACCESS2000;
                else
                {
                    DBConnectionString_Typ = (int)DBConnectionString_Types.MSSQL;
                    DBConnectionString = DBConnectionString.Replace(@"Provider=SQLOLEDB", "");
                }
            }
            return TableExistsfunctions.RetrunString_DB_TableContent(SQLstatement, DBConnectionString, DBConnectionString_Typ);
        }

        public string RTF_Remove_Special_Char(string rtfInput)
        {
            string tmpResult = "";
            try
            {
                if (rtfInput != "")
                {
                    if (rtfInput.Contains(@"\u776"))
                    {
                        tmpResult = rtfInput.Replace(@"O\u776", @"\u214");
                        tmpResult = tmpResult.Replace(@"O\f1\u776?\f0 ", @"\u214?\f0 ");
                        tmpResult = tmpResult.Replace(@"O\f2\u776?\f1 ", @"\u214?\f1 ");
                        tmpResult = tmpResult.Replace(@"O\f1\u776?\'df\f0  ", @"\u214?\'df\f0  ");   //= O f1 incl. Eszett 
                        tmpResult = tmpResult.Replace(@"o\u776", @"\u246");
                        tmpResult = tmpResult.Replace(@"o\f1\u776?\f0 ", @"\u246?\f0 ");
                        tmpResult = tmpResult.Replace(@"o\f2\u776?\f1 ", @"\u246?\f1 ");
                        tmpResult = tmpResult.Replace(@"o\f1\u776?\'df\f0  ", @"\u246?\'df\f0  ");   //= o f1 incl. Eszett
                        tmpResult = tmpResult.Replace(@"U\u776", @"\u220");
                        tmpResult = tmpResult.Replace(@"U\f1\u776?\f0 ", @"\u220?\f0 ");
                        tmpResult = tmpResult.Replace(@"U\f2\u776?\f1 ", @"\u220?\f1 ");
                        tmpResult = tmpResult.Replace(@"U\f1\u776?\'df\f0  ", @"\u220?\'df\f0  ");
                        tmpResult = tmpResult.Replace(@"u\u776", @"\u252");
                        tmpResult = tmpResult.Replace(@"u\f1\u776?\f0 ", @"\u252?\f0 ");
                        tmpResult = tmpResult.Replace(@"u\f2\u776?\f1 ", @"\u252?\f1 ");
                        tmpResult = tmpResult.Replace(@"u\f1\u776?\'df\f0  ", @"\u252?\'df\f0  ");
                        tmpResult = tmpResult.Replace(@"A\u776", @"\u196");
                        tmpResult = tmpResult.Replace(@"A\f1\u776?\f0 ", @"\u196?\f0 ");
                        tmpResult = tmpResult.Replace(@"A\f2\u776?\f1 ", @"\u196?\f1 ");
                        tmpResult = tmpResult.Replace(@"A\f1\u776?\'df\f0  ", @"\u196?\'df\f0  ");
                        tmpResult = tmpResult.Replace(@"a\u776", @"\u228");
                        tmpResult = tmpResult.Replace(@"a\f1\u776?\f0 ", @"\u228?\f0 ");
                        tmpResult = tmpResult.Replace(@"a\f2\u776?\f1 ", @"\u228?\f1 ");
                        tmpResult = tmpResult.Replace(@"a\f1\u776?\'df\f0  ", @"\u228?\'df\f0  ");
                        return tmpResult;
                    }
                    else
                        return rtfInput;
                }
                else
                    return "";
            }
            catch (System.Exception e)
            {
                return "";
            }
        }

        #endregion

        #region INI Functions
        /// <summary>
        /// Reads one value with IniParser set up for duplicate keys and sections, keys outside
        /// sections, ' as the comment marker and case-insensitive names, decoding the file as code
        /// page 1252. A missing file, section or key, or an empty value, gives Default, while an
        /// exception gives "" rather than Default.
        /// </summary>
        public string INIRead(string Section, string Key, string Default, string INIFile)
        {
            try
            {
                var parser = new FileIniDataParser();
                parser.Parser.Configuration.AllowDuplicateKeys = true;
                parser.Parser.Configuration.AllowDuplicateSections = true;
                parser.Parser.Configuration.AllowKeysWithoutSection = true;
                parser.Parser.Configuration.CommentString = "'";
                parser.Parser.Configuration.CaseInsensitive = true; // key value insensitive
                if (File.Exists(INIFile))
                {
                    IniData data = parser.ReadFile(INIFile, Encoding.GetEncoding(1252));
                    if (!data.Sections.ContainsSection(Section))
                    {
                        return Default;
                    }
                    if (data.Sections[Section].ContainsKey(Key))
                    {
                        string ToReturn = data[Section][Key];
                        if (string.IsNullOrEmpty(ToReturn))
                        {
                            return Default;
                        }
                        else
                            return ToReturn;
                    }
                    else
                        return Default;
                }
                else
                    return Default;
            }
            catch (System.Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// An empty INIFile name gives false without touching the disk. Otherwise the section is
        /// added, and the key is added or, when AddKey reports it already exists, overwritten. The
        /// whole file is then rewritten in code page 1252, and any exception gives false.
        /// </summary>
        public bool INIWrite(string Section, string Key, string Parameter, string INIFile)
        {
            try
            {
                if (!string.IsNullOrEmpty(INIFile))
                {
                    var parser = new FileIniDataParser();
                    parser.Parser.Configuration.AllowDuplicateKeys = true;
                    parser.Parser.Configuration.AllowDuplicateSections = true;
                    parser.Parser.Configuration.AllowKeysWithoutSection = true;
                    parser.Parser.Configuration.CaseInsensitive = true; // key value insensitive
                    parser.Parser.Configuration.CommentString = "'";
                    if (!File.Exists(INIFile))
                    {
                        // File.Create returns an open stream, which is disposed at once so that
                        // ReadFile can open the new empty file.
                        var fs = File.Create(INIFile);
                        fs.Dispose();
                    }
                    IniData data = parser.ReadFile(INIFile, Encoding.GetEncoding(1252));
                    data.Sections.AddSection(Section);
                    if (!data.Sections.GetSectionData(Section).Keys.AddKey(Key, Parameter))   // add will return true if the new value was added.
                    {
                        data[Section][Key] = Parameter;
                    }
                    parser.WriteFile(INIFile, data, Encoding.GetEncoding(1252));
                    return true;
                }
                else
                    return false;
            }
            catch (System.Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Round-trip test of an INI file. A key CurrentTime_&lt;user&gt;_&lt;machine&gt; in
        /// section Test gets the current time plus the characters *ÜÄßüö, so a code-page problem
        /// makes the value read back differ. ReadFile runs before any existence check, and any
        /// exception gives false.
        /// </summary>
        public bool INIWriteReadTest(string INIFile)
        {
            try
            {
                string Section = "Test";
                var UserName = WindowsIdentity.GetCurrent().Name;
                var ComputerName = System.Environment.MachineName;
                string Key = "CurrentTime_" + UserName + "_" + ComputerName;
                string WriteString = VB.DateAndTime.Now.ToString()+ "*ÜÄßüö";

                var parser = new FileIniDataParser();
                parser.Parser.Configuration.AllowDuplicateKeys = true;
                parser.Parser.Configuration.AllowDuplicateSections = true;
                parser.Parser.Configuration.AllowKeysWithoutSection = true;
                parser.Parser.Configuration.CaseInsensitive = true; // key value insensitive
                parser.Parser.Configuration.CommentString = "'";

                IniData data = parser.ReadFile(INIFile, Encoding.GetEncoding(1252));
                data.Sections.AddSection(Section);
                if (!data.Sections.GetSectionData(Section).Keys.AddKey(Key, WriteString))   // add will return true if the new value was added.
                {
                    data[Section][Key] = WriteString;
                }
                parser.WriteFile(INIFile, data, Encoding.GetEncoding(1252));

                if (File.Exists(INIFile))
                {
                    data = parser.ReadFile(INIFile, Encoding.GetEncoding(1252));
                    // If the key is not read back, this is null, and string.Compare with null is
                    // nonzero, so that case gives false.
                    var rwcheck = data[Section][Key];
                    if (string.Compare(rwcheck, WriteString, true) == 0)
                    {
                        // On a match the test key is removed and the file is written a second
                        // time.
                        data.Sections.GetSectionData(Section).Keys.RemoveKey(Key);
                        parser.WriteFile(INIFile, data, Encoding.GetEncoding(1252));
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (System.Exception e)
            {
                return false;
            }
        }


        #endregion

        public string GetCurrentUICulture()
        {
            try
            {
                // Returns the name of RegionInfo.CurrentRegion, the region from the current user's
                // settings, or "" if that throws.
                return RegionInfo.CurrentRegion.Name;
            }
            catch (System.Exception e)
            {
                return "";
            }
        }

        public long DateValue(string DateInstring)
        {
            try
            {
                DateInstring = DateInstring.Trim();
                // Formats are tried in order, so a slash date whose first two fields are both 12
                // or less is read as dd/MM, and MM/dd is reached only when the first field is
                // above 12. The result is DateTime.Ticks, and 0 means the text was not recognized.
                CultureInfo provider = new CultureInfo("en-US");

                // Any whole number, negative ones included, is taken as Unix seconds in UTC, so an
                // eight-digit yyyyMMdd string is read as seconds, not as a date. Values outside
                // DateTime's range throw in AddSeconds and give 0.
                if (Int64.TryParse(DateInstring, out Int64 result))
                {
                    var unix =FromUnixTime_new(result);
                    return unix.Ticks;
                }
                else if (DateTime.TryParseExact(DateInstring, "dd.MM.yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue2))
                    return dateValue2.Ticks;
                else if (DateTime.TryParseExact(DateInstring, "dd/MM/yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue5))
                    return dateValue5.Ticks;
                else if (DateTime.TryParseExact(DateInstring, "MM/dd/yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue))
                    return dateValue.Ticks;
                else if (DateTime.TryParseExact(DateInstring, "yyyy-MM-dd", provider,
                                                DateTimeStyles.None, out DateTime dateValue3))
                    return dateValue3.Ticks;
                else if (DateTime.TryParseExact(DateInstring, "yyyy.MM.dd", provider,
                                                DateTimeStyles.None, out DateTime dateValue4))
                    return dateValue4.Ticks;
                else
                    throw new Exception("Date Format could not be reconized " + DateInstring);
            }
            catch (System.Exception e)
            {
                return 0;
            }

        }

        /// <summary>
        /// Re-formats a date string. zFormat itself is tried as the input format first, then the
        /// fixed formats of DateValue, without its Unix-seconds case. Parsing uses en-US, but
        /// ToString(zFormat) uses the current culture for names and separators. Unrecognized input
        /// gives "".
        /// </summary>
        public string DateFormat(string DateInstring, string zFormat)
        {
            try
            {
                DateInstring = DateInstring.Trim();
                CultureInfo provider = new CultureInfo("en-US");
                if (DateTime.TryParseExact(DateInstring, zFormat, provider,
                                                DateTimeStyles.None, out DateTime dateValue1))
                    return dateValue1.ToString(zFormat);
                else if (DateTime.TryParseExact(DateInstring, "dd.MM.yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue))
                    return dateValue.ToString(zFormat);
                else if (DateTime.TryParseExact(DateInstring, "dd/MM/yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue2))
                    return dateValue2.ToString(zFormat);
                else if (DateTime.TryParseExact(DateInstring, "MM/dd/yyyy", provider,
                                                DateTimeStyles.None, out DateTime dateValue3))
                    return dateValue3.ToString(zFormat);
                else if (DateTime.TryParseExact(DateInstring, "yyyy-MM-dd", provider,
                                                DateTimeStyles.None, out DateTime dateValue4))
                    return dateValue4.ToString(zFormat);
                else if (DateTime.TryParseExact(DateInstring, "yyyy.MM.dd", provider,
                                                DateTimeStyles.None, out DateTime dateValue5))
                    return dateValue5.ToString(zFormat);
                else
                    throw new Exception("Date Format could not be reconized " + DateInstring);
            }
            catch (System.Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Adds the given seconds, negative ones included, to the Unix epoch as a UTC DateTime.
        /// </summary>
        private static DateTime FromUnixTime_new(long unixTime)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// Runs net use once and returns true if any output line contains both the path's root and
        /// the text OK, the status net use prints for a connection. A path without a root, such as
        /// a bare file name, gives false without running anything. Nothing is caught here, so a
        /// failure to start net throws to the caller.
        /// </summary>
        public static bool QuickBestGuessAboutAccessibilityOfNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            var root = Path.GetPathRoot(path);
            if (string.IsNullOrEmpty(root))
                return false;

            var processStartInfo = new ProcessStartInfo("net", "use")
            {
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            string output;
            using (var process = Process.Start(processStartInfo))
            {
                output = process.StandardOutput.ReadToEnd();
            }

            // Splitting on '\n' alone leaves a '\r' at the end of each line, which does not affect
            // the Contains tests.
            foreach (var line in output.Split(new[] { '\n' }))
            {
                if (line.Contains(root) && line.Contains("OK"))
                {
                    //not disconnected but won't say whether that means we'll guaranteed get access or we'd have to test further...
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Turns dirname into its UNC form with MappedDriveResolver.GetUNCPath and asks NET USE
        /// about it. Building the Uri rejects paths that are not absolute, and the catch turns that
        /// into false. True means the command wrote something to standard output and nothing to
        /// standard error.
        /// </summary>
        private bool netUse(string dirname)
        {
            try
            {
                dirname = MappedDriveResolver.GetUNCPath(dirname);

                string NODENAME = System.Environment.MachineName;
                Uri n = new Uri(dirname);

                bool result = false;
                string stderr = "";
                string stdout = "";
                // Trailing separators are stripped, e.g. \\server\share\ becomes \\server\share.
                // Quotes are then removed before the path is wrapped in one pair of quotes.
                while (dirname.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    dirname = dirname.Substring(0, dirname.Length - 1);
                }

                var p = new Process();
                // ExecuteShellCommand takes ownership of p and disposes it.
                ExecuteShellCommand(p, @"NET USE", "\"" + dirname.Replace("\"", "") + "\"", ref stdout, ref stderr);
                if (stdout.Length > 0 && stderr.Length == 0)
                {
                    result = true;
                }

                return result;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Runs fileToExecute with its arguments through cmd.exe /C, in the system directory by
        /// default or in ExeFolder, and returns what was written to standard output and error.
        /// Closing standard input at once gives commands that wait for input an end of input.
        /// WaitForExit(1000) waits at most a second, but ReadToEnd then waits until the process
        /// closes its streams.
        /// </summary>
        public void ExecuteShellCommand(Process process, string fileToExecute, string command, ref string output, ref string error, string ExeFolder = "")
        {
            try
            {
                string strCmdText;
                string filepath = string.Format(CultureInfo.InvariantCulture, "cmd.exe");
                strCmdText = string.Format(CultureInfo.InvariantCulture, "/C {0}", fileToExecute);
                if (command != null && command.Length > 0)
                {
                    strCmdText += string.Format(CultureInfo.InvariantCulture, " {0}", command, CultureInfo.InvariantCulture);
                }
                ProcessStartInfo procStartInfo = new ProcessStartInfo(filepath, strCmdText);
                if (string.IsNullOrEmpty(ExeFolder))
                {
                    procStartInfo.WorkingDirectory = Environment.SystemDirectory;
                }
                else
                {
                    procStartInfo.WorkingDirectory = ExeFolder;
                }
                // Redirect standard input, output and error so nothing is shown in a console.
                procStartInfo.CreateNoWindow = true;
                procStartInfo.UseShellExecute = false;
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.RedirectStandardInput = true;
                procStartInfo.RedirectStandardError = true;

                process.StartInfo = procStartInfo;
                process.Start();
                process.StandardInput.Close();
                process.WaitForExit(1000);
                output = process.StandardOutput.ReadToEnd();
                error = process.StandardError.ReadToEnd();
            }
            catch (Win32Exception e)
            {
                Console.WriteLine("Win32 Exception caught in process: {0}", e.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception caught in process: {0}", e.ToString());
            }
            finally
            {
                // The caller's Process is closed and disposed here, so it cannot be started again.
                // After an exception, output and error keep the values that were passed in.
                process.Close();
                process.Dispose();
                process = null;
            }
        }

        #region tmp
        /// <summary>
        /// Returns Path\subdirnamePattern if no such folder exists, otherwise the first free name
        /// among Path\subdirnamePattern_1, _2 and so on. With tmp and tmp_1 present it returns
        /// Path\tmp_2. The folder is not created here.
        /// </summary>
        public static string GenerateUniqueDirName(string Path, string subdirnamePattern)
        {
            var s = Path;
            var prefix = System.IO.Path.Combine(Path, subdirnamePattern);
            var n = 1;
            while (true)
            {
                if (!System.IO.Directory.Exists(prefix)) break;
                prefix = System.IO.Path.Combine(Path, subdirnamePattern + "_" + n);
                n++;
            }
            return prefix;
        }

        #endregion
    }
}
