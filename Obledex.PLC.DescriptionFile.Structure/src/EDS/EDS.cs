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
		// Spellings of the parser's EDS model (same values).
		Assem = AssemN,
		AssemExa = AssemExaN,
		AssemNExa = AssemExaN,
		Assem_32Bit = AssemN,
		ProxyAssem = ProxyAssemN,
		ProxyAssemExa = ProxyAssemExaN,
		ProxiedAssem = ProxiedAssemN,
		ProxiedAssemExa = ProxiedAssemExaN,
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
		// Spellings of the parser's EDS model (same values).
		None = Empty,
		Param = ParamN,
		AssemNExa = AssemExaN,
		VariantNExa = VariantExaN,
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
		// Spellings of the parser's EDS model (same values).
		None = Empty,
		Assem = AssemN,
		AssemExa = AssemExaN,
		ProxyAssem = ProxyAssemN,
		ProxyAssemExa = ProxyAssemExaN,
		Param = ParamN,
		ProxyParam = ProxyParamN,
		ConstructedParam = ConstructedParamN,
		Other = UDINT,
		String = PackedEPATH,
		Variant = VariantN,
		VariantExa = VariantExaN,
		BitStringVariant = BitStringVariantN,
		Keyword = Additions,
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
		// Spellings of the parser's EDS model (same values).
		Undefined = Empty,
		Assem = AssemN,
		ProxyAssem = ProxyAssemN,
		Param = ParamN,
		ProxyParam = ProxyParamN,
		Reserved = UDINT,
		String = PackedEPATH,
		SpecialList = Additions,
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
		// Spellings of the parser's EDS model (same values).
		None = Empty,
		AssemNExa = AssemExaN,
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
		// Spellings of the parser's EDS model (same values).
		AssemNExa = AssemExaN,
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
		// Spellings of the parser's EDS model (same values).
		Param = ParamN,
		Aseem = AssemN,
		AseemExa = AssemExaN,
		Array = ArrayN,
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
		// Spellings of the parser's EDS model (same values).
		Param = ParamN,
		Aseem = AssemN,
		AseemExa = AssemExaN,
	}
	
	/// <summary>
	/// From Summary of Assembly_Variant_SwitchSelector
	/// </summary>
	public enum Assembly_Variant_SwitchSelector
	{
		ParamN,
		AssemN,
		// Spellings of the parser's EDS model (same values).
		Param = ParamN,
		Aseem = AssemN,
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
		// Spellings of the parser's EDS model (same values).
		VendorSpecific = Vendor_Specific,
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
		// Spellings of the parser's EDS model (same values).
		Nothing = Empty,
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
		// Spellings of the parser's EDS model (same values).
		Decimal = Empty,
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
		WORD_STRING = 213,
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
		// Spellings of the parser's EDS model: the *2 names are the second (obsolete) code of a type.
		UNDEFINED = Empty,
		Others = Empty,
		BOOL2 = BOOL_OBSOLETE,
		SINT2 = SINT_OBSOLETE,
		INT2 = INT_OBSOLETE,
		DINT2 = DINT_OBSOLETE,
		LINT2 = LINT_OBSOLETE,
		USINT2 = USINT_OBSOLETE,
		UINT2 = UINT_OBSOLETE,
		UDINT2 = UDINT_OBSOLETE,
		ULINT2 = ULINT_OBSOLETE,
		REAL2 = REAL_OBSOLETE,
		LREAL2 = LREAL_OBSOLETE,
		ITIME2 = ITIME_OBSOLETE,
		TIME2 = TIME_OBSOLETE,
		FTIME2 = FTIME_OBSOLETE,
		LTIME2 = LTIME_OBSOLETE,
		DATE2 = DATE_OBSOLETE,
		TIME_OF_DAY2 = TIME_OF_DAY_OBSOLETE,
		DATE_AND_TIME2 = DATE_AND_TIME_OBSOLETE,
		STRING2 = STRING_OBSOLETE,
		WORD_STRING2 = STRING2_OBSOLETE,
		STRINGN2 = STRINGN_OBSOLETE,
		SHORT_STRING2 = SHORT_STRING_OBSOLETE,
		BYTE2 = BYTE_OBSOLETE,
		WORD2 = WORD_OBSOLETE,
		DWORD2 = DWORD_OBSOLETE,
		LWORD2 = LWORD_OBSOLETE,
		STIME2 = 27,
		EPATH2 = 28,
		ENGUNIT2 = 29,
		STRINGI2 = 30,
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
		// Spellings of the parser's EDS model (same values).
		ParamN = UINT,
		ProxyParamN = ProxyN,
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
		// Spellings of the parser's EDS model (same values).
		Param = ParamN,
		Normal = ParamN,
		ProxyParam = ProxyParamN,
		ProxiedParam = ProxiedParamN,
		ConstructedParam = ConstructedParamN,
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
		// A port type name that is none of the above.
		None,
	}
	
	public enum VariantType
	{
		[PrimaryKeyword("Variant")]
		VariantN,
		[PrimaryKeyword("VariantExa")]
		VariantExaN,
		// Spellings of the parser's EDS model (same values).
		Variant = VariantN,
		VariantExa = VariantExaN,
		VariantNExa = VariantExaN,
	}
}
