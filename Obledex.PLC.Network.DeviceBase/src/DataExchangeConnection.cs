/*
 * Models one data-exchange connection of a PLC network device and the firmware table that stores
 * its settings as raw numeric fields. DataExchangeConnection is built from an EDS description and
 * a connection name. It pulls default addresses and I/O sizes through GetEdsConnectionInfo,
 * creates a DataExchangeFwTable, then exposes string and bool views over that table's numeric
 * codes. GetEdsConnectionInfo resolves every lookup by matching the connection name against the
 * EDS connection list, and reads sizes, parameters, assemblies and enums from the same IEdsInfo.
 * EdsParameter and EipParameter are separate holders with their own defaults.
 */
using System;
using System.Linq;
using Obledex.PLC.Common.Interface.DescriptionFile;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.ProjectFile.V0003;


namespace Obledex.PLC.Network.DeviceBase
{
	/// <summary>
	/// Wraps a DataExchangeFwTable and translates between user-facing values (dotted IP text,
	/// timeout labels, device addresses such as "D100") and the table's numeric codes. The address
	/// strings themselves live on this object, not in the table.
	/// </summary>
	public sealed class DataExchangeConnection
	{
		public int ConnectionIndex { get; set; }

		public bool IsUserDefine { get; set; }

		public bool CanAdjestRead { get; set; }

		public bool CanAdjestWrite { get; set; }

		public bool IsUseTag { get; set; }

		public string RtuEdsName { get; set; }

		public string InAddress { get; set; }

		public string OutAddress { get; set; }

		public string ReadAddress { get; set; }

		public string WriteAddress { get; set; }

		public string ConnectionKey { get; set; }

		public DataExchangeFwTable DataExchangeFwTable { get; set; }

		public uint MaxRpi { get; set; }

		public uint MinRpi { get; set; }

		public BuildingBlock DstElement { get; }

		#region Constructor

		/// <summary>
		/// The order matters: _edsInfo must be set before SetDefaultValue reads it, SetDefaultValue
		/// must fill ConnectionKey before the table is built from that key, and the table must
		/// exist before SetIpAddress writes its HostIp fields. The four flags and RtuEdsName are
		/// then reset whatever the EDS content.
		/// </summary>
		public DataExchangeConnection(int index, string ipAddress, IEdsInfo edsInfo, string keyName, BuildingBlock dstElement)
		{
			this._edsInfo = edsInfo;
			this.DstElement = dstElement;
			this.ConnectionIndex = index;
			SetDefaultValue(keyName);
			this.DataExchangeFwTable = new DataExchangeFwTable(this.ConnectionKey, this._edsInfo);
			this.SetIpAddress(ipAddress);
			this.IsUserDefine = false;
			this.CanAdjestRead = false;
			this.CanAdjestWrite = false;
			this.IsUseTag = false;
			this.RtuEdsName = string.Empty;
		}

		/// <summary>
		/// Kept so that SetDefaultValue, called from the constructor, can query the same
		/// description the table is built from.
		/// </summary>
		private IEdsInfo _edsInfo { get; set; }
		#endregion

		#region Method

		/// <summary>
		/// Both checks below return false unconditionally in this class.
		/// </summary>
		public bool IsRtuConnection()
		{
			return false;
		}

		public bool IsAioDevice()
		{
			return false;
		}

		/// <summary>
		/// The T2O rate wins when the two directions differ: with O2T at 20000 and T2O at 50000,
		/// O2T is overwritten to 50000 and 50000 is returned. A freshly built table has both at
		/// 20000, so nothing is copied.
		/// </summary>
		public uint GetRpi()
		{
			if (this.DataExchangeFwTable.O2TRpiUsec != this.DataExchangeFwTable.T2ORpiUsec)
			{
				this.DataExchangeFwTable.O2TRpiUsec = this.DataExchangeFwTable.T2ORpiUsec;
			}
			return this.DataExchangeFwTable.O2TRpiUsec;
		}

		/// <summary>
		/// Writes both directions so that GetRpi later finds them equal and returns this value
		/// unchanged; units follow the Usec fields, microseconds.
		/// </summary>
		public void SetRpi(uint rpi)
		{
			this.DataExchangeFwTable.O2TRpiUsec = rpi;
			this.DataExchangeFwTable.T2ORpiUsec = rpi;
		}

		/// <summary>
		/// These accessors only read or replace the address strings; nothing here validates them or
		/// converts them through GetMAddrFwValue.
		/// </summary>
		public string GetInAddress()
		{
			return this.InAddress;
		}

		public string GetOutAddress()
		{
			return this.OutAddress;
		}

		public string GetReadAddress()
		{
			return this.ReadAddress;
		}

		public string GetWriteAddress()
		{
			return this.WriteAddress;
		}

		public void SetInAddress(string inAddress)
		{
			this.InAddress = inAddress;
		}

		public void SetOutAddress(string outAddress)
		{
			this.OutAddress = outAddress;
		}

		public void SetReadAddress(string readAddress)
		{
			this.ReadAddress = readAddress;
		}

		public void SetWriteAddress(string writeAddress)
		{
			this.WriteAddress = writeAddress;
		}

		/// <summary>
		/// Rebuilds dotted text from the two 16-bit host fields: HostIp0 supplies the first two
		/// parts and HostIp1 the last two, each split high byte first after ReverseBytes, which
		/// SetIpAddress also applies when storing. Each part is masked to 0 to 255, so the short
		/// casts never go negative.
		/// </summary>
		public string GetIpAddres()
		{
			string sRes = string.Empty;
			var u16Host0 = (ushort)this.DataExchangeFwTable.HostIp0.ReverseBytes();
			var u16Host1 = (ushort)this.DataExchangeFwTable.HostIp1.ReverseBytes();
			short s16Host0_0 = (short)((u16Host0 & 0xFF00) >> 8);
			short s16Host0_1 = (short)(u16Host0 & 0x00FF);
			short s16Host1_0 = (short)((u16Host1 & 0xFF00) >> 8);
			short s16Host1_1 = (short)(u16Host1 & 0x00FF);
			string sHost0_0, sHost0_1, sHost1_0, sHost1_1;
			sHost0_0 = s16Host0_0.ToString();
			sHost0_1 = s16Host0_1.ToString();
			sHost1_0 = s16Host1_0.ToString();
			sHost1_1 = s16Host1_1.ToString();
			sRes = sHost0_0 + "." + sHost0_1 + "." + sHost1_0 + "." + sHost1_1;
			return sRes;
		}

		/// <summary>
		/// Splits the parsed address bytes across the two table fields, bytes 2 and 3 into HostIp0
		/// and bytes 0 and 1 into HostIp1, read by BitConverter in the machine's byte order;
		/// GetIpAddres reads them back with the same pairing.
		/// </summary>
		public void SetIpAddress(string ipAddress)
		{
			var ipBytes = ipAddress.IpStringToByteArray();
			{
				this.DataExchangeFwTable.HostIp0 = BitConverter.ToUInt16(ipBytes, 2).ReverseBytes();
				this.DataExchangeFwTable.HostIp1 = BitConverter.ToUInt16(ipBytes, 0).ReverseBytes();
			}
		}

		/// <summary>
		/// Only the exact code 1 counts as enabled; 0 or any other value reads as false, while
		/// SetFwEnable writes only 1 or 0.
		/// </summary>
		public bool IsFwEnable()
		{
			if (this.DataExchangeFwTable.Enable == 1)
				return true;

			return false;
		}

		public void SetFwEnable(bool enable)
		{
			if (enable == true)
				this.DataExchangeFwTable.Enable = 1;
			else
				this.DataExchangeFwTable.Enable = 0;
		}

		/// <summary>
		/// Same 1-or-0 convention as the enable flag, stored in the byte-sized ConnMode field;
		/// SetFwUseTag does not touch the IsUseTag property.
		/// </summary>
		public bool IsFwUseTag()
		{
			if (this.DataExchangeFwTable.ConnMode == 1)
				return true;

			return false;
		}

		public void SetFwUseTag(bool useTag)
		{
			if (useTag == true)
				this.DataExchangeFwTable.ConnMode = 1;
			else
				this.DataExchangeFwTable.ConnMode = 0;
		}

		/// <summary>
		/// Maps each label to a code 0 to 7, where code n stands for a multiplier of 2 to the power
		/// n+2, so "RPI x 32" becomes 3. Any other text, including null, matches no case and leaves
		/// RpiTout unchanged.
		/// </summary>
		public void SetTimeout(string timeout)
		{
			switch (timeout)
			{
				case "RPI x 4":
					this.DataExchangeFwTable.RpiTout = 0;
					break;
				case "RPI x 8":
					this.DataExchangeFwTable.RpiTout = 1;
					break;
				case "RPI x 16":
					this.DataExchangeFwTable.RpiTout = 2;
					break;
				case "RPI x 32":
					this.DataExchangeFwTable.RpiTout = 3;
					break;
				case "RPI x 64":
					this.DataExchangeFwTable.RpiTout = 4;
					break;
				case "RPI x 128":
					this.DataExchangeFwTable.RpiTout = 5;
					break;
				case "RPI x 256":
					this.DataExchangeFwTable.RpiTout = 6;
					break;
				case "RPI x 512":
					this.DataExchangeFwTable.RpiTout = 7;
					break;
			}
		}

		/// <summary>
		/// Inverse of SetTimeout; a code outside 0 to 7 falls back to the same "RPI x 4" label as
		/// code 0, so every label round-trips but an unknown code does not.
		/// </summary>
		public string GetTimeout()
		{
			string sTimeout = "RPI x 4";
			switch (this.DataExchangeFwTable.RpiTout)
			{
				case 0:
					sTimeout = "RPI x 4";
					break;
				case 1:
					sTimeout = "RPI x 8";
					break;
				case 2:
					sTimeout = "RPI x 16";
					break;
				case 3:
					sTimeout = "RPI x 32";
					break;
				case 4:
					sTimeout = "RPI x 64";
					break;
				case 5:
					sTimeout = "RPI x 128";
					break;
				case 6:
					sTimeout = "RPI x 256";
					break;
				case 7:
					sTimeout = "RPI x 512";
					break;
			}

			return sTimeout;
		}

		public string GetT2OLength()
		{
			return this.DataExchangeFwTable.T2OSize.ToString();
		}

		/// <summary>
		/// Convert.ToUInt16 throws FormatException for non-numeric text and OverflowException above
		/// 65535; null text gives 0. The O2T setter below behaves the same way.
		/// </summary>
		public void SetT2OLength(string length)
		{
			this.DataExchangeFwTable.T2OSize = Convert.ToUInt16(length);
		}

		public string GetO2TLength()
		{
			return this.DataExchangeFwTable.O2TSize.ToString();
		}

		public void SetO2TLength(string length)
		{
			this.DataExchangeFwTable.O2TSize = Convert.ToUInt16(length);
		}

		/// <summary>
		/// Parses a device address into a numeric device code in dev and an instance number in
		/// inst, e.g. "D100" gives dev 5 and inst 100, "SM12" gives dev 3 and inst 12. str must not
		/// be null; strings shorter than two characters return false with both outputs untouched.
		/// </summary>
		public bool GetMAddrFwValue(string str, ref ushort dev, ref uint inst)
		{
			if (str.Length < 2)
			{
				return false;
			}
			string sDev = str.Substring(0, 2);
			string sRes = string.Empty;

			// Two-letter prefixes are tested first, so "SR5" is read as prefix SR with instance 5
			// rather than S followed by "R5". A bare "SM" leaves an empty number, fails TryParse
			// and returns false.
			if ((sDev == "SM") || (sDev == "SR") || (sDev == "HC"))
			{
				if (!uint.TryParse(str.Substring(2, str.Length - (2)), out inst))
				{
					return false;
				}
				if (sDev == "SM")
					dev = 3;
				else if (sDev == "SR")
					dev = 4;
				else if (sDev == "HC")
					dev = 13;
			}
			else
			{
				// The number is parsed before the letter is checked, so "Z7" sets inst to 7 yet
				// returns false with dev unchanged; a failed TryParse sets inst to 0.
				sDev = str.Substring(0, 1);

				if (!uint.TryParse(str.Substring(1, str.Length - (1)), out inst))
				{
					return false;
				}

				if (sDev == "X")
					dev = 0;
				else if (sDev == "Y")
					dev = 1;
				else if (sDev == "M")
					dev = 2;
				else if (sDev == "D")
					dev = 5;
				else if (sDev == "L")
					dev = 7;
				else if (sDev == "S")
					dev = 8;
				else if (sDev == "T")
					dev = 9;
				else if (sDev == "C")
					dev = 11;
				else if (sDev == "E")
					dev = 15;
				else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Fills address and rate defaults for the named connection: In and Out addresses start as
		/// "D0", while Read and Write addresses come from the EDS assembly when it can be resolved
		/// and otherwise stay "Input" and "Output". keyName must name an entry in the connection
		/// list, since that entry's name is read directly.
		/// </summary>
		private void SetDefaultValue(string keyName)
		{
			var edsConnectinfo = new GetEdsConnectionInfo(this._edsInfo);

			var e = this._edsInfo.ConnectionList.FirstOrDefault(X => X.ConnectionNameString == keyName);

			this.ConnectionKey = e.ConnectionNameString;
			this.InAddress = "D0";
			this.OutAddress = "D0";

			string t2oTag = "Input", o2tTag = "Output";

			// The ref strings are only overwritten on a fully successful lookup, so any failure
			// along the way keeps the "Input"/"Output" defaults.
			edsConnectinfo.GetPLCAdapterDefaultAddress(this.ConnectionKey, ref t2oTag, ref o2tTag);

			this.ReadAddress = t2oTag;
			this.WriteAddress = o2tTag;
			// Limits in microseconds: 10,000,000 us is 10 seconds and 1000 us is 1 millisecond.
			this.MaxRpi = 10000000; /*us*/
			this.MinRpi = 1000; /*us*/
		}
		#endregion
	}

	/// <summary>
	/// Sizes for the table's fixed byte arrays; CONFIGDATA is an instance readonly field, so
	/// reading it needs an object, while the constants are read through the type.
	/// </summary>
	public sealed class DataExchangeFwLength
	{
		public readonly int CONFIGDATA = 500;
		public const int LABELNAME = 16;
		public const int TAGNAME = 40;
		public const int RESERVE = 4;
	}

	/// <summary>
	/// Holds one connection's settings as numeric fields; the constructor gives every field a
	/// starting value, so a new table is disabled (Enable 0) and has a zero host IP until its owner
	/// calls SetIpAddress.
	/// </summary>
	public sealed class DataExchangeFwTable
	{

		private IEdsInfo _iEdsInfo { get; }

		public byte TableStatus { get; set; }

		public byte ConnTblIndex { get; set; }

		public ushort VerifyCode0 { get; set; }

		public ushort VerifyCode1 { get; set; }

		public ushort ConnTblLen { get; set; }

		public byte[] CfgData { get; set; }

		public ushort Enable { get; set; }

		public ushort HostIp0 { get; set; }

		public ushort HostIp1 { get; set; }

		public ushort O2TInst { get; set; }

		public ushort O2TSize { get; set; }

		public uint O2TRpiUsec { get; set; }

		public ushort O2TRunIdle32Used { get; set; }

		public ushort O2TPriority { get; set; }

		public ushort O2TOwner { get; set; }

		public ushort T2OInst { get; set; }

		public ushort T2OSize { get; set; }

		public uint T2ORpiUsec { get; set; }

		public ushort T2ORunIdle32Used { get; set; }

		public ushort T2OCnxnType { get; set; }

		public ushort T2OPriority { get; set; }

		public ushort T2OOwner { get; set; }

		public ushort Vendor { get; set; }

		public ushort DevType { get; set; }

		public ushort ProType { get; set; }

		public ushort Major { get; set; }

		public ushort Minor { get; set; }

		public ushort CfgInst { get; set; }

		public ushort CfgSize { get; set; }

		public ushort PortUsed { get; set; }

		public ushort PortPort { get; set; }

		public ushort PortAddr { get; set; }

		public ushort RpiTout { get; set; }

		public ushort TriggerMode { get; set; }

		public ushort FaultState { get; set; }

		public ushort O2TMDev { get; set; }

		public ushort O2TMInstOther { get; set; }

		public uint O2TMInstAh { get; set; }

		public ushort T2OMDev { get; set; }

		public ushort T2OMInstOther { get; set; }

		public uint T2OMInstAh { get; set; }

		public byte[] LabelName { get; set; }

		public ushort RTUIndex { get; set; }

		public byte ConnMode { get; set; }

		public byte ElectronicKey { get; set; }

		public byte[] TagName { get; set; }

		public byte Direct { get; set; }

		public byte RTUOptimizeConn { get; set; }

		public byte[] Reserved { get; set; }

		public ushort ConnTblChk { get; set; }

		public enum TriggerModeOptions
		{
			Cyclic     = 1,
			Change     = 2,
			Application= 4
		}

		public enum T2ORunIdle32UsedOptions
		{
			Multicast = 32,
			P2P       = 64
		}

		/// <summary>
		/// Both sizes come from the EDS entry for connectionKey; the arrays are allocated at 500,
		/// 16, 40 and 4 bytes, the same sizes DataExchangeFwLength declares.
		/// </summary>
		public DataExchangeFwTable(string connectionKey, IEdsInfo iEdsInfo)
		{
			var edsConnectinfo = new GetEdsConnectionInfo(iEdsInfo);
			var configVariable = new DataExchangeFwLength();
			this.TableStatus = 1;
			this.ConnTblIndex = 0;
			this.VerifyCode0 = 0;
			this.VerifyCode1 = 0;
			this.ConnTblLen = 0;
			this.CfgData = new byte[configVariable.CONFIGDATA];

			this.Enable = 0;
			this.HostIp0 = 0;
			this.HostIp1 = 0;
			this.O2TInst = 100;
			this.O2TSize = edsConnectinfo.GetO2T_Size(connectionKey);
			// Both directions start at 20000 us (20 ms) and are equal, so GetRpi returns the value
			// without copying.
			this.O2TRpiUsec = 20000;
			this.O2TRunIdle32Used = 0;
			this.O2TPriority = 0;
			this.O2TOwner = 0;

			this.T2OInst = 100;
			this.T2OSize = edsConnectinfo.GetT2O_Size(connectionKey);
			this.T2ORpiUsec = 20000;
			this.T2ORunIdle32Used = 0;
			this.T2OCnxnType = 0x20;
			this.T2OPriority = 8;
			this.T2OOwner = 0;

			this.Vendor = 0;
			this.DevType = 0;
			this.ProType = 0;
			this.Major = 0;
			this.Minor = 0;
			this.CfgInst = 100;
			this.CfgSize = 0;
			this.PortUsed = 1;
			this.PortPort = 1;
			this.PortAddr = 0;
			// Timeout code 0 reads back as "RPI x 4" through GetTimeout.
			this.RpiTout = 0;

			// Starts at 1, the value TriggerModeOptions gives to Cyclic.
			this.TriggerMode = 1;
			this.FaultState = 0;
			this.O2TMDev = 0;
			this.O2TMInstOther = 0;
			this.O2TMInstAh = 0;
			this.T2OMDev = 0;
			this.T2OMInstOther = 0;
			this.T2OMInstAh = 0;
			this.LabelName = new byte[16];
			// 65535 is ushort.MaxValue, the largest value the field holds.
			this.RTUIndex = 65535;
			this.ConnMode = 0;
			this.ElectronicKey = 0;
			this.TagName = new byte[40];
			this.Direct = 129;
			this.RTUOptimizeConn = 0;
			this.Reserved = new byte[4]; 
		}
	}

	public sealed class DataExchangeProcess
	{
		public bool Pack()
		{
			try
			{


				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool UnPack()
		{
			try
			{


				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
	/// <summary>
	/// Answers size and default-address questions about a connection by name; each public lookup
	/// takes the first entry in the EDS connection list whose name matches.
	/// </summary>
	public sealed class GetEdsConnectionInfo
	{
		public GetEdsConnectionInfo(IEdsInfo iEdsInfo)
		{
			_iEdsInfo = iEdsInfo;
		}
		#region PrivateMemberList 私有成員
		private IEdsInfo _iEdsInfo;
		#endregion
		#region Method 方法
		/// <summary>
		/// Returns false when the entry has no target config format or the format text lacks the
		/// case-sensitive substring "Assem". Otherwise it delegates to GetAdapterDefaultAddress and
		/// returns true even if that call leaves the ref strings unchanged.
		/// </summary>
		public bool GetPLCAdapterDefaultAddress(string connectionKey, ref string t2oAddr, ref string o2tAddr)
		{
			var edsConnectionItem = this._iEdsInfo.ConnectionList.FirstOrDefault(x => x.ConnectionNameString == connectionKey);

			if (edsConnectionItem.TargetConfigFormat == null)
			{
				return false;
			}
			else if (edsConnectionItem.TargetConfigFormat.Contains("Assem"))
			{
				this.GetAdapterDefaultAddress(edsConnectionItem.TargetConfigFormat, connectionKey, ref t2oAddr, ref o2tAddr);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A plain integer string is parsed in base 10, e.g. "32" gives 32. Text containing "Param"
		/// is used whole as a key into the EDS parameter list, and that parameter's default value
		/// is converted. Anything else yields 0. GetO2T_Size follows the same rules for the other
		/// direction.
		/// </summary>
		public ushort GetT2O_Size(string connectionKey)
		{
			var edsConnectionItem = this._iEdsInfo.ConnectionList.FirstOrDefault(x => x.ConnectionNameString == connectionKey);

			var t2oSize = edsConnectionItem.T2O_Size;
			if (this.IsNumeric(t2oSize, System.Globalization.NumberStyles.Integer))
			{
				return Convert.ToUInt16(t2oSize, 10);
			}
			else if (t2oSize.Contains("Param"))
			{
				var param = this._iEdsInfo.Params.FirstOrDefault(x => x.Key == t2oSize);
				return Convert.ToUInt16(param.DefaultValue);
			}
			return 0;
		}

		public ushort GetO2T_Size(string connectionKey)
		{
			var edsConnectionItem = this._iEdsInfo.ConnectionList.FirstOrDefault(x => x.ConnectionNameString == connectionKey);

			var o2tSize = edsConnectionItem.O2T_Size;

			if (this.IsNumeric(o2tSize, System.Globalization.NumberStyles.Integer))
			{
				return Convert.ToUInt16(o2tSize, 10);
			}
			else if (o2tSize.Contains("Param"))
			{
				var param = this._iEdsInfo.Params.FirstOrDefault(x => x.Key == o2tSize);
				return Convert.ToUInt16(param.DefaultValue);
			}
			return 0;
		}


		/// <summary>
		/// Uses double.TryParse with the given style and the current culture, so only the text
		/// format is checked, not whether the value fits the caller's target type.
		/// </summary>
		public bool IsNumeric(string val, System.Globalization.NumberStyles NumberStyle)
		{
			double result;
			return double.TryParse(val, NumberStyle, System.Globalization.CultureInfo.CurrentCulture, out result);
		}

		#endregion
		#region PrivateMethod 私有方法

		/// <summary>
		/// Assembly members are read by position: members 0 and 3 hold device-type values, and
		/// members 2 and 5 hold default instance values. The type values are turned into device
		/// text by GetConfigData_ValueToMasterDevType, then joined with the defaults, e.g. type
		/// text "D" and default "100" give "D100". Outputs are written only after that translation
		/// succeeds.
		/// </summary>
		private bool GetAdapterDefaultAddress(string configFormat, string connectionKey, ref string resT2oAddr, ref string resO2tAddr)
		{
			var edsAssem = this._iEdsInfo.Assembly.FirstOrDefault(x => x.Key == configFormat);

			var assemNum = edsAssem.AssemN.Count;
			string inDevDefaultValue = string.Empty;
			string outDevDefaultValue = string.Empty;
			string inDevType = string.Empty;
			string outDevType = string.Empty;

			inDevDefaultValue = edsAssem.AssemN[2].MemberEntity.DefaultValue.ToString();
			outDevDefaultValue = edsAssem.AssemN[5].MemberEntity.DefaultValue.ToString();
			uint inDevTypeValue = Convert.ToUInt32(edsAssem.AssemN[0].MemberEntity.DefaultValue);
			uint outDevTypeValue = Convert.ToUInt32(edsAssem.AssemN[3].MemberEntity.DefaultValue);

			if (!this.GetConfigData_ValueToMasterDevType(configFormat, ref inDevType, ref outDevType, inDevTypeValue, outDevTypeValue))
			{
				return false;
			}

			if (assemNum == 6)
			{
				resT2oAddr = inDevType + inDevDefaultValue;
				resO2tAddr = outDevType + outDevDefaultValue;
			}
			else
			{
				resT2oAddr = inDevType + "0";
				resO2tAddr = outDevType + "0";
			}

			return true;
		}

		/// <summary>
		/// Quey Device defind by input value
		/// </summary>
		/// <param name="configFormat"></param>
		/// <param name="inDevType"></param>
		/// <param name="outDevType"></param>
		/// <param name="inDevTypeValue"></param>
		/// <param name="outDevTypeValue"></param>
		/// <returns></returns>
		private bool GetConfigData_ValueToMasterDevType(string configFormat, ref string inDevType, ref string outDevType, uint inDevTypeValue, uint outDevTypeValue)
		{
			// Only a six-member assembly is accepted. The MemberReference of members 0 and 3 has
			// its first five characters dropped and the rest parsed as an enum number, so a
			// reference ending in 12 after those characters selects the enum whose Number is 12.
			var edsAssem = this._iEdsInfo.Assembly.FirstOrDefault(x => x.Key == configFormat);
			int inEnumKey = 0;
			int outEnumKey = 0;
			var  assemNum = edsAssem.AssemN.Count;
			string inDeviceEnum = string.Empty;
			string outDeviceEnum = string.Empty;

			if (assemNum == 6)
			{
				inDeviceEnum = edsAssem.AssemN[0].MemberReference;
				outDeviceEnum = edsAssem.AssemN[3].MemberReference;
			}
			else
			{
				return false;
			}


			inEnumKey = Convert.ToInt32(inDeviceEnum.Substring(5, inDeviceEnum.Length - 5));
			outEnumKey = Convert.ToInt32(outDeviceEnum.Substring(5, outDeviceEnum.Length - 5));

			var inEnum = this._iEdsInfo.Enum.FirstOrDefault(x => x.Number == inEnumKey);
			var outEnum = this._iEdsInfo.Enum.FirstOrDefault(x => x.Number == outEnumKey);

			// Each type value must match an entry in its enum. If the in value matches but the out
			// value does not, inDevType is already set when false is returned.
			if (inEnum.EnumN.FirstOrDefault(x => x.Enum == inDevTypeValue) == null)
				return false;

			inDevType = inEnum.EnumN.FirstOrDefault(x => x.Enum == inDevTypeValue).EnumString;

			if (outEnum.EnumN.FirstOrDefault(x => x.Enum == outDevTypeValue) == null)
				return false;

			outDevType = outEnum.EnumN.FirstOrDefault(x => x.Enum == outDevTypeValue).EnumString;

			return true;
		}
		#endregion
	}

	/// <summary>
	/// Holds a parameter's value text plus choice labels keyed by numeric value; the dictionary
	/// starts empty rather than null.
	/// </summary>
	public sealed class EdsParameter
	{
		public EdsParameter()
		{
			this.ComboxItem = new System.Collections.Generic.Dictionary<uint, string>();
		}
		public string Value { get; set; }

		public System.Collections.Generic.Dictionary<uint, string> ComboxItem { get; set; }
	}

	/// <summary>
	/// Default connection settings kept apart from DataExchangeFwTable, with several starting
	/// values that differ from it, e.g. T2OInst 101 against 100, CfgInst 128 against 100 and
	/// ElectronicKey 1 against 0. EDSFile, FWVER and EDSVER are not set by the constructor and stay
	/// null until assigned.
	/// </summary>
	public sealed class EipParameter
	{

		public EipParameter()
		{
			this.O2TInst = 100;
			this.O2TSize = 200;
			this.O2TRunIdle = 0;
			this.T2ORunIdle = 0;
			this.T2OInst = 101;
			this.T2OSize = 200;
			this.CfgInst = 128;
			this.CfgSize = 0;
			this.ElectronicKey = 1;
			this.Vendor = 0;
			this.ProductType = 0;
			this.ProductCode = 0;
			this.Major = 0;
			this.Minor = 0;
			this.TransportType = 0;
			this.T2OFormat = 0;
			this.O2TFormat = 0;
			this.PortEnable = 1;
			this.PortNumber = 1;
			this.PortAddress = 0;
		}
		#region PublicMember 公開成員
		/// <summary>
		/// EDS File of slave module.
		/// </summary>
		public string EDSFile { get; set; }

		/// <summary>
		/// Firmware Version of slave.
		/// </summary>
		public string FWVER { get; set; }

		/// <summary>
		/// EDS Version of slave.
		/// </summary>
		public string EDSVER { get; set; }

		public ushort O2TInst { get; set; }

		public ushort O2TSize { get; set; }

		public ushort O2TRunIdle { get; set; }

		public ushort T2ORunIdle { get; set; }

		public ushort T2OInst { get; set; }

		public ushort T2OSize { get; set; }

		public ushort CfgInst { get; set; }

		public ushort CfgSize { get; set; }

		public ushort ElectronicKey { get; set; }

		public ushort Vendor { get; set; }

		public ushort ProductType { get; set; }

		public ushort ProductCode { get; set; }

		public ushort Major { get; set; }

		public ushort Minor { get; set; }

		public ushort TransportType { get; set; }

		public ushort T2OFormat { get; set; }

		public ushort O2TFormat { get; set; }

		public ushort PortEnable { get; set; }

		public ushort PortNumber { get; set; }

		public ushort PortAddress { get; set; }
		#endregion
	}
}
