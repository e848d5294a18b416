/*
 * Parses EDI text into an object tree that follows an EdiMessage definition. Each delimited line
 * is matched against the definition's nodes from the current position onward, by segment name and,
 * where the definition sets one, by a loop qualifier value. Reaching a segment inside nested
 * groups creates the group records along the way and saves the outer positions on LocationStack. A
 * line that fits nowhere at the current level pops back out to a saved position and retries, and a
 * line that fits at no level is kept in InvalidSegments. LocationStack is instance state cleared
 * at each Parse, so one parser runs one parse at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Edi;
using Nito.Collections;

namespace Selmerel.Transfer
{
    internal class EdiTextParser
    {
        private readonly IFlowRuntimeContext Context;
        private readonly EdiMessage Message;
        private readonly EdiReaderWriterOptions Options;
        /// <summary>
        /// Holds the outer positions to return to when a line does not fit in the current group.
        /// AddLocationsToStack pushes them and Parse pops them.
        /// </summary>
        private readonly Stack<EdiLocation> LocationStack = new Stack<EdiLocation>();

        public EdiTextParser(
            EdiMessage message,
            EdiReaderWriterOptions options,
            IFlowRuntimeContext context)
        {
            Message = message;
            Options = options;
            Context = context;
        }

        public RecordObject Parse(string messageText)
        {
            var stringReader = new StringReader(messageText);
            var obj = Parse(stringReader);
            return obj;
        }


        public EdiMessageObject Parse(TextReader stringReader)
        {
            var csvReader = new DelimitedLineReader(stringReader, Options);
            var message = Parse(csvReader);
            return message;
        }

        /// <summary>
        /// For each line, the inner loop tries the current location and then each saved outer
        /// location in turn. A match moves the location. If the stack runs out, the line is
        /// recorded as invalid and the location stays at the outermost position popped, so later
        /// lines are searched from there.
        /// </summary>
        public EdiMessageObject Parse(IEnumerable<DelimitedLine> lines)
        {
            var message = new EdiMessageObject(Message);
            var location = new EdiLocation(message);
            LocationStack.Clear();

            foreach (var line in lines)
                while (true)
                {
                    var newLocation = ProcessSegment(line, location);
                    if (newLocation != null)
                    {
                        location = newLocation;
                        break;
                    }

                    if (LocationStack.Count == 0)
                    {
                        message.InvalidSegments.Add(line);
                        break;
                    }

                    location = LocationStack.Pop();
                }

            return message;
        }

        /// <summary>
        /// Scans the current composite's nodes from SegmentIndex on, so definition order is
        /// enforced and earlier nodes at this level are not revisited. A nested composite is
        /// searched for a matching segment. When one is found, the intermediate records already
        /// exist, and the call recurses from index 0 of the innermost record to add the segment.
        /// Returns null when nothing from start onward matches.
        /// </summary>
        private EdiLocation ProcessSegment(DelimitedLine line, EdiLocation location)
        {
            var currentNode = (EdiComposite)location.Object.Meta;
            var start = location.SegmentIndex;

            for (var i = start; i < currentNode.Nodes.Count; i++)
            {
                var child = currentNode.Nodes[i] as EdiNodeMeta;
                if (child is EdiComposite composite)
                {
                    //loop until child level matches segment
                    var match = FindMatchingDescendent(line, composite, new Deque<(EdiComposite, int)>(), location);
                    // A new deque is made for each composite tried, so levels left over from a
                    // failed search are dropped.
                    if (match != null)
                        return ProcessSegment(line, new EdiLocation(match));
                }
                else if (IsMatchingSegment(line, child))
                {
                    return AddSegment(location.Object, line, child as EdiSegmentRef);
                }
            }

            return null;
        }

        /// <summary>
        /// Collection nodes are appended to their list slot; single nodes become the referenced
        /// object at IndexInOwnCollection.
        /// </summary>
        private void AddToParent(RecordObject parent, IDataObject child)
        {
            var meta = (EdiNodeMeta)child.Meta;

            if (meta.IsCollection)
                parent.Children[meta.IndexInOwnCollection].Add(child);
            else
                parent.SetReferenced(child, meta.IndexInOwnCollection);
        }

        /// <summary>
        ///     Adds composite loop intermidiate levels matching to the current segment line
        /// </summary>
        /// <param name="line">Current EdiSgement line</param>
        /// <param name="composite">Each Composite level</param>
        /// <param name="deque">temp collection to keep track of added levels</param>
        /// <param name="current">Current location in tree</param>
        /// <returns></returns>
        private RecordObject FindMatchingDescendent(DelimitedLine line, EdiComposite composite,
            Deque<(EdiComposite, int)> deque,
            EdiLocation current)
        {
            // Each level records the index its parent should resume at once this group is left.
            // Entries are kept innermost at the front.
            deque.AddToFront((composite, GetEdiLocationIndex(composite)));

            foreach (EdiNodeMeta node in composite.Nodes)
                if (node is EdiComposite comp)
                {
                    var match = FindMatchingDescendent(line, comp, deque, current);
                    if (match != null) return match;

                    // The failed child added its own entry in its recursive call. Removing from
                    // the front drops exactly that entry, so the deque again matches the current
                    // path.
                    deque.RemoveFromFront();
                }
                else
                {
                    if (IsMatchingSegment(line, node)) return AddLocationsToStack(deque, current);
                }

            return null;
        }

        /// <summary>
        ///     Adds to intermediate composite levels in tree based on the deque stored from recursion
        /// </summary>
        /// <param name="deque">temp collection to keep track of added levels</param>
        /// <param name="current">Current location in tree</param>
        private RecordObject AddLocationsToStack(Deque<(EdiComposite, int)> deque, EdiLocation current)
        {
            // Entries are taken from the back, outermost first. For composite A holding B holding
            // the matched segment, the deque is [B, A]. A's record is created under current and
            // (current, index of A) is pushed. Then B's record is created under A's record with
            // (A's record, index of B) pushed, and B's record is returned.
            while (deque.Count > 0)
            {
                var (composite, index) = deque.RemoveFromBack();
                // The pushed index comes from GetEdiLocationIndex, so after leaving the group the
                // parser can enter a repeating group again but moves past a single one.
                LocationStack.Push(new EdiLocation(current.Object, index));
                RecordObject child = new RecordObject(composite, Context);
                AddToParent(current.Object, child);
                current = new EdiLocation(child);
            }

            return current.Object;
        }

        /// <summary>
        /// Attaches the parsed segment and returns where the next search starts.
        /// </summary>
        private EdiLocation AddSegment(RecordObject parent, DelimitedLine line, EdiSegmentRef ediSegment)
        {
            var currentNode = (EdiComposite)parent.Meta;

            var child = new EdiSegmentObject(ediSegment, line, Options.DialectProvider, Context);

            // When the first segment of a repeating group arrives and slot 0 is already filled,
            // the next instance of the group begins. A sibling record for the same composite is
            // created under the current record's parent, and the location moves into that new
            // record.
            if (ediSegment.Index == 0
                && currentNode.IsCollection
                && !parent.IsReferencedNull(0))
            {
                //new instance of group. add parent
                var newGroup = new RecordObject(currentNode, Context);
                AddToParent(parent.Parent as RecordObject, newGroup);
                AddToParent(newGroup, child);
                return new EdiLocation(newGroup, GetEdiLocationIndex(ediSegment));
            }

            AddToParent(parent, child);
            return new EdiLocation(parent, GetEdiLocationIndex(ediSegment));
        }

        /// <summary>
        /// Repeating nodes keep the search at their own index so a repeat can match again; single
        /// nodes move one past. A single segment at Index 3 resumes at 4, while a repeating one
        /// resumes at 3.
        /// </summary>
        private int GetEdiLocationIndex(EdiNodeMeta nodeMeta)
        {
            return nodeMeta.IsCollection ? nodeMeta.Index : nodeMeta.Index + 1;
        }

        /// <summary>
        /// The line's first field must equal the segment's DictionaryItemName. Without a loop
        /// qualifier (blank LoopElementValue or negative LoopElementIndex), the name alone decides.
        /// Otherwise, field LoopElementIndex of the line must also match the qualifier, which tells
        /// apart same-named segments in different loops.
        /// </summary>
        public bool IsMatchingSegment(DelimitedLine line, EdiNodeMeta currentNode)
        {
            if (currentNode is not EdiSegmentRef || ((EdiSegmentRef)currentNode).DictionaryItemName != line.FirstField)
                return false;

            var segmentRef = (EdiSegmentRef)currentNode;
            if (string.IsNullOrWhiteSpace(segmentRef.LoopElementValue) || segmentRef.LoopElementIndex < 0)
                return true;

            var value = line.GetValueSafe(segmentRef.LoopElementIndex);
            return ValueMatchesLoopValueOptions(segmentRef.LoopElementValue, value);
        }

        /// <summary>
        /// A blank value never matches. A list separated by ',' or '|' is split and checked part by
        /// part, so "BY|ST" accepts "ST". Any other setting needs exact equality.
        /// </summary>
        public static bool ValueMatchesLoopValueOptions(string loopElementValues, string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return false;

            if (loopElementValues.ContainsAnyChar(',', '|'))
            {
                var values = loopElementValues.Split(',', '|');
                return values.AreAnyEqual(value);
            }

            if (value == loopElementValues) return true;

            return false;
        }

        /// <summary>
        /// A position in the tree: the record being filled, and the index in its composite's Nodes
        /// where the next search starts.
        /// </summary>
        private class EdiLocation
        {
            public readonly RecordObject Object;
            public readonly int SegmentIndex;

            public EdiLocation(RecordObject obj, int index = 0)
            {
                Object = obj;
                SegmentIndex = index;
            }
        }
    }
}
