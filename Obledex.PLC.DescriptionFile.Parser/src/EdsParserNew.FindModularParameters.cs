/*
 * Resolves EDS entry names such as an Assem, Param, Variant, BitStringVariant or Array name
 * followed by a number to objects that were already parsed, and reads the [Modular] and [Params]
 * sections of the loaded INI. Each Find method builds an anchored regex from a type keyword plus
 * digits, converts the digits with EdsConvert.ToEdsUdint in the range 1 to uint.MaxValue, and
 * returns the first list item of the matching kind with that Number. Failures come back as
 * MyResult.Failure messages rather than exceptions. GetModular and GetParameters both read the
 * shared _edsIni result and return OK(null) when their section has no keys. GetModular needs a
 * Params to resolve SlotDisplayRule.
 */
#region References
using Obledex.PLC.Common.Utility;
using Obledex.PLC.Common.Utility.Extension;
using Obledex.PLC.Common.Utility.IO;
using Obledex.PLC.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

#endregion

namespace Obledex.PLC.DescriptionFile.Parser
{
	public sealed partial class EdsParserNew
	{
		#region 區域函式區

		/// <summary>
		///     尋找尚未建立的Assem項目
		/// </summary>
		/// <param name="entryName"> Assem-n entry's name </param>
		/// <param name="assemType"> Assem type (Assembly Object/Assembly Extended Object) </param>
		/// <param name="assemList"> Assem list.(For searching) </param>
		/// <returns> EDS.AssemN instance's reference </returns>
		private MyResult<AssemNBase> FindAssemEntry(string entryName, AssemType assemType,
			List<AssemNBase> assemList)
		{
			// A null list fails at once. An empty list gets through the format checks and then
			// fails with "Cannot be referenced.", so the two messages tell a missing list apart
			// from a missing item.
			if (assemList == null)
			{
				return MyResult<AssemNBase>.Failure("Not any Assem entry.");
			}

			string pkey = assemType.GetPrimaryKeyword();
			// The pattern is anchored at both ends. With keyword K, the name "K12" gives group 1
			// "12", while "K12a", "xK12" and a bare "K" do not match.
			string pattern = $"^{pkey}" + @"([\d]+)$";
			Match match = Regex.Match(entryName, pattern);
			if (!match.Success || match.Groups.Count != 2)
			{
				return MyResult<AssemNBase>.Failure("Format is wrong.");
			}

			// Because the lower bound is 1, a name ending in 0 fails here with the converter's
			// message, not with "Cannot be referenced.".
			MyResult<uint> result = EdsConvert.ToEdsUdint(match.Groups[1].Value, 1u, uint.MaxValue);
			if (!result.Result)
			{
				return MyResult<AssemNBase>.Failure(result.ErrorMessage);
			}

			uint number = result.ReturnValue;
			AssemNBase foundInstance = null;
			// Each case filters on runtime type as well as Number, because the list mixes several
			// subclasses that can share numbers. FirstOrDefault means the earliest match in list
			// order wins when numbers repeat. An enum value with no case leaves foundInstance null
			// and ends in "Cannot be referenced.".
			switch (assemType)
			{
				// Assembly Object
				case AssemType.Assem:
					foundInstance = assemList.FirstOrDefault(x => x is AssemN && x.Number == number);
					break;

				// Assembly Extended Object
				case AssemType.AssemExa:
					foundInstance = assemList.FirstOrDefault(x => x is AssemExaN && x.Number == number);
					break;

				// Proxy Assembly Object
				case AssemType.ProxyAssem:
					foundInstance = assemList.FirstOrDefault(x => x is ProxyAssemN && x.Number == number);
					break;

				// Proxy Assembly Extended Object
				case AssemType.ProxyAssemExa:
					foundInstance = assemList.FirstOrDefault(x => x is ProxyAssemExaN && x.Number == number);
					break;

				// Proxied Assembly Object
				case AssemType.ProxiedAssem:
					foundInstance = assemList.FirstOrDefault(x => x is ProxiedAssemN && x.Number == number);
					break;

				// Proxied Assembly Extended Object
				case AssemType.ProxiedAssemExa:
					foundInstance = assemList.FirstOrDefault(x => x is ProxiedAssemExaN && x.Number == number);
					break;
			}

			if (foundInstance == null)
			{
				return MyResult<AssemNBase>.Failure("Cannot be referenced.");
			}

			return MyResult<AssemNBase>.OK(foundInstance);
		}

		/// <summary>
		///     尋找尚未建立的參數項目
		/// </summary>
		/// <param name="entryName"> Param-n entry's name </param>
		/// <param name="paramType"> Param type (Assem) </param>
		/// <param name="edsInfoParams"> Param list.(For searching) </param>
		/// <param name="isIgnoreParamString"> Specifies whether the "Param" keyword is ignored during matching </param>
		/// <returns> EDS.ParamN instance's reference </returns>
		private MyResult<ParamNBase> FindParamEntry(string entryName, ParamType paramType,
			Params edsInfoParams, bool isIgnoreParamString = false)
		{
			// The null-conditional access makes a null Params and a null ParameterList fail the
			// same way.
			IReadOnlyList<ParamNBase> edsParameters = edsInfoParams?.ParameterList;
			if (edsParameters == null)
			{
				return MyResult<ParamNBase>.Failure("Not any Param entry.");
			}

			string pkey = paramType.GetPrimaryKeyword();
			// Every "Param" substring is removed from the keyword. A keyword such as ProxyParam
			// would become Proxy, so "Proxy4" matches with number 4 and "ProxyParam4" no longer
			// does.
			if (isIgnoreParamString)
			{
				pkey = pkey.Replace("Param", string.Empty);
			}

			string pattern = $"^{pkey}" + @"([\d]+)$";
			Match match = Regex.Match(entryName, pattern);
			if (!match.Success || match.Groups.Count != 2)
			{
				return MyResult<ParamNBase>.Failure("Format is wrong.");
			}

			MyResult<uint> result = EdsConvert.ToEdsUdint(match.Groups[1].Value, 1u, uint.MaxValue);
			if (!result.Result)
			{
				return MyResult<ParamNBase>.Failure(result.ErrorMessage);
			}

			uint number = result.ReturnValue;
			ParamNBase foundInstance = null;
			// The type filter keeps, for example, a proxy parameter 3 from being returned for
			// plain parameter 3.
			switch (paramType)
			{
				// Parameter
				case ParamType.Param:
					foundInstance = edsParameters.FirstOrDefault(x => x is ParamN && x.Number == number);
					break;

				// Proxy Parameter
				case ParamType.ProxyParam:
					foundInstance = edsParameters.FirstOrDefault(x => x is ProxyParamN && x.Number == number);
					break;

				// Proxied Parameter
				case ParamType.ProxiedParam:
					foundInstance = edsParameters.FirstOrDefault(x => x is ProxiedParamN && x.Number == number);
					break;
			}

			if (foundInstance == null)
			{
				return MyResult<ParamNBase>.Failure("Cannot be referenced.");
			}

			return MyResult<ParamNBase>.OK(foundInstance);
		}

		/// <summary>
		///     尋找尚未建立的Variant項目
		/// </summary>
		/// <param name="entryName"> Variant entry's name </param>
		/// <param name="variantType"> Variant type (Variant Part/Variant Part Extended) </param>
		/// <param name="variantList"> Variant list.(For searching) </param>
		/// <returns> EDS.VariantN instance's reference </returns>
		private MyResult<VariantNBase> FindVariantEntry(string entryName, VariantType variantType,
			List<VariantNBase> variantList)
		{
			// Works like the Assem and Param lookups. A null list fails, and the type check
			// separates the two variant kinds that can share a number.
			if (variantList == null)
			{
				return MyResult<VariantNBase>.Failure("Not any Variant entry.");
			}

			string pkey = variantType.GetPrimaryKeyword();
			string pattern = $"^{pkey}" + @"([\d]+)$";
			Match match = Regex.Match(entryName, pattern);
			if (!match.Success || match.Groups.Count != 2)
			{
				return MyResult<VariantNBase>.Failure("Format is wrong.");
			}

			MyResult<uint> result = EdsConvert.ToEdsUdint(match.Groups[1].Value, 1u, uint.MaxValue);
			if (!result.Result)
			{
				return MyResult<VariantNBase>.Failure(result.ErrorMessage);
			}

			uint number = result.ReturnValue;
			VariantNBase foundInstance = null;
			switch (variantType)
			{
				// Variant Part
				case VariantType.Variant:
					foundInstance = variantList.FirstOrDefault(x => x is VariantN && x.Number == number);
					break;

				// Variant Part Extended
				case VariantType.VariantExa:
					foundInstance = variantList.FirstOrDefault(x => x is VariantExaN && x.Number == number);
					break;
			}

			if (foundInstance == null)
			{
				return MyResult<VariantNBase>.Failure("Cannot be referenced.");
			}

			return MyResult<VariantNBase>.OK(foundInstance);
		}

		/// <summary>
		///     尋找尚未建立的BitStringVariant項目
		/// </summary>
		/// <param name="entryName"> BitStringVariant entry's name </param>
		/// <param name="bitStringVariantList"> BitStringVariant list.(For searching) </param>
		/// <returns> EDS.BitStringVariantN instance's reference </returns>
		private MyResult<BitStringVariantN> FindBitStringVariantEntry(string entryName,
			List<BitStringVariantN> bitStringVariantList)
		{
			if (bitStringVariantList == null)
			{
				return MyResult<BitStringVariantN>.Failure("Not any BitStringVariant entry.");
			}

			// The keyword is fixed. The list holds a single type, so the lookup below matches on
			// Number alone.
			string pattern = @"^BitStringVariant([\d]+)$";
			Match match = Regex.Match(entryName, pattern);
			if (!match.Success || match.Groups.Count != 2)
			{
				return MyResult<BitStringVariantN>.Failure("Format is wrong.");
			}

			MyResult<uint> result = EdsConvert.ToEdsUdint(match.Groups[1].Value, 1u, uint.MaxValue);
			if (!result.Result)
			{
				return MyResult<BitStringVariantN>.Failure(result.ErrorMessage);
			}

			uint number = result.ReturnValue;
			BitStringVariantN foundInstance = bitStringVariantList.FirstOrDefault(x => x.Number == number);
			if (foundInstance == null)
			{
				return MyResult<BitStringVariantN>.Failure("Cannot be referenced.");
			}

			return MyResult<BitStringVariantN>.OK(foundInstance);
		}

		/// <summary>
		///     尋找尚未建立的Array項目
		/// </summary>
		/// <param name="entryName"> Array entry's name </param>
		/// <param name="arrayList"> Array list.(For searching) </param>
		/// <returns> EDS.ArrayN instance's reference </returns>
		private MyResult<ArrayN> FindArrayEntry(string entryName, List<ArrayN> arrayList)
		{
			if (arrayList == null)
			{
				return MyResult<ArrayN>.Failure("Not any Array entry.");
			}

			// Fixed keyword as with BitStringVariant. "Array7" resolves to the first ArrayN whose
			// Number is 7.
			string pattern = @"^Array([\d]+)$";
			Match match = Regex.Match(entryName, pattern);
			if (!match.Success || match.Groups.Count != 2)
			{
				return MyResult<ArrayN>.Failure("Format is wrong.");
			}

			MyResult<uint> result = EdsConvert.ToEdsUdint(match.Groups[1].Value, 1u, uint.MaxValue);
			if (!result.Result)
			{
				return MyResult<ArrayN>.Failure(result.ErrorMessage);
			}

			uint number = result.ReturnValue;
			ArrayN foundInstance = arrayList.FirstOrDefault(x => x.Number == number);
			if (foundInstance == null)
			{
				return MyResult<ArrayN>.Failure("Cannot be referenced.");
			}

			return MyResult<ArrayN>.OK(foundInstance);
		}

		/// <summary>
		///     讀取Modular清單
		/// </summary>
		/// <param name="edsInfoParams"> EDS Params information instance </param>
		/// <returns> EDS.Modular instance's reference. if value == null, means EDS entry does not exist. </returns>
		private MyResult<Modular> GetModular(Params edsInfoParams)
		{
			// _edsIni is the shared load result of the INI file. When loading failed, its message
			// is passed on unchanged instead of reading a section.
			if (!_edsIni.Result)
			{
				return MyResult<Modular>.Failure(_edsIni.ErrorMessage);
			}

			Ini theIni = _edsIni.ReturnValue;
			const string defaultSection1 = "Modular";
			IList<string> keyList = theIni.GetAllKeys(defaultSection1);
			// An absent or empty [Modular] section is not an error. Callers must treat a null
			// ReturnValue as "no Modular entry".
			if (!keyList.Any())
			{
				return MyResult<Modular>.OK(null);
			}

			// DefineSlotsInRack is checked before Width. A section containing both is read as a
			// chassis, and its Width and Rack keys are ignored.
			Modular modular = null;
			string key = null;

			// 剛開始必然是 Chassis 或是 Module
			if (keyList.Contains("DefineSlotsInRack"))
			{
				// 機架型
				modular = new Modular(ModulerType.Chassis);

				// DefineSlotsInRack
				key = "DefineSlotsInRack";
				string text = theIni.ReadString(defaultSection1, key, string.Empty);
				// The slot count must convert within 0 to 65535. A bad value fails with the
				// section and key names prefixed to the converter's message.
				MyResult<ushort> result = EdsConvert.ToEdsUint(text, 0, 65535);
				if (!result.Result)
				{
					return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
				}

				modular.DefineSlotsInRack = result.ReturnValue;

				// SlotDisplayRule (可無)
				key = "SlotDisplayRule";
				if (keyList.Contains(key))
				{
					// Params are required only when SlotDisplayRule is present, so a chassis
					// without that key parses even when edsInfoParams is null.
					IReadOnlyList<ParamNBase> edsParameters = edsInfoParams?.ParameterList;
					if (edsParameters == null)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + "Not any Param entry.");
					}

					text = theIni.ReadString(defaultSection1, key, string.Empty);
					// A blank SlotDisplayRule value leaves the property unset without raising an
					// error.
					if (!string.IsNullOrWhiteSpace(text))
					{
						// This pattern is not anchored, so it takes the first "Param" followed by
						// digits anywhere in the value. For example, "ProxyParam7" yields 7.
						Match regex = Regex.Match(text, @"Param([\d]+)");
						if (!regex.Success || regex.Groups.Count != 2)
						{
							return MyResult<Modular>.Failure("Incorrect input string format.");
						}

						uint paramNumber = uint.Parse(regex.Groups[1].Value);
						// Unlike FindParamEntry, this lookup does not filter by parameter type. It
						// returns the first entry of any kind whose Number matches.
						ParamNBase theParam = edsParameters.FirstOrDefault(x => x.Number == paramNumber);
						if (theParam == null)
						{
							return MyResult<Modular>.Failure($"[{defaultSection1}] - {key} - No matching Parms{paramNumber} found!");
						}

						modular.SlotDisplayRule = theParam;
					}
				}
			}
			else if (keyList.Contains("Width"))
			{
				// 模組型
				modular = new Modular(ModulerType.Module);

				// ** Width
				key = "Width";
				// The first field is required and becomes ConsumedSlot. The optional second field
				// becomes ConnectSlot, and further fields are ignored. For example, a value split
				// into "2" and "1" gives ConsumedSlot 2 and ConnectSlot 1.
				IReadOnlyList<string> list = EdsConvert.GetFieldList(theIni.ReadString(defaultSection1, key, string.Empty));
				if (!list.Any())
				{
					return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + $"This required field is empty.");
				}

				MyResult<ushort> result = EdsConvert.ToEdsUint(list[0], 0, 65535);
				if (!result.Result)
				{
					return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
				}

				modular.Width.ConsumedSlot = result.ReturnValue;
				if (list.Count >= 2)
				{
					result = EdsConvert.ToEdsUint(list[1], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					modular.Width.ConnectSlot = result.ReturnValue;
				}

				// Rack List
				uint i = 1;
				// Rack keys are read in order Rack1, Rack2 and so on, stopping at the first
				// missing number. A section with Rack1 and Rack3 but no Rack2 yields only Rack1.
				key = $"Rack{i}";
				while (keyList.Contains(key))
				{
					RackN rackItem = new RackN(i);
					list = EdsConvert.GetFieldList(theIni.ReadString(defaultSection1, key, string.Empty));
					// At least 9 fields are required. Indices 0 to 4 fill the identity properties,
					// and indices 5 to 7 are not read by this loop. Every field from index 8
					// onward is added as a legal slot, so 11 fields give three legal slots.
					if (list.Count < 9)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + "This required field size is less than 9.");
					}

					// ** Vendor ID
					result = EdsConvert.ToEdsUint(list[0], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					rackItem.VendorID = result.ReturnValue;

					// ** Product type
					result = EdsConvert.ToEdsUint(list[1], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					rackItem.ProductType = result.ReturnValue;

					// ** ProductCode
					result = EdsConvert.ToEdsUint(list[2], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					rackItem.ProductCode = result.ReturnValue;

					// ** MajorRevision
					result = EdsConvert.ToEdsUint(list[3], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					rackItem.MajorRevision = result.ReturnValue;

					// ** MinorRevision
					result = EdsConvert.ToEdsUint(list[4], 0, 65535);
					if (!result.Result)
					{
						return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
					}

					rackItem.MinorRevision = result.ReturnValue;

					// ** Legal slot
					for (int j = 8; j < list.Count; j++)
					{
						result = EdsConvert.ToEdsUint(list[j], 0, 65535);
						if (!result.Result)
						{
							return MyResult<Modular>.Failure($"[{defaultSection1}] - " + key + " - " + result.ErrorMessage);
						}

						rackItem.LegalSlot.Add(result.ReturnValue);
					}

					modular.RackList.Add(rackItem);

					// The counter is pre-incremented, so after Rack1 the next key tested is Rack2.
					// RackN numbers therefore match their key suffixes.
					key = $"Rack{++i}";
				}

				theIni.ReadString(defaultSection1, key, string.Empty);
			}
			else
			{
				// Without either DefineSlotsInRack or Width, the section counts as malformed
				// rather than absent.
				return MyResult<Modular>.Failure($"[{defaultSection1}] - " + "The device seems to be neither a Chassis nor a Module.");
			}

			return MyResult<Modular>.OK(modular);
		}

		/// <summary>
		///     讀取參數清單
		/// </summary>
		/// <returns> Parameter Entry List's reference </returns>
		private MyResult<Params> GetParameters()
		{
			// Uses the same shared _edsIni result as GetModular, with the same early failure when
			// loading failed.
			if (!_edsIni.Result)
			{
				return MyResult<Params>.Failure(_edsIni.ErrorMessage);
			}

			Ini theIni = _edsIni.ReturnValue;
			const string defaultSection1 = "Params";
			IList<string> keyList = theIni.GetAllKeys(defaultSection1);
			if (!keyList.Any())
			{
				// Returns OK(null) for an absent or empty [Params] section, which makes later
				// Param lookups fail with "Not any Param entry.".
				return MyResult<Params>.OK(null);
			}

			// One Params instance collects everything. Its ParameterList is handed to each of the
			// three readers below.
			Params results = new Params();

			// ** Params
			MyResult<Params> result = GetParametersParam(theIni, defaultSection1, keyList, results.ParameterList);
			if (!result.Result)
			{
				return MyResult<Params>.Failure(result.ErrorMessage);
			}

			// ** ProxyParam-n
			result = GetParametersProxyParam(theIni, defaultSection1, keyList, results.ParameterList);
			if (!result.Result)
			{
				return MyResult<Params>.Failure(result.ErrorMessage);
			}

			// ** ProxiedParam-n
			result = GetParametersProxiedParam(theIni, defaultSection1, keyList, results.ParameterList);
			if (!result.Result)
			{
				return MyResult<Params>.Failure(result.ErrorMessage);
			}

			// The returned object is the instance built above, not any value returned by the
			// readers.
			return MyResult<Params>.OK(results);
		}

		#endregion
	}
}
