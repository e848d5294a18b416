using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Internal class implementing string hashing.
/// </summary>
internal sealed class StringHasher
{
	/// <summary>
	/// FNV-1a over UTF-16 chars: null gives 0, empty gives 2166136261; multiplication wraps modulo
	/// 2^32.
	/// </summary>
	internal static UInt32 ComputeStringHash(String? s)
	{
		UInt32 result = 0;
		if (s != null)
		{
			result = 2166136261;
			// We can't cast the string to a byte[] because of the Unicode, so we'll do a manual cast as we iterate the chars
			for (Int32 i = 0; i < s.Length; i++)
				result = (s[i] ^ result) * 16777619;
		}
		return result;
	}
}
