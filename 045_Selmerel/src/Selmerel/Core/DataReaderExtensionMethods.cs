/*
 * Extension methods on IDataReader that read a column by index and map null or DBNull to null, 0,
 * false or DateTime.MinValue instead of failing. They also include helpers that stream a binary
 * column and parse enums.
 */
using System;
using System.Data;
using System.IO;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public static class DataReaderExtensionMethods
	{
		public static string GetStringSafe(this IDataReader reader, int index)
		{
			object val = reader[index];
			return val is null or DBNull ? null : val.ToString();
		}

		public static int GetInt32Safe(this IDataReader reader, int index)
		{
			object value = reader[index];
			return value is null or DBNull ? 0 : Convert.ToInt32(value);
		}
		public static long GetInt64Safe(this IDataReader reader, int index)
		{
			var value = reader[index];

			if (value is not null and not DBNull)
			{
				return Convert.ToInt64(value);
			}

			return 0;
		}

		public static object GetValueSafe(this IDataReader reader, int index)
		{
			object value = reader[index];
			return value is not null and not DBNull ? value : null;
		}

		public static DateTime GetDateTimeSafe(this IDataReader reader, int index)
		{
			object value = reader[index];
			// A non-null value is cast, not converted, so it must already be a DateTime.
			return value is null or DBNull ? DateTime.MinValue : (DateTime)value;
		}

		public static bool GetBooleanSafe(this IDataReader reader, int index)
		{
			object value = reader[index];
			if (value is null or DBNull)
			{
				return false;
			}

			if (value is bool)
			{
				return (bool)value;
			}

			return ValueConverter.ConvertBoolean(value);
		}

		public static object[] GetSafeValues(this IDataReader reader, IMetaElement[] elements)
		{
			var values = new object[elements.Length];

			for (int j = 0; j < elements.Length; j++)
			{
				// Reader columns are taken by position, so element j must describe column j of the
				// current row.
				values[j] = ValueConverter.ConvertIncomingData(reader[j], elements[j].DataType.GetSystemType(), null);
			}

			return values;
		}


		const int BufferSize = 64 * 1024;
		public static void CopyLongData(this IDataReader reader, BinaryWriter writer)
		{
			byte[] buffer = new byte[BufferSize];

			while (reader.Read())
			{
				if (reader.IsDBNull(0))
				{
					break;
				}
				long startIndex = 0;
				// A read that fills the whole 64 KB buffer means more may follow: 150,000 bytes
				// give two full writes of 65,536 and a final write of 18,928.
				long bytesRead = reader.GetBytes(0, startIndex, buffer, 0, BufferSize);
				while (bytesRead == BufferSize)
				{
					writer.Write(buffer);
					writer.Flush();
					startIndex += BufferSize;
					bytesRead = reader.GetBytes(0, startIndex, buffer, 0, BufferSize);
				}
				writer.Write(buffer, 0, (int)bytesRead);
				writer.Flush();
			}
		}


		public static T GetEnum<T>(this IDataReader reader, int index) where T : struct
		{
			var strEnum = GetStringSafe(reader, index);

			// This check comes after the read, so a non-enum T throws even when the column is
			// null.
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException(Messages.ThisMethodCanOnlyBeUsedWithEnums.Text);
			}

			if (string.IsNullOrWhiteSpace(strEnum))
			{
				return default;
			}

			// A value that does not parse leaves result at default(T).
			Enum.TryParse(strEnum, out T result);
			return result;
		}

	}

}
