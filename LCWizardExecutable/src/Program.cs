/*
 * Reads the command line, picks the UI culture and builds a COMMGR connection from one of two INI
 * layouts, then opens MainForm with the parsed values. ParseArguments fills the static fields and
 * must succeed before Main reads them to build the form. On failure Main shows _lastError in a
 * message box and exits without opening any window. In mode 1 the driver, address, port and
 * station come from one INI file. In mode 2 the driver comes from EIPNodeList.ini and the address
 * from that file's section for the given node number.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Obledex.PLC.Common.Communication.Connector;
using Obledex.PLC.Common.CustomUI;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Tools.LCWizard.View.MainUI;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using IniParser;
using IniParser.Model;
using System.IO;
using System.Globalization;
using Obledex.PLC.Language;
using System.Threading;

namespace LCWizardExecutable
{
	static class Program
	{
		/// <summary>
		/// Only set in mode 1, from TARGET_STATION; stays 0 otherwise.
		/// </summary>
		private static short _slaveId = 0;
        private static int _startedBy;
		private static int _bid;
		private static int _sid;
		private static int _moduleId;
		private static string _lastError = string.Empty;
        private static string _ddfPath;
        private static COMMGR _commgr;
        /// <summary>
        /// Stays null unless a tenth argument is given.
        /// </summary>
        private static string _ddfVersion = null;

		/// <summary>
        /// The main entry point for the application.
        /// </summary>
		[STAThread]
		static void Main(string[] args)
        {
			Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
			if(!ParseArguments(args))
			{
				// Failures that set no message of their own, such as an unparsable INI value, show
				// the default text set at the start of ParseArguments.
				XtraMessageBox.Show(_lastError, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

            EnvironmentSettingThemeStyle themeStyle = EnvironmentSettingThemeStyle.Style2;

            // The delegate captures the same themeStyle local passed to MainForm, so tree lists
            // and the form use one style; it is assigned before the form is built.
            MyRestrictTreeList.GetThemeStyle =
               () =>
               {

                   return themeStyle;

               };

            Application.Run(new MainForm(
                themeStyle,
                _moduleId,
                _bid, 
				_sid, 
				_commgr,
				null,
				null,
                null,
                _ddfPath, 
				_startedBy,
				_slaveId,
                _ddfVersion));
        }

        /// <summary>
        /// Only the three listed names are honoured; any other name, such as "de-DE", falls back to
        /// en-US for both the thread and the resource culture.
        /// </summary>
        private static void SetUiCulture(string cultureName)
        {
            switch (cultureName)
            {
                case "en-US":
                case "zh-TW":
                case "zh-CN":
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
                    Properties.Resources.Culture = new CultureInfo(cultureName);
                    break;
                default:
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                    Properties.Resources.Culture = new CultureInfo("en-US");
                    break;
            }
            // Set after the culture so the DevExpress localizer is created with the chosen UI
            // culture.
            Localizer.Active = new LocalizerEx(); //DevExpress API
        }

        /// <summary>
        /// Arguments:
        /// args[0] - string. Culture name.
        /// args[1] - string. IniFile folder path.
        /// args[2] - integer. StartedBy. 1 - connection settings are read from the IniFile. 2 - connection settings are read from the EIP node list.
        /// args[4] - integer. Module ID. 
        /// args[5] - integer. Bridge ID. 
        /// args[6] - integer. Slot ID. 
        /// args[7] - string. DDF path
        /// args[8] - integer. Node number, only used when StartedBy is 2.
        /// args[9] - string. ddfVersion = args[9]    
        /// </summary>
        private static bool ParseArguments(string[] args)
        {
			_lastError = "arguments missing or have bad format";
			// Nine arguments are required, up to args[8]; args[9] is optional.
			if (args == null || args.Length < 9)
			{
				return false;
			}

			// The && chain stops at the first failed parse, leaving the later out fields at 0.
			var parsed = int.TryParse(args[2], out _startedBy) &&
				int.TryParse(args[4], out _moduleId) &&
				int.TryParse(args[5], out _bid) &&
				int.TryParse(args[6], out _sid);

            _ddfPath = args[7];
            _ddfVersion = args.Length > 9 ? args[9] : null; 

            if (!parsed)
            {
                _lastError = "cannot parse command line arguments";
                return false;
            }

            SetUiCulture(args[0]);

            // For any StartedBy value other than 1 or 2, _commgr stays null and parsing still
            // succeeds.
            if (_startedBy == 1)
            {
                int port = 0;
                // In this mode args[1] is a file path without extension, so "cfg/plc" becomes
                // "cfg/plc.ini", while mode 2 treats it as a folder.
                string iniFilePath = args[1] + ".ini";

				if (!File.Exists(iniFilePath))
				{
					_lastError = $"{iniFilePath} not found!";
					return false;
				}

                IniData iniFileData = new FileIniDataParser().ReadFile(iniFilePath);
                int drv_id;
                IPAddress ip = null;
                byte slaveId = 0;
                // All four keys in section COM_MAN must parse; TARGET_STATION must fit a byte (0
                // to 255).
                if (int.TryParse(iniFileData["COM_MAN"]["DRIVER_ID"], out drv_id) &&
                    IPAddress.TryParse(iniFileData["COM_MAN"]["TARGET_IP"], out ip) &&
                    int.TryParse(iniFileData["COM_MAN"]["TARGET_PORT"], out port) &&
                    byte.TryParse(iniFileData["COM_MAN"]["TARGET_STATION"], out slaveId))
                {
                    _slaveId = slaveId;
                    uint u = ip.ToUint();
                    _commgr = new COMMGR(drv_id, u, port, 9000);
                }
				else
				{
					return false;
				}
            }
            else if (_startedBy == 2)
            {
                int nodeNo;
				if (!int.TryParse(args[8], out nodeNo))
				{
					return false;
				}

				// Fixed here, not read from the INI file as in mode 1.
				int port = 502;

				// path first, then node no.
				string iniFilePath = Path.Combine(args[1], "EIPNodeList.ini");

				if (!File.Exists(iniFilePath))
				{
					_lastError = $"{iniFilePath} not found!";
					return false;
				}

				IniData iniFileData = new FileIniDataParser().ReadFile(iniFilePath);
                int drv_id;
                IPAddress ip = null;
                if (int.TryParse(iniFileData["COM_MAN"]["DRIVER_ID"], out drv_id) &&
                    IPAddress.TryParse(iniFileData[""+ nodeNo]["ScanIPAddress"], out ip))
                {
                    uint u = ip.ToUint();
                    _commgr = new COMMGR(drv_id, u, port, 9000);
                }
				else
				{
					return false;
				}
            }

			return true;
		}
	}
}
