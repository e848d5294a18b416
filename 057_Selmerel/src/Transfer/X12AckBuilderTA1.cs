/*
 * Builds a TA1 interchange acknowledgment for one X12 file by checking only its envelope. Build
 * opens the output stream, a sequence processor whose errors go to the caller's handler, and an
 * EdiWriter. BuildFile then writes an interchange holding the single TA1 that BuildTA1 produces.
 * BuildTA1 reads the envelope segments, copies the control number, date and time from the
 * interchange header, and runs a series of checks that each report through SetError. SetError
 * keeps one TA14 and one TA15 value, letting an "R" entry from ErrorInfos replace an "E" one but
 * never the reverse, so the order of checks decides which error is reported.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class X12AckBuilderTA1
	{
		private readonly EdiReaderWriterOptions Options;
		private readonly IEdiDialectProvider Provider;

		public IFlowRuntimeContext Context;

		/// <summary>
		/// Caller's handler, stored so envelope reading in BuildTA1 reports through it as well.
		/// </summary>
		private Action<UnhandledErrorEventArgs> ErrorHandler;
		/// <summary>
		/// The TA1 under construction; SetError writes into it, so it must exist before any check
		/// runs.
		/// </summary>
		private EdiSegmentObject Ta1;

		public X12AckBuilderTA1(EdiReaderWriterOptions options)
		{
			Options = options;
			Provider = options.DialectProvider;
		}

		public void Build(string inputFilePath, string outputFilePath, Action<UnhandledErrorEventArgs> ue)
		{
			ErrorHandler = ue;

			using Stream stream = CPFileStream.CreateWrite(outputFilePath, Context?.DocumentContext);
			using StreamWriter writer = new(stream, Options.Encoding);
			using var processor = new EdiSequenceProcessor(Options.Partner, false);

			processor.UnhandledException +=
				(_, info) =>
				{
					ue.Invoke(info);
				};

			processor.Initialize();

			using var ediWriter = new EdiWriter(writer, Options, processor, Context);
			BuildFile(inputFilePath, ediWriter);
		}


		private void BuildFile(string filePath, EdiWriter writer)
		{
			writer.WriteStartInterchange();
			Ta1 = BuildTA1(filePath);
			writer.WriteSegment(Ta1);
			writer.WriteEndInterchange();
		}

		private EdiSegmentObject BuildTA1(string filePath)
		{
			var envelope = Dataflow.EdiFileReader.ReadEnvelope(Options, filePath, ErrorHandler);

			// A file with no segments, or one not starting with the interchange header, gets no
			// TA1 at all and raises TransferException instead.
			if (envelope.Length == 0 || envelope[0].SegmentId != Provider.StartInterchange)
			{
				throw new TransferException(Localizable.Messages.EDIEnvelopeNotFoundInFile.Text);
			}

			// The TA1 definition is loaded by segment id and wrapped in a fresh segment reference
			// named after it.
			var meta = new EdiSegmentRef { Segment = Options.Persister.LoadSegment("TA1", Options.Version), };
			meta.Name = meta.Segment.Name;
			Ta1 = new EdiSegmentObject(meta, Provider, Context);

			var isa = envelope[0];

			// Indexes are zero-based: 12 is ISA13, the value CheckInterchangeControlNumber
			// validates as "ISA13", and 8 and 9 are ISA9 and ISA10, the date and time elements.
			Ta1.SetValue(0, isa.GetValue(12));
			Ta1.SetValue(1, isa.GetValue(8));
			Ta1.SetValue(2, isa.GetValue(9));

			// A header with nothing after it is reported as an improper end of file, and every
			// other check is skipped.
			if (envelope.Length < 2)
			{
				SetError(TA1ErrorCode.ImproperEndOfFile);
				return Ta1;
			}

			// Separators are checked before the trailer, so their errors are recorded even when
			// the trailer turns out to be missing.
			ValidateSeparators(isa);

			var iea = envelope[envelope.Length - 1];

			if (iea.SegmentId != Provider.EndInterchange)
			{
				SetError(TA1ErrorCode.ImproperEndOfFile);
				return Ta1;
			}

			// The checks run in this order and each may call SetError; since an "R" code replaces
			// an earlier "E" and then stays, TA15 ends up with the first "R" error found, or the
			// first "E" one if no "R" occurs.
			CheckInterchangeControlNumber(isa, iea);
			StandartInIsa11NotSupported(isa);
			VersionOfControlsNotSupported(isa);
			StandartInIsa11NotSupported(isa);
			VersionOfControlsNotSupported(isa);
			InvalidInterchangeIdQualifierForSender(isa);
			InvalidInterchangeSenderId(isa);
			InvalidInterchangeIdQualifierForReceiver(isa);
			InvalidInterchangeReceiverId(isa);
			UnknownInterchangeReceiverId(isa);
			InvalidAuthorizationInformationQualifierValue(isa);
			InvalidAuthorizationInformationValue(isa);
			InvalidSecurityInformationQualifierValue(isa);
			InvalidSecurityInformationValue(isa);
			InvalidInterchangeDateValue(isa);
			InvalidInterchangeTimeValue(isa);
			InvalidInterchangeStandardsIdentifierValue(isa);
			InvalidInterchangeVersionIDValue(isa);
			InvalidAcknowledgementRequestedValue(isa);
			InvalidTestIndicatorValue(isa);
			InvalidNumberOfIncludedGroupsValue(envelope);
			InvalidControlStructure(isa);
			InvalidInterchangeContent(envelope);
			DuplicateInterchangeControlNumber(isa);
			return Ta1;
		}

		#region Check Validations

		private void StandartInIsa11NotSupported(EdiSegmentObject isa)
		{
		}

		private void VersionOfControlsNotSupported(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA12", TA1ErrorCode.VersionOfControlsNotSupported);
		}

		private void InvalidInterchangeIdQualifierForSender(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA5", TA1ErrorCode.InvalidInterchangeIdQualifierForSender);
		}

		private void InvalidInterchangeSenderId(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA6", TA1ErrorCode.InvalidInterchangeSenderId);
		}

		private void InvalidInterchangeIdQualifierForReceiver(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA7", TA1ErrorCode.InvalidInterchangeIdQualifierForReceiver);
		}

		private void InvalidInterchangeReceiverId(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA8", TA1ErrorCode.InvalidInterchangeReceiverId);
		}


		private void UnknownInterchangeReceiverId(EdiSegmentObject isa)
		{
		}

		private void InvalidAuthorizationInformationQualifierValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA1", TA1ErrorCode.InvalidAuthorizationInformationQualifierValue);
		}

		private void InvalidAuthorizationInformationValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA2", TA1ErrorCode.InvalidAuthorizationInformationValue);
		}

		private void InvalidSecurityInformationQualifierValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA3", TA1ErrorCode.InvalidSecurityInformationQualifierValue);
		}

		private void InvalidSecurityInformationValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA4", TA1ErrorCode.InvalidSecurityInformationValue);
		}

		private void InvalidInterchangeDateValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA9", TA1ErrorCode.InvalidInterchangeDateValue);
		}

		private void InvalidInterchangeTimeValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA10", TA1ErrorCode.InvalidInterchangeTimeValue);
		}

		private void InvalidInterchangeStandardsIdentifierValue(EdiSegmentObject isa)
		{
		}

		private void InvalidInterchangeVersionIDValue(EdiSegmentObject isa)
		{
		}

		private void InvalidAcknowledgementRequestedValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA14", TA1ErrorCode.InvalidAcknowledgementRequestedValue);
		}


		private void InvalidTestIndicatorValue(EdiSegmentObject isa)
		{
			IsElementValueValid(isa, "ISA15", TA1ErrorCode.InvalidTestIndicatorValue);
		}

		private void InvalidNumberOfIncludedGroupsValue(EdiSegmentObject[] envelope)
		{
			// The helper returns true when the count matches, so the error is set on false, e.g.
			// an IEA01 of 2 with three group headers, or a non-numeric IEA01.
			if (!IsNumberOfIncludedGroupsValueInvalid(envelope))
			{
				SetError(TA1ErrorCode.InvalidNumberOfIncludedGroupsValue);
			}
		}

		private void InvalidControlStructure(EdiSegmentObject isa)
		{
		}

		private void InvalidInterchangeContent(IEnumerable<EdiSegmentObject> envelope)
		{
			// Tracks whether a group is open; a second group header before a trailer, or a trailer
			// with no open group, calls SetError each time it occurs.
			bool funcGroupRcvd = false;
			
			foreach (var item in envelope)
			{
				if (item.SegmentId == Provider.StartFunctionGroup)
				{
					if (funcGroupRcvd)
					{
						SetError(TA1ErrorCode.InvalidInterchangeContent);
					}
					else
					{
						funcGroupRcvd = true;
					}
				}
				else if (item.SegmentId == Provider.EndFunctionGroup)
				{
					if (!funcGroupRcvd)
					{
						SetError(TA1ErrorCode.InvalidInterchangeContent);
					}
					else
					{
						funcGroupRcvd = false;
					}
				}
			}

		}

		private void DuplicateInterchangeControlNumber(EdiSegmentObject isa)
		{
		}

		#endregion
		#region Auxiliary Methods

		private bool IsSeparatorValid(string separator)
		{
			char[] validSeparators = Provider.ValidSeparators;
			// Only the first character is compared against the provider's list; null, empty or
			// whitespace separators are always rejected.
			return !string.IsNullOrWhiteSpace(separator) && validSeparators.Contains(separator[0]);
		}

		private void ValidateSeparators(EdiSegmentObject isa)
		{
			// Separators are derived from the raw text of the interchange header line.
			EdiSeparators separators = Provider.GetSeparators(isa.Line.RecordText.ToString());

			// The component separator is only checked when present; the element separator is
			// always checked.
			if (!string.IsNullOrWhiteSpace(separators.ComponentSeparator))
			{
				ValidateSeparator(separators.ComponentSeparator, TA1ErrorCode.InvalidComponentElementSeparator);
			}

			ValidateSeparator(separators.ElementSeparator, TA1ErrorCode.InvalidDataElementSeparator);

			// With neither a terminator nor a suffix the error is set and checking stops; a suffix
			// alone with a blank terminator is accepted.
			if (string.IsNullOrWhiteSpace(separators.SegmentTerminator) &&
				string.IsNullOrEmpty(separators.SegmentSuffix))
			{
				SetError(TA1ErrorCode.SegmentTerminatorIsInvalid);
				return;
			}

			if (!string.IsNullOrWhiteSpace(separators.SegmentTerminator))
			{
				ValidateSeparator(separators.SegmentTerminator, TA1ErrorCode.SegmentTerminatorIsInvalid);
			}
		}

		private void ValidateSeparator(string separator, TA1ErrorCode errorCode)
		{
			if (!IsSeparatorValid(separator))
			{
				SetError(errorCode);
			}
		}


		private bool IsNumberOfIncludedGroupsValueInvalid(EdiSegmentObject[] envelope)
		{
			// The trailer's first element is compared with the number of group header segments in
			// the envelope.
			var numberOfIncludedGroups = envelope[envelope.Length - 1].GetValue(0);
			var numberOfGroups = GetGroupCount(envelope);

			// A missing or non-integer count is treated as a mismatch.
			if (numberOfIncludedGroups == null || !ValueConverter.IsValueValidForType(numberOfIncludedGroups, typeof(int)))
			{
				return false;
			}

			return Convert.ToInt32(numberOfIncludedGroups) == numberOfGroups;
		}

		private int GetGroupCount(EdiSegmentObject[] envelope)
		{
			return envelope.Count(item => item.SegmentId == Provider.StartFunctionGroup);
		}

		private void CheckInterchangeControlNumber(EdiSegmentObject isa, EdiSegmentObject iea)
		{
			var isa13 = isa.GetValue(12);

			// The IEA comparison runs only when ISA13 itself is valid, so a bad ISA13 yields one
			// error rather than two.
			if (!IsElementValueValid(isa, "ISA13", TA1ErrorCode.InvalidInterchangeControlNumberValue))
			{
				return;
			}

			var iea2 = iea.GetValue(1);
			
			// A missing IEA02 counts as a mismatch, as does any value for which Equals on ISA13 is
			// false.
			if (iea2 == null || !isa13.Equals(iea2))
			{
				SetError(TA1ErrorCode.InterchangeControlMismatchBetweenIsaIea);
			}
		}
			
		private bool IsElementValueValid(EdiSegmentObject isa, string name, TA1ErrorCode errorCode)
		{
			// The element is found by name in the ISA segment definition and checked with a fresh
			// EdiElementValidator.
			var elmRef = (EdiElementRef)isa.Meta.Elements[name];
			EdiElementValidator elementValidator = new EdiElementValidator(Options);
			EdiElementErrorBase elementError =
				elementValidator.ProcessElementValue(
					isa, elmRef, null, -1, null);

			// A null result or one with code None means valid; any other code sets the given TA1
			// error and returns false.
			if (elementError is { ErrorCode: not EdiElementSyntaxErrorCode.None })
			{
				SetError(errorCode);
				return false;
			}

			return true;
		}
		
		#endregion

		private void SetError(TA1ErrorCode errorCode)
		{
			// Looks up the TA14 value for the code; a code missing from ErrorInfos makes the
			// dictionary indexer throw KeyNotFoundException.
			var code = ErrorInfos[errorCode];
			var ta14Value = Ta1.GetValue("TA14");

			// Once TA14 is "R" nothing changes, and a later error with the same TA14 value keeps
			// the earlier TA15; an invalid sender id ("E") then an invalid date ("R") leaves TA14
			// "R" with the date's code, and a later invalid time is ignored.
			if (ta14Value is "R" || (string)ta14Value == code)
			{
				return;
			}

			Ta1.SetValue("TA14", code);
			Ta1.SetValue("TA15", (int)errorCode);
		}

		/// <summary>
		/// Maps each TA1 error code to the TA14 value SetError writes; this E/R split is what ranks
		/// errors against each other.
		/// </summary>
		public static Dictionary<TA1ErrorCode, string> ErrorInfos = new Dictionary<TA1ErrorCode, string>
		{
			{ TA1ErrorCode.InterchangeControlMismatchBetweenIsaIea, "E" },
			{ TA1ErrorCode.StandartInIsa11NotSupported, "E" },
			{ TA1ErrorCode.VersionOfControlsNotSupported, "E" },
			{ TA1ErrorCode.SegmentTerminatorIsInvalid, "R" },
			{ TA1ErrorCode.InvalidInterchangeIdQualifierForSender, "R" },
			{ TA1ErrorCode.InvalidInterchangeSenderId, "E" },
			{ TA1ErrorCode.InvalidInterchangeIdQualifierForReceiver, "R" },
			{ TA1ErrorCode.InvalidInterchangeReceiverId, "E" },
			{ TA1ErrorCode.UnknownInterchangeReceiverId, "E" },
			{ TA1ErrorCode.InvalidAuthorizationInformationQualifierValue, "R" },
			{ TA1ErrorCode.InvalidAuthorizationInformationValue, "R" },
			{ TA1ErrorCode.InvalidSecurityInformationQualifierValue, "R" },
			{ TA1ErrorCode.InvalidSecurityInformationValue, "R" },
			{ TA1ErrorCode.InvalidInterchangeDateValue, "R" },
			{ TA1ErrorCode.InvalidInterchangeTimeValue, "R" },
			{ TA1ErrorCode.InvalidInterchangeStandardsIdentifierValue, "R" },
			{ TA1ErrorCode.InvalidInterchangeVersionIDValue, "R" },
			{ TA1ErrorCode.InvalidInterchangeControlNumberValue, "R" },
			{ TA1ErrorCode.InvalidAcknowledgementRequestedValue, "E" },
			{ TA1ErrorCode.InvalidTestIndicatorValue, "E" },
			{ TA1ErrorCode.InvalidNumberOfIncludedGroupsValue, "E" },
			{ TA1ErrorCode.InvalidControlStructure, "R" },
			{ TA1ErrorCode.ImproperEndOfFile, "R" },
			{ TA1ErrorCode.InvalidInterchangeContent, "R" },
			{ TA1ErrorCode.DuplicateInterchangeControlNumber, "R" },
			{ TA1ErrorCode.InvalidDataElementSeparator, "R" },
			{ TA1ErrorCode.InvalidComponentElementSeparator, "R" },
		};
	}

	class TA1ErrorInfo
	{
		public TA1ErrorCode ErrorCode;
		public string TA105Value;

		public TA1ErrorInfo()
		{
		}

		public TA1ErrorInfo(TA1ErrorCode errorCode, string ta105Value)
		{
			ErrorCode = errorCode;
			TA105Value = ta105Value;
		}
	}
}
