/*
 * EDIFACT dialect settings. Delimiter and validation options are pushed into
 * EdiReaderWriterOptions, and default envelope header values are kept as plain object arrays.
 * Reading the InterchangeHeader or FunctionGroupHeader property builds a new CDataObject from the
 * envelope segment of a fixed envelope version and fills it with the stored values; assigning one
 * captures its values back into the arrays. SetInterchangeHeader and SetFunctionalGroupHeader
 * check that an outgoing segment matches the expected envelope segment, then fill only its empty
 * elements from those defaults.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Edi
{
	public class EdifactSettings : DialectSetting
	{
		public override string DialectName => "Edifact";

		[Description("General Settings")]
		public EdifactGeneralSettings General { get; set; } = new EdifactGeneralSettings();
		[Description("Validation Settings")]
		public X12ValidationSettings ValidationSettings { get; set; } = new X12ValidationSettings();

		/// <summary>
		/// The header properties are XmlIgnore, so these arrays are where header defaults are kept
		/// and rebuilt from.
		/// </summary>
		public object[] FunctionGroupHeaderValues;
		public object[] InterchangeHeaderValues;

		private EdifactDialectProvider _provider;
		private const string envelopeVersion = "D15";

		private EdifactDialectProvider Provider
		{
			get
			{
				// The provider is created on first use and reused afterwards.
				if (_provider == null)
				{
					_provider = new EdifactDialectProvider(new EdiReaderWriterOptions(DefaultDocumentOptions));
				}

				return _provider;
			}
		}

		[Browsable(false)]
		public EdiDocumentOptions DefaultDocumentOptions
		{
			get
			{
				return new EdiDocumentOptions();
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public CDataObject InterchangeHeader
		{
			get
			{
				// Index 0 of EnvelopeSegments is used as the interchange header. Each read returns
				// a new object, so edits to it are kept only if it is assigned back through the
				// setter.
				var dataObject = new CDataObject(Provider.GetSegment(envelopeVersion, Provider.EnvelopeSegments[0]), null);
				
				if (InterchangeHeaderValues != null)
				{
					dataObject.SetValues(InterchangeHeaderValues);
				}
				return dataObject;
			}
			set
			{
				// Assigning null clears the stored defaults.
				InterchangeHeaderValues = value?.GetValues().Cast<object>().ToArray();
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		[Browsable(false)]
		public CDataObject FunctionGroupHeader
		{
			get
			{
				var dataObject = new CDataObject(Provider.GetSegment(envelopeVersion, Provider.EnvelopeSegments[1]), null);
				
				if (FunctionGroupHeaderValues != null)
				{
					dataObject.SetValues(FunctionGroupHeaderValues);
				}
                
				return dataObject;
			}
			set
			{
				FunctionGroupHeaderValues = value?.GetValues().Cast<object>().ToArray();
			}
		}
		
		public override void SetInterchangeHeader(CDataObject obj, EdiReaderWriterOptions options, string controlNumber)
		{
			// Throws when the segment name differs, or when stored defaults exist with a different
			// element count; for example, 10 stored values against a 12-element segment.
			if (obj.Meta.Name != Provider.EnvelopeSegments[0] || (InterchangeHeaderValues != null && InterchangeHeaderValues.Length != obj.Meta.Elements.Count))
				throw new CPException(string.Format(Localizable.Messages.EDIInterchangeSegmentP0IsDifferentFromRepository.Text, obj.Meta.Name));

			for (int i = 0; i < obj.Meta.Elements.Count; i ++)
			{
				// Only null elements are filled, so values the caller already set take precedence
				// over the defaults.
				if (obj.GetValue(i) == null)
					obj.SetValue(i,InterchangeHeader.GetValue(i));
			}
		}

		public override void SetOptions(EdiReaderWriterOptions options)
		{
			SetInterchangeHeaderOptions(options);
			General.SetOptions(options);
			options.EncodingName = Encoding;
			ValidationSettings?.SetOptions(options);
		}

		private void SetInterchangeHeaderOptions(EdiReaderWriterOptions options)
		{
		}

		public override void SetFunctionalGroupHeader(string functionalGroup, CDataObject obj, string controlNumber)
		{
			// Same name and count check as the interchange header, against EnvelopeSegments index
			// 1.
			if (Provider.EnvelopeSegments[1] != obj.Meta.Name || (FunctionGroupHeaderValues != null && FunctionGroupHeaderValues.Length != obj.Meta.Elements.Count))
				throw new CPException(string.Format(Localizable.Messages.EDIFunctionGroupSegmentP0IsDifferentFromRepository.Text, obj.Meta.Name));

			for (int i = 0; i < obj.Meta.Elements.Count; i ++)
			{
				if (obj.GetValue(i) == null)
					obj.SetValue(i, FunctionGroupHeader.GetValue(i));
			}
		}
	}
}
