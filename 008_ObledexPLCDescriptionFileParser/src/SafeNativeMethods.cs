using System.Runtime.InteropServices;
using System.Security;

namespace Obledex.PLC.DescriptionFile.Parser
{
	/// <summary>
	/// Skips the per-call stack walk for unmanaged code permission on these imports.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class SafeNativeMethods
	{
		/// <summary>
		/// Caller owns the nSize buffer. Ansi marshalling may lose non-ANSI path characters.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
		internal static extern int GetPrivateProfileSectionNames(nint lpszReturnBuffer, int nSize, string filePath);
	}
}
