/*
 * Writes a functional acknowledgment interchange while X12Validator walks an input file, turning
 * its validation results into acknowledgment segments. OnInitialize opens the output, writes the
 * interchange header and an "FA" group header, loads the acknowledgment message definition, and
 * lets the subclass pick its segment definitions. Each input functional group becomes one
 * acknowledgment transaction set. Its start writes ST and AK1, each validated transaction set adds
 * AK2, AK3/AK4 and AK5 lines, and its end writes AK9 and SE. SetCompleted writes the group and
 * interchange trailers, while OnTerminate closes the output and deletes the partial file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
	[SuppressMessage("ReSharper", "StructReferenceReadonlyInvocationOnly")]
	public abstract class X12AckBuilderBase : X12Validator
	{
		protected EdiAckBuilderOptions AckOptions;
		private readonly EdiSequenceProcessor SequenceProcessor;

		/// <summary>
		/// Segment definitions filled by SetupSegmentMetas during OnInitialize; every Write method
		/// below needs them set before the first group is processed.
		/// </summary>
		protected EdiSegmentRef Ak1Meta;
		protected EdiSegmentRef Ak2Meta;
		protected EdiSegmentRef Ak9Meta;
		protected EdiSegmentRef AkIk3Meta;
		protected EdiSegmentRef AkIk4Meta;
		protected EdiSegmentRef AkIk5Meta;
		internal EdiWriter EdiWriterImp;

		public string OutputFilePath;

		/// <summary>
		/// Segments written in the current acknowledgment transaction set, ST included; reset at
		/// each group start and used for the SE count.
		/// </summary>
		public int SegmentCount;
		/// <summary>
		/// Header of the current transaction set, kept so WriteSe can build the trailer against it.
		/// </summary>
		private CDataObject St;

		/// <summary>
		/// Number of acknowledgment transaction sets written, one per input functional group;
		/// passed to the group trailer in SetCompleted.
		/// </summary>
		protected int TransactionCount;
		protected EdiMessage TransactionMeta;
		private string TransactionSetControlNumber;
		protected StreamWriter Writer;

		protected X12AckBuilderBase(EdiAckBuilderOptions ackOptions, string outputFilePath)
			: base(ackOptions.RwOptions, ackOptions.IsInbound)
		{
			OutputFilePath = outputFilePath;
			SequenceProcessor = new EdiSequenceProcessor(ackOptions.RwOptions.Partner, false);
			AckOptions = ackOptions;
		}

		public abstract string AckTransactionCode { get; }

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// Subscribed before Initialize so that errors raised from Initialize onward are
			// forwarded through RaiseUnhandledException.
			SequenceProcessor.UnhandledException += SequenceProcessor_UnhandledException;
			SequenceProcessor.Initialize();

			Stream stream = CreateWriteStream(OutputFilePath, Context?.DocumentContext, null);
			Writer = new StreamWriter(stream, Options.EncodingAdjustedForBOM);

			EdiWriterImp = new EdiWriter(Writer, Options, SequenceProcessor, Context);

			// Interchange and group headers are written once here and their trailers in
			// SetCompleted, so every transaction set produced later sits inside this single FA
			// group.
			EdiWriterImp.WriteStartInterchange(AckOptions.InterchangeControlNumber);

			EdiWriterImp.WriteStartFunctionGroup("FA");

			// The loaded message's first and last nodes serve as the ST and SE definitions in
			// WriteSt and WriteSe.
			TransactionMeta = Options.Persister.LoadMessage(AckTransactionCode, Options.Version);

			var segments = TransactionMeta.GetAllSegmentRefs();
			SetupSegmentMetas(segments);
		}

		private void SequenceProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
		{
			RaiseUnhandledException(e.ErrorInfo);
		}

		public override void SetCompleted(bool withError)
		{
			base.SetCompleted(withError);

			// EdiWriterImp is only set in OnInitialize; if that never ran, no trailers are written
			// and only the writer, if any, is closed.
			if (EdiWriterImp != null)
			{
				EdiWriterImp.WriteEndFunctionGroup(TransactionCount);
				EdiWriterImp.WriteEndInterchange();
			}

			Writer?.Close();
		}

		protected override void ProcessStart(EdiFunctionalGroupError fg, DelimitedLine segment)
		{
			base.ProcessStart(fg, segment);

			TransactionCount++;
			// Reset before WriteSt so that ST itself is the first counted segment.
			SegmentCount = 0;
			WriteSt();
			WriteAk1(fg);
		}

		private void WriteSt()
		{
			var st = new CDataObject(TransactionMeta.Nodes[0] as EdiSegmentRef);
			St = st;
			// Each acknowledgment transaction set takes a fresh control number from the sequence
			// processor.
			TransactionSetControlNumber = SequenceProcessor.GetNextTransactionSetContrllNumber();
			Provider.ProcessTransactionSetHeader(st, AckTransactionCode, TransactionSetControlNumber);
			WriteSegment(st);
		}

		protected override void ProcessEnd(EdiFunctionalGroupError fg, DelimitedLine line)
		{
			base.ProcessEnd(fg, line);
			WriteAk9(fg);
			WriteSe();
		}

		private void WriteSe()
		{
			var se = new CDataObject((EdiSegmentRef)TransactionMeta.Nodes[TransactionMeta.Nodes.Count - 1]);
			// The +1 counts SE itself: ST, AK1, AK2, AK5 and AK9 give SegmentCount 5, so SE
			// reports 6.
			Provider.ProcessTransactionSetTrailer(se, St, SegmentCount + 1);
			WriteSegment(se);
		}

		/// <summary>
		/// Every segment goes through here so SegmentCount stays in step with what was written.
		/// </summary>
		private void WriteSegment(CDataObject ak9)
		{
			EdiWriterImp.WriteSegment(ak9);
			SegmentCount++;
		}

		protected override void ProcessEnd(
			EdiTransactionSetError tsv, DelimitedLine[] segments, EdiFunctionalGroupError fg)
		{
			base.ProcessEnd(tsv, segments, fg);


			// In RejectedOnly mode an error-free transaction set gets no AK2/AK3/AK5 lines; AK9 is
			// still written from the group's own figures.
			if (!tsv.HasErrors && AckOptions.TransactionStatus == AckTransactionStatus.RejectedOnly)
			{
				// we do not write documents for validly processed transactions when the respective mode is set
				return;
			}

			WriteAk2(tsv);

			// Each segment error yields one AK3 followed by its AK4 lines, which WriteAkIk3 writes
			// itself.
			foreach (EdiSegmentError segmentError in tsv.SegmentErrors)
			{
				WriteAkIk3(segmentError);
			}

			// TransactionSetAcknowledgementCode

			WriteAkIk5(tsv);
		}

		private void WriteAk1(EdiFunctionalGroupError fg)
		{
			var ak1 = new CDataObject(Ak1Meta);
			ak1.SetValue(0, fg.FunctionalIdentifier);
			ak1.SetValue(1, fg.GroupControlNumber);

			// AK103 is not required (and hence does not apper in many test files). Only set it if the segment meta supports it.
			if (ak1.Meta.Elements.Count > 2)
			{
				ak1.SetValue(2, Options.Version);
			}

			WriteSegment(ak1);
		}

		private void WriteAk2(EdiTransactionSetError tsv)
		{
			var ak2 = new CDataObject(Ak2Meta);
			ak2.SetValue(0, tsv.TransactionSetIdentifierCode);
			ak2.SetValue(1, tsv.TransactionSetControlNumber);
			WriteSegment(ak2);
		}

		protected virtual void WriteAkIk3(EdiSegmentError sv)
		{
			var ak3 = new CDataObject(AkIk3Meta);
			ak3.SetValue(0, sv.SegmentIdCode);
			// The position is shifted by one before writing, so a stored 0 is reported as 1.
			ak3.SetValue(1, sv.PositionInTransaction + 1);
			ak3.SetValue(2, sv.LoopIdentifierCode);

			// Only the first segment error code is reported; further codes are dropped.
			if (sv.SegmentErrorCodes.Count > 0)
			{
				ak3.SetValue(3, sv.SegmentErrorCodes[0].ErrorCode.GetCodeValue());
			}

			WriteSegment(ak3);

			foreach (var elementError in sv.ElementErrors)
			{
				WriteAkIk4(elementError);
			}
		}

		protected virtual void WriteAkIk4(EdiElementError elementError)
		{
			var ak4 = new CDataObject(AkIk4Meta);
			SetAk401(elementError, ak4);
			// Element positions come from the AK4 definition's own nodes rather than fixed
			// indexes, so they follow the loaded layout.
			ak4.SetValue(AkIk4Meta.Nodes[1].IndexInOwnCollection, elementError.DictDataElementRefNum);
			ak4.SetValue(AkIk4Meta.Nodes[2].IndexInOwnCollection, elementError.ErrorCode.GetCodeValue());
			ak4.SetValue(AkIk4Meta.Nodes[3].IndexInOwnCollection, elementError.CopyOfBadDataElement);
			WriteSegment(ak4);
		}

		protected virtual void SetAk401(EdiElementError elementError, CDataObject ak4)
		{
			// The first AK4 element is a composite, built as its own object with one-based
			// positions and then attached to AK4 at the composite's index.
			var ak401Meta = (EdiCompositeElementRef)AkIk4Meta.Nodes[0];
			var ak401 = new CDataObject(ak401Meta);
			ak401.SetValue(0, elementError.PositionInSegment + 1);
			ak401.SetValue(1, elementError.SubelementPositionInCompositeElement + 1);

			if (ak401.Meta.Elements.Count > 2)
			{
				ak401.SetValue(2, elementError.RepetitionIndex + 1); // must be 1 for version 4010 and below
			}

			ak4.SetReferenced(ak401, ak401Meta.IndexInOwnCollection);
		}

		protected virtual void WriteAkIk5(EdiTransactionSetError tsv)
		{
			var ak5 = new CDataObject(AkIk5Meta);
			ak5.SetValue(0, tsv.TransactionSetAcknowledgementCode.GetCodeValue());
			List<EdiTransactionSyntaxErrorDetail> tsErrorCodes = tsv.TransactionSetErrorCodes;

			// At most five codes are written, into elements 1 through 5; codes from i = 5 on are
			// skipped.
			for (int i = 0; i < tsErrorCodes.Count; i++)
			{
				if (i > 4)
				{
					break; // allowed maximum
				}

				ak5.SetValue(i + 1, tsErrorCodes[i].ErrorCode.GetCodeValue());
			}

			WriteSegment(ak5);
		}

		private void WriteAk9(EdiFunctionalGroupError fg)
		{
			var ak9 = new CDataObject(Ak9Meta);
			ak9.SetValue(0, fg.FunctionalGroupAcknowledgement.GetCodeValue());
			ak9.SetValue(1, fg.IncludedTransactionSets);
			ak9.SetValue(2, fg.NumberOfTransactionSets);
			ak9.SetValue(3, fg.NumberOfAcceptedTransactionSets);

			List<EdiFunctionalGroupSyntaxErrorCode> fgErrors = fg.ErrorCodes;

			// Error codes fill elements 4 to 8, after the acknowledgment code and three counts;
			// only the first five are used, e.g. the third code (i = 2) lands at index 6.
			for (int i = 0; i < fgErrors.Count; i++)
			{
				if (i > 4)
				{
					break; // allowed maximum;
				}

				ak9.SetValue(i + 4, fgErrors[i].GetCodeValue());
			}

			WriteSegment(ak9);
		}

		protected override void OnTerminate()
		{
			// The writer is closed before the delete so the file is no longer held open; a
			// terminated run leaves no partial acknowledgment.
			Writer?.Close();
			if (FilePath.FileExists(OutputFilePath)) FilePath.DeleteFile(OutputFilePath);
		}

		protected override void OnClose()
		{
			base.OnClose();
			Writer?.Close();
		}

		protected abstract void SetupSegmentMetas(Dictionary<string, EdiSegmentRef> dict);
	}
}
