/*
 * HL7 dialect settings that copy the version, the encoding and the general delimiters into
 * reader/writer options. The interchange and functional group header hooks do nothing for this
 * dialect.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using System.Text;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Edi
{
	public class HL7Settings : DialectSetting
	{
		public override string DialectName => "HL7";

		[Description("General Settings")]
		public HL7GeneralSettings General { get; set; } = new HL7GeneralSettings();

        public override void SetFunctionalGroupHeader(string functionalGroup, CDataObject obj, string controlNumber)
        {
            return;
        }

        public override void SetInterchangeHeader(CDataObject obj, EdiReaderWriterOptions options, string controlNumber)
        {
            return;
        }

        public override void SetOptions(EdiReaderWriterOptions options)
		{
			options.Version = Version;
			options.EncodingName = Encoding;
			// This flag is turned on for every HL7 writer; the delimiters from General are applied
			// after it.
			options.SkipFirstSegmentSeparatorWhenWriting = true;
			General.SetOptions(options);
		}
	}
}
