/*
 * Encodes a sequence of values as a binary stream and decodes it back. Each value is written as
 * one TypeBytes tag followed by a payload whose layout depends on the tag. WriteValues puts an
 * Int32 count before the list, and Deserialize(BinaryReader) reads that count first. The overload
 * taking shouldWrite writes no count, so its output must be read with the field-count overload.
 * The string and byte-array forms wrap the same BinaryWriter and BinaryReader path, using
 * DefaultEncoding for string payloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    /// <summary>
    /// Provides a metod for serializing and de-serializing an array of objects into an array (of bytes or characters).
    /// </summary>
    public static class ArraySerializer
    {
        /// <summary>
        /// The numeric tag values are part of the stored format, so renumbering one would make
        /// existing data decode as a different type.
        /// </summary>
        private enum TypeBytes : byte
        {
            Short = 0,
            Integer = 1,
            LongInteger = 2,
            Real = 3,
            Date = 4,
            String = 5,
            Boolean = 6,
            ByteArray = 7,
            Null = 8,
            Guid = 9,
            Decimal = 10,
            TimeSpan = 11,
            Uri = 12,
            Single = 13,
            Byte = 14,
            DateTimeOffset = 15,
            DoubleArray = 16

        }

        /// <summary>
        /// Used both for the text inside string payloads and for the conversions in Serialize(list)
        /// and Deserialize(string), so a change affects writing and reading alike.
        /// </summary>
        public static Encoding DefaultEncoding = Encoding.UTF8;

        public static void Serialize(this IReadOnlyCollection<object> list, BinaryWriter writer)
        {
            WriteValues(list, writer);
        }

        /// <summary>
        /// Writes only the values whose flag is set, and no count; shouldWrite needs at least
        /// list.Count entries. For values [1, 2, 3] and flags [true, false, true], two values are
        /// written, and a reader must call Deserialize(reader, 2).
        /// </summary>
        public static void Serialize(IReadOnlyCollection<object> list, BinaryWriter writer, bool[] shouldWrite)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (shouldWrite[i])
                    WriteValue(writer, list.GetAt(i));
            }
        }

        /// <summary>
        /// For example, [5, null] becomes an Int32 count of 2 (4 bytes), the Integer tag plus 4
        /// bytes for 5, and the one-byte Null tag: 10 bytes in total.
        /// </summary>
        private static void WriteValues(IReadOnlyCollection<object> list, BinaryWriter writer)
        {
            writer.Write(list.Count);
            foreach (var v in list)
            {
                WriteValue(writer, v);
            }
        }

        public static string Serialize(IReadOnlyCollection<object> list)
        {
            var bytes = SerializeToBytes(list);
            var s = DefaultEncoding.GetString(bytes);
            return s;
        }

        public static byte[] SerializeToBytes(IReadOnlyCollection<object> list)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, DefaultEncoding))
            {
                WriteValues(list, writer);
                // Closing the writer flushes its buffered output into the stream first, and
                // MemoryStream.ToArray still returns the contents after the stream is closed.
                writer.Close();
                stream.Close();
                return stream.ToArray();
            }
        }

        public static object[] Deserialize(string str)
        {
            return Deserialize(DefaultEncoding.GetBytes(str));
        }

        public static object[] Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream, DefaultEncoding))
            {
                return Deserialize(reader);
            }
        }

        /// <summary>
        /// Numeric, string, date and boolean values are chosen by TypeCode. Guid, TimeSpan, Uri,
        /// DateTimeOffset and arrays report TypeCode.Object, so they reach the default branch and
        /// are matched by runtime type.
        /// </summary>
        public static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((byte)TypeBytes.Null);
            }
            else
            {
                var blobObject = value as BlobKey;
                // A BlobKey is replaced by its full content as byte[]. That reaches the default
                // branch and is stored as a ByteArray, so a reader gets bytes back rather than a
                // key.
                if (blobObject != null)
                    value = ResolveBlobKey(blobObject);
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Int64:
                        writer.Write((byte)TypeBytes.LongInteger);
                        writer.Write((long)value);
                        break;
                    case TypeCode.String:
                        writer.Write((byte)TypeBytes.String);
                        // BinaryWriter writes a length prefix before each string, which lets
                        // ReadString find where the string ends.
                        writer.Write((string)value);
                        break;
                    case TypeCode.Single:
                        writer.Write((byte)TypeBytes.Single);
                        writer.Write((Single)value);
                        break;
                    case TypeCode.Double:
                        writer.Write((byte)TypeBytes.Real);
                        writer.Write((double)value);
                        break;
                    case TypeCode.DateTime:
                        writer.Write((byte)TypeBytes.Date);
                        // Only the ticks are stored, so the DateTimeKind is lost, and ReadValue
                        // marks every date as Local.
                        writer.Write(((DateTime)value).Ticks);
                        break;
                    case TypeCode.Boolean:
                        writer.Write((byte)TypeBytes.Boolean);
                        writer.Write((bool)value);
                        break;
                    case TypeCode.Decimal:
                        writer.Write((byte)TypeBytes.Decimal);
                        writer.Write((Decimal)value);
                        break;
                    case TypeCode.Int32:
                        writer.Write((byte)TypeBytes.Integer);
                        writer.Write((int)value);
                        break;
                    case TypeCode.Int16:
                        writer.Write((byte)TypeBytes.Short);
                        writer.Write((Int16)value);
                        break;

                    case TypeCode.Byte:
                        writer.Write((byte)TypeBytes.Byte);
                        writer.Write((Byte)value);
                        break;

                    default:
                        // A Guid is stored as its tag, an Int32 length of 16 and the 16 bytes: 21
                        // bytes in all.
                        if (value is Guid)
                            WriteByteArray(writer, ((Guid)value).ToByteArray(), TypeBytes.Guid);
                        else if (value is TimeSpan)
                        {
                            writer.Write((byte)TypeBytes.TimeSpan);
                            writer.Write(((TimeSpan)value).Ticks);
                        }
                        else if (value is Uri)
                        {
                            writer.Write((byte)TypeBytes.Uri);
                            writer.Write(value.ToString());
                        }
                        else if (value is DateTimeOffset)
                        {
                            writer.Write((byte)TypeBytes.DateTimeOffset);
                            // The offset is stored as text and parsed back with
                            // DateTimeOffset.Parse when read.
                            writer.Write(value.ToString());
                        }
                        else if (value is byte[])
                            WriteByteArray(writer, value, TypeBytes.ByteArray);
                        else if (value is double[])
                        {
                            // Double arrays are stored under the String tag as their values joined
                            // by commas, so they read back as a single string.
                            var doubleArrayStr = string.Join(",", (double[])value);
                            writer.Write((byte)TypeBytes.String);
                            writer.Write(doubleArrayStr);
                        }
                        else if (value is BitArray)
                        {
                            // Each bit becomes one '1' or '0' character, so bits true, false, true
                            // give "101". This is also stored under the String tag and read back
                            // as a string.
                            var bits = (BitArray)value;
                            var bitChars = new char[bits.Length];
                            for (var b = 0; b < bits.Length; b++)
                                bitChars[b] = bits[b] ? '1' : '0';
                            writer.Write((byte)TypeBytes.String);
                            writer.Write(new string(bitChars));
                        }
                        else
                            throw new CPException(string.Format(Messages.UnsupportedDataTypesP0.Text, value.GetType().Name));
                        break;
                }
            }
        }

        /// <summary>
        /// Layout is the tag byte, an Int32 length, then the bytes; ReadValue reads the length
        /// first to know how many bytes follow.
        /// </summary>
        private static void WriteByteArray(BinaryWriter writer, object value, TypeBytes typeByte)
        {
            writer.Write((byte)typeByte);
            writer.Write(((byte[])value).Length);
            writer.Write((byte[])value);
        }

        /// <summary>
        /// Reads the whole StartOffset-to-EndOffset range into one buffer. A CPException from the
        /// keeper is rethrown as a new CPException with the same message and the original as inner
        /// exception.
        /// </summary>
        private static byte[] ResolveBlobKey(BlobKey key)
        {
            try
            {
                var buffer = new byte[key.Length];
                key.Retrieve(buffer, 0, buffer.Length);
                return buffer;
            }
            catch (CPException be)
            {
                throw new CPException(be.Message, be);
            }
        }

        /// <summary>
        /// Reads exactly fieldCount values with no count prefix, matching the output of the
        /// shouldWrite Serialize overload.
        /// </summary>
        public static object[] Deserialize(BinaryReader reader, int fieldCount)
        {
            var result = new object[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                result[i] = ReadValue(reader);
            }

            return result;
        }

        public static object[] Deserialize(BinaryReader reader)
        {
            // The Int32 count written by WriteValues sets how many values follow.
            var count = reader.ReadInt32();
            var result = new object[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = ReadValue(reader);
            }
            return result;
        }

        public static object ReadValue(BinaryReader reader)
        {
            // If the stream ends before the tag byte, ReadByte throws EndOfStreamException.
            var typeByte = (TypeBytes)reader.ReadByte();
            switch (typeByte)
            {
                case TypeBytes.Null://null
                    return null;

                case TypeBytes.LongInteger://long integer number
                    return reader.ReadInt64();

                case TypeBytes.String://string
                    return reader.ReadString();

                case TypeBytes.Single: //real number
                    return reader.ReadSingle();

                case TypeBytes.Real: //double
                    return reader.ReadDouble();

                case TypeBytes.Date://date
                    // The kind is set to Local whatever kind the date had when written.
                    return new DateTime(reader.ReadInt64(), DateTimeKind.Local);

                case TypeBytes.DateTimeOffset:
                    return DateTimeOffset.Parse(reader.ReadString());

                case TypeBytes.Boolean://boolean
                    return reader.ReadBoolean();

                case TypeBytes.Decimal: //decimal
                    return reader.ReadDecimal();

                case TypeBytes.TimeSpan:
                    return new TimeSpan(reader.ReadInt64());

                case TypeBytes.Integer://integer
                    return reader.ReadInt32();

                case TypeBytes.ByteArray://byte[]
                    var size = reader.ReadInt32();
                    return reader.ReadBytes(size);

                case TypeBytes.Guid:
                    size = reader.ReadInt32();
                    // The stored length decides how many bytes go to the Guid constructor, which
                    // needs exactly 16.
                    return new Guid(reader.ReadBytes(size));

                case TypeBytes.Uri:
                    // The Uri text comes back as a plain string.
                    return reader.ReadString();

                case TypeBytes.Short:
                    return reader.ReadInt16();

                case TypeBytes.Byte:
                    return reader.ReadByte();
            }

            // Any tag without a case above, such as DoubleArray, throws CPException showing the
            // tag.
            throw new CPException(string.Format(Messages.UnexpectedDataTypeP0EncounteredWhileDeserializing.Text, typeByte));
        }
    }
}
