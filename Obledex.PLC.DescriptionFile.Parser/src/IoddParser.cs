/*
 * Reads an IODD device description through IODDHandler_t and exposes its basic device data as
 * read-only properties. The main constructor checks that the file exists, then calls
 * GetIoddInformation, which loads the standard definitions once, parses the file and switches its
 * texts to the user's language. After that, the constructor copies fields from DeviceBasicInfo and
 * works out DeviceName by version. Failures it checks come back through the out errorMessage and
 * leave the properties at their defaults. The second constructor only stores the path, so that
 * GetDeviceImage can find images beside the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Logger;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Define.Enum;
using Obledex.PLC.Define.Project;
using Obledex.PLC.DescriptionFile.Structure.IODD;
using Obledex.PLC.Language;
using TEConcept.IOLink.IODD;
using TEConcept.IOLink.IODD.Types;

namespace Obledex.PLC.DescriptionFile.Parser
{
	internal sealed class IoddParser
	{
		/// <summary>
		/// Per instance, so each parser, including GetDeviceImage, reads the path it was
		/// constructed with.
		/// </summary>
		private string _filePath;

		/// <summary>
		/// Because this field is static, every instance shares it: each constructor call that
		/// passes the existence check overwrites it, and GetDeviceName reads it within that same
		/// call.
		/// </summary>
		private static string _fileName;

		private List<Languages> _ioddSupportLanguage;

		private static readonly string _StandardDefinitionFolder = Path.Combine(ProjectInfo.DESCRIPTION_PATH_IODD, "Standard Definition");

		private EnvironmentSettingLanguage _userLanguage;

		public IODDVersion Version { get; private set; }

		public IIoddDevice IoddDevice { get; private set; }

		public UInt16 VendorId { get; private set; }

		public UInt32 DeviceId { get; private set; }

		public string VendorLogoName { get; private set; }

		public string VendorName { get; private set; }

		public string DeviceFamily { get; private set; }

		public string DeviceName { get; private set; }

		public string ProductText { get; private set; }

		public IOLinkDeviceDescription_t IOLinkDeviceDescription { get; private set; }

		public IEnumerable<DeviceVariant_t> DeviceVariantCollection { get; private set; }

		public string CycleTime { get; private set; }

		public Boolean DataStorageActiveState { get; private set; }

		public IoddParser(string filePath, out string errorMessage)
		{
			errorMessage = string.Empty;
			_ioddSupportLanguage = new List<Languages>();
			_userLanguage = EnvironmentSettingInfo.Instance.InternationalInfo.OldLanguage;
			// A missing file returns early with all properties unset and the full path in the
			// message, whereas later failures are prefixed with the bare file name.
			if (!File.Exists(filePath))
			{
				errorMessage = filePath + ", " + Message.FileNotFound;
				return;
			}
			_filePath = filePath;
			_fileName = Path.GetFileName(_filePath);
			MyResult ioddInformation = GetIoddInformation();
			if (!ioddInformation.Result)
			{
				errorMessage = _fileName + ", " + ioddInformation.ErrorMessage;
				return;
			}
			// Version and VendorName must be set before GetDeviceName runs, because it switches on
			// Version and strips VendorName from the file name.
			Version = IOLinkDeviceDescription.DeviceBasicInfo.IoddVersion;
			VendorId = IOLinkDeviceDescription.DeviceBasicInfo.VendorId;
			DeviceId = IOLinkDeviceDescription.DeviceBasicInfo.DeviceId;
			VendorLogoName = IOLinkDeviceDescription.DeviceBasicInfo.VendorLogo;
			VendorName = IOLinkDeviceDescription.DeviceBasicInfo.VendorName;
			DeviceFamily = IOLinkDeviceDescription.DeviceBasicInfo.DeviceFamily;
			DeviceName = GetDeviceName();
			DeviceVariantCollection = IOLinkDeviceDescription.DeviceBasicInfo.DeviceVariantCollection.DeviceVariants;
			CycleTime = IOLinkDeviceDescription.DeviceBasicInfo.MinCycleTime.ToString();
			DataStorageActiveState = IOLinkDeviceDescription.DeviceBasicInfo.DataStorageSupported;
			// The parser's IODDVersion is converted to the project's IoddVersion enum for the
			// IoddDevice built from the version, vendor id and device id.
			IoddDevice ioddDevice = new IoddDevice(EnumExtension.ChangeToEnum<IoddVersion>(Version), VendorId, DeviceId);
			IoddDevice = ioddDevice;
		}

		/// <summary>
		/// Nothing is parsed here, so every property stays at its default and only GetDeviceImage
		/// has data to work with.
		/// </summary>
		public IoddParser(string filePath)
		{
			_filePath = filePath;
		}

		public IFileInfo GetIoddFileInfo()
		{
			return new IoddInfo();
		}

		public List<IoddInfo> GetFileInformation()
		{
			return null;
		}

		/// <summary>
		/// Looks for an exact, case-sensitive name among the files directly in the description
		/// file's folder (not its subfolders), loads the match with Image.FromFile, and returns
		/// null when there is none.
		/// </summary>
		public Image GetDeviceImage(string imageFileName)
		{
			string directoryName = Path.GetDirectoryName(_filePath);
			DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
			List<FileInfo> list = directoryInfo.GetFiles().ToList();
			if (list != null && list.FirstOrDefault((FileInfo x) => x.Name.Equals(imageFileName)) != null)
			{
				return Image.FromFile(Path.Combine(directoryName, imageFileName));
			}
			return null;
		}

		private string GetDeviceName()
		{
			switch (Version)
			{
			// For 1.0 files the name is cut out of the file name. For example, VendorName VendX
			// and file VendX-Probe-12-IODD1.0.xml give -Probe-12-IODD1.0 and then Probe; if the
			// pattern fails, the first device variant's name is used instead.
			case IODDVersion.VER_1_0:
			{
				string fileNameWithoutVendorName = _fileName.Replace(".xml", string.Empty).Replace(VendorName, string.Empty);
				MyResult<string> deviceName = GetDeviceName(fileNameWithoutVendorName);
				if (deviceName.Result)
				{
					return deviceName.ReturnValue;
				}
				return IOLinkDeviceDescription.DeviceIdentity.DeviceVariantCollection.DeviceVariants.First().Name.Value;
			}
			case IODDVersion.VER_1_1:
				return IOLinkDeviceDescription.DeviceBasicInfo.DeviceName;
			default:
				Log.Write(Level.MESSAGE, "Not support this version");
				return string.Empty;
			}
		}

		private MyResult GetIoddInformation()
		{
			string std1String = Path.Combine(_StandardDefinitionFolder, "IODD-StandardDefinitions1.1.xml");
			string std1String2 = Path.Combine(_StandardDefinitionFolder, "IODD-StandardDefinitions1.0.1.xml");
			string unitdef1String = Path.Combine(_StandardDefinitionFolder, "IODD-StandardUnitDefinitions1.1.xml");
			// The standard definitions are loaded into IODDHandler_t only once and reused by later
			// parses. The 1.1 and 1.0.1 definitions and the 1.1 unit definitions are passed
			// together.
			if (!IODDHandler_t.IsStandardDefinitionsLoaded())
			{
				IODDHandler_t.ParseStandardDefinition(std1String, std1String2, unitdef1String);
			}
			string errorMessage;
			IOLinkDeviceDescription = IODDHandler_t.Parse(_filePath, out errorMessage);
			if (!string.IsNullOrEmpty(errorMessage))
			{
				return new MyResult
				{
					Result = false,
					ErrorMessage = errorMessage
				};
			}
			// Both Chinese settings map to the single CHINESE text set, and any other setting
			// keeps the language the parse produced. A switch happens only when that language is
			// listed in ExternalTextCollection, which is read from the type rather than the parsed
			// instance.
			switch (_userLanguage)
			{
			case EnvironmentSettingLanguage.ENU_US:
				if (IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault((Language_t x) => x.Language == Languages.ENGLISH) != null)
				{
					IOLinkDeviceDescription = IODDHandler_t.SetNewLanguage(Languages.ENGLISH, out errorMessage);
				}
				break;
			case EnvironmentSettingLanguage.ZHT_TW:
			case EnvironmentSettingLanguage.ZHS_CN:
				if (IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault((Language_t x) => x.Language == Languages.CHINESE) != null)
				{
					IOLinkDeviceDescription = IODDHandler_t.SetNewLanguage(Languages.CHINESE, out errorMessage);
				}
				break;
			}
			// errorMessage was empty when the switch began, so a non-empty value here can only
			// come from SetNewLanguage.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				return new MyResult
				{
					Result = false,
					ErrorMessage = errorMessage
				};
			}
			return new MyResult
			{
				Result = true
			};
		}

		private MyResult<string> GetDeviceName(string fileNameWithoutVendorName)
		{
			// The pattern is anchored at the start and greedy, so from -A-B-7-IODD1 group 1 is
			// A-B, because the capture runs up to the last dash-digits-IODD run. A name that does
			// not start with a dash fails to match.
			Regex regex = new Regex("^-(.+)-\\d+-IODD[\\d\\.]");
			MatchCollection matchCollection = regex.Matches(fileNameWithoutVendorName);
			if (matchCollection == null)
			{
				return new MyResult<string>
				{
					Result = false
				};
			}
			// The ^ anchor allows at most one match, so group 1 of the first match is the whole
			// result.
			if (regex.Matches(fileNameWithoutVendorName).Count > 0)
			{
				return new MyResult<string>
				{
					Result = true,
					ReturnValue = matchCollection[0].Groups[1].Value
				};
			}
			return new MyResult<string>
			{
				Result = false
			};
		}
	}
}
