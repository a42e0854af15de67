using System;
using System.Reflection;
using System.Resources;
using System.Configuration;

namespace PMBB30ToolBox.logging
{
    public static class Logger
    {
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
            // for any other caller, nothing more happens.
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
        }
    }
}
