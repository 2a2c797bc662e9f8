using System;
using static Obledex.PLC.Common.Utility.Extension.EnumExtension;
namespace Obledex.PLC.DescriptionFile.Structure.EDS
{
	/// <summary>
	/// The PrimaryKeyword text is the section keyword prefix used in the data sheet; the N suffix
	/// on each member stands for the entry number appended to that prefix.
	/// </summary>
	public enum AssemType
	{
		[PrimaryKeyword("Assem")]
		AssemN,
		[PrimaryKeyword("AssemExa")]
		AssemExaN,
		[PrimaryKeyword("ProxyAssem")]
		ProxyAssemN,
		[PrimaryKeyword("ProxyAssemExa")]
		ProxyAssemExaN,
		[PrimaryKeyword("ProxiedAssem")]
		ProxiedAssemN,
		[PrimaryKeyword("ProxiedAssemExa")]
		ProxiedAssemExaN,
	}
	
	/// <summary>
	/// From Comment of Assembly_Array_ArrayElementType: ARRAY
	/// </summary>
	public enum Assembly_Array_ArrayElementType
	{
		/// <summary>
		/// Empty is the default value 0, so an unset field of this type reads as Empty rather than
		/// as a real reference kind.
		/// </summary>
		Empty,
		AssemN,
		AssemExaN,
		ParamN,
		VariantN,
		BitStringVariantN,
		VariantExaN,
		ConstructedParamN,
	}
	
	/// <summary>
	/// From Summary of Assembly_AssemExa_MemberReference
	/// </summary>
	public enum Assembly_AssemExa_MemberReference
	{
		Empty,
		AssemN,
		AssemExaN,
		ProxyAssemN,
		ProxyAssemExaN,
		ParamN,
		ProxyParamN,
		ConstructedParamN,
		UDINT,
		PackedEPATH,
		VariantN,
		VariantExaN,
		BitStringVariantN,
		Array,
		Additions,
	}
	
	/// <summary>
	/// From Summary of Assembly_Assem_MemberReference
	/// </summary>
	public enum Assembly_Assem_MemberReference
	{
		Empty,
		AssemN,
		ProxyAssemN,
		ParamN,
		ProxyParamN,
		UDINT,
		PackedEPATH,
		Additions,
	}
	
	/// <summary>
	/// From Summary of Assembly_BitStringVariant_BitSelectionEntry
	/// </summary>
	public enum Assembly_BitStringVariant_BitSelectionEntry
	{
		Empty,
		ParamN,
		AssemN,
		AssemExaN,
		ArrayN,
		ConstructedParamN,
	}
	
	/// <summary>
	/// Unlike the other selector enums here, this has no Empty member, so its default value 0 means
	/// ParamN.
	/// </summary>
	public enum Assembly_BitStringVariant_BitSwitchSelector
	{
		ParamN,
		AssemN,
		AssemExaN,
	}
	
	/// <summary>
	/// From Summary of Assembly_VariantExa_SelectionEntry
	/// </summary>
	public enum Assembly_VariantExa_SelectionEntry
	{
		ParamN,
		AssemN,
		AssemExaN,
		ArrayN,
	}
	
	/// <summary>
	/// From Summary of Assembly_VariantExa_SubsequentSelectionEntries
	/// </summary>
	public enum Assembly_VariantExa_SubsequentSelectionEntries
	{
		ParamN,
		AssemN,
		AssemExaN,
		ArrayN,
	}
	
	/// <summary>
	/// From Summary of Assembly_VariantExa_SwitchSelector
	/// </summary>
	public enum Assembly_VariantExa_SwitchSelector
	{
		ParamN,
		AssemN,
		AssemExaN,
	}
	
	/// <summary>
	/// From Summary of Assembly_Variant_SwitchSelector
	/// </summary>
	public enum Assembly_Variant_SwitchSelector
	{
		ParamN,
		AssemN,
	}
	
	public enum Capacity_TSpecN_TxRx
	{
		Tx,
		Rx,
		TxRx,
	}
	
	/// <summary>
	/// The keyword strings must match the data sheet text exactly, including the underscore in
	/// Vendor_Specific.
	/// </summary>
	public enum ClassificationField
	{
		[PrimaryKeyword("CompoNet")]
		CompoNet,
		[PrimaryKeyword("ControlNet")]
		ControlNet,
		[PrimaryKeyword("DeviceNet")]
		DeviceNet,
		[PrimaryKeyword("EtherNetIP")]
		EtherNetIP,
		[PrimaryKeyword("ModbusSL")]
		ModbusSL,
		[PrimaryKeyword("ModbusTCP")]
		ModbusTCP,
		[PrimaryKeyword("Safety")]
		Safety,
		[PrimaryKeyword("HART")]
		HART,
		[PrimaryKeyword("IOLink")]
		IOLink,
		[PrimaryKeyword("Vendor_Specific")]
		Vendor_Specific,
	}
	
	/// <summary>
	/// From Comment of ConnetcionManager_ConnectionN_Format: Connection_Format
	/// </summary>
	public enum ConnetcionManager_ConnectionN_Format
	{
		Empty,
		ParamN,
		AssemN,
		ProxyAssemN,
		AssemExaN,
		ArrayN,
	}
	
	/// <summary>
	/// From Comment of ConnetcionManager_ConnectionN_RPI: Connectioon_RPI
	/// </summary>
	public enum ConnetcionManager_ConnectionN_RPI
	{
		Empty,
		UDINT,
		ParamN,
	}
	
	/// <summary>
	/// From Comment of ConnetcionManager_ConnectionN_Size: Connectioon_Size
	/// </summary>
	public enum ConnetcionManager_ConnectionN_Size
	{
		Empty,
		UINT,
		ParamN,
		ProxyParamN,
	}
	
	/// <summary>
	/// The byte values are the data type codes written in the data sheet, so they must not be
	/// renumbered; for example BOOL is read as 193 and STRINGI as 222.
	/// </summary>
	public enum DataType : byte
	{
		/// <summary>
		/// Zero is kept for "no type", so an uninitialised field never reads as a real type.
		/// </summary>
		Empty = 0,
		BOOL = 193,
		SINT = 194,
		INT = 195,
		DINT = 196,
		LINT = 197,
		USINT = 198,
		UINT = 199,
		UDINT = 200,
		ULINT = 201,
		REAL = 202,
		LREAL = 203,
		STIME = 204,
		DATE = 205,
		TIME_OF_DAY = 206,
		DATE_AND_TIME = 207,
		STRING = 208,
		BYTE = 209,
		WORD = 210,
		DWORD = 211,
		LWORD = 212,
		STRING2 = 213,
		FTIME = 214,
		LTIME = 215,
		ITIME = 216,
		STRINGN = 217,
		SHORT_STRING = 218,
		TIME = 219,
		EPATH = 220,
		ENGUNIT = 221,
		STRINGI = 222,
		/// <summary>
		/// The obsolete codes 1 to 26 sit below the current range 193 to 222, so the two sets never
		/// collide in one byte.
		/// </summary>
		WORD_OBSOLETE = 1,
		UINT_OBSOLETE = 2,
		INT_OBSOLETE = 3,
		BOOL_OBSOLETE = 4,
		SINT_OBSOLETE = 5,
		DINT_OBSOLETE = 6,
		LINT_OBSOLETE = 7,
		USINT_OBSOLETE = 8,
		UDINT_OBSOLETE = 9,
		ULINT_OBSOLETE = 10,
		REAL_OBSOLETE = 11,
		LREAL_OBSOLETE = 12,
		ITIME_OBSOLETE = 13,
		TIME_OBSOLETE = 14,
		FTIME_OBSOLETE = 15,
		LTIME_OBSOLETE = 16,
		DATE_OBSOLETE = 17,
		TIME_OF_DAY_OBSOLETE = 18,
		DATE_AND_TIME_OBSOLETE = 19,
		STRING_OBSOLETE = 20,
		STRING2_OBSOLETE = 21,
		STRINGN_OBSOLETE = 22,
		SHORT_STRING_OBSOLETE = 23,
		BYTE_OBSOLETE = 24,
		DWORD_OBSOLETE = 25,
		LWORD_OBSOLETE = 26,
	}
	
	public enum File_Exclude
	{
		NONE,
		WRITE,
		READ_WRITE,
	}
	
	public enum Groups_GroupN_ParameterProxyParameterOrVariant
	{
		UINT,
		ProxyN,
		VariantN,
		VariantExaN,
	}
	
	public enum ModulerType
	{
		Chassis,
		Module,
	}
	
	/// <summary>
	/// The PrimaryKeyword text is the parameter keyword prefix matched in the data sheet; the enum
	/// names add the N entry-number suffix.
	/// </summary>
	public enum ParamType
	{
		[PrimaryKeyword("Param")]
		ParamN,
		[PrimaryKeyword("ProxyParam")]
		ProxyParamN,
		[PrimaryKeyword("ProxiedParam")]
		ProxiedParamN,
		[PrimaryKeyword("ConstructedParam")]
		ConstructedParamN,
		[PrimaryKeyword("ProxyConstructedParam")]
		ProxyConstructedParamN,
		[PrimaryKeyword("ProxiedConstructedParam")]
		ProxiedConstructedParamN,
	}
	
	/// <summary>
	/// The member order sets the underlying values 0 to 10, so inserting a member shifts every
	/// later value.
	/// </summary>
	public enum Port_PortN_PortType
	{
		ControlNet,
		ControlNet_Redundant,
		TCP,
		DeviceNet,
		CompoNet,
		ModbusTCP,
		ModbusSL,
		SERCOS_III,
		HART,
		IO_Link,
		OTHERS,
	}
	
	public enum VariantType
	{
		[PrimaryKeyword("Variant")]
		VariantN,
		[PrimaryKeyword("VariantExa")]
		VariantExaN,
	}
}
