/*
 * Parses a binary record file against a Cobol member tree. Each ReadNextRecord walks the members
 * in order and takes from one shared stream exactly the bytes each element occupies. Groups become
 * nested or repeated child records, and a repeat count can come from a value already read into the
 * same parent. A member with redefiners is replaced by the first redefiner whose peeked bytes
 * match. Conversion failures are logged on the record rather than thrown, until more than
 * MaxErrorCount of them accumulate. Open must run before reading, and the stream position,
 * LeftoverNibble and ErrorCount all carry over from one record to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Cobol;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class CobolDataReader : ProcessorBase, IEnumerable, ITreeReader
    {
        private const int MaxErrorCount = 1000;

        private readonly System.Text.Encoding _Encoding;
        private readonly bool CompIsNibbles;
        private System.IO.Stream _Stream;
        private long _StreamLength;
        private readonly FixedLayout FixedLayout;
        private readonly string RecordDelimiter;
        /// <summary>
        /// Counts conversion failures across the whole file rather than per record, so the limit
        /// applies to the entire run.
        /// </summary>
        public int ErrorCount;
        /// <summary>
        /// 0xFF means no half-byte is pending. A byte only holds values 0 to 15 after shifting or
        /// masking, so no real value collides with this marker.
        /// </summary>
        private byte LeftoverNibble = 0xFF;

        public CobolDataReader(string filePath, CobolMetaObject meta, CobolReaderOptions options,
            IFlowRuntimeContext context)
        {
            // The member list is built up front because ReadMembers iterates Meta.Members.
            meta.BuildMemberList();
            FilePath = filePath;
            Meta = meta;
            CompIsNibbles = options.CompIsNibbles;

            if (!string.IsNullOrEmpty(options.Encoding))
            {
                _Encoding = System.Text.Encoding.GetEncoding(options.Encoding);
            }

            RecordDelimiter = options.RecordDelimiter;

            Context = context;
        }

        public CobolDataReader(string filePath, FixedLayout layout, string encoding, IFlowRuntimeContext context)
        {
            FilePath = filePath;
            Meta = new CobolMetaObject(layout);
            FixedLayout = layout;
            _Encoding = System.Text.Encoding.GetEncoding(encoding);

            Context = context;
        }

        public string FilePath { get; }

        public CobolMetaObject Meta { get; }

        private bool IsEof => _Stream == null || _Stream.Position == _StreamLength - 1;

        public IEnumerator GetEnumerator()
        {
            // Yields records lazily until ReadNextRecord returns null, so enumeration also ends at
            // once when no stream is open.
            RecordObject o;
            do
            {
                o = ReadNextRecord();
                if (o != null) yield return o;
            } while (o != null);
        }

        public RecordObject ReadNextRecord()
        {
            if (_Stream == null) return null;
            if (IsEof || _Stream.Position >= _StreamLength - 1) return null;

            // Before each record the delimiter is consumed whenever the stream is past position
            // zero. RecordDelimiter.Length characters are skipped as that many bytes, and their
            // content is not checked.
            if (_Stream.Position > 0 && !string.IsNullOrEmpty(RecordDelimiter))
            {
                GetBytes(RecordDelimiter.Length);
            }

            var obj = Context.GetFromCacheOrCreate(Meta);
            ReadMembers(Meta, obj);

            if (FixedLayout != null)
            {
                // Records read through a FixedLayout carry that layout's meta instead of the Cobol
                // meta.
                obj.Meta = FixedLayout.Meta;
            }

            return obj;
        }

        private void ReadMembers(CobolMetaObject meta, RecordObject parent)
        {
            foreach (CobolMetaBase member in meta.Members)
            {
                // A member with redefiners is read as whichever alternative matches the data; any
                // other member is read directly.
                if (member.Redefiners.Count > 0)
                {
                    var redefiner = FindRedefiner(member);
                    ReadObject(parent, redefiner);
                }
                else
                {
                    ReadObjectWithoutRedefiner(member, parent);
                }
            }
        }

        private void ReadObjectWithoutRedefiner(CobolMetaBase member, RecordObject parent)
        {
            if (member is CobolMetaObject obj)
            {
                if (obj.IsCollection)
                {
                    // Each repeat gets its own child record. The child is added to the parent's
                    // list at the position of this member's name and then filled recursively.
                    var count = GetCollectionCount(obj, parent);
                    for (var i = 0; i < count; i++)
                    {
                        var child = Context.GetFromCacheOrCreate(obj);
                        child.Parent = parent;

                        var idx = parent.Meta.Children.IndexOf(obj.Name);
                        ((IList)parent.GetChild(idx)).Add(child);
                        ReadMembers(obj, child);
                    }

                    return;
                }

                // A non-repeating group is read into a single child that the parent references at
                // this member's structure index.
                var referencedChild = Context.GetFromCacheOrCreate(obj);
                var structureIdx = obj.Parent.GetReferencedIndex(obj.Name);
                parent.SetReferenced(referencedChild, structureIdx);
                ReadMembers(obj, referencedChild);
                return;
            }

            // Any member that is not an object is read as an element.
            ReadElementValue(member as CobolMetaElement, parent);
        }

        private int GetCollectionCount(CobolMetaObject member, RecordObject parent)
        {
            // Without a depending-on name, the fixed Occurs count applies. Otherwise the count is
            // taken from a sibling element, found by its Cobol name and read from the values
            // already set on parent. For example, a sibling holding 3 yields three children, and a
            // null value yields none.
            if (string.IsNullOrEmpty(member.OccursDependingOnName))
            {
                return member.Occurs;
            }

            var memberName = member.OccursDependingOnName;
            var collMember = member.Parent.GetMemberForCobolName(memberName);
            // Names that are missing, or that name a group instead of an element, stop the read.
            if (collMember == null || !(collMember is CobolMetaElement))
            {
                throw new TransferException(string.Format(Localizable.Messages.MemberP0ReferencedInOCCURSDEPENDINGClauseForCollectionP1DoesNotExist.Text, memberName, member.Name));
            }

            var value = parent.GetValue(collMember.Name);
            if (value == null) return 0;

            // The value must be valid as an int; anything else ends the read with a
            // TransferException.
            if (!ValueConverter.IsValueValidForType(value, typeof(int)))
            {
                throw new TransferException(Localizable.Messages.ValueP0ForFieldP1MustEvaluateToAValidIntegerAsItIsUsedInAnOCCURSDEPENDINGClause.Text);
            }

            return Convert.ToInt32(value);
        }

        private void ReadObject(RecordObject parent, CobolMetaBase obj)
        {
            // Follows chains of redefiners: if the match has its own matching redefiner, recursion
            // continues until a member resolves to itself, and that member is read.
            var redefiner = FindRedefiner(obj);
            if (redefiner == obj)
            {
                ReadObjectWithoutRedefiner(redefiner, parent);
                return;
            }

            ReadObject(parent, redefiner);
        }

        private void ReadElementValue(CobolMetaElement element, RecordObject parent)
        {
            // When CompIsNibbles is set, Comp fields are read as half-bytes and Length counts
            // nibbles; every other field reads Length whole bytes.
            var bytes = element.Usage == CobolUsage.Comp && CompIsNibbles
                ? GetNibbles(element.Length)
                : GetBytes(element.Length);

            object value = null;
            try
            {
                // A field whose decoded text is blank is left unset, because the early return
                // skips SetValue.
                if (string.IsNullOrWhiteSpace(GetString(bytes)))
                {
                    return;
                }

                value = element.ConvertValue(bytes, _Encoding);
            }
            catch (ReaderException e)
            {
                var source = GetString(bytes);

                var errorMessage = string.Format(Localizable.Messages.ErrorConvertingP0ToP1_P2.Text,
                    source, element.DataType, e.Message);

                var messageInfo = new LogMessageInfo(element.ElementIndex, element.Name, errorMessage,
                    ProcessingStep.Reading);
                messageInfo.ErrorInfo = new ErrorInfo(e)
                {
                    Message = errorMessage
                };
                // After a failure the value stays null but is still stored below. The error goes
                // into the record's Messages, and the read aborts on the 1001st failure, once
                // ErrorCount passes MaxErrorCount.
                ErrorCount++;

                parent.Messages.Add(messageInfo);

                if (ErrorCount > MaxErrorCount)
                {
                    throw new TransferException(string.Format(Localizable.Messages.CobolReaderEncounteredMoreErrorsThanMaximumAllowableP0_ReaderClosed.Text, MaxErrorCount));
                }
            }

            parent.SetValue(element.ElementIndex, value);
        }

        /// <summary>
        /// Decodes one byte at a time and keeps the first char of each, so the text has one char
        /// per byte.
        /// </summary>
        private string GetString(byte[] bytes)
        {
            var result = string.Empty;
            for (int i = 0; i < bytes.Length; i++)
            {
                result += _Encoding.GetChars(bytes, i, 1)[0];
            }

            return result;
        }

        private CobolMetaBase FindRedefiner(CobolMetaBase obj)
        {
            // For each redefiner, RedefineValueLength bytes are peeked at RedefinerStartOffset
            // from the current position. The first redefiner that matches wins; if none match, the
            // member itself is returned.
            if (obj.Redefiners.Count > 0)
            {
                foreach (CobolMetaBase redefiner in obj.Redefiners)
                {
                    var pos = GetBytesWithoutMovingPosition(redefiner.RedefinerStartOffset,
                        redefiner.RedefineValueLength);
                    if (redefiner.UserAttributes.IsRedefineMatch(pos, _Encoding))
                    {
                        return redefiner;
                    }
                }
            }

            return obj;
        }

        private byte[] GetBytesWithoutMovingPosition(int startPosition, int length)
        {
            var currentPosition = _Stream.Position;
            // The offset is relative to the current position. The finally restores that position
            // even if the read throws, although GetBytes still drops any pending half-byte.
            _Stream.Position = currentPosition + startPosition;

            try
            {
                return GetBytes(length);
            }
            finally
            {
                _Stream.Position = currentPosition;
            }
        }

        /// <summary>
        /// Splits each byte into its high half-byte and then its low half-byte, one per buffer
        /// slot. An odd count keeps the unused low half for the next call. Example: length 3 over
        /// bytes 0x12 0x34 gives 1, 2, 3 and leaves 4 pending. A following call for 2 over 0x56
        /// gives 4, 5 and leaves 6 pending.
        /// </summary>
        private byte[] GetNibbles(int length)
        {
            int numNibbleRead = 0;
            var buff = new byte[length];

            if (LeftoverNibble != 0xFF)
            {
                buff[numNibbleRead++] = LeftoverNibble;
                LeftoverNibble = 0xFF;
            }

            while (numNibbleRead < length)
            {
                var b = (byte)_Stream.ReadByte();
                buff[numNibbleRead++] = (byte)(b >> 4);

                if (numNibbleRead < length)
                {
                    buff[numNibbleRead++] = (byte)(b & 0xF);
                }
                else
                {
                    LeftoverNibble = (byte)(b & 0xF);
                    break;
                }
            }

            return buff;
        }

        private byte[] GetBytes(int length)
        {
            // A whole-byte read discards any pending half-byte, so the next nibble field starts on
            // a byte boundary.
            LeftoverNibble = 0xFF;
            var buff = new byte[length];
            // A short read at end of stream is not an error; the unread tail of buff stays zero.
            _Stream.ReadAtLeast(buff, length, throwOnEndOfStream: false);
            return buff;
        }

        public void Open()
        {
            try
            {
                _Stream = CreateReadStream(FilePath, Context?.DocumentContext);

                // Only the FixedLayout constructor sets FixedLayout, so the byte skip applies on
                // that path alone.
                if (FixedLayout != null && FixedLayout.ReaderOptions.SkipFirstNBytes != 0)
                {
                    _Stream.Position = FixedLayout.ReaderOptions.SkipFirstNBytes;
                }

                // The length is captured once after opening; IsEof and ReadNextRecord compare
                // positions against this cached value.
                _StreamLength = _Stream.Length;
            }
            catch (Exception e)
            {
                // Any failure while opening is rethrown as a TransferException, with the original
                // exception kept as the inner one.
                throw new TransferException(e.Message, e);
            }
        }

        protected override void OnClose()
        {
            _Stream?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit ITreeReader member that forwards to the public ReadNextRecord.
        /// </summary>
        IDataObject ITreeReader.ReadNextRecord()
        {
            return ReadNextRecord();
        }
    }
}
