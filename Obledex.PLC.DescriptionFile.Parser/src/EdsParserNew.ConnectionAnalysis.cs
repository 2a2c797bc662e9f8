/*
 * Turns the text of a connection's RPI, size or format field into a resolved value plus its kind,
 * handed back through out parameters, while the returned MyResult only reports success or carries
 * the error message. The RPI overload resolves its text here against the ParamN list, and every
 * result it returns carries a null ConnectionManager. The size and format overloads each hand
 * their text to a new ConnectionNScope built with an empty section and the field text as its
 * entry. The three overloads differ only in the type of their last out parameter.
 */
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
            /// <summary>
            /// These fields are readonly, so a scope keeps the section, entry, parameter list and
            /// assembly it was built with for its whole life.
            /// </summary>
            private readonly string section;
            private readonly string entry;
            private readonly Params edsInfoParams;
            private readonly Assembly edsInfoAssembly;

            /// <summary>
            /// section and entry name the connection in error messages; the lists are searched for
            /// the parameters and assemblies that a field refers to.
            /// </summary>
            internal ConnectionNScope(string section, string entry, Params edsInfoParams, Assembly edsInfoAssembly)
            {
                this.section = section;
                this.entry = entry;
                this.edsInfoParams = edsInfoParams;
                this.edsInfoAssembly = edsInfoAssembly;
            }
        }

        /// <summary>
        /// Resolves an RPI field of a connection: blank (nothing), a ParamN reference or a UDINT
        /// value in microseconds.
        /// </summary>
        private MyResult<ConnectionManager> ConnectionAnalysisParameters(string context, Assembly edsInfoAssembly, Params edsInfoParams, out object rpiInstance, out ConnetcionManager_ConnectionN_RPI rpiEnum)
        {
            // Both outs are set before any check, so every failing return still leaves them as
            // null and Empty.
            rpiInstance = null;
            rpiEnum = ConnetcionManager_ConnectionN_RPI.Empty;
            // Trimming first lets padded text such as " Param3 " still match the prefix and parse.
            context = context.Trim();
            if (string.IsNullOrWhiteSpace(context))
            {
                // A blank field is not an error: the result is OK with the outs left as null and
                // Empty.
                return MyResult<ConnectionManager>.OK(null);
            }

            // The prefix match is case-sensitive, so "param3" skips this branch and then fails to
            // parse as a number below.
            if (context.StartsWith("Param"))
            {
                // Only the text after the prefix is parsed, across the full UDINT range; for
                // example, "Param12" gives 12.
                var number = EdsConvert.ToEdsUdint(context.Substring("Param".Length), 0u, uint.MaxValue);
                if (!number.Result)
                {
                    return MyResult<ConnectionManager>.Failure(number.ErrorMessage);
                }
                // The first ParamN whose Number matches is taken, so a later duplicate is ignored.
                // A null list or null ParameterList gives null, and so a failure.
                var target = edsInfoParams?.ParameterList?.FirstOrDefault(x => x is ParamN && x.Number == number.ReturnValue);
                if (target == null)
                {
                    // For example, text of "Param12" with no ParamN 12 fails with "No matching
                    // Param12 found!".
                    return MyResult<ConnectionManager>.Failure($"No matching Param{number.ReturnValue} found!");
                }
                // The out holds the ParamN object itself, not its value.
                rpiInstance = target;
                rpiEnum = ConnetcionManager_ConnectionN_RPI.ParamN;
                return MyResult<ConnectionManager>.OK(null);
            }

            // Any text without the prefix must be a plain UDINT; for example, "10000" gives 10000.
            var value = EdsConvert.ToEdsUdint(context, 0u, uint.MaxValue);
            if (!value.Result)
            {
                return MyResult<ConnectionManager>.Failure(value.ErrorMessage);
            }
            // The out holds the parsed uint boxed as object.
            rpiInstance = value.ReturnValue;
            rpiEnum = ConnetcionManager_ConnectionN_RPI.UDINT;
            return MyResult<ConnectionManager>.OK(null);
        }

        /// <summary>
        /// Resolves a size field of a connection (see ConnectionNScope.TryParentConfigDataSize).
        /// </summary>
        private MyResult<ConnectionManager> ConnectionAnalysisParameters(string context, Assembly edsInfoAssembly, Params edsInfoParams, out object sizeInstance, out ConnetcionManager_ConnectionN_Size sizeEnum)
        {
            // The size overload passes its field text as the scope's entry and leaves the section
            // empty.
            return new ConnectionNScope<ConnectionN>(string.Empty, context, edsInfoParams, edsInfoAssembly).TryParentConfigDataSize(context, out sizeInstance, out sizeEnum);
        }

        /// <summary>
        /// Resolves a format field of a connection (see ConnectionNScope.TryParentConfigDataFormat).
        /// </summary>
        private MyResult<ConnectionManager> ConnectionAnalysisParameters(string context, Assembly edsInfoAssembly, Params edsInfoParams, out object formatInstance, out ConnetcionManager_ConnectionN_Format formatEnum)
        {
            // The format overload builds its scope the same way as the size overload, with an
            // empty section and the field text as its entry.
            return new ConnectionNScope<ConnectionN>(string.Empty, context, edsInfoParams, edsInfoAssembly).TryParentConfigDataFormat(context, out formatInstance, out formatEnum);
        }
    }
}
