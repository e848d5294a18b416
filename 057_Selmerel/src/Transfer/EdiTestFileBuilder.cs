/*
 * Generates EDI test data: it walks an EdiMessage's node tree, fills a matching object tree with
 * random repeat counts and random values chosen by each element's data type, code list and length
 * limits, and writes a given number of such messages into one interchange holding one functional
 * group. Build(outputFile, count) drives the run, and Build(EdiMessage) starts the recursive
 * build, which branches on node type for segments, groups, simple elements and composite elements.
 * One Random instance, created without a seed, feeds every generator.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    public class EdiTestFileBuilder
    {
        private readonly EdiMessage Message;

        private readonly EdiPartner Partner;
        private readonly Random Random;
        /// <summary>
        /// 50 years of 365 days in seconds: 18,250 days × 86,400 = 1,576,800,000, which still fits
        /// in the int that Random.Next takes.
        /// </summary>
        private readonly int seconds = (int)new TimeSpan(365 * 50, 0, 0, 0, 0).TotalSeconds;
        /// <summary>
        /// Lower end of the generated date range, fixed when the builder is created; generated
        /// dates run from here to about now.
        /// </summary>
        private readonly DateTime seedDateTime = DateTime.Now.AddYears(-50);

        public EdiTestFileBuilder(EdiPartner partner, EdiMessage transaction)
        {
            Partner = partner;
            Message = transaction;
            Random = new Random();
        }

        /// <summary>
        /// Picks how many times a node repeats. MaxOccurs 1 gives exactly 1, and a negative max is
        /// treated as 20. Otherwise the result comes from Random.Next(2, min(max, 20)), whose upper
        /// bound is exclusive, so max 5 yields 2 to 4 and max 2 yields 2.
        /// </summary>
        public int GetRandomOccurs(int max)
        {
            if (max == 1)
                return 1;

            max = max < 0 ? 20 : max;

            return Random.Next(2, Math.Min(max, 20));
        }

        /// <summary>
        /// The upper bound is exclusive, so length 3 gives max 999 and values from 0 to 998.
        /// </summary>
        public int GetRandomInt(int length)
        {
            var max = Convert.ToInt32(Math.Pow(10, length) - 1);

            return Random.Next(max);
        }

        public DateTime GetRandomDate()
        {
            // Random.Next(seconds) returns 0 to seconds - 1, so every date falls before
            // seedDateTime plus 18,250 days.
            return seedDateTime.AddSeconds(Random.Next(seconds));
        }

        public TimeSpan GetRandomTimeSpan()
        {
            // Reuses a random date and keeps only its time of day, so the span is always under 24
            // hours.
            return GetRandomDate().TimeOfDay;
        }

        /// <summary>
        /// Writes one interchange containing one functional group for Message.Transaction, plus
        /// count freshly generated messages; a count of 0 still writes the headers and trailers.
        /// Any failure, including one during option setup, is rethrown as TransferException with
        /// the original exception inside it.
        /// </summary>
        public void Build(string outputFile, int count)
        {
            try
            {
                var options = new EdiReaderWriterOptions(Partner.EdiDialectType.ToString());
                // The partner gets the same options instance that is handed to the writer below.
                Partner.SetOptions(options);
                using (var sequenceProcessor = new EdiSequenceProcessor(Partner, true))
                {
                    // Initialize runs before the WriteStart calls below draw control numbers from
                    // this processor.
                    sequenceProcessor.Initialize();
                    using var stream = new StreamWriter(outputFile);
                    // The writer gets a null flow context. It is declared after the stream, so it
                    // is disposed before the stream when the block ends.
                    using var writer = new EdiWriter(stream, options, sequenceProcessor, null);

                    writer.WriteStartInterchange();
                    // The group header is built after the interchange header, because the writer
                    // fills the group header from the stored interchange header.
                    writer.WriteStartFunctionGroup(Message.Transaction);
                    for (var i = 0; i < count; i++)
                    {
                        //start transaction/message
                        var messageObject = Build(Message);
                        // Each message is a new random tree, so the messages in one file differ.
                        WriteMessage(writer, messageObject);
                    }

                    writer.WriteEndFunctionGroup();
                    writer.WriteEndInterchange();
                }
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// The transaction identifier is read from the message object's own meta, not from the
        /// Message field.
        /// </summary>
        private void WriteMessage(EdiWriter writer, EdiMessageObject message)
        {
            var meta = (EdiMessage)message.Meta;
            writer.WriteTransaction(message, meta.Transaction);
        }

        /// <summary>
        ///     Build an EdiGroup based on provided mapping
        /// </summary>
        public EdiMessageObject Build(EdiMessage messageMeta)
        {
            var obj = new EdiMessageObject(messageMeta);
            // Only the top-level nodes are visited here; each node's repetition and nesting happen
            // inside Build(parent, node).
            foreach (EdiNodeMeta node in messageMeta.Nodes) Build(obj, node);
            return obj;
        }

        /// <summary>
        /// Creates GetRandomOccurs(node.MaxOccurs) instances of node under parent. Segments, groups
        /// and composite elements become new child objects, and simple elements store a value
        /// directly. A node type that matches none of the cases is passed over without error.
        /// </summary>
        private void Build(CDataObject parent, EdiBase node)
        {
            var maxOccurs = GetRandomOccurs(node.MaxOccurs);

            for (var i = 0; i < maxOccurs; i++)
            {
                switch (node)
                {
                    case EdiSegmentRef segmentRef:
                    {
                        var segment = BuildSegment(parent, segmentRef);
                        AddToParent(parent, segment);
                        break;
                    }
                    case EdiGroup group:
                    {
                        var innerGroup = BuildGroup(parent, group);
                        AddToParent(parent, innerGroup);
                        break;
                    }
                    case EdiElementRef:
                        SetElementValue(parent, node);
                        break;
                    case EdiCompositeElementRef elementRef:
                        SetCompositeElementValue(parent, elementRef);
                        break;
                }
            }
        }

        private void SetElementValue(CDataObject parent, EdiBase node)
        {
            var elementRef = (EdiElementRef)node;
            var value = GetElementValue(parent, elementRef);
            // A repeating element gets one wrapper object per occurrence, with the value in slot
            // 0, appended to the parent's list. A single element writes into the parent's value
            // slot at IndexInOwnCollection.
            if (elementRef.IsCollection)
            {
                var repeatingElement = new CDataObject(elementRef.MultiInstanceMeta);
                repeatingElement.SetValue(0, value);
                parent.Children[node.IndexInOwnCollection].Add(repeatingElement);
            }
            else
            {
                parent.SetValue(node.IndexInOwnCollection, value);
            }
        }

        private void SetCompositeElementValue(CDataObject parent, EdiCompositeElementRef elementRef)
        {
            var child = new CDataObject(elementRef);
            foreach (EdiBase node in elementRef.Nodes) Build(child, node);

            AddToParent(parent, child);
        }

        /// <summary>
        /// The element's DataType decides which generator runs. The integer and decimal generators
        /// can return null, which leaves the element empty. Any DataType not listed throws
        /// ArgumentOutOfRangeException and aborts the build.
        /// </summary>
        private object GetElementValue(CDataObject parent, EdiElementRef elementRef)
        {
            //determine value type and calculate accordingly
            object value;
            switch (elementRef.DataType)
            {
                case DataType.Integer:
                    value = GetRandomInt(elementRef);
                    break;
                case DataType.Decimal:
                    value = GetRandomReal(elementRef);
                    break;
                case DataType.String:
                    value = GetRandomString(elementRef);
                    break;
                case DataType.Boolean:
                    value = Random.Next(2) == 1;
                    break;
                case DataType.Date:
                    value = GetRandomDate();
                    break;
                case DataType.Time:
                    value = GetRandomTimeSpan();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return value;
        }

        private object GetRandomString(EdiElementRef elementRef)
        {
            // An element with a code list always gets one of the code names, picked uniformly, and
            // its length limits are not applied.
            if (elementRef.Element.Codes.Count > 0)
            {
                var index = Random.Next(elementRef.Element.Codes.Count);
                return elementRef.Element.Codes[index].Name;
            }

            return GetRandomString(elementRef, elementRef.Element.MinLength, elementRef.Element.MaxLength);
        }

        /// <summary>
        /// The target length is drawn from minLength to maxLength - 1. A word is added only while
        /// the text plus a separator plus the word stays within maxLength. For example, with
        /// maxLength 8 and an empty builder, a 6-letter word passes (0+6+1=7), but a following
        /// 3-letter word fails (6+3+1=10) and ends the loop. A short result is then padded with 'f'
        /// up to minLength.
        /// </summary>
        private object GetRandomString(EdiElementRef elementRef, int minLength, int maxLength)
        {
            var length = Random.Next(minLength, maxLength);
            var builder = new StringBuilder(length);
            //start name if length allows
            if (maxLength >= 10) builder.Append($"{elementRef.Name} ");
            //build value out of words
            while (builder.Length < length)
            {
                var word = GetRandomAlpha(2, 10);
                if (builder.Length + word.Length + 1 > maxLength)
                    break;

                if (builder.Length != 0) builder.Append(' ');

                builder.Append(word);
            }

            //pad to minimum
            while (builder.Length < minLength)
                builder.Append('f');

            return builder.ToString();
        }

        public string GetRandomAlpha(int minLength, int maxLength)
        {
            // The upper bound is exclusive, so GetRandomAlpha(2, 10) gives words of 2 to 9
            // letters.
            var length = Random.Next(minLength, maxLength);
            var builder = new StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                // Codes 97 to 122 are 'a' to 'z', and only the first character is upper-cased.
                var c = Random.Next(97, 123);
                builder.Append(builder.Length == 0 ? char.ToUpper((char)c) : (char)c);
            }

            return builder.ToString();
        }

        /// <summary>
        /// The result is an integer scaled by 10^ImpliedDecimalPlaces. With 2 places, NextDouble
        /// 0.0345 gives 0.0345 × 100 × 100 = 345. Zero returns null. Any other value is multiplied
        /// by 10 until it has at least MinLength digits, so 345 with MinLength 5 becomes 34500.
        /// </summary>
        private object GetRandomReal(EdiElementRef elementRef)
        {
            var precission = elementRef.Element.ImpliedDecimalPlaces;
            var value = Convert.ToInt64(Random.NextDouble() * 100 * Math.Pow(10, precission));
            if (value == 0) return null;

            while (value.ToString().Length < elementRef.Element.MinLength) value *= 10;

            return value;
        }

        /// <summary>
        /// min and max are 10^n - 1, with n capped at 3 and 7. For example, MinLength 2 and
        /// MaxLength 5 give 99 and 99999. Either bound is negative only for a negative length, and
        /// then the method returns null.
        /// </summary>
        private object GetRandomInt(EdiElementRef elementRef)
        {
            //limit length random values because output is in all code written 
            var min = Convert.ToInt32(Math.Pow(10, Math.Min(3, elementRef.Element.MinLength)) - 1);
            var max = Convert.ToInt32(Math.Pow(10, Math.Min(elementRef.Element.MaxLength, 7)) - 1);
            if (max < 0 || min < 0) return null;

            // The bounds work out to at most 2 and 8, so the value is 0 to 7 before it is widened
            // toward MaxLength digits below, stopping before it would overflow an int; 0 gives null.
            var value = Random.Next(Math.Min(min, 2), Math.Min(max, 8));
            if (value == 0) return null;

            while (value.ToString().Length < elementRef.Element.MaxLength && value <= int.MaxValue / 10) value *= 10;

            // Example: with MaxLength 5, a drawn 4 becomes 40, 400, 4000 and then 40000, where it
            // stops at five digits.
            return value;
        }

        /// <summary>
        /// Collection nodes are appended to the list slot at IndexInOwnCollection; single nodes are
        /// stored as the referenced object in that slot.
        /// </summary>
        private void AddToParent(CDataObject parent, CDataObject obj)
        {
            var node = (EdiNodeMeta)obj.Meta;

            if (node.IsCollection)
                parent.Children[node.IndexInOwnCollection].Add(obj);
            else
                parent.SetReferenced(obj, node.IndexInOwnCollection);
        }


        /// <summary>
        /// Builds a fresh object for the segment and recursively fills its element nodes; the
        /// caller attaches the result through AddToParent.
        /// </summary>
        private CDataObject BuildSegment(CDataObject parent, EdiSegmentRef segmentRef)
        {
            var obj = new CDataObject(segmentRef);
            foreach (EdiBase child in segmentRef.Nodes) Build(obj, child);
            return obj;
        }

        /// <summary>
        /// Works like BuildSegment for a group: each nested node is built into the new object, with
        /// its own random repeat count.
        /// </summary>
        private CDataObject BuildGroup(CDataObject parent, EdiComposite group)
        {
            var obj = new CDataObject(group);
            foreach (EdiNodeMeta node in group.Nodes) Build(obj, node);
            return obj;
        }
    }
}
