/*
 * Holds the values of one key together with the RecordOffset and WriterIndex that locate its
 * record, and converts it to and from two forms. The binary form writes RecordOffset, WriterIndex,
 * the value count and then each value through ArraySerializer, and BuildObject reads them back in
 * the same order. The text form joins the same items with Separator and pads them to a fixed 128
 * characters. FromFixedLengthString splits that text again, optionally converting values to given
 * key types.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.Serialization;
using System.IO;
using Selmerel.Localization;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents a key for a CPObject of type ObjectStoreObject
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{GetType().Name} {ToString()}")]
    public class ObjectKey : ISerializable
    {
        /// <summary>
        /// A multi-character separator; round-tripping the text form requires that no key value's
        /// text contains it.
        /// </summary>
        public const string Separator = ";|,";
        /// <summary>
        /// Marks a null key value in the text form, so a value whose text is exactly these two
        /// quote characters also reads back as null.
        /// </summary>
        public const string NullkeyValue = "\"\"";
        public const int KeyStringLength = 128;
        /// <summary>
        /// Stays -1 until an offset is assigned.
        /// </summary>
        private long _recordOffset = -1;

        public ObjectKey() { }

        public ObjectKey(int keyCount)
        {
            KeyValues = new object[keyCount];
        }

        public ObjectKey(object[] values)
        {
            // Copies the array so later changes to the caller's array do not alter the key; the
            // values themselves are shared.
            KeyValues = values.Clone() as object[];
        }

        public ObjectKey(SerializationInfo info, StreamingContext context)
        {
        }

        public ObjectKey(BinaryReader reader)
        {
            BuildObject(reader);
        }

        public ObjectKey(IDataObject record, int[] keyIndexes, int referencedIndex)
        {
            // -1 reads from the record itself; any other index reads from that referenced object.
            var record_to_get = referencedIndex == -1 ? record : record.GetReferenced(referencedIndex);
            KeyValues = new object[keyIndexes.Length];

            for (int i = 0; i < KeyValues.Length; i++)
            {
                KeyValues[i] = record_to_get.GetValue(keyIndexes[i]);
            }
        }

        public ObjectKey(IDataObject record, ObjectPath[] paths)
        {
            KeyValues = new object[paths.Length];

            for (int i = 0; i < KeyValues.Length; i++)
            {
                KeyValues[i] = paths[i].GetValue(record);
            }
        }

        public object[] KeyValues { get; private set; }

        public long RecordOffset
        {
            get => _recordOffset;
	        set => _recordOffset = value;
        }

        public int WriterIndex { get; set; }


        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var ms = new MemoryStream();
            var writer = new BinaryWriter(ms, ArraySerializer.DefaultEncoding);
            GetObjectData(writer);
            // The whole binary form is stored as one byte array under the name rh.
            info.AddValue("rh", ms.ToArray());
        }

        public override string ToString()
        {
            var b = new StringBuilder();
            for (int i = 0; i < KeyValues.Length; i++)
            {
                if (i > 0)
                {
                    b.Append(",");
                }
                // A null value appends nothing, so [1, null] prints as "1," with a trailing comma.
                b.Append(KeyValues[i]);
            }
            return b.ToString();
        }

        protected void BuildObject(byte[] bytes)
        {
            var reader = new BinaryReader(new MemoryStream(bytes), ArraySerializer.DefaultEncoding);
            BuildObject(reader);
        }

        protected virtual void BuildObject(BinaryReader reader)
        {
            // The casts unbox, so ArraySerializer must return exactly a long and an int here, as
            // GetObjectData(BinaryWriter) wrote them.
            RecordOffset = (long)ArraySerializer.ReadValue(reader);
            WriterIndex = (int) ArraySerializer.ReadValue(reader);
            KeyValues = new object[reader.ReadInt32()];
            for (int i = 0; i < KeyValues.Length; i++)
            {
                KeyValues[i] = ArraySerializer.ReadValue(reader);
            }
        }

        public virtual void GetObjectData(BinaryWriter writer)
        {
            ArraySerializer.WriteValue(writer, RecordOffset);
            ArraySerializer.WriteValue(writer, WriterIndex);
            writer.Write(KeyValues.Length);

            foreach (var value in KeyValues)
            {
                ArraySerializer.WriteValue(writer, value);
            }
        }

        /// <summary>
        /// Retrieves the string representation (this string will have a fixed length of 128) of this key
        /// </summary>
        public string ToFixedLengthString()
        {
            var builder = new StringBuilder();

            // Example: RecordOffset 12, WriterIndex 0 and values A and null give 12;|,0;|,A;|,""
            // padded with spaces to 128 characters.
            builder.Append(RecordOffset);
            builder.Append(Separator);

            builder.Append(WriterIndex);

            for (int i = 0; i < KeyValues.Length; i++)
            {
                builder.Append(Separator);
                builder.Append(KeyValues[i] == null ? NullkeyValue : KeyValues[i].ToString());
            }

            // Checked before padding, so a longer string throws instead of being cut.
            if (builder.Length > KeyStringLength)
            {
                throw new CPException(string.Format(Localizable.Messages.KeyLengthExceedsTheMaximumAllowableP0Characters.Text, KeyStringLength));
            }

            return builder.ToString().PadRight(KeyStringLength);
        }

        /// <summary>
        /// Builds an ObjectKey object from the string representation of an ObjectKey (this string has a fixed length of 128)
        /// </summary>
        public static ObjectKey FromFixedLengthString(byte[] bytes, Type[] keyTypes = null)
        {
            return FromFixedLengthString(GetString(bytes), keyTypes);
        }

        private static string GetString(byte[] buffer)
        {
            var builder = new StringBuilder(buffer.Length);

            for (int i = 0; i < buffer.Length; i++)
            {
                // every element is this byte array is the character code of the respective character in the key string
                builder.Append(Convert.ToChar(buffer[i]));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Builds an ObjectKey object from the string representation of an ObjectKey (this string has a fixed length of 128)
        /// </summary>
        public static ObjectKey FromFixedLengthString(string keyString, Type[] keyTypes = null)
        {
            var tokens = keyString.Split(new[] { Separator }, StringSplitOptions.None);
            // The first two tokens are RecordOffset and WriterIndex, so the key gets the token
            // count minus two values. The example string above splits into four tokens and two
            // values.
            var key = new ObjectKey(tokens.Length - 2)
            {
                RecordOffset = Convert.ToInt64(tokens[0]),
                WriterIndex = Convert.ToInt32(tokens[1])
            };
            for (int i = 2; i < tokens.Length; i++)
            {
                // Trimming removes the right padding carried by the last token.
                var token = tokens[i]?.Trim();
                object value = null;
                if (token == null)
                {
                    value = null;
                }
                else if (token.Equals(NullkeyValue))
                {
                    value = null;
                }
                else if (keyTypes != null)
                {
                    // With keyTypes, token i converts to keyTypes[i-2], so the array needs one
                    // type per value, and blank tokens become null. Without keyTypes, values stay
                    // strings, so A reads back as the string A.
                    value = string.IsNullOrWhiteSpace(token) ? null : Convert.ChangeType(token.Trim(), keyTypes[i-2]);  
                }
                else
                {
                    value = token.Trim();
                }

                key.KeyValues[i - 2] = value; // Subtract 2 for RecordOffset and WriterIndex
            }

            return key;
        }
    }
}
