/*
 * X12 dialect settings that group the interchange header, functional group, acknowledgement and
 * validation sub-settings. SetOptions pushes them into EdiReaderWriterOptions, and the header
 * methods delegate to the sub-settings. Verify reports missing parts through a
 * VerificationContext.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Edi
{
	public class X12Settings : DialectSetting
	{
		[Description("Interchange Header Settings")] 
		public X12InterchangeHeaderSettings InterchangeHeader { get; set; } = new X12InterchangeHeaderSettings();

		[Description("Functional Group Settings")]
		public X12FunctionalGroupSettings FunctionalGroup { get; set; } = new X12FunctionalGroupSettings();

		[Description("Acknowledgement Settings")]
		public X12AcknowledgementSettings Acknowledgement { get; set; } = new X12AcknowledgementSettings();

		[Description("Validation Settings")]
		public X12ValidationSettings ValidationSettings { get; set; } = new X12ValidationSettings();

		public override string DialectName => "X12";		

		public override void SetOptions(EdiReaderWriterOptions options)
		{
			// Version is copied into ISA11 before the header applies itself, so the header
			// reflects the current version. InterchangeHeader must be non-null here, while the
			// validation and acknowledgement settings may be null.
			InterchangeHeader.ISA11_InterchangeControlVersion = Version;
			InterchangeHeader.SetOptions(options);
			options.EncodingName = Encoding;
			ValidationSettings?.SetOptions(options);
			Acknowledgement?.SetOptions(options);
		}

		public override void SetInterchangeHeader(CDataObject obj, EdiReaderWriterOptions options, string controlNumber)
		{
			// The same copy as in SetOptions, so a header built without a prior SetOptions still
			// carries the current version.
			InterchangeHeader.ISA11_InterchangeControlVersion = Version;
			InterchangeHeader.SetInterchangeHeader(obj, options, controlNumber);
		}


		public override void SetFunctionalGroupHeader(string transaction, CDataObject obj, string controlNumber)
		{
			FunctionalGroup.SetFunctionGroupHeader(transaction, obj, controlNumber);
		}

		public override void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
		{
			// Only GS segments get formatting; every other segment is left as it is.
			if (segmentRef.DictionaryItemName == "GS")
			{
				FunctionalGroup.ApplyFormatting(segmentRef, segment);
			}
		}

		public override void Verify(VerificationContext context, EdiPartner partner)
		{
			// A missing interchange header ends verification with one message. A missing
			// functional group adds a message, but the checks continue.
			if (InterchangeHeader == null)
			{
				context.AddMessage(Localizable.Messages.InterchangeHeaderNotDefined.Text);
				return;
			}

			InterchangeHeader.Verify(context);

			if (FunctionalGroup == null)
			{
				context.AddMessage(Localizable.Messages.FunctionalGroupNotDefined.Text);
			}

			// Only an empty string counts as undefined here; a null Version adds no message.
			if (partner.DialectSetting.Version == string.Empty)
			{
				context.AddMessage(Localizable.Messages.VersionNotDefined.Text);
			}
		}
	}
}
