/*
 * Supplies X12 interchange header values, derives delimiter options from them and checks those
 * delimiters. SetInterchangeHeader writes the header elements by zero-based index, taking the date
 * and time from the clock. SetOptions maps the separators, version and segment suffix onto
 * reader/writer options. Verify reports delimiters that are blank, longer than one character, or a
 * letter or digit.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class X12InterchangeHeaderSettings
	{
		public string ISA1_AuthorizationQualifier { get; set; }
		public string ISA2_AuthorizationInformation { get; set; }
		public string ISA3_SecurityQualifier { get; set; }
		public string ISA4_SecurityInformation { get; set; }
		public string ISA5_SenderQualifier { get; set; }
		public string ISA6_SenderInformation { get; set; }
		public string ISA7_ReceiverQualifier { get; set; }
		public string ISA8_ReceiverInformation { get; set; }
		public string ISA9_DateFormat { get; set; }
		public string ISA11_StandardIdentifier { get; set; } = "U";
		public string ISA12_VersionNumber { get; set; }
		[Browsable(false)]
		public string ISA11_InterchangeControlVersion { get; set; }
		public string ISA14_TechnicalAcknowledgementRequested { get; set; }
		public SegmentSuffix SegmentSuffix { get; set; }
		[TypeConverter(typeof(SegmentTerminatorConverter))]
		public string SegmentSeparator { get; set; } = "~";
		public string ISA16_ComponentSeparator { get; set; } = ":";
		public string DataElementSeparator { get; set; } = "*";

		public void SetInterchangeHeader(CDataObject obj, EdiReaderWriterOptions options, string controlNumber)
		{
			obj.SetValue(0, ISA1_AuthorizationQualifier);
			obj.SetValue(1, ISA2_AuthorizationInformation);
			obj.SetValue(2, ISA3_SecurityQualifier);
			obj.SetValue(3, ISA4_SecurityInformation);
			obj.SetValue(4, ISA5_SenderQualifier);
			obj.SetValue(5, ISA6_SenderInformation);
			obj.SetValue(6, ISA7_ReceiverQualifier);
			obj.SetValue(7, ISA8_ReceiverInformation);

			// With no date format, the DateTime itself is stored and its formatting is left to the
			// writer; with a format, a formatted string is stored. The time element always gets a
			// TimeSpan.
			if (string.IsNullOrWhiteSpace(ISA9_DateFormat))
			{
				obj.SetValue(8, System.DateTime.Now);
			}
			else
			{
				obj.SetValue(8, System.DateTime.Now.ToString(ISA9_DateFormat));
			}

			obj.SetValue(9, System.DateTime.Now.TimeOfDay);
			obj.SetValue(10, ISA11_StandardIdentifier);

			// VersionNumber should be explicitly set either by the user in Dialect Settings or
			// by reading a previously created document and using its "InterchangeControlVersion" to set version.
			if (!string.IsNullOrWhiteSpace(ISA12_VersionNumber))
			{
				obj.SetValue(11, ISA12_VersionNumber);
			}
			else if (!string.IsNullOrWhiteSpace(ISA11_InterchangeControlVersion))
			{
				// The fallback is cut to its first five characters, so a seven-character value
				// keeps only characters one to five. If neither version is set, index 11 is left
				// untouched.
				string version = ISA11_InterchangeControlVersion.Length > 5 ? ISA11_InterchangeControlVersion.Substring(0, 5) : ISA11_InterchangeControlVersion;
				obj.SetValue(11, version);
			}

			// Index 12 must be an EdiElementRef with its Element loaded, because that element's
			// MinLength is passed with the control number to AddLeadingZeros.
			var elementMeta = (EdiElementRef) obj.Meta.Elements[12];
			obj.SetValue(12, EdiValueConverter.AddLeadingZeros(controlNumber, elementMeta.Element.MinLength));
			obj.SetValue(13, ISA14_TechnicalAcknowledgementRequested);
			obj.SetValue(14, options.TestIndicator);
			obj.SetValue(15, ISA16_ComponentSeparator);
		}

		public void SetOptions(EdiReaderWriterOptions options)
		{
			// The data element separator also separates the segment name from its first element.
			options.SegmentNameSeparator = options.ElementSeparator = DataElementSeparator;
			options.ComponentSeparator = ISA16_ComponentSeparator;
			options.Version = ISA11_InterchangeControlVersion;
			// The suffix maps to CR, LF or CRLF; None or any other value gives null.
			options.SegmentSuffix = this.SegmentSuffix ==  SegmentSuffix.CR ? "\r"
		                          : this.SegmentSuffix == SegmentSuffix.LF ? "\n"
		                          : this.SegmentSuffix == SegmentSuffix.CRLF ? "\r\n" : null;

			// The standard identifier doubles as the repetition separator, and Verify checks it as
			// a separator unless it is U.
			options.RepetitionSeparator = ISA11_StandardIdentifier;

            // A blank segment separator makes the suffix itself the terminator and sets
            // UsingSuffixAsTerminator. With suffix None that terminator would be null, a case
            // Verify reports.
            if (!string.IsNullOrWhiteSpace(SegmentSeparator))
            {
				options.SegmentTerminator = SegmentSeparator;
			}
            else
            {
				options.SegmentTerminator = options.SegmentSuffix;
				options.UsingSuffixAsTerminator = true;
			}
		}

		internal void Verify(VerificationContext context)
		{
			VerifySeparator(context, DataElementSeparator, Localizable.Strings.DataElementSeparator);
			VerifySeparator(context, ISA16_ComponentSeparator, Localizable.Strings.ComponentSeparator);
			// U is exempt because, as a letter, it would otherwise fail the letter-and-digit rule.
			if (ISA11_StandardIdentifier != "U")
			{
				VerifySeparator(context, ISA11_StandardIdentifier, Localizable.Strings.RepetitionSeparator);
			}

            if (!string.IsNullOrWhiteSpace(SegmentSeparator))
            {
                VerifySeparator(context, SegmentSeparator, Localizable.Strings.SegmentTerminator);
			}
            else if(SegmentSuffix == SegmentSuffix.None)
            {
                context.AddMessage(Localizable.Messages.WhenSegmentTerminatorIsNotSpecifiedYouMustSpecifySegmentSuffix.Text);
			}
		}

		private void VerifySeparator(VerificationContext context, string separator, string type)
		{
			// Each separator must be exactly one character that is neither a letter nor a digit.
			// For example, "**" is too long, "A" is a letter and "*" passes. A blank value stops
			// after the first message.
			if (string.IsNullOrWhiteSpace(separator))
			{
				context.AddMessage("{0} not specified.", type);
				return;
			}

			if (separator.Length > 1)
			{
				context.AddMessage(Localizable.Messages.InvalidP0_OnlySingleCharactersAreAllowed.Text, type);
			}
			else
			{
				char c = separator[0];

				if (char.IsLetter(c) || char.IsDigit(c))
				{
					context.AddMessage(Localizable.Messages.InvalidP0_LettersAndDigitsAreNotAllowed.Text, type);
				}
			}
		}

		public override string ToString()
		{
			return "";
		}
	}
}
