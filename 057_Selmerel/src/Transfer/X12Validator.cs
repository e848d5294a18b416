/*
 * Adds X12-specific envelope checks to the shared EDI validator by overriding its start, body and
 * end hooks for transaction sets, functional groups and interchanges. Start hooks copy header
 * values such as identifiers and control numbers into the error records. End hooks compare trailer
 * counts and control numbers against those stored values and record an error code for each
 * mismatch. Transaction set control numbers are tracked per functional group: the set is cleared
 * when a group starts, and a number that repeats within the group is flagged.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer;

public class X12Validator : EdiValidator
{
    /// <summary>
    /// Control numbers seen in the current functional group. Only the keys matter, and each is
    /// mapped to itself.
    /// </summary>
    readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> TsControlNumebrs = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
    public X12Validator(EdiReaderWriterOptions options, bool isInboundDataFile = false) : base(options, isInboundDataFile)
    {
    }


    protected override void ProcessStart(EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg)
    {
        base.ProcessStart(tsv, segments, fg);

        var segment = segments[0];

        // Element index 0 is the first value after the segment id, so this reads ST01, and index 1
        // below reads ST02.
        tsv.TransactionSetIdentifierCode = (string)GetValueSafe(segment, 0, typeof(string));

        // A TransactionID set on the validator replaces the identifier read from the segment.
        if (TransactionID != null)
        {
            tsv.TransactionSetIdentifierCode = TransactionID;
        }

        if (string.IsNullOrWhiteSpace(tsv.TransactionSetIdentifierCode))
        {
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.MissingRequiredDataElement);
        }

        tsv.TransactionSetControlNumber = (string)GetValueSafe(segment, 1, typeof(string));

        if (string.IsNullOrWhiteSpace(tsv.TransactionSetControlNumber))
        {
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.MissingRequiredTransactionSetControlNumber);
        }

        // ST03 is optional: read as a string it would come back empty rather than null when absent, and the
        // version would no longer fall back to the reader's (position 0 of the line is the segment id).
        tsv.TransactionSetVersion = segment.GetValueSafe(3);
    }


    protected override void Process(EdiTransactionSetError tsv, EdiMessageObject message, DelimitedLine[] segments, EdiFunctionalGroupError fg)
    {

        base.Process(tsv, message, segments, fg);

        // TA1 records and missing messages skip the trailer checks.
        if (message == null || message.Meta.Name == "TA1")
        {
            return;
        }

        ValidateTrailer(tsv, message, segments);
    }

    /// <summary>
    /// The first node of the message meta is taken as the header and the last as the trailer. SE01
    /// must be an integer equal to the number of lines in the transaction, so a trailer that says 5
    /// for six lines is a compliance error. SE02 must equal ST02 and must not repeat within the
    /// group.
    /// </summary>
    private void ValidateTrailer(EdiTransactionSetError tsv, EdiMessageObject message, DelimitedLine[] segments)
    {
        var messageMeta = message.Meta as EdiMessage;

        var transactionHeader = (EdiSegmentRef)messageMeta.Nodes[0];
        var transactionTrailer = (EdiSegmentRef)messageMeta.Nodes[messageMeta.Nodes.Count - 1];

        if (message.IsReferencedNull(transactionTrailer.IndexInOwnCollection))
        {
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.MissingRequiredTransactionSetTrailer);
            return;
        }

        var trailer = (EdiSegmentObject)message.GetReferenced(transactionTrailer.IndexInOwnCollection);
        var header = (EdiSegmentObject)message.GetReferenced(transactionHeader.IndexInOwnCollection);

        string transacitonSetTrailerSecondElement;
        string transactionSetHeaderSecondElement;

        if (!ValueConverter.IsValueValidForType(trailer.GetValue(0), typeof(int)))
        {
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetNotInCompliance);
        }
        else
        {
            var numberOfSegments = (int)ValueConverter.ConvertIncomingData(trailer.GetValue(0), typeof(int), null);
            if (numberOfSegments != segments.Length)
            {
                tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetNotInCompliance);
            }
        }

        // Without a header control number, the equality and duplicate checks are skipped.
        if (header.GetValue(1) == null)
        {
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.MissingRequiredTransactionSetControlNumber);
            return;
        }

        transacitonSetTrailerSecondElement = Convert.ToString(header.GetValue(1));
        transactionSetHeaderSecondElement = Convert.ToString(trailer.GetValue(1));

        if (transacitonSetTrailerSecondElement != transactionSetHeaderSecondElement)
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.TransactionSetOrFunctionalGroupHeaderOrTrailerNotEqual);

        if (!TsControlNumebrs.TryAdd(transacitonSetTrailerSecondElement, transacitonSetTrailerSecondElement))
            tsv.AddTxnError(EdiTransactionSyntaxErrorCode.DuplicateTransactionSetControlNumbers);
    }

    protected override void ProcessStart(EdiInterchangeValid ic, DelimitedLine segment)
    {
        base.ProcessStart(ic, segment);

        if (segment == null)
        {
            return;
        }

        // Index 12 is ISA13, the interchange control number that is later compared with IEA02.
        ic.InterchangeControlNumber = (int)GetValueSafe(segment, 12, typeof(int));
    }

    protected override void ProcessEnd(EdiInterchangeValid ic, DelimitedLine line)
    {
        base.ProcessEnd(ic, line);

        // A missing trailer counts as an error only for a real interchange. Placeholders, and a
        // missing current interchange, pass without an error.
        if (line == null && CurrentInterchange is { IsPlaceHolder: false })
        {
            ic.ErrorCodes.Add(InterchangeSyntaxErrorCode.InterchangeTrailerMissing);
            return;
        }

        if (line == null)
        {
            return;
        }

        // IEA01 is the functional group count and IEA02 the control number. Each mismatch adds its
        // own code, so both can be reported.
        var numberOfFunctionalGroups = (int)GetValueSafe(line, 0, typeof(int));
        var interchangeControlNumber = (int)GetValueSafe(line, 1, typeof(int));

        if (ic.NumberOfFunctionalGroups != numberOfFunctionalGroups)
        {
            ic.ErrorCodes.Add(InterchangeSyntaxErrorCode.NumberOfIncludedFunctionalGroupsDoesNotMatchActualCount);
        }

        if (ic.InterchangeControlNumber != interchangeControlNumber)
        {
            ic.ErrorCodes.Add(InterchangeSyntaxErrorCode.InterchangeControlNumberInHeaderAndTrailerDoNotMatch);
        }
    }

    protected override void ProcessStart(EdiFunctionalGroupError fg, DelimitedLine segment)
    {
        base.ProcessStart(fg, segment);
        // The set is cleared before the null check, so every group, even one with no header line,
        // starts a fresh duplicate scope.
        TsControlNumebrs.Clear();
        if (segment == null)
        {
            return;
        }

        fg.FunctionalIdentifier = (string)GetValueSafe(segment, 0, typeof(string));
        // Index 5 is GS06, the group control number that is later compared with GE02.
        fg.GroupControlNumber = (int)GetValueSafe(segment, 5, typeof(int));

        if (fg.GroupControlNumber == 0)
        {
            fg.ErrorCodes.Add(EdiFunctionalGroupSyntaxErrorCode.InvalidGroupControlNumber);
        }
    }

    protected override void ProcessEnd(EdiFunctionalGroupError fg, DelimitedLine line)
    {
        base.ProcessEnd(fg, line);

        // As with the interchange, only a non-placeholder group with no trailer is flagged.
        if (line == null && CurrentFunctionalGroup is { IsPlaceHolder: false })
        {
            fg.ErrorCodes.Add(EdiFunctionalGroupSyntaxErrorCode.MissingFunctionalGroupTrailer);
            return;
        }

        if (line == null)
        {
            return;
        }

        // GE01 is compared with the counted transaction sets, and GE02 with the GS06 value stored
        // when the group started.
        var numberOfTransactionSets = (int)GetValueSafe(line, 0, typeof(int));
        var groupControlNumber = (int)GetValueSafe(line, 1, typeof(int));

        if (fg.NumberOfTransactionSets != numberOfTransactionSets)
        {
            fg.ErrorCodes.Add(EdiFunctionalGroupSyntaxErrorCode.NumberOfTransactionSetIncludedDoesNotEqualNumberOfTransactionSetsPresentInFunctionalGroup);
        }

        if (fg.GroupControlNumber != groupControlNumber)
        {
            fg.ErrorCodes.Add(EdiFunctionalGroupSyntaxErrorCode.FunctionalGroupTrailerCodeNumberDoesNotMatchHeaderControlNumber);
        }
    }
}
