/*
 * Provides typed DbDataReader getters on top of a subclass's untyped GetValue(int), FieldCount and
 * GetName. Most typed getters go through the two-argument GetValue, which first calls the
 * overridable CheckReaderState hook and then Convert.ChangeType. A null value comes back as the
 * type's default, such as false, 0, DateTime.MinValue or Guid.Empty. Name lookups use a
 * name-to-ordinal dictionary that is built lazily on first use. GetBytes and GetChars copy slices
 * of string or array values into caller buffers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Selmerel.Core
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Text;

	public abstract class AdoBaseReader : DbDataReader
	{
		/// <summary>
		/// Null until the first GetOrdinal call and then kept for the reader's lifetime, so it
		/// holds the columns present at that moment.
		/// </summary>
		private Dictionary<string, int> Ordinals;

		public override object this[int ordinal] => GetValue(ordinal);

		public override object this[string name]
		{
			get
			{
				var ordinal = GetOrdinal(name);

				return GetValue(ordinal);
			}
		}

		public override bool GetBoolean(int ordinal)
		{
			var result = GetValue(ordinal, typeof(bool));

			return result is not null && (bool)result;
		}

		/// <summary>
		/// Empty hook that the two-argument GetValue calls before every converted read; a subclass
		/// can override it to check its own state before a value is read.
		/// </summary>
		protected virtual void CheckReaderState()
		{
		}

		public override int GetOrdinal(string name)
		{
			if (Ordinals is null)
			{
				Ordinals = BuildOrdinals();
			}

			// The dictionary uses the default case-sensitive string comparison, and a name that is
			// not found throws KeyNotFoundException.
			return Ordinals[name];
		}

		private Dictionary<string, int> BuildOrdinals()
		{
			Dictionary<string, int> result = new();

			for (int i = 0; i < FieldCount; i++)
			{
				// Assigning through the indexer means a repeated column name keeps its last
				// ordinal; for example, names A, B, A map A to 2.
				result[GetName(i)] = i;
			}

			return result;
		}

		protected object GetValue(int ordinal, Type type)
		{
			CheckReaderState();

			var result = GetValue(ordinal);

			if (result is not null)
			{
				// A null from GetValue skips conversion and comes back as null, which the typed
				// getters then map to their defaults.
				return Convert.ChangeType(result, type);
			}

			return null;
		}

		public override byte GetByte(int ordinal)
		{
			var result = (byte?)GetValue(ordinal);

			return result ?? default;
		}

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			var value = GetValue(ordinal);

			if (value is null or DBNull ||
				(value.GetType() == typeof(string) && string.IsNullOrEmpty((string)value)))
			{
				return 0;
			}

			byte[] values = null;

			if (value.GetType() == typeof(string))
			{
				values = Encoding.ASCII.GetBytes((string)value);
			}
			else
			{
				values = (byte[])value;
			}

			// Copies at most what remains after dataOffset: 10 bytes with dataOffset 6 and length
			// 8 gives min(4, 8) = 4, and an offset past the end clamps to 0.
			long result = Math.Min(values.Length - dataOffset, length);

			result = Math.Max(0, result);

			for (int i = 0; i < result; i++)
			{
				buffer[bufferOffset + i] = values[i + dataOffset];
			}

			return result;
		}

		public override char GetChar(int ordinal)
		{
			var result = (char?)GetValue(ordinal);

			return result ?? default;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			char[] values = null;

			var value = GetValue(ordinal);

			if (value is null)
			{
				return 0;
			}

			// A zero length with a string value returns the full string length without copying
			// anything, and a null buffer further down does the same.
			if (length == 0 && value is string strValue)
			{
				return strValue.Length;
			}

			if (value is string str)
			{
				values = str.ToCharArray();
			}
			else if (value is char[] source)
			{
				values = source;
			}

			var readChars = Math.Max(0, Math.Min((values?.Length ?? 0) - dataOffset, length));

			if (buffer is null)
			{
				return values?.Length ?? 0;
			}

			if (values is null)
			{
				return 0;
			}

			for (int i = 0; i < readChars; i++)
			{
				buffer[bufferOffset + i] = values[i + dataOffset];
			}

			return readChars;
		}

		public override DateTime GetDateTime(int ordinal)
		{
			var result = (DateTime?)GetValue(ordinal, typeof(DateTime));

			if (result is null)
			{
				return DateTime.MinValue;
			}
			else
			{
				return (DateTime)result;
			}
		}

		public override decimal GetDecimal(int ordinal)
		{
			var result = (decimal?)GetValue(ordinal, typeof(decimal));

			return result ?? default;
		}

		public override double GetDouble(int ordinal)
		{
			var result = (double?)GetValue(ordinal, typeof(double));

			return result ?? default;
		}

		public override float GetFloat(int ordinal)
		{
			var result = (float?)GetValue(ordinal, typeof(float));

			return result ?? default;
		}

		public override Guid GetGuid(int ordinal)
		{
			var result = (Guid?)GetValue(ordinal, typeof(Guid));

			if (result is null)
			{
				return Guid.Empty;
			}
			else
			{
				return (Guid)result;
			}
		}

		public override short GetInt16(int ordinal)
		{
			var result = (short?)GetValue(ordinal, typeof(short));

			return result ?? default;
		}
		public override int GetInt32(int ordinal)
		{
			var result = (int?)GetValue(ordinal, typeof(int));

			return result ?? default;
		}

		public override long GetInt64(int ordinal)
		{
			var result = (long?)GetValue(ordinal, typeof(long));

			return result ?? default;
		}

		public override bool IsDBNull(int ordinal)
		{
			return GetValue(ordinal) is DBNull;
		}

		public override string GetString(int ordinal)
		{
			return (string)GetValue(ordinal, typeof(string));
		}

		public override int GetValues([MaybeNull] object[] values)
		{
			if (values is null)
			{
				throw new ArgumentNullException();
			}

			if (values.Length < FieldCount)
			{
				throw new ArgumentOutOfRangeException();
			}

			for (int i = 0; i < FieldCount; i++)
			{
				values[i] = GetValue(i);
			}

			return values.Length;
		}
	}
}
