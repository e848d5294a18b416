/*
 * Fills an X12 functional group header. Codes, sender, receiver, agency and version come from the
 * properties, while the date and time are read from the clock when the header is filled.
 * ApplyFormatting separately reformats a time value that is already in a segment.
 */
using System;
using Selmerel.Core;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selmerel.Edi
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class X12FunctionalGroupSettings
	{
		public string GS1_FunctionalCode { get; set; }
		public string GS2_ApplicationSender { get; set; }
		public string GS3_ApplicationReceiver { get; set; }
		public string GS4_DateFormat { get; set; } = "yyyyMMdd";
		public string GS5_TimeFormat { get; set; } = "hhmm";
		public string GS7_ResponsibleAgency { get; set; }
		public string GS8_VersionRelease { get; set; }

		private const string yyyymmdd = "yyyyMMdd";
		private const string hhmm = "hhmm";

		public void SetFunctionGroupHeader(string transaction, CDataObject obj, string controlNumber)
		{
			obj.SetValue(0, GS1_FunctionalCode);
			obj.SetValue(1, GS2_ApplicationSender);
			obj.SetValue(2, GS3_ApplicationReceiver);
			// Blank formats fall back to yyyyMMdd and hhmm. On a TimeSpan, hh gives the hour of
			// the day, so 14:05 becomes "1405".
			var dateFormat = string.IsNullOrWhiteSpace(GS4_DateFormat) ? yyyymmdd : GS4_DateFormat;
			obj.SetValue(3, DateTime.Now.ToString(dateFormat));
			var timeFormat = string.IsNullOrWhiteSpace(GS5_TimeFormat) ? hhmm : GS5_TimeFormat;
			obj.SetValue(4, DateTime.Now.TimeOfDay.ToString(timeFormat));
			// Index 5 must be an EdiElementRef with its Element loaded, because that element's
			// MinLength is passed with the control number to AddLeadingZeros.
			var elementMeta = (EdiElementRef) obj.Meta.Elements[5];
			obj.SetValue(5, EdiValueConverter.AddLeadingZeros(controlNumber, elementMeta.Element.MinLength));
			obj.SetValue(6, GS7_ResponsibleAgency);

			// Index 7 is left untouched when no version is configured.
			if (!string.IsNullOrWhiteSpace(GS8_VersionRelease))
			{
				obj.SetValue(7, GS8_VersionRelease);
			}
		}

		public override string ToString()
		{
			return "";
		}

		/// <summary>
		/// Applies the time format setting to the time element of <paramref name="segment"/> when creating a message
		/// whether within a scope step or otherwise.
		/// </summary>
		internal void ApplyFormatting(EdiSegmentRef segmentRef, CDataObject segment)
		{
			var timeFormat = string.IsNullOrWhiteSpace(GS5_TimeFormat) ? hhmm : GS5_TimeFormat;
			var val = segment.GetValue(4);
			
			// Only a TimeSpan at index 4 is reformatted; a value that is already text is left as
			// it is.
			if (val is TimeSpan time)
			{
				segment.SetValue(4, time.ToString(timeFormat));
			}
		}
	}
}
