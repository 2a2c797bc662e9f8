using System;
using EcEniEngine;
using EcResources.Logger;

namespace EniBuilder
{
    class Program : EcEniFile.IErrorHandler
    {
        private bool ParseCmdLine(ProgramSettings settings, string[] args)
        {
            //parse command line arguments:
            //- args[0]: path (absolute/relative) to configuration file (mandatory)
            //- args[1..]: optional parameters
            //- "/APPDATA=xxx" optional path to store setting files (sii/eni)
            //                if not set, program dir is used
            if (args.Length == 0)
                return true;

            // With no arguments this is never reached, and the ConfigFileName from ProgramSettings
            // is used.
            settings.ConfigFileName = args[0];
            if (args.Length > 1)
            {
                foreach (string arg in args)
                {
                    // This compares by value, so any later argument equal to the config path is
                    // skipped too, not just the first one.
                    if (arg == args[0]) continue;
                    // The path is taken from after the prefix with no checks. If several are
                    // given, the last one wins.
                    if (arg.StartsWith("/APPDATA=")) settings.AppDataDirectory = arg.Substring("/APPDATA=".Length);  
                    if (arg.Equals("/INDENTXMLFILES")) EcBaseDefaultSettings.IndentXmlFiles = true;
                }
            }

            return true;

        }

        private bool Startup(string[] args)
        {
            //show version info
            Console.WriteLine(EniBuilder.CmdLineVersionInfo);

            ProgramSettings settings = new ProgramSettings();

            //overwrite defaults with cmd line args
            if(!ParseCmdLine(settings, args))
                return false;

            EniBuilder eniBuilder = EniBuilder.Instance;

            //Initialize gui and logging
            eniBuilder.Init(settings.AppDataDirectory, EcBaseDefaultSettings.IndentXmlFiles);

            //read configuration data
            Configuration config = ConfigParser.Instance.LoadConfiguration(settings.ConfigFileName);
            // A null result stops startup before any ENI file is generated.
            if (config == null) return false;

            //now generate the ENI file
            if (!eniBuilder.GenerateEni(config)) return false;

            
            return true;
        }

        /// <summary>
        /// This method is called, when the EcEniEngine has something to tell.
        /// It sends the information to the logging unit
        /// </summary>
        /// <param name="code">code/defines the information content</param>
        /// <param name="args">additional information</param>
        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            //dont log success
            if (code == EcEniEngineCode.eENIENGINE_NO_ERROR || (int)code < 200) return;

            // Codes 200–299 are logged as information and 300–399 as warnings. Everything from 400
            // up is logged as an error, and anything under 200 was already dropped above.
            if ((int)code >= 200 && (int)code < 300)
                EniBuilder.Instance.Logger.LogMsg(LogLevel.Info   ,"EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
           else if ((int)code >= 300 && (int)code < 400)
                EniBuilder.Instance.Logger.LogMsg(LogLevel.Warn, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));
           else
               EniBuilder.Instance.Logger.LogMsg(LogLevel.Error, "EniEngine: " + string.Format(EcEniEngineCodeHelper.GetName(code), args));

        }

        //---------------------------------------------
        // main()
        //---------------------------------------------
        static void Main(string[] args)
        {
            Program app = new Program();
            // The result only ends Main early; the process exit code is not set from it.
            if (!app.Startup(args))
                return;

        }
    }
}
