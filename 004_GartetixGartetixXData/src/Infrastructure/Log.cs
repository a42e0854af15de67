using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Gartetix.GartetixX.Log
{
    /// <summary>
    /// Severity of a log entry, from the least to the most severe. ERROR and eError are other
    /// spellings of Error, INFO of Information.
    /// </summary>
    public enum ErrorLogLevel
    {
        Debug,
        Information,
        INFO = Information,
        Warning,
        Error,
        ERROR = Error,
        eError = Error,
        Exception,
        SEVERE,
        Critical,
        FATAL
    }

    /// <summary>
    /// Codes that are put in front of a log message, so an entry can be found by its code.
    /// </summary>
    public enum ErrorCodes
    {
        Liz0004,
        RepEd0001
    }

    /// <summary>
    /// Writes log entries to the trace listeners and to a log file. The file is the one named by
    /// the appSetting "ErrorLogFile"; without it, GartetixX.log in the folder GartetixX of the
    /// user's temp folder.
    /// </summary>
    public class ErrorLogger
    {
        private static readonly object _lock = new object();

        public static ErrorLogger StaticLogger { get; } = new ErrorLogger();

        /// <summary>
        /// Returns the code as a prefix for a message, e.g. "[RepEd0001] ".
        /// </summary>
        public static string ErrorCode(ErrorCodes aCode)
        {
            return "[" + aCode + "] ";
        }

        public void Log(ErrorLogLevel aLevel, object aSender, string aMessage, Exception aException = null)
        {
            string lSender = aSender as string ?? aSender?.GetType().FullName ?? "";
            string lLine = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}{4}",
                DateTime.Now, aLevel, lSender, aMessage, aException != null ? Environment.NewLine + aException : "");

            lock (_lock)
            {
                Trace.WriteLine(lLine);
                try
                {
                    string lPath = ConfigurationManager.AppSettings["ErrorLogFile"];
                    if (string.IsNullOrWhiteSpace(lPath))
                    {
                        lPath = Path.Combine(Path.GetTempPath(), "GartetixX", "GartetixX.log");
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(lPath)));
                    File.AppendAllText(lPath, lLine + Environment.NewLine);
                }
                catch (Exception)
                {
                    // A log file that cannot be written must not break the caller; the entry
                    // still went to the trace listeners.
                }
            }
        }
    }
}
