/*
 * Fills an assembly entry from the text of one EDS assembly keyword, writing into the object
 * passed in rather than returning a new one. EdsConvert.GetFieldList splits the text into fields.
 * Fields one to four set name, path, size and descriptor, fields five and six are stepped over,
 * and fields from seven on are read as size/reference pairs that become members. Each member
 * reference is resolved against the passed assembly list or parameter section, so any entry a
 * member names must already be there. The first bad field stops parsing with a failure naming it;
 * on success the result is OK with a null value.
 */
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Obledex.PLC.DescriptionFile.Parser
{
	public sealed partial class EdsParserNew
	{
		private MyResult<AssemNBase> GetAssemblyAssemNEntry(AssemNBase assemNBase, string allFields, Params edsInfoParams, List<AssemNBase> assemList)
		{
			// Blank input succeeds without touching assemNBase, so its properties keep whatever
			// values the caller gave them.
			if (string.IsNullOrWhiteSpace(allFields))
			{
				return MyResult<AssemNBase>.OK(null);
			}
			IReadOnlyList<string> fieldList = EdsConvert.GetFieldList(allFields);
			// The field counter is 1-based and advances only for fields one to six. When it
			// reaches seven the loop breaks, leaving the member pairs to the code after the loop.
			uint fieldNumber = 1u;
			foreach (string field in fieldList)
			{
				if (fieldNumber == 1)
				{
					if (string.IsNullOrWhiteSpace(field))
					{
						// A blank name or path is stored as an empty string, not null.
						assemNBase.Name = string.Empty;
					}
					else
					{
						MyResult<string> nameResult = EdsConvert.ToEdsString(field);
						if (!nameResult.Result)
						{
							return MyResult<AssemNBase>.Failure($"Field {fieldNumber} - Name: {nameResult.ErrorMessage}");
						}
						assemNBase.Name = nameResult.ReturnValue;
					}
				}
				else if (fieldNumber == 2)
				{
					if (string.IsNullOrWhiteSpace(field))
					{
						assemNBase.Path = string.Empty;
					}
					else
					{
						MyResult<string> pathResult = EdsConvert.ToEdsString(field);
						if (!pathResult.Result)
						{
							return MyResult<AssemNBase>.Failure($"Field {fieldNumber} - Path: {pathResult.ErrorMessage}");
						}
						assemNBase.Path = pathResult.ReturnValue;
					}
				}
				else if (fieldNumber == 3)
				{
					if (string.IsNullOrWhiteSpace(field))
					{
						assemNBase.Size = 0;
					}
					else
					{
						// A size must fit a ushort; a blank size field becomes 0 instead.
						MyResult<ushort> sizeResult = EdsConvert.ToEdsUint(field, 0, 65535);
						if (!sizeResult.Result)
						{
							return MyResult<AssemNBase>.Failure($"Field {fieldNumber} - Size: {sizeResult.ErrorMessage}");
						}
						assemNBase.Size = sizeResult.ReturnValue;
					}
				}
				else if (fieldNumber == 4)
				{
					// For a proxy assembly, a module keyword in field four only sets a flag and
					// leaves Descriptor unchanged. For other entry types the same text goes to the
					// word conversion and fails there if it doesn't parse.
					if (assemNBase is ProxyAssemN && EdsConvert.IsModule(field))
					{
						(assemNBase as ProxyAssemN).IsModuleDescriptor = true;
					}
					else if (string.IsNullOrWhiteSpace(field))
					{
						assemNBase.Descriptor = 0;
					}
					else
					{
						MyResult<ushort> descriptorResult = EdsConvert.ToEdsWord(field, 0, 65535);
						if (!descriptorResult.Result)
						{
							return MyResult<AssemNBase>.Failure($"Field {fieldNumber} - Descriptor: {descriptorResult.ErrorMessage}");
						}
						assemNBase.Descriptor = descriptorResult.ReturnValue;
					}
				}
				else if (fieldNumber != 5 && fieldNumber != 6)
				{
					break;
				}
				fieldNumber++;
			}
			// A proxy assembly whose seventh field is a module member-list keyword only gets the
			// flag. MemberList is not assigned and any later fields are ignored.
			if (assemNBase is ProxyAssemN && fieldList.Count > 6 && EdsConvert.IsModuleMemberList(fieldList[6]))
			{
				(assemNBase as ProxyAssemN).IsModuleMemberList = true;
			}
			else
			{
				List<AssemNBase.Member> memberList = new List<AssemNBase.Member>();
				// Members come in pairs starting at index 6, so the total field count must be
				// even. For example, 8 fields give one member (indexes 6 and 7) and 9 fields fail.
				// Six or fewer fields give an empty list.
				if (fieldList.Count > 6 && fieldList.Count % 2 == 1)
				{
					return MyResult<AssemNBase>.Failure("The total number of fields is not even.");
				}
				for (int i = 6; i < fieldList.Count; i += 2)
				{
					string sizeField = fieldList[i];
					string referenceText = fieldList[i + 1];
					AssemNBase.Member member = new AssemNBase.Member();
					// A blank member size is kept as null. It is allowed only when the reference
					// is present, as checked below.
					if (string.IsNullOrWhiteSpace(sizeField))
					{
						member.Size = null;
					}
					else
					{
						MyResult<ushort> memberSizeResult = EdsConvert.ToEdsUint(sizeField, 0, 65535);
						if (!memberSizeResult.Result)
						{
							// Messages convert the zero-based index to 1-based field numbers: at i
							// = 6 the size is field 7 and the reference is field 8.
							return MyResult<AssemNBase>.Failure($"Field {i + 1} - Member Size ({sizeField}): {memberSizeResult.ErrorMessage}");
						}
						member.Size = memberSizeResult.ReturnValue;
					}
					if (string.IsNullOrWhiteSpace(referenceText))
					{
						if (!member.Size.HasValue)
						{
							return MyResult<AssemNBase>.Failure($"Field {i + 1} and Field {i + 2} cannot both be empty.");
						}
						// A sized member with no reference is stored as Undefined with a null
						// Reference.
						member.Reference = null;
						member.ReferenceField = Assembly_Assem_MemberReference.Undefined;
					}
					else
					{
						// Once a branch resolves the reference, the checks after it are skipped.
						// The numeric fallback is tried only after every named and quoted form has
						// not matched.
						bool handled = false;
						if (!handled && referenceText.StartsWith("Assem"))
						{
							// A trailing ": n" splits the text into a name and a bit. For example,
							// "Assem3 : 5" looks up "Assem3" and stores SpecifyingBit 5. Without
							// that suffix the whole text is looked up and HaveSpecifyingBit stays
							// false. Because this branch returns on a failed lookup, text with
							// this prefix never reaches the later forms.
							Regex assemPattern = new Regex("^Assem[0-9]+\\s*:\\s*[0-9]+$");
							bool hasAssemBit = assemPattern.IsMatch(referenceText);
							member.HaveSpecifyingBit = hasAssemBit;
							string assemName = string.Empty;
							if (hasAssemBit)
							{
								string[] assemParts = referenceText.Split(':');
								assemName = assemParts[0].Trim();
								MyResult<uint> assemBitResult = EdsConvert.ToEdsUdint(assemParts[1].Trim());
								if (!assemBitResult.Result)
								{
									return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {assemBitResult.ErrorMessage}");
								}
								member.SpecifyingBit = assemBitResult.ReturnValue;
							}
							else
							{
								assemName = referenceText;
							}
							// The lookup is limited to entries of type Assem in assemList, so
							// Reference holds that assembly object.
							MyResult<AssemNBase> assemResult = FindAssemEntry(assemName, AssemType.Assem, assemList);
							if (!assemResult.Result)
							{
								return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {assemResult.ErrorMessage}");
							}
							member.ReferenceField = Assembly_Assem_MemberReference.Assem;
							member.Reference = assemResult.ReturnValue;
							handled = true;
						}
						// Same scheme as above, but matched against proxy assembly entries in
						// assemList.
						if (!handled && referenceText.StartsWith("ProxyAssem"))
						{
							Regex proxyAssemPattern = new Regex("^ProxyAssem[0-9]+\\s*:\\s*[0-9]+$");
							bool hasProxyAssemBit = proxyAssemPattern.IsMatch(referenceText);
							member.HaveSpecifyingBit = hasProxyAssemBit;
							string proxyAssemName = string.Empty;
							if (hasProxyAssemBit)
							{
								string[] proxyAssemParts = referenceText.Split(':');
								proxyAssemName = proxyAssemParts[0].Trim();
								MyResult<uint> proxyAssemBitResult = EdsConvert.ToEdsUdint(proxyAssemParts[1].Trim());
								if (!proxyAssemBitResult.Result)
								{
									return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {proxyAssemBitResult.ErrorMessage}");
								}
								member.SpecifyingBit = proxyAssemBitResult.ReturnValue;
							}
							else
							{
								proxyAssemName = referenceText;
							}
							MyResult<AssemNBase> proxyAssemResult = FindAssemEntry(proxyAssemName, AssemType.ProxyAssem, assemList);
							if (!proxyAssemResult.Result)
							{
								return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {proxyAssemResult.ErrorMessage}");
							}
							member.ReferenceField = Assembly_Assem_MemberReference.ProxyAssem;
							member.Reference = proxyAssemResult.ReturnValue;
							handled = true;
						}
						// Parameter references are resolved from edsInfoParams, so Reference holds
						// a ParamNBase rather than an assembly.
						if (!handled && referenceText.StartsWith("Param"))
						{
							Regex paramPattern = new Regex("^Param[0-9]+\\s*:\\s*[0-9]+$");
							bool hasParamBit = paramPattern.IsMatch(referenceText);
							member.HaveSpecifyingBit = hasParamBit;
							string paramName = string.Empty;
							if (hasParamBit)
							{
								string[] paramParts = referenceText.Split(':');
								paramName = paramParts[0].Trim();
								MyResult<uint> paramBitResult = EdsConvert.ToEdsUdint(paramParts[1].Trim());
								if (!paramBitResult.Result)
								{
									return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {paramBitResult.ErrorMessage}");
								}
								member.SpecifyingBit = paramBitResult.ReturnValue;
							}
							else
							{
								paramName = referenceText;
							}
							MyResult<ParamNBase> paramResult = FindParamEntry(paramName, ParamType.Param, edsInfoParams);
							if (!paramResult.Result)
							{
								return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {paramResult.ErrorMessage}");
							}
							member.ReferenceField = Assembly_Assem_MemberReference.Param;
							member.Reference = paramResult.ReturnValue;
							handled = true;
						}
						// Same scheme as above, but matched against proxy parameter entries.
						if (!handled && referenceText.StartsWith("ProxyParam"))
						{
							Regex proxyParamPattern = new Regex("^ProxyParam[0-9]+\\s*:\\s*[0-9]+$");
							bool hasProxyParamBit = proxyParamPattern.IsMatch(referenceText);
							member.HaveSpecifyingBit = hasProxyParamBit;
							string proxyParamName = string.Empty;
							if (hasProxyParamBit)
							{
								string[] proxyParamParts = referenceText.Split(':');
								proxyParamName = proxyParamParts[0].Trim();
								MyResult<uint> proxyParamBitResult = EdsConvert.ToEdsUdint(proxyParamParts[1].Trim());
								if (!proxyParamBitResult.Result)
								{
									return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {proxyParamBitResult.ErrorMessage}");
								}
								member.SpecifyingBit = proxyParamBitResult.ReturnValue;
							}
							else
							{
								proxyParamName = referenceText;
							}
							MyResult<ParamNBase> proxyParamResult = FindParamEntry(proxyParamName, ParamType.ProxyParam, edsInfoParams);
							if (!proxyParamResult.Result)
							{
								return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {proxyParamResult.ErrorMessage}");
							}
							member.ReferenceField = Assembly_Assem_MemberReference.ProxyParam;
							member.Reference = proxyParamResult.ReturnValue;
							handled = true;
						}
						// These fixed names must match exactly, including case. Reference keeps
						// the keyword text itself.
						if (!handled && (referenceText.Equals("ExternalID") || referenceText.Equals("InputSlotMask0") || referenceText.Equals("InputSlotMask1") || referenceText.Equals("OutputSlotMask0") || referenceText.Equals("OutputSlotMask1") || referenceText.Equals("ConfigSlotMask0") || referenceText.Equals("ConfigSlotMask1")))
						{
							member.ReferenceField = Assembly_Assem_MemberReference.SpecialList;
							member.Reference = referenceText;
							handled = true;
						}
						// A quoted reference goes through ToEdsString, and Reference holds the
						// converted string.
						if (!handled && referenceText.StartsWith("\"") && referenceText.EndsWith("\""))
						{
							MyResult<string> stringResult = EdsConvert.ToEdsString(referenceText);
							if (!stringResult.Result)
							{
								return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}): {stringResult.ErrorMessage}");
							}
							member.ReferenceField = Assembly_Assem_MemberReference.String;
							member.Reference = stringResult.ReturnValue;
							handled = true;
						}
						if (!handled)
						{
							// Numeric text as a last resort is stored as Reserved with its parsed
							// value. A failed parse here is not reported by itself; it ends in the
							// generic message below.
							MyResult<uint> reservedResult = EdsConvert.ToEdsUdint(referenceText);
							if (reservedResult.Result)
							{
								member.ReferenceField = Assembly_Assem_MemberReference.Reserved;
								member.Reference = reservedResult.ReturnValue;
								handled = true;
							}
						}
						if (!handled)
						{
							return MyResult<AssemNBase>.Failure($"Field {i + 2} - Member Reference ({referenceText}) cannot be referenced.");
						}
					}
					// Members are kept in the order their pairs appear in the field list.
					memberList.Add(member);
				}
				// MemberList is replaced only after every pair parses, so a failure part way
				// leaves the previous list alone. Name, path, size and descriptor, however, may
				// already have been changed.
				assemNBase.MemberList = memberList;
			}
			// The value is always null on success; the parsed data lives in assemNBase.
			return MyResult<AssemNBase>.OK(null);
		}
	}
}
