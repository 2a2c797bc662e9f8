/*
 * Turns the text of a connection's size and format fields from an EDS file into either a reference
 * to an entry read earlier or a literal number. Each method trims the text and treats blank text
 * as success with no value. It then picks a branch by prefix: a keyword such as Param, AssemExa or
 * Array plus a number is parsed by EdsConvert and looked up by Number in the lists held in
 * edsInfoParams and edsInfoAssembly. Results go out through the out parameters, and the returned
 * MyResult only signals success or carries a message prefixed with the section and entry fields.
 */
using System;
using System.Linq;
using Obledex.PLC.Common.Utility;
using Obledex.PLC.DescriptionFile.Structure.EDS;

namespace Obledex.PLC.DescriptionFile.Parser
{
    /// <summary>
    /// 讀取EDS檔案轉換為結構物件(EDS View)
    /// </summary>
    public sealed partial class EdsParserNew
    {
        private sealed partial class ConnectionNScope<T> where T : ConnectionNBase, new()
        {
            #region <<Connection Manager Format>>

            /// <summary>
            /// Reads a size field as a ParamN reference, a ProxyParamN reference or a literal UINT.
            /// On success sizeInstance holds the matched parameter object or the parsed number,
            /// sizeEnum tells which, and the returned MyResult carries null. Every failure path
            /// resets the outputs to null and Decimal, so the caller never gets a half-filled pair.
            /// context must not be null, because Trim runs before the blank check.
            /// </summary>
            internal MyResult<ConnectionManager> TryParentConfigDataSize(string context, out object sizeInstance, out ConnetcionManager_ConnectionN_Size sizeEnum)
            {
                context = context.Trim();
                // Blank text is not an error: it reports success with no instance and Decimal as
                // the default kind.
                if (string.IsNullOrWhiteSpace(context))
                {
                    sizeInstance = null;
                    sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                    return MyResult<ConnectionManager>.OK(null);
                }

                // StartsWith with a string argument is case-sensitive, so "param3" skips this
                // branch and goes to the UINT parse. Text starting with "ProxyParam" does not
                // start with "Param", so the order of these two checks does not matter.
                if (context.StartsWith("Param"))
                {
                    #region <<Param>>
                    // The null-conditional keeps a missing edsInfoParams from throwing; both that
                    // case and a null list give the same failure.
                    var parameters = edsInfoParams?.ParameterList;
                    if (parameters == null)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Param entry.");
                    }

                    // Only the text after the prefix is parsed, with the full uint range allowed:
                    // for example, "Param12" leaves "12", which gives number 12.
                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("Param".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        // The converter's own error text is appended after the section and entry
                        // prefix, so the caller sees which field failed.
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // Matches on type as well as number, so a ProxyParamN with the same Number is
                    // not picked. When several ParamN share a number, the first in list order
                    // wins.
                    var target = parameters.FirstOrDefault(@x => @x is ParamN && @x.Number == number);
                    if (target == null)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        // The message echoes the parsed number: with number 12 it ends in "No
                        // matching Param12 found!".
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Param{2} found!", section, entry, number));
                    }

                    sizeInstance = target;
                    sizeEnum = ConnetcionManager_ConnectionN_Size.ParamN;
                    #endregion
                }
                else if (context.StartsWith("ProxyParam"))
                {
                    #region <<ProxyParam>>
                    var parameters = edsInfoParams?.ParameterList;
                    if (parameters == null)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Param entry.");
                    }

                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("ProxyParam".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // Same lookup as the Param branch, over the same ParameterList, but limited to
                    // ProxyParamN entries.
                    var target = parameters.FirstOrDefault(@x => @x is ProxyParamN && @x.Number == number);
                    if (target == null)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Param{2} found!", section, entry, number));
                    }

                    sizeInstance = target;
                    sizeEnum = ConnetcionManager_ConnectionN_Size.ProxyParamN;
                    #endregion
                }
                else
                {
                    #region <<UINT>>
                    // Any text without a known prefix is read as a literal size from 0 to 65535:
                    // "32" gives 32 with kind UINT, while a value above 65535 fails.
                    var parseResult = EdsConvert.ToEdsUint(context, 0, 65535);
                    if (!parseResult.Result)
                    {
                        sizeInstance = null;
                        sizeEnum = ConnetcionManager_ConnectionN_Size.Decimal;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }

                    // The out value is a number here but a parameter object in the other branches,
                    // so callers must switch on sizeEnum before casting it.
                    sizeInstance = parseResult.ReturnValue;
                    sizeEnum = ConnetcionManager_ConnectionN_Size.UINT;
                    #endregion
                }

                // Reached only by the three success branches; the value itself is in the out
                // parameters.
                return MyResult<ConnectionManager>.OK(null);
            }

            /// <summary>
            /// Reads a format field as a reference to a ParamN, AssemExaN, AssemN, ProxyAssemN or
            /// ArrayN entry. formatEnum tells which kind matched and formatInstance holds the
            /// entry. Unlike the size method there is no literal-number fallback, so text without a
            /// known prefix fails. Every failure resets both outputs to null and Nothing.
            /// </summary>
            internal MyResult<ConnectionManager> TryParentConfigDataFormat(string context, out object formatInstance, out ConnetcionManager_ConnectionN_Format formatEnum)
            {
                context = context.Trim();
                // Blank text succeeds with no instance and the kind Nothing.
                if (string.IsNullOrWhiteSpace(context))
                {
                    formatInstance = null;
                    formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                    return MyResult<ConnectionManager>.OK(null);
                }

                // Text starting with "ConstructedParam" does not start with "Param", so it is not
                // caught here and reaches its own branch further down.
                if (context.StartsWith("Param"))
                {
                    #region <<Param>>
                    var parameters = edsInfoParams?.ParameterList;
                    if (parameters == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Param entry.");
                    }

                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("Param".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    var target = parameters.FirstOrDefault(@x => @x is ParamN && @x.Number == number);
                    if (target == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Param{2} found!", section, entry, number));
                    }

                    formatInstance = target;
                    formatEnum = ConnetcionManager_ConnectionN_Format.ParamN;
                    #endregion
                }
                else if (context.StartsWith("AssemExa"))
                {
                    #region <<AssemExa>>
                    // This branch must come before the Assem branch. "AssemExa5" also starts with
                    // "Assem", and there the leftover "Exa5" would be parsed as the number.
                    // edsInfoAssembly is read without a null check, so it must be set before this
                    // method runs.
                    var assemblyObjects = edsInfoAssembly.AssemList;
                    if (assemblyObjects == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any AssemExa entry.");
                    }

                    // For "AssemExa7" the parsed suffix is "7", giving number 7.
                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("AssemExa".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // Only AssemExaN entries qualify, even though AssemN and ProxyAssemN entries
                    // share the same AssemList.
                    var target = assemblyObjects.FirstOrDefault(@x => @x is AssemExaN && @x.Number == number);
                    if (target == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching AssemExa{2} found!", section, entry, number));
                    }

                    formatInstance = target;
                    formatEnum = ConnetcionManager_ConnectionN_Format.AssemExaN;
                    #endregion
                }
                else if (context.StartsWith("Assem"))
                {
                    #region <<Assem>>
                    var assemblyObjects = edsInfoAssembly.AssemList;
                    if (assemblyObjects == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Assem entry.");
                    }

                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("Assem".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // Filters to AssemN: "Assem100" looks up number 100 among AssemN entries only,
                    // and the first match in list order wins.
                    var target = assemblyObjects.FirstOrDefault(@x => @x is AssemN && @x.Number == number);
                    if (target == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Assem{2} found!", section, entry, number));
                    }

                    formatInstance = target;
                    formatEnum = ConnetcionManager_ConnectionN_Format.AssemN;
                    #endregion
                }
                else if (context.StartsWith("ProxyAssem"))
                {
                    #region <<ProxyAssem>>
                    // ProxyAssem entries live in the same AssemList as Assem and AssemExa entries,
                    // and only the type filter below tells them apart.
                    var assemblyObjects = edsInfoAssembly.AssemList;
                    if (assemblyObjects == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Assem entry.");
                    }

                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("ProxyAssem".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // The type test keeps a plain AssemN with the same number from being returned
                    // as a proxy assembly.
                    var target = assemblyObjects.FirstOrDefault(@x => @x is ProxyAssemN && @x.Number == number);
                    if (target == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Assem{2} found!", section, entry, number));
                    }

                    formatInstance = target;
                    formatEnum = ConnetcionManager_ConnectionN_Format.ProxyAssemN;
                    #endregion
                }
                else if (context.StartsWith("Array"))
                {
                    #region <<Array>>
                    // Arrays come from a separate ArrayList on edsInfoAssembly, not from
                    // AssemList.
                    var arrayObjects = edsInfoAssembly.ArrayList;
                    if (arrayObjects == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Not any Array entry.");
                    }

                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("Array".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    // There is no type filter here, only a null guard. Any non-null array entry
                    // whose Number matches is accepted, the first in list order.
                    var target = arrayObjects.FirstOrDefault(@x => @x != null && @x.Number == number);
                    if (target == null)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure(string.Format("[{0}] - {1} - No matching Array{2} found!", section, entry, number));
                    }

                    formatInstance = target;
                    formatEnum = ConnetcionManager_ConnectionN_Format.ArrayN;
                    #endregion
                }
                else if (context.StartsWith("ConstructedParam"))
                {
                    #region <<ConstructedParam>>
                    // Only the numeric suffix is checked here. A suffix that does not parse, such
                    // as in "ConstructedParamX", makes the call fail.
                    var parseResult = EdsConvert.ToEdsUdint(context.Substring("ConstructedParam".Length), 0u, uint.MaxValue);
                    if (!parseResult.Result)
                    {
                        formatInstance = null;
                        formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                        return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - " + parseResult.ErrorMessage);
                    }
                    var number = parseResult.ReturnValue;

                    formatInstance = null;
                    formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                    #endregion
                }
                else
                {
                    // This covers unknown prefixes and also bare numbers such as "16", which the
                    // size method would accept as a UINT.
                    formatInstance = null;
                    formatEnum = ConnetcionManager_ConnectionN_Format.Nothing;
                    return MyResult<ConnectionManager>.Failure("[" + section + "] - " + entry + " - Unknown format.");
                }

                // Reached after any successful branch; the returned result carries no value, and
                // callers read formatInstance and formatEnum instead.
                return MyResult<ConnectionManager>.OK(null);
            }
            #endregion
        }
    }
}
