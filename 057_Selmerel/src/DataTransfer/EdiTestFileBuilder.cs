/*
 * Generates EDI interchange files filled with random test data for one partner and one message
 * definition. Build(outputFile, count) configures the partner's reader/writer options and opens an
 * EdiWriter over the file. It then writes one interchange holding one functional group of count
 * transactions. Each transaction comes from a recursive walk of the message's node tree: every
 * node gets a random number of occurrences, segments, groups and composites become nested
 * CDataObjects, and elements get a random value chosen by data type. All randomness comes from the
 * single Random instance created with the builder.
 */
using System;
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    public class EdiTestFileBuilder
    {
        private readonly EdiMessage Message;
        private readonly EdiPartner Partner;
        private readonly Random Random;
        private readonly DateTime seedDateTime;
        /// <summary>
        /// 50 × 365 days is 1,576,800,000 seconds, which still fits the int range that Random.Next
        /// takes in GetRandomDate.
        /// </summary>
        private readonly int seconds = (int)TimeSpan.FromDays(50 * 365).TotalSeconds;

        public EdiTestFileBuilder(EdiPartner partner, EdiMessage transaction)
        {
            Partner = partner;
            Message = transaction;
            // Unseeded, so each builder instance yields different data; this one Random serves
            // every generator method below.
            Random = new Random();
            // Lower bound for generated dates. The range counts 365-day years, so dates run from
            // here to a few days short of construction time.
            seedDateTime = DateTime.Now.AddYears(-50);
        }

        /// <summary>
        /// Returns how often a node repeats: exactly 1 when max is 1, otherwise a value from 2 up
        /// to one less than the cap. A negative max counts as unbounded, and the cap is never above
        /// 20. Example: max 5 gives 2–4, and max -1 gives 2–19.
        /// </summary>
        public int GetRandomOccurs(int max)
        {
            if (max == 1) return 1;

            var maxVal = max < 0 ? 20 : max;
            return Random.Next(2, Math.Min(maxVal, 20));
        }

        /// <summary>
        /// Returns 0 up to 10^length - 2, because the bound of Random.Next is exclusive; length 3
        /// gives 0–998. Lengths above 9 overflow the Int32 conversion.
        /// </summary>
        public int GetRandomInt(int length)
        {
            var maxStr = Convert.ToInt32(Math.Pow(10, length) - 1);
            return Random.Next(maxStr);
        }

        public DateTime GetRandomDate()
        {
            return seedDateTime.AddSeconds(Random.Next(seconds));
        }

        public TimeSpan GetRandomTimeSpan()
        {
            // Draws a random date and keeps only its time-of-day part.
            return GetRandomDate().TimeOfDay;
        }

        /// <summary>
        /// Writes count random transactions into one functional group inside one interchange. Any
        /// failure is rethrown as TransferException, with the original as inner exception.
        /// </summary>
        public void Build(string outputFile, int count)
        {
            try
            {
                // Options are built from the partner's dialect name and set on the partner before
                // the processor and writer are created from it.
                var opts = new EdiReaderWriterOptions(Partner.EdiDialectType.ToString());
                Partner.SetOptions(opts);

                // The using declarations dispose writer, stream and processor in reverse order at
                // method end, after the interchange trailer is written.
                using var processor = new EdiSequenceProcessor(Partner, false);
                processor.Initialize();

                using var m_writerStream = new StreamWriter(outputFile);

                using var writer = new EdiWriter(m_writerStream, opts, processor, null);
                writer.WriteStartInterchange();
                writer.WriteStartFunctionGroup(Message.Transaction);

                for (var i = 0; i < count; i++)
                {
                    var message = Build(Message);
                    WriteMessage(writer, message);

                }
                writer.WriteEndFunctionGroup(-1);
                writer.WriteEndInterchange();
            }
            catch (Exception e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        private void WriteMessage(EdiWriter writer, EdiMessageObject message)
        {
            // The transaction code passed to the writer comes from the message metadata attached
            // to the object.
            var messageMeta = (EdiMessage)message.Meta;
            writer.WriteTransaction(message, messageMeta.Transaction);
        }

        /// <summary>
        /// Creates an empty message object and fills it from each top-level node definition; the
        /// recursive overload handles nested nodes.
        /// </summary>
        public EdiMessageObject Build(EdiMessage messageMeta)
        {
            var obj = new EdiMessageObject(messageMeta);
            foreach (EdiNodeMeta node in messageMeta.Nodes)
            {
                Build(obj, node);
            }

            return obj;
        }

        /// <summary>
        /// Generates GetRandomOccurs(node.MaxOccurs) instances of the node and attaches each to
        /// parent according to its kind; node types not matched below add nothing.
        /// </summary>
        private void Build(CDataObject parent, EdiBase node)
        {
            var occurs = GetRandomOccurs(node.MaxOccurs);
            for (var i = 0; i < occurs; i++)
            {
                if (node is EdiSegmentRef segmentRef)
                {
                    var segment = BuildSegment(parent, segmentRef);
                    AddToParent(parent, segment);
                }
                else if (node is EdiGroup group)
                {
                    var groupObject = BuildGroup(parent, group);
                    AddToParent(parent, groupObject);
                }
                else if (node is EdiElementRef elementRef)
                {
                    SetElementValue(parent, node);
                }
                else if (node is EdiCompositeElementRef composite)
                {
                    SetCompositeElementValue(parent, composite);
                }
            }
        }

        /// <summary>
        /// A collection element is wrapped in its own single-value object and appended to the
        /// parent's child list at the element's index. A single element is written straight into
        /// the parent's value slot.
        /// </summary>
        private void SetElementValue(CDataObject parent, EdiBase node)
        {
            var elementRef = (EdiElementRef)node;
            var val = GetElementValue(parent, elementRef);
            if (elementRef.IsCollection)
            {
                var arrayElement = new CDataObject(elementRef.MultiInstanceMeta);
                arrayElement.SetValue(0, val);
                parent.Children[node.IndexInOwnCollection].Add(arrayElement);
            }
            else
            {
                parent.SetValue(node.IndexInOwnCollection, val);
            }
        }

        /// <summary>
        /// Builds the composite as a child object, generates its sub-elements recursively, then
        /// attaches it the same way as segments and groups.
        /// </summary>
        private void SetCompositeElementValue(CDataObject parent, EdiCompositeElementRef elementRef)
        {
            var composite = new CDataObject(elementRef);
            foreach (EdiBase node in elementRef.Nodes)
            {
                Build(composite, node);
            }

            AddToParent(parent, composite);
        }

        /// <summary>
        /// Chooses the generator by data type. Decimal and Real share the implied-decimal integer
        /// generator, and any other type throws ArgumentOutOfRangeException.
        /// </summary>
        private object GetElementValue(CDataObject parent, EdiElementRef elementRef)
        {
            return elementRef.DataType switch
            {
                DataType.Integer => GetRandomInt(elementRef),
                DataType.Decimal => GetRandomReal(elementRef),
                DataType.Real => GetRandomReal(elementRef), // just return real instead
                DataType.String => GetRandomString(elementRef),
                DataType.Boolean => Random.Next(2) == 1,
                DataType.Date => GetRandomDate(),
                DataType.TimeSpan => GetRandomTimeSpan(),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        private object GetRandomString(EdiElementRef elementRef)
        {
            // When the element has a code list, the name of a random code is returned, so the
            // value is one the definition lists; free text is generated only when there are no
            // codes.
            if (elementRef.Element.Codes.Count > 0)
            {
                // pick from codes
                var codeIndex = Random.Next(elementRef.Element.Codes.Count);
                var code = elementRef.Element.Codes[codeIndex];
                return code.Name;
            }

            return GetRandomString(elementRef, elementRef.Element.MinLength, elementRef.Element.MaxLength);
        }

        /// <summary>
        /// Target length is minLength to maxLength - 1. Words are appended until that length is
        /// reached, but no word may push the text plus its separator past maxLength; the result is
        /// then padded with 'f' up to minLength. Example: min 1, max 5 and a first word of 6
        /// letters: 0 + 6 + 1 &gt; 5 ends the loop, and the result is "f".
        /// </summary>
        private object GetRandomString(EdiElementRef elementRef, int minLength, int maxLength)
        {
            var length = Random.Next(minLength, maxLength);
            var sb = new StringBuilder(length);
            // Fields allowing 10 or more characters start with the element name as their first
            // word.
            if (maxLength >= 10)
            { 
                sb.Append($"{elementRef.Name} ");
            }

            while (sb.Length < length)
            {
                var str = GetRandomAlpha(2, 10);
                if (sb.Length + str.Length + 1 > maxLength)
                    break;
                if (sb.Length != 0) sb.Append(' ');
                sb.Append(str);
            }

            while (sb.Length < minLength)
                sb.Append('f');

            return sb.ToString();
        }

        /// <summary>
        /// Returns minLength to maxLength - 1 letters a–z, with the first one upper-case. 'z' + 1
        /// is needed because the upper bound of Random.Next is exclusive.
        /// </summary>
        public string GetRandomAlpha(int minLength, int maxLength)
        {
            var length = Random.Next(minLength, maxLength);
            var sb = new StringBuilder(length);
            for (var i = 0; i < length; i++)
            {
                var code = Random.Next('a', 'z' + 1);
                var ch = sb.Length == 0 ? char.ToUpper((char)code) : (char)code;
                sb.Append(ch);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Produces an integer from 0 to 100 × 10^p for p implied decimal places; p = 2 with
        /// NextDouble 0.4567 gives 4567. Zero becomes null. The value is multiplied by 10 until it
        /// has at least MinLength digits, so 45 with MinLength 4 becomes 4500.
        /// </summary>
        private object GetRandomReal(EdiElementRef elementRef)
        {
            var precision = elementRef.Element.ImpliedDecimalPlaces;
            var real = Convert.ToInt64(Random.NextDouble() * 100 * Math.Pow(10, precision));
            if (real == 0)
                return null;

            while (real.ToString().Length < elementRef.Element.MinLength)
                real *= 10;

            return real;
        }

        /// <summary>
        /// Draws a small value and scales it to the element's maximum width. Example: MinLength 1
        /// and MaxLength 6 give min 9 and max 999999, so Random.Next(2, 8) returns 2–7, and 5 is
        /// scaled up to 500000. A zero draw, possible when MinLength is 0, yields null. The
        /// int.MaxValue / 10 check stops the scaling before it overflows.
        /// </summary>
        private object GetRandomInt(EdiElementRef elementRef)
        {
            var min = Convert.ToInt32(Math.Pow(10, Math.Min(3, elementRef.Element.MinLength)) - 1);
            var max = Convert.ToInt32(Math.Pow(10, Math.Min(elementRef.Element.MaxLength, 7)) - 1);
            if (max < 0 || min < 0)
                return null;

            var value = Random.Next(Math.Min(min, 2), Math.Min(max, 8));
            if (value == 0)
                return null;

            while (value.ToString().Length < elementRef.Element.MaxLength && value <= int.MaxValue / 10)
                value *= 10;

            return value;
        }

        /// <summary>
        /// Collection nodes are appended to the parent's child list at their index; single nodes
        /// are set as the referenced object in that slot.
        /// </summary>
        private void AddToParent(CDataObject parent, CDataObject obj)
        {
            var meta = (EdiNodeMeta)obj.Meta;
            if (meta.IsCollection)
            {
                parent.Children[meta.IndexInOwnCollection].Add(obj);
            }
            else
            {
                parent.SetReferenced(obj, meta.IndexInOwnCollection);
            }
        }

        /// <summary>
        /// Creates the segment object and generates each child node definition into it; the
        /// recursion ends at elements, which set values instead of creating nodes.
        /// </summary>
        private CDataObject BuildSegment(CDataObject parent, EdiSegmentRef segmentRef)
        {
            var @object = new CDataObject(segmentRef);

            foreach (EdiBase node in segmentRef.Nodes)
            {
                Build(@object, node);
            }

            return @object;
        }

        /// <summary>
        /// Same pattern as BuildSegment for a group: a new object whose child nodes are each
        /// generated recursively.
        /// </summary>
        private CDataObject BuildGroup(CDataObject parent, EdiComposite group)
        {
            var objGroup = new CDataObject(group);

            foreach (EdiNodeMeta node in group.Nodes)
            {
                Build(objGroup, node);
            }

            return objGroup;
        }
    }
}
