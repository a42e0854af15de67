using System;
using System.Reflection;
using System.Resources;
using System.Configuration;
using System.IO;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;

namespace PMBB30ToolBox.logging
{
    public static class Logger
    {
        private static ILog log;

        /// <summary>
        /// A null assembly throws; logPath and username are optional.
        /// </summary>
        public static void Setup(Assembly clientAssembly, string logPath = "", string username = "")
        {
            System.Reflection.Assembly assembly = null;
            string client = "";

            if (clientAssembly != null)
            {
                assembly = clientAssembly;
            }
            else
            {
                throw new ArgumentNullException("clientAssembly");
            }

            string pm70CreateTable = "";
            string logLevel = "";

            client = assembly.GetName().Name;

            // The resources are read only when the caller's assembly has exactly this simple name;
            // for any other caller, only the log file below is set up.
            if(client == "PMBB30ToolBox")
            {
                ResourceManager rm = new ResourceManager("PMBB30ToolBox.Properties.Resources", assembly);
                pm70CreateTable = rm.GetString("PM70CreateTable");
                logLevel = rm.GetString("LogLevel");

                // The path to the caller assembly's local
                // user settings for the current
                // user and application.
                Configuration config =
                  System.Configuration.ConfigurationManager.
                  OpenExeConfiguration(
                  ConfigurationUserLevel.
                  PerUserRoamingAndLocal);
                Console.WriteLine(
                  "Local user config path: {0}", config.FilePath);
            }

            // One daily rolling log file per assembly in logPath, e.g. PMBB30ToolBox.log, rolled to
            // PMBB30ToolBox.log.14-12-2026; layout and roll as the LogLevel resource describes.
            RollingFileAppender appender = new RollingFileAppender();
            appender.File = Path.Combine(logPath, client + ".log");
            appender.AppendToFile = true;
            appender.RollingStyle = RollingFileAppender.RollingMode.Date;
            appender.DatePattern = "'.'dd-MM-yyyy";
            appender.StaticLogFileName = true;
            appender.Encoding = Encoding.UTF8;
            appender.Layout = new PatternLayout("%d{ISO8601} [%t!%p] %m%n");
            appender.ActivateOptions();

            // A later Setup replaces the appender of the earlier one.
            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(assembly);
            hierarchy.Root.RemoveAllAppenders();
            hierarchy.Root.AddAppender(appender);
            hierarchy.Root.Level = Level.All;
            hierarchy.Configured = true;
            log = LogManager.GetLogger(assembly, client);
        }

        /// <summary>
        /// Writes one line at the given level; nothing is written before Setup.
        /// </summary>
        public static void Write(LogLevelL4N level, string message)
        {
            if (log == null)
                return;
            if (level == LogLevelL4N.ERROR)
                log.Error(message);
            else
                log.Info(message);
        }
    }
}
