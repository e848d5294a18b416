/*
 * Builds the envelope tree for an EDI interchange: an interchange holds functional groups, and a
 * functional group holds transaction messages. Both pull their children from a shared
 * EdiSegmentReader. When the reader is previewing, each constructor drains its child sequence once
 * and stores the results in Children[0], so later enumerations replay that list. Otherwise each
 * enumeration reads on from the reader. Header and trailer segments are stored as referenced
 * segment objects in slots 0 and 1. A separate record combines a finished interchange with a list
 * of error records.
 */
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Base for envelope records whose Meta.Referenced slot 0 holds the header segment reference
    /// and slot 1 the trailer reference.
    /// </summary>
    internal class EdiEnvelopeItem : RecordObject
    {
        internal readonly EdiSegmentReader Reader;

        public EdiEnvelopeItem(EdiComposite meta, EdiSegmentReader reader)
            : base(meta)
        {
            Reader = reader;
        }

        protected void SetSegment(DelimitedLine line, int index = 0)
        {
            // Meta.Referenced[index] must be an EdiSegmentRef, or this cast throws.
            var referenced = (EdiSegmentRef)Meta.Referenced[index];
            EdiSegmentObject segObj = new EdiSegmentObject(referenced, line, Reader.Provider, null);
            SetReferenced(segObj, index);
        }

        internal void SetTrailerSegment(DelimitedLine line)
        {
            SetSegment(line, 1);
        }
    }

    internal class EdiInterchange : EdiEnvelopeItem
    {
        public EdiInterchange(EdiComposite meta, DelimitedLine line, EdiSegmentReader reader)
            : base(meta, reader)
        {
            // The loop body is empty because enumerating with fillList true is done only to read
            // and cache every child in advance.
            if (reader.IsPreviewing)
            {
                // load everything in advance
                foreach (var fg in GetChild(0, true))
                {
                }
            }

            SetSegment(line, 0);
        }

        public override IEnumerable GetChild(int childIndex)
        {
            return GetChild(childIndex, false);
        }

        private IEnumerable GetChild(int childIndex, bool fillList)
        {
            var children = Children[childIndex];

            // In preview mode the constructor has already filled the list, so enumeration replays
            // it instead of reading again.
            if (Reader.IsPreviewing && !fillList)
            {
                foreach (RecordObject fg in children)
                {
                    yield return fg;
                }

                yield break;
            }

            RecordObject functionalGroup;
            // Reads until the reader returns null. Each item gets this object as parent before it
            // is handed out.
            while ((functionalGroup = Reader.ReadNextFunctionalGroup()) != null)
            {
                functionalGroup.Parent = this;

                if (Reader.IsPreviewing)
                {
                    children.Add(functionalGroup);
                }

                yield return functionalGroup;
            }
        }
    }


    internal class EdiSourceFileInterchangeAndErrors : RecordObject
    {
        /// <summary>
        /// Rebuilds an interchange under the file-with-errors meta. The header and trailer
        /// references are copied into slots 0 and 1. The interchange's functional groups become
        /// Children[0], with this object as their parent, and each error record is appended to
        /// Children[1].
        /// </summary>
        public EdiSourceFileInterchangeAndErrors(EdiFileWithErrorMeta meta, EdiInterchange interchange, List<RecordObject> errors)
                                                                                                                                : base(meta)
        {
            SetReferenced(interchange.Referenced[0], 0);

            var children = interchange.Children[0];
            foreach (RecordObject child in children)
            {
                child.Parent = this;
            }

            this.Children[0] = children;

            // interchange tail line
            SetReferenced(interchange.Referenced[1], 1);

            // One localized message is added when at least one error record is supplied, however
            // many there are.
            if (errors.Count > 0)
            {
                Messages.Add(Selmerel.Localization.Localizable.Messages.EDITransactionHasErrors.Text);
            }

            // see if there are any invalid transactions - just add those not the transactions sets and below
            foreach (var fg in errors)
            {
                Children[1].Add(fg);
                fg.Parent = this;
            }
        }
    }

    internal class EdiFunctionGroup : EdiEnvelopeItem
    {
        public EdiFunctionGroup(EdiComposite meta, DelimitedLine line, EdiSegmentReader reader)
            : base(meta, reader)
        {
            if (line != null)
            {
                SetSegment(line, 0);
            }

            if (reader.IsPreviewing)
            {
                // load everything in advance
                foreach (var fg in GetChild(0, true))
                {
                }
            }
        }

        public override IEnumerable GetChild(int childIndex)
        {
            return GetChild(childIndex, false);
        }

        private IEnumerable GetChild(int childIndex, bool fillList)
        {
            var children = Children[childIndex];

            if (Reader.IsPreviewing && !fillList)
            {
                foreach (RecordObject msg in children)
                {
                    yield return msg;
                }

                yield break;
            }

            RecordObject transaction;
            while ((transaction = Reader.ReadNextMessage()) != null)
            {
                transaction.Parent = this;

                if (Reader.IsPreviewing)
                {
                    children.Add(transaction);
                }

                yield return transaction;
            }
        }
    }
}
