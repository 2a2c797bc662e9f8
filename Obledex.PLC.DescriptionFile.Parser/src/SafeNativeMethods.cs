using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Obledex.PLC.DescriptionFile.Parser
{
	/// <summary>
	/// Skips the per-call stack walk for unmanaged code permission on these imports.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	internal static class SafeNativeMethods
	{
		/// <summary>
		/// Caller owns the nSize buffer. Managed reading of the file's "[Name]" lines in place of
		/// the kernel32 call of the same name, with its result: the names, each ended by '\0',
		/// then a final '\0'; the count returned leaves out the final '\0', and a list cut short
		/// by the buffer returns nSize - 2.
		/// </summary>
		internal static int GetPrivateProfileSectionNames(nint lpszReturnBuffer, int nSize, string filePath)
		{
			var names = new StringBuilder();
			foreach (var line in File.ReadAllLines(filePath, Encoding.Default))
			{
				var text = line.Trim();
				if (text.StartsWith("[") && text.IndexOf(']') > 1)
				{
					names.Append(text.Substring(1, text.IndexOf(']') - 1).Trim()).Append('\0');
				}
			}
			var bytes = Encoding.Default.GetBytes(names.ToString());
			var length = bytes.Length + 1 > nSize ? nSize - 2 : bytes.Length;
			Marshal.Copy(bytes, 0, lpszReturnBuffer, length);
			Marshal.Copy(new byte[] { 0, 0 }, 0, lpszReturnBuffer + length, length == bytes.Length ? 1 : 2);
			return length;
		}
	}
}
