/*
 * Keeps the IEC 61131-3 reserved words that a tag name may not be, as one set shared by the whole
 * process and filled once when the class is first used.
 */
using System.Collections.Generic;

namespace Obledex.PLC.Define.Project
{
    /// <summary>
    /// Reserved words of the PLC programming languages (IEC 61131-3), in upper case, that a tag name may
    /// not be.
    /// </summary>
    public static class TagNameKeyword
    {
        /// <summary>
        /// The set uses the default case-sensitive comparer, so "Bool" is not found while "BOOL"
        /// is; a name must be upper-cased before calling Contains, since every entry is upper case.
        /// </summary>
        public static readonly HashSet<string> Keywords = new HashSet<string>
        {
            "ABS", "ACTION", "AND", "ANY", "ARRAY", "AT", "BOOL", "BY", "BYTE", "CASE", "CONFIGURATION",
            "CONSTANT", "DATE", "DINT", "DO", "DT", "DWORD", "ELSE", "ELSIF", "END_ACTION", "END_CASE",
            "END_CONFIGURATION", "END_FOR", "END_FUNCTION", "END_FUNCTION_BLOCK", "END_IF", "END_PROGRAM",
            "END_REPEAT", "END_RESOURCE", "END_STEP", "END_STRUCT", "END_TRANSITION", "END_TYPE", "END_VAR",
            "END_WHILE", "EXIT", "FALSE", "FOR", "FROM", "FUNCTION", "FUNCTION_BLOCK", "IF", "INITIAL_STEP",
            "INT", "LINT", "LREAL", "LWORD", "MOD", "NOT", "OF", "ON", "OR", "PROGRAM", "REAL", "REPEAT",
            "RESOURCE", "RETAIN", "RETURN", "SINT", "STEP", "STRING", "STRUCT", "THEN", "TIME", "TO",
            "TOD", "TRANSITION", "TRUE", "TYPE", "UDINT", "UINT", "ULINT", "UNTIL", "USINT", "VAR",
            "VAR_ACCESS", "VAR_EXTERNAL", "VAR_GLOBAL", "VAR_INPUT", "VAR_IN_OUT", "VAR_OUTPUT", "VAR_TEMP",
            "WHILE", "WITH", "WORD", "WSTRING", "XOR"
        };
    }
}
