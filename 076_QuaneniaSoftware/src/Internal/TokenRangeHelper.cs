using System;
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides helper methods for token ids and names.
	/// </summary>
	internal abstract class TokenRangeHelper
	{
		/// <summary>
		/// Indicates whether the specified token id lies within the literal token id range.
		/// </summary>
		/// <param name="tokenId">The token id to check.</param>
		/// <returns><c>true</c> if the token id lies within the range; otherwise, <c>false</c>.</returns>
		public static bool IsStringTokenId(int tokenId)
		{
			// Relies on every string literal id being declared contiguously from BytesLiteral
			// through VerbatimSingleQuotedStringLiteralEnd; adding a string kind outside that
			// span, or reordering the enum, makes this test miss it.
			return tokenId >= PythonTokenId.LiteralBytes && tokenId <= PythonTokenId.LiteralSingleQuoteLongString;
		}

		/// <summary>
		/// Indicates whether the specified name does not start with the special prefix.
		/// </summary>
		/// <param name="name">The name to check.</param>
		/// <returns><c>true</c> if the name is not <c>null</c> and does not start with the special prefix; otherwise, <c>false</c>.</returns>
		public static bool IsNonSpecialName(string name)
		{
			// A null name counts as special, so callers get false rather than an exception.
			if (name == null)
				return false;

			return !name.StartsWith(CryptoHelper.DecodeResourceString(73534), StringComparison.Ordinal);
		}
	}
}
