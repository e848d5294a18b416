/*
 * Validates an EDI stream against message definitions and produces one error record per
 * transaction set. The reader's nodes drive a small state machine. Interchange and
 * functional-group start and end nodes open and close CurrentInterchange and
 * CurrentFunctionalGroup. Each transaction node runs ProcessStart, ProcessTransaction and
 * ProcessEnd in that order, so header fields set by ProcessStart are ready for the message lookup.
 * ProcessTransaction parses the segments with the partner's message definition, then walks the
 * parsed tree through Validate, which checks loop and segment counts and passes each segment to
 * element, composite and condition checks. Subclasses supply header parsing and extra checks
 * through the virtual ProcessStart, ProcessEnd and Process hooks, and Stats collects accepted and
 * rejected counts.
 */
using Selmerel.Core;
using Selmerel.Edi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EdiDocumentOptions = Selmerel.Edi.EdiDocumentOptions;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The base ProcessStart for transaction sets does nothing, so a subclass must fill in at least
    /// TransactionSetIdentifierCode there; otherwise ProcessTransaction rejects every transaction
    /// set because its identifier is blank.
    /// </summary>
    public abstract class EdiValidator : ProcessorBase
    {
        /// <summary>
        /// Selects between the partner's inbound and outbound message lookup in ProcessTransaction,
        /// and names the direction in the no-mapping error text.
        /// </summary>
        protected readonly bool IsInboundDataFile;
        /// <summary>
        /// Running totals, updated as transaction sets are processed and as functional groups are
        /// closed by a trailer; groups closed implicitly at a new group header or at end of input
        /// are not counted here.
        /// </summary>
        public EdiValidatoinStats Stats = new EdiValidatoinStats();
        protected readonly EdiReaderWriterOptions Options;
        /// <summary>
        /// Set only when Build(string) catches a CPException.
        /// </summary>
        private bool WithError = false;

        /// <summary>
        /// The interchange open while the reader is inside it; a placeholder is created when a
        /// functional group starts without one.
        /// </summary>
        protected EdiInterchangeValid CurrentInterchange { get; set; }

        /// <summary>
        /// The open functional group; it is null between groups and is replaced by a placeholder
        /// when a transaction set arrives outside any group.
        /// </summary>
        protected EdiFunctionalGroupError CurrentFunctionalGroup;

        /// <summary>
        /// When the document options are transaction options, their MessageVersion is copied, so it
        /// overrides the version read from each transaction header.
        /// </summary>
        protected EdiValidator(EdiReaderWriterOptions options, bool isInboundDataFile = true)
        {
            this.Options = options;
            IsInboundDataFile = isInboundDataFile;

            if (options.DocumentOptions is EdiTransactionOptions transactionOptions)
            {
                this.MessageVersion = transactionOptions.MessageVersion;
            }
        }

        public string MessageVersion { get; set; }

        public IEdiDialectProvider Provider => Options.DialectProvider;
        public EdiValidationSettings Validations => Options.Validation;
        /// <summary>
        /// When set, Hl7Validator uses this value in place of the message code read from the
        /// header.
        /// </summary>
        public string TransactionID { get; internal set; }

        /// <summary>
        /// Adds one to the caller's index before reading from the line, so GetValueSafe(line, 8,
        /// ...) reads position 9 of the line.
        /// </summary>
        protected object GetValueSafe(DelimitedLine line, int index, Type type)
        {
            return line.GetValueSafe(index + 1, type);
        }

        /// <summary>
        /// Validates a whole file only for its side effects; the transaction sets produced are
        /// discarded.
        /// </summary>
        public void Build(string filePath)
        {
            try
            {
                // The using declaration disposes the reader when the method exits, including when
                // it throws.
                using var reader = CPStreamReader.Create(filePath, Options.Encoding, null);

                // The inner Build is a lazy iterator, so nothing is read until it is enumerated;
                // this empty loop drives it to the end of the file.
                foreach (var edivalid in Build(reader))
                {
                }
            }
            catch (CPException ex)
            {
                // Only CPException is wrapped in TransferException; any other exception passes
                // through unchanged and leaves WithError false.
                WithError = true;
                throw new TransferException(ex);
            }
        }

        /// <summary>
        /// Hook called once each time Build(TextReader) finishes: on normal completion, on an
        /// exception, or when the caller disposes the enumerator early.
        /// </summary>
        public virtual void SetCompleted(bool withError)
        {
        }

        /// <summary>
        /// Runs lazily: Initialize, the node reader and validation start on the first MoveNext, and
        /// each transaction set is yielded as soon as it is validated. If the caller stops early,
        /// the node reader is still disposed and SetCompleted still runs.
        /// </summary>
        public IEnumerable<EdiValidatedTransactionSet> Build(TextReader reader)
        {
            try
            {
                Initialize();

                using (var nodeReader = new EdiNodeReader(reader, Options))
                {
                    foreach (var ediValidatedTransactionSet in Build(nodeReader))
                    {
                        yield return ediValidatedTransactionSet;
                    }
                }
            }
            finally
            {
                SetCompleted(WithError);
            }
        }

        /// <summary>
        /// Reads nodes until Eof. Envelope nodes are handled through their first segment, and
        /// transaction nodes through their whole segment array.
        /// </summary>
        private IEnumerable<EdiValidatedTransactionSet> Build(EdiNodeReader reader)
        {
            while (true)
            {
                var type = reader.Read();
                if (type == EdiNodeType.Eof)
                    break;

                switch (type)
                {
                    case EdiNodeType.StartInterchange:
                        ProcessStartInterchange(reader.Segments[0]);
                        break;
                    case EdiNodeType.EndInterchange:
                        ProcessEndInterchange(reader.Segments[0]);
                        break;
                    case EdiNodeType.StartFunctionalGroup:
                        ProcessStartFunctionalGroup(reader.Segments[0]);
                        break;
                    case EdiNodeType.EndFunctionalGroup:
                        ProcessEndFunctionalGroup(reader.Segments[0]);
                        break;
                    case EdiNodeType.Transaction:
                        // A new error record for each transaction set: ProcessStart fills its
                        // header fields before ProcessTransaction reads them, and ProcessEnd sets
                        // its acknowledgement after validation.
                        var tsv = new EdiTransactionSetError();
                        ProcessStart(tsv, reader.Segments, CurrentFunctionalGroup);
                        var eachEDIResponse = ProcessTransaction(reader.Segments, tsv);
                        ProcessEnd(tsv, reader.Segments, CurrentFunctionalGroup);

                        // TransactionSet is null when the identifier was blank or no message
                        // definition was found.
                        yield return new EdiValidatedTransactionSet
                        {
                            ErrorInfo = tsv,
                            TransactionSet = eachEDIResponse

                        };
                        break;
                    case EdiNodeType.Invalid:
                        // ProcessInvalid throws, so an invalid node ends the enumeration with a
                        // TransferException and no further nodes are read.
                        ProcessInvalid(reader.Segments[0]);
                        break;
                    case EdiNodeType.Eof:
                        break;
                }
            }

            // At end of input, a group or interchange that is still open (no trailer, or a
            // placeholder) is finished with a null line; neither Stats nor the interchange's group
            // tallies are updated for it.
            if (CurrentFunctionalGroup != null)
                this.ProcessEnd(CurrentFunctionalGroup, null);

            if (CurrentInterchange != null)
                this.ProcessEnd(CurrentInterchange, null);
        }

        private void ProcessInvalid(DelimitedLine segment)
        {
            UnexpectedSegmentError(segment);
        }

        /// <summary>
        /// Resolves the message definition for the identifier, parses and validates the segments,
        /// runs the subclass hook, and then updates the accepted and rejected counters from the
        /// final error state.
        /// </summary>
        private EdiMessageObject ProcessTransaction(DelimitedLine[] segments, EdiTransactionSetError tsv)
        {
            var tId = tsv.TransactionSetIdentifierCode;
            // Version precedence: the configured MessageVersion first, then the version from the
            // header, then the options default.
            var version = this.MessageVersion ?? tsv.TransactionSetVersion ?? this.Options.Version;


            // A transaction set outside any group is counted against a placeholder group, so the
            // group counters below always have a target.
            if (CurrentFunctionalGroup == null)
            {
                CurrentFunctionalGroup = new EdiFunctionalGroupError() { IsPlaceHolder = true };
            }

            var partner = this.Options.Partner;

            EdiMessageObject ediParsedMessage = null;

            EdiMessage message = null;

            // A blank identifier rejects the transaction set outright: no lookup, no parsing, and
            // no not-supported error.
            if (string.IsNullOrWhiteSpace(tId))
            {
                tsv.TransactionSetAcknowledgementCode = EdiTransactionSetAcknowledgementCode.Rejected;
            }
            else if (!Options.Messages.TryGetValue(tId, out message))
            {
                // Without document options, the repository is CustomEdi when the partner has a
                // custom repository path and StandardEdi otherwise. Non-null document options must
                // be EdiTransactionOptions, because the cast throws for any other type.
                EdiRepositoryType type = Options.DocumentOptions == null ?
                    String.IsNullOrWhiteSpace(partner.CustomRepositoryPath) ? EdiRepositoryType.StandardEdi : EdiRepositoryType.CustomEdi
                    : ((EdiTransactionOptions)Options.DocumentOptions).RepositoryType;

                // An inbound file looks up the message by its incoming id; an outbound file looks
                // it up by its external id.
                message = IsInboundDataFile
                    ? partner.GetInboundMessageForIncomingId(tId, version, type)
                    : partner.GetOutboundMessageForExternalId(tId, version, type);

                // Stores the lookup result under the identifier, so later transaction sets with
                // the same id reuse it instead of asking the partner again.
                Options.Messages.TryAdd(tId, message);
            }

            // When there is no definition, a non-blank identifier is reported as not supported,
            // with detail naming the id, the direction and the version; nothing is parsed or
            // validated.
            if (message == null)
            {
                if (!string.IsNullOrWhiteSpace(tId))
                {
                    tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetNotSupported);
                    tsv.ErrorDetail = string.Format(Selmerel.Localization.Localizable.Messages.ThereIsNoMappingForTransactionSetP0AndVersionP2InEDIPartnerP1TransactionMap.Text,
                        tId, IsInboundDataFile ? Selmerel.Localization.Localizable.Strings.Inbound : Selmerel.Localization.Localizable.Strings.Outbound, version);
                }
            }
            else
            {
                tsv.Repository = message.Repository.ToString();

                var parser = new EdiTextParser(message, Options, Context);
                ediParsedMessage = parser.Parse(segments);

                // Unrecognized segments are reported before the structure check, so they come
                // first in SegmentErrors.
                ProcessUnrecognizedSegments(ediParsedMessage, tsv);
                Validate(ediParsedMessage, tsv);
            }

            // Counts every transaction set, including rejected and unmapped ones.
            CurrentFunctionalGroup.NumberOfTransactionSets++;
            Stats.TotalTransactionSets++;
            CurrentFunctionalGroup.IncludedTransactionSets++;

            // The subclass hook runs before the accepted or rejected decision, so any errors it
            // adds to tsv count toward rejection.
            this.Process(tsv, ediParsedMessage, segments, CurrentFunctionalGroup);

            if (tsv.HasErrors)
            {
                CurrentFunctionalGroup.NumberOfRejectedTransactionSets++;
                Stats.TransactionSetsRejected++;
            }
            else
            {
                CurrentFunctionalGroup.NumberOfAcceptedTransactionSets++;
                Stats.TransactionSetsAccepted++;
            }

            return ediParsedMessage;
        }

        /// <summary>
        /// Validates an object tree that was built elsewhere, outside the file pipeline, and
        /// returns a new error record.
        /// </summary>
        public EdiTransactionSetError Validate(CDataObject obj)
        {
            var tsv = new EdiTransactionSetError();

            Validate(obj, tsv);

            return tsv;
        }

        /// <summary>
        /// Recursive walk of an object against its metadata. Segment objects go to ProcessSegment;
        /// any other node recurses into each child defined in meta.Nodes.
        /// </summary>
        public void Validate(CDataObject obj, EdiTransactionSetError tsv)
        {
            // This cast runs before the segment test, so every object passed in must carry an
            // EdiNodeMeta.
            var meta = (EdiNodeMeta)obj.Meta;

            if (obj.Meta is EdiSegmentRef)
            {
                ProcessSegment((EdiSegmentObject)obj, tsv);
                return;
            }

            foreach (EdiNodeMeta node in meta.Nodes)
            {
                if (!node.IsCollection)
                {
                    // A null referenced child means the item is absent.
                    var template = obj.IsReferencedNull(node.IndexInOwnCollection) ? null : (CDataObject)obj.GetReferenced(node.IndexInOwnCollection);

                    // An absent item is an error only when the node is required or has a nonzero
                    // minimum; absent optional items are skipped without any error.
                    if (template == null && (node.MinOccurs != 0 || node.IsRequired))
                    {
                        RequiredItemMissing(tsv, node, meta, obj.Path?.ToString());
                    }

                    if (template != null)
                    {
                        Validate(template, tsv);
                    }
                }
                else
                {
                    // A collection is checked by count, and its items are validated only when the
                    // count is within bounds. Example: with MinOccurs 1, MaxOccurs 3 and four
                    // items, one TooManyItemsInCollection error is added and none of the four
                    // items is visited.
                    var list = (IList)obj.GetChild(node.IndexInOwnCollection);

                    // A MinOccurs of 0 skips the lower check, and a MaxOccurs of 0 or less skips
                    // the upper one.
                    if (node.MinOccurs != 0 && list.Count < node.MinOccurs)
                    {
                        NotEnoughItemsInCollection(tsv, node, list.Count, obj.Path?.ToString());
                    }
                    else if (node.MaxOccurs > 0 && list.Count > node.MaxOccurs)
                    {
                        TooManyItemsInCollection(tsv, node, list.Count, obj.Path?.ToString());
                    }
                    else
                    {
                        foreach (CDataObject tplItem in list)
                        {
                            Validate(tplItem, tsv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records an over-count for a loop, identified by its loop id, or for a repeated segment,
        /// identified by its segment name, unless ValidateMaxLoopCount is off. A node that is not a
        /// group must be an EdiSegmentRef here.
        /// </summary>
        private void TooManyItemsInCollection(EdiTransactionSetError tsv, EdiNodeMeta nodeMeta, int actualCount, string path)
        {
            if (!Validations.ValidateMaxLoopCount)
                return;

            var ev = new EdiSegmentError() { Path = path };

            if (nodeMeta is EdiGroup groupMeta)
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.ExceedsMaxLoopRepetition);
                ev.LoopIdentifierCode = groupMeta.LoopIdentifierCode;
            }
            else
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.ExceedsMaxAllowedRepetition);
                ev.SegmentIdCode = ((EdiSegmentRef)nodeMeta).Segment.Name;
            }

            ev.MaxAllowed = nodeMeta.MaxOccurs;
            ev.ActualCount = actualCount;
            tsv.SegmentErrors.Add(ev);
        }

        /// <summary>
        /// Works like TooManyItemsInCollection for the lower bound. It is gated by
        /// ValidateMinLoopCount and also records MinAllowed.
        /// </summary>
        private void NotEnoughItemsInCollection(EdiTransactionSetError tsv, EdiNodeMeta nodeMeta, int actualCount, string path)
        {
            if (!Validations.ValidateMinLoopCount)
                return;

            var ev = new EdiSegmentError() { Path = path };

            if (nodeMeta is EdiGroup groupMeta)
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.InsufficientOccurenceOfLoop);
                ev.LoopIdentifierCode = groupMeta.LoopIdentifierCode;
            }
            else
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.InsufficientOccurenceOfSegment);
                ev.SegmentIdCode = ((EdiSegmentRef)nodeMeta).Segment.Name;
            }

            ev.MinAllowed = nodeMeta.MinOccurs;
            ev.MaxAllowed = nodeMeta.MaxOccurs;
            ev.ActualCount = actualCount;
            tsv.SegmentErrors.Add(ev);
        }

        /// <summary>
        /// Gated by ValidateRequired. A missing segment is reported as MandatorySegmentMissing,
        /// with the enclosing loop id when the parent is a group; a missing loop is reported as an
        /// insufficient loop occurrence.
        /// </summary>
        private void RequiredItemMissing(EdiTransactionSetError tsv, EdiNodeMeta nodeMeta, EdiNodeMeta parent, string path)
        {
            if (!Options.Validation.ValidateRequired)
                return;

            var ev = new EdiSegmentError() { Path = path };
            if (nodeMeta is EdiSegmentRef segRef)
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.MandatorySegmentMissing);
                ev.SegmentIdCode = segRef.Segment.Name;
                if (parent is EdiGroup group)
                {
                    ev.LoopIdentifierCode = group.LoopIdentifierCode;
                }
            }
            else if (nodeMeta is EdiGroup grp)
            {
                ev.LoopIdentifierCode = grp.LoopIdentifierCode;
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.InsufficientOccurenceOfLoop);
            }

            tsv.SegmentErrors.Add(ev);
        }

        /// <summary>
        /// Turns each segment the parser could not place into an UnrecognizedSegmentId error that
        /// carries its id, its raw text and its positions in the transaction and in the file.
        /// </summary>
        private static void ProcessUnrecognizedSegments(EdiMessageObject messageObject, EdiTransactionSetError tsv)
        {
            foreach (DelimitedLine invalidSegment in messageObject.InvalidSegments)
            {
                var ev = new EdiSegmentError();
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.UnrecognizedSegmentId);
                ev.PositionInTransaction = invalidSegment.PositionInTransaction;
                ev.PositionInFile = invalidSegment.PositionInStream;
                ev.SegmentIdCode = invalidSegment.FirstField;
                ev.SegmentText = invalidSegment.RecordText.ToString();
                tsv.SegmentErrors.Add(ev);
            }
        }

        /// <summary>
        /// Handles a group trailer. UnexpectedSegmentError throws, so the steps below run only when
        /// a group is open.
        /// </summary>
        private void ProcessEndFunctionalGroup(DelimitedLine line)
        {
            if (CurrentFunctionalGroup == null)
            {
                UnexpectedSegmentError(line);
            }

            // ProcessEnd runs before the ErrorCodes check, so anything it records on the group
            // counts toward the accepted or rejected decision.
            ProcessEnd(CurrentFunctionalGroup, line);

            Stats.TotalFunctionalGroups++;

            // A group with any error code is rejected; the interchange tally is skipped when no
            // interchange is open.
            if (CurrentFunctionalGroup.ErrorCodes.Count > 0)
            {
                if ((CurrentInterchange != null))
                {
                    CurrentInterchange.NumberOfRejectedFunctionalGroups++;
                }

                Stats.FunctionalGroupsRejected++;
            }
            else
            {
                if ((CurrentInterchange != null))
                {
                    CurrentInterchange.NumberOfAcceptedFunctionalGroups++;
                }

                Stats.FunctionalGroupsAccepted++;
            }

            // Clearing the group lets the next transaction set that arrives outside a group get a
            // fresh placeholder.
            CurrentFunctionalGroup = null;
        }

        /// <summary>
        /// Throws instead of recording an error, so an unexpected envelope segment stops the whole
        /// run; the offset in the message is one-based.
        /// </summary>
        private static void UnexpectedSegmentError(DelimitedLine line)
        {
            throw new TransferException(string.Format(Selmerel.Localization.Localizable.Messages.UnexpectedSegmentFoundP0_SegmentOffsetP1.Text, line.RecordText, line.PositionInStream + 1));
        }

        /// <summary>
        /// A group header that arrives while a group is still open closes the old group implicitly
        /// with a null line and no stats. A group with no interchange gets a placeholder
        /// interchange, started through the hook with a null segment.
        /// </summary>
        private void ProcessStartFunctionalGroup(DelimitedLine segment)
        {
            if (CurrentFunctionalGroup != null)
            {
                ProcessEnd(CurrentFunctionalGroup, null);
                CurrentFunctionalGroup = null;
            }

            if (CurrentInterchange == null)
            {
                CurrentInterchange = new EdiInterchangeValid() { IsPlaceHolder = true };
                ProcessStart(CurrentInterchange, null);
            }

            CurrentFunctionalGroup = new EdiFunctionalGroupError();
            // The interchange's group count goes up before the start hook sees the new group.
            CurrentInterchange.NumberOfFunctionalGroups++;

            ProcessStart(CurrentFunctionalGroup, segment);
        }

        /// <summary>
        /// UnexpectedSegmentError throws when no interchange is open.
        /// </summary>
        private void ProcessEndInterchange(DelimitedLine line)
        {
            if (CurrentInterchange == null)
            {
                UnexpectedSegmentError(line);
            }

            ProcessEnd(CurrentInterchange, line);
            CurrentInterchange = null;
        }

        /// <summary>
        /// A new interchange header closes any still-open interchange implicitly with a null line;
        /// an open functional group is left as it is.
        /// </summary>
        private void ProcessStartInterchange(DelimitedLine segment)
        {
            if (CurrentInterchange != null)
            {
                ProcessEnd(CurrentInterchange, null);
            }

            CurrentInterchange = new EdiInterchangeValid();
            ProcessStart(CurrentInterchange, segment);
        }

        /// <summary>
        /// The error record gets the segment's location and text first, so every error added to it
        /// can be located; the record is kept only if a segment or element error was recorded.
        /// </summary>
        private void ProcessSegment(EdiSegmentObject segment, EdiTransactionSetError tsv)
        {
            var ev = new EdiSegmentError
            {
                Path = segment.Path?.ToString(),
                SegmentText = segment.Line.RecordText.ToString(),
                PositionInTransaction = segment.PositionInTransaction,
                PositionInFile = segment.Line.PositionInStream,
                SegmentIdCode = segment.SegmentId,
                Repository = segment.SegmentMeta.Repository.ToString()
            };

            if (segment.Parent?.Meta is EdiGroup group)
            {
                ev.LoopIdentifierCode = group.LoopIdentifierCode;
            }

            // A segment marked as not used gets this single error, and its elements and conditions
            // are not checked; with ValidateNotUsedSegments off, such a segment is validated like
            // any other.
            if (segment.SegmentMeta.NotUsed && Validations.ValidateNotUsedSegments)
            {
                ev.AddSegmentError(EdiSegmentSyntaxErrorCode.SegmentNotInDefinedTransactionSet);
            }
            else
            {
                ProcessSegmentElements(ev, segment);
                ProcessSegmentConditions(ev, segment);
                this.Process(ev, segment);
            }

            if (ev.SegmentErrorCodes.Count > 0 || ev.ElementErrors.Count > 0)
            {
                tsv.SegmentErrors.Add(ev);
            }
        }

        /// <summary>
        /// Default hooks: the start hooks do nothing, and the end hooks set the acknowledgement
        /// from Options. An end-hook override that does not call base skips that step.
        /// </summary>
        protected virtual void ProcessStart(EdiInterchangeValid ic, DelimitedLine segment) { }
        protected virtual void ProcessEnd(EdiInterchangeValid ic, DelimitedLine line) => ic.SetAcknowledgement(Options);

        protected virtual void ProcessStart(EdiFunctionalGroupError fg, DelimitedLine segment) { }
        protected virtual void ProcessEnd(EdiFunctionalGroupError fg, DelimitedLine line) => fg.SetAcknowledgement(Options);

        protected virtual void ProcessStart(EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg) { }
        protected virtual void ProcessEnd(EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg) => tsv.SetAcknowledgement(Options);

        /// <summary>
        /// Called after a transaction set is validated and before it is counted as accepted or
        /// rejected.
        /// </summary>
        protected virtual void Process(EdiTransactionSetError tsv, EdiMessageObject message, DelimitedLine[] segments, EdiFunctionalGroupError fg) { }

        /// <summary>
        /// Called for each segment that passes the not-used check, after its element and condition
        /// checks.
        /// </summary>
        protected virtual void Process(EdiSegmentError sv, EdiSegmentObject segment) { }
        /// <summary>
        /// Called for each non-repeating element after its value check.
        /// </summary>
        protected virtual void Process(EdiSegmentError sv, EdiSegmentObject segment, EdiElementRef elementRef, EdiCompositeElementRef compositeElementRef = null) { }
        protected virtual void Process(EdiSegmentError sv, EdiSegmentObject segment, EdiCompositeElementRef compositeElementRef) { }

        #region Processes

        /// <summary>
        /// Applies every validation rule of the segment definition, unless ValidateConditions is
        /// off.
        /// </summary>
        private void ProcessSegmentConditions(EdiSegmentError sv, EdiSegmentObject segment)
        {
            if (!Validations.ValidateConditions)
                return;

            foreach (EdiValidationRule rule in segment.SegmentMeta.Segment.Validations)
            {
                ProcessCondition(sv, segment, rule);
            }
        }

        /// <summary>
        /// Each element the rule reports as violating becomes an element error that carries its raw
        /// value. Dependency rules give FailedDependentCondition and every other rule type gives
        /// FailedRequiredCondition; the rule text is stored as the detail.
        /// </summary>
        private void ProcessCondition(EdiSegmentError sv, EdiSegmentObject segment, EdiValidationRule rule)
        {
            var badElements = rule.GetViolationElements(segment);

            var badEdiElementErrors = badElements.Cast<EdiElementRef>()
                .Select(element => EdiElementValidator.BuildElementError(element, segment.GetRawValue(element.Index)));

            foreach (var badEle in badEdiElementErrors)
            {
                badEle.ErrorCode = rule.ValidationType == EdiValidationType.Dependency ? EdiElementSyntaxErrorCode.FailedDependentCondition : EdiElementSyntaxErrorCode.FailedRequiredCondition;
                badEle.ErrorOrConditionDetail = rule.RuleText;
                sv.ElementErrors.Add(badEle);
            }
        }

        /// <summary>
        /// When there are more values than defined nodes, one element error is added with no
        /// element position. After that, each defined element or composite is checked in definition
        /// order, and other node types are skipped.
        /// </summary>
        private void ProcessSegmentElements(EdiSegmentError sv, EdiSegmentObject segment)
        {
            if (segment.Values.Length > segment.SegmentMeta.Nodes.Count)
            {
                var elementError = new EdiElementError()
                {
                    ErrorCode = EdiElementSyntaxErrorCode.UnexpectedDataElementOccurrencesInACompositeElement
                };

                sv.ElementErrors.Add(elementError);
            }

            foreach (EdiBase element in segment.SegmentMeta.Nodes)
            {
                if (element is EdiElementRef elementRef)
                {
                    ProcessElement(sv, segment, elementRef);
                }
                else if (element is EdiCompositeElementRef eCRef)
                {
                    ProcessCompositeElement(sv, segment, eCRef);
                }
            }
        }

        /// <summary>
        /// Creates a new composite validator on each call; it shares only Options with this class.
        /// </summary>
        public void ProcessCompositeElement(EdiSegmentError sv, EdiSegmentObject segment, EdiCompositeElementRef compRef)
        {
            var validator = new EdiCompositeElementValidator(Options);
            validator.ProcessCompositeElement(sv, segment, compRef);
        }

        /// <summary>
        /// A repeating element goes to the collection check. A single element is value-checked, its
        /// result goes to AddElementError, and then the subclass hook runs.
        /// </summary>
        private void ProcessElement(EdiSegmentError sv, EdiSegmentObject segment, EdiElementRef elementRef, EdiCompositeElementRef compositeElement = null)
        {
            if (elementRef.IsCollection)
            {
                ProcessElementCollection(sv, segment, elementRef, compositeElement);
                return;
            }

            var errorCode = ProcessElementValue(segment, elementRef, compositeElement);
            sv.AddElementError(errorCode);
            Process(sv, segment, elementRef, compositeElement);
        }

        /// <summary>
        /// Checks each repetition by index, then the repetition count. Example: with MaxOccurs 2
        /// and three repetitions, all three values are checked and then one error coded
        /// RepetitionCountIsNotExceeded is built from the element's raw value. An over-count takes
        /// precedence over an under-count.
        /// </summary>
        private void ProcessElementCollection(EdiSegmentError sv, EdiSegmentObject segment, EdiElementRef elementRef, EdiCompositeElementRef compositeElement)
        {
            var multiInstanceElement = (EdiMultiInstanceElement)elementRef.MultiInstanceMeta;

            var instance = multiInstanceElement.Elements[0];

            var col = segment.Children[elementRef.IndexInOwnCollection];

            for (int i = 0; i < col.Count; i++)
            {
                var errorCode = ProcessElementValue(segment, elementRef, compositeElement, i);
                sv.AddElementError(errorCode);
            }

            if ((elementRef.MaxOccurs > 0 && col.Count > elementRef.MaxOccurs) || col.Count < elementRef.MinOccurs)
            {
                var badValue = segment.GetRawValue(elementRef.Index, compositeElement);

                var ediEle = EdiElementValidator.BuildElementError(elementRef, badValue, compositeElement);

                if (elementRef.MaxOccurs > 0 && col.Count > elementRef.MaxOccurs)
                {
                    ediEle.ErrorCode = EdiElementSyntaxErrorCode.RepetitionCountIsNotExceeded;
                }
                else if (Validations.ValidateMinLoopCount)
                {
                    ediEle.ErrorCode = EdiElementSyntaxErrorCode.NoOccurenceOfTheTriggerSegment;
                }

                sv.ElementErrors.Add(ediEle);
            }
        }

        /// <summary>
        /// Delegates to a new EdiElementValidator on each call. A repetition of -1 is used for a
        /// non-repeating element, and ProcessElementCollection passes the zero-based repetition
        /// index.
        /// </summary>
        private EdiElementErrorBase ProcessElementValue(EdiSegmentObject segment, EdiElementRef elementRef, EdiCompositeElementRef compositeElement = null, int repetition = -1, EdiCompositeElementRef subCompElementRef = null)
        {
            var elementValidator = new EdiElementValidator(Options);
            return elementValidator.ProcessElementValue(segment, elementRef, compositeElement, repetition, subCompElementRef);
        }
        #endregion

        public EdiTransactionSetError Build(string[] lines)
        {
            var tsv = new EdiTransactionSetError();
            return tsv;
        }
    }

    /// <summary>
    /// Counters filled while Build runs: transaction set totals in ProcessTransaction, and
    /// functional group totals when a group trailer is processed.
    /// </summary>
    public class EdiValidatoinStats
    {
        public int FunctionalGroupsAccepted;
        public int FunctionalGroupsRejected;
        public int TotalFunctionalGroups;
        public int TotalTransactionSets;
        public int TransactionSetsAccepted;
        public int TransactionSetsRejected;
    }

    /// <summary>
    /// One item yielded by Build(TextReader): the error record and the parsed message, which is
    /// null when nothing was parsed.
    /// </summary>
    public class EdiValidatedTransactionSet
    { 
        public EdiTransactionSetError ErrorInfo;
        public EdiMessageObject TransactionSet;
    }
}
