/*
 * Read-only description of one core database type. It gives the DbType and DataType mappings,
 * whether length or precision and scale are supported or required, with their defaults and maxima.
 * It also gives the bulk-insert type, the maximum value, synonym types, and the character and sign
 * kinds.
 */
using System.Collections.Generic;
using System.Data;

namespace Selmerel.Core
{
	public interface ICoreDbTypeInfo
	{
		CoreDbType CoreDbType { get; }
		DbType SqlType { get; }
		DataType DataType { get; }
		bool IsLengthOrPrecisionSupported { get; }
		bool IsLengthOrPrecisionRequired { get; }
		long MaxLengthOrPrecision { get; }
		int DefaultLengthOrPrecision { get; }
		bool IsScaleRequired { get; }
		bool IsScaleSupported { get; }
		int Scale { get; }
		int DefaultScale { get; }
		BulkInsertDataType BulkInsertDataType { get; }
		double MaxValue { get; }
		int MaxScale { get; }
		HashSet<CoreDbType> Synonyms { get; }
		CharType CharType { get; }
		SignType SignType { get; }
	}
}
