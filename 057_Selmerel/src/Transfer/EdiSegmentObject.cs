/*
 * Holds one EDI segment as a record whose values follow the segment metadata. Building it from a
 * DelimitedLine walks the line's values, where position 0 is the segment id and element i sits at
 * position i+1. It fills simple elements, repeated elements, composites and nested sub-composites.
 * Each value is converted through the dialect provider, and when conversion fails the raw text is
 * kept and a message is logged. GetRawValue reads straight from the stored line rather than from
 * the parsed record.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Edi;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    public class EdiSegmentObject : RecordObject
    {
        public readonly DelimitedLine Line;
        public readonly IEdiDialectProvider Provider;

        /// <summary>
        /// Line and Provider are assigned before SetSegmentData runs, because parsing reads the
        /// provider's separators and converter.
        /// </summary>
        public EdiSegmentObject(IMetaObject meta, DelimitedLine line, IEdiDialectProvider provider, IFlowRuntimeContext context)
            : base(meta, context)
        {
            Line = line;
            Provider = provider;

            if (line != null)
            {
                SetSegmentData(line);
            }
        }

        /// <summary>
        /// Creates a segment with no source line, so Line stays null and GetRawValue returns null.
        /// </summary>
        public EdiSegmentObject(IMetaObject meta, IEdiDialectProvider provider, IFlowRuntimeContext context)
            : base(meta, context)
        {
            Provider = provider;
        }

        public EdiSegmentRef SegmentMeta
        {
            get { return (EdiSegmentRef)Meta; }
        }

        public string SegmentId
        {
            get { return SegmentMeta.Segment.Name; }
        }

        /// <summary>
        /// Read from the stored line. EdiNodeReader numbers the lines of each node from 0.
        /// </summary>
        public int PositionInTransaction
        {
            get
            {

                return Line.PositionInTransaction;
            }
        }

        /// <summary>
        /// Returns the untyped text of one element, or null when the line, position, repetition or
        /// component is missing or blank. Example: with compositeContainer.Index 2, elementIndex 1
        /// and repitition 0, the code takes Values[3], splits it by the repetition separator and
        /// keeps the first part. It then splits that part by the component separator and returns
        /// the second piece.
        /// </summary>
        public string GetRawValue(int elementIndex, EdiCompositeElementRef compositeContainer = null, int repitition = -1, EdiCompositeElementRef subCompElementRef = null)
        {
            if (Line == null)
            {
                return null;
            }

            // For a composite, its own index is the position in the line and elementIndex picks
            // the component within it.
            var position = compositeContainer?.Index ?? elementIndex;

            // Values[0] is the segment id, so element position p is stored at p + 1.
            if (position + 1 >= Line.Values.Count)
            {
                return null;
            }

            var value = Line.Values[position + 1];

            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // A negative repitition uses the whole element text without splitting it into
            // repetitions.
            if (repitition >= 0)
            {
                var repetitions = BreakElementRepetitions(value);

                if (repitition >= repetitions.Length)
                {
                    return null;
                }

                value = repetitions[repitition];
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            if (compositeContainer == null)
            {
                return value;
            }

            // let's break composite values
            var compositeValues = BreakCompositeValues(value);

            // With a sub-composite, its Index picks the component, and elementIndex then picks
            // within that component's sub-components.
            if (subCompElementRef != null)
            {
                if (subCompElementRef.Index >= compositeValues.Length)
                {
                    return null;
                }

                value = compositeValues[subCompElementRef.Index];

                // sub composite data
                compositeValues = BreakSubCompositeValues(value);
            }

            if (elementIndex >= compositeValues.Length)
            {
                return null;
            }

            value = compositeValues[elementIndex];

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Meta may be a segment reference or the segment itself. Nodes are filled in order until
        /// the line runs out of values, so trailing elements that are absent from the line stay
        /// unset.
        /// </summary>
        private void SetSegmentData(DelimitedLine line)
        {
            var segment = Meta is EdiSegmentRef segmentRef ? ((EdiSegmentRef)Meta).Segment : (EdiSegment)Meta;

            for (var i = 0; i < segment.Nodes.Count; i++)
            {
                if (i + 1 >= line.Values.Count)
                {
                    break;
                }

                var value = line.Values[i + 1];
                
                // Simple elements go through SetElementData, which also handles repetition. Any
                // other node is treated as a composite.
                if (segment.Nodes[i] is EdiElementRef element)
                {
                    SetElementData(this, element, value);
                }
                else if (value != null)
                {
                    SetCompositeData(segment, i, value);
                }
            }
        }

        /// <summary>
        /// A single composite becomes one CDataObject stored in the referenced slot at
        /// IndexInOwnCollection. A repeating composite is split by the repetition separator, with
        /// empty repetitions dropped, and each part becomes its own CDataObject added to the child
        /// list at that index.
        /// </summary>
        private void SetCompositeData(EdiSegment segment, int index, string value)
        {
            var compositeElementRef = (EdiCompositeElementRef)segment.Nodes[index];

            if (!compositeElementRef.IsCollection)
            {
                var compositeValues = BreakCompositeValues(value);
                var cdataObject = BuildCompositeObject(value, compositeElementRef);

                SetCompositeElementValues(cdataObject, compositeValues);

                BuildCompositeObject(value, compositeElementRef);
                SetReferenced(cdataObject, compositeElementRef.IndexInOwnCollection);
                return;
            }

            if (value == null)
            {
                return;
            }

            var allRepetions = value.Split(new[] { Provider.Options.RepetitionSeparator },
                StringSplitOptions.RemoveEmptyEntries);

            var refObjects = Children[compositeElementRef.IndexInOwnCollection];

            foreach (var repetiion in allRepetions.Select(repetition => BuildCompositeObject(repetition, compositeElementRef)))
            {
                refObjects.Add(repetiion);
            }
        }

        private CDataObject BuildCompositeObject(string data, EdiCompositeElementRef compositeElementRef)
        {
            var compositeValues = BreakCompositeValues(data);
            CDataObject cdataObject = new CDataObject(compositeElementRef);
            SetCompositeElementValues(cdataObject, compositeValues);
            return cdataObject;
        }

        /// <summary>
        /// The node count comes from Nodes when the meta supports a node sequence, and otherwise
        /// from Elements. Filling stops when either the nodes or the component values run out.
        /// Component values are stored without repetition splitting.
        /// </summary>
        private void SetCompositeElementValues(CDataObject referenced, string[] compositeValues)
        {
            var binaryOption = referenced.Meta is ISupportsNodeSequence node ? node.Nodes.Count : referenced.Meta.Elements.Count;

            for (var i = 0; i < binaryOption; i++)
            {
                if (i >= compositeValues.Length)
                {
                    break;
                }

                EdiBase eb = null;
                if (referenced.Meta is ISupportsNodeSequence supportsNodeSequence)
                {
                    eb = supportsNodeSequence.Nodes[i] as EdiBase;

                    if (eb is EdiCompositeElementRef compElement)
                    {
                        SetSubComponentValues(referenced, compElement, compositeValues[i]);
                    }
                    else if (eb is EdiElementRef element)
                    {
                        SetElementValue(referenced, element, element.IndexInOwnCollection, compositeValues[i]);
                    }
                }
                else
                {

                    eb = (EdiElementRef)referenced.Meta.Elements[i];

                    SetElementValue(referenced, (EdiElementRef)eb, eb.IndexInOwnCollection, compositeValues[i]);
                }
            }
        }

        /// <summary>
        /// Splits the value by the sub-component separator and stores a new record in the
        /// container's referenced slot. It then walks the nodes with i and the values with j. A
        /// simple element takes one value, while a nested composite takes up to its own node count,
        /// rejoined and parsed recursively. Example: nodes element, two-node composite, element and
        /// values a, b, c, d give a, then b and c rejoined for the composite, then d.
        /// </summary>
        private void SetSubComponentValues(CDataObject container, EdiCompositeElementRef elementRef, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var subCompositeValues = value.Split(new[] { Provider.Options.SubComponentSeparator }, StringSplitOptions.None);

            RecordObject subComposite = new RecordObject(elementRef);

            container.Referenced[elementRef.IndexInOwnCollection] = subComposite;

            for (int i = 0, j = 0; i < elementRef.Nodes.Count && j < subCompositeValues.Length; i++)
            {
                var cd = elementRef.Nodes[i];

                switch (cd)
                {
                    case EdiElementRef elem:

                        // sub element
                        SetElementData(subComposite, elem, subCompositeValues[j++]);
                        break;

                    case EdiCompositeElementRef subCompNode:

                        var totalToRetrieve = Math.Min(subCompNode.Nodes.Count, subCompositeValues.Length - j);

                        SetSubComponentValues(subComposite, subCompNode, string.Join(Provider.Options.SubComponentSeparator, subCompositeValues.SubArray(j, totalToRetrieve)));

                        j += totalToRetrieve;

                        break;
                }
            }
        }

        /// <summary>
        /// Blank values set nothing. A repeating element is split by the repetition separator with
        /// empty parts dropped. Each part becomes a record of MultiInstanceMeta that holds the
        /// value at index 0 and is appended to the container's child list.
        /// </summary>
        private void SetElementData(CDataObject container, EdiElementRef elementRef, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            if (elementRef.IsCollection)
            {
                var composite = (EdiNodeMeta)elementRef.MultiInstanceMeta;
                var refObjects = container.Children[elementRef.IndexInOwnCollection];
                var values = value.Split(new[] { Provider.Options.RepetitionSeparator }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var val in values)
                {
                    var rec = new RecordObject(composite);
                    SetElementValue(rec, elementRef, 0, val);
                    refObjects.Add(rec);
                }
            }
            else
            {
                SetElementValue(container, elementRef, elementRef.IndexInOwnCollection, value);
            }
        }

        /// <summary>
        /// The dialect provider converts the value for the element's type. On failure the raw
        /// string is still stored, and a reading message naming the element, its index and the
        /// expected type is added to the target's Messages.
        /// </summary>
        private void SetElementValue(CDataObject obj, EdiElementRef elementRef, int index, string value)
        {
            if (value == null)
            {
                return;
            }


            if (Provider.TryConvert(elementRef.Element, value, out var convertedValueOfValue))
            {
                obj.SetValue(index, convertedValueOfValue);
            }
            else
            {
                var message = string.Format(Strings.InvalidValueP0ForDataTypeP1, value, elementRef.Element.EdiDataType);
                LogMessageInfo logMessage = new LogMessageInfo(index, elementRef.Name, message, Strings.Reading);
                obj.Messages.Add(logMessage);

                obj.SetValue(index, value);
            }
        }

        private string[] BreakElementRepetitions(string value)
        {
            return value.Split(new[] { Provider.Options.RepetitionSeparator }, StringSplitOptions.None);
        }

        /// <summary>
        /// StringSplitOptions.None keeps empty parts so that positions stay aligned: splitting A,
        /// an empty part and C keeps C at index 2.
        /// </summary>
        private string[] BreakCompositeValues(string value)
        {
            return value.Split(new[] { Provider.Options.ComponentSeparator }, StringSplitOptions.None);
        }

        private string[] BreakSubCompositeValues(string value)
        {
            return value.Split(new[] { Provider.Options.SubComponentSeparator }, StringSplitOptions.None);
        }
    }
}
