/*
 * Holds the settings for reading a text, Excel or PDF report source, with a few setters that
 * normalize input and a Verify step that reports settings still out of range. ReportOptions keeps
 * its PDF settings in a nested PdfOptions instance, whose XmlIgnore members stay out of XML
 * serialization and so take their initializer values when a serialized copy is read back.
 * TesseractOCROptions carries two spacing defaults.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

public class ReportOptions : UdOptionsBase, IVerifiable
{
	public const string Auto = "Auto";

	public string NumericFormat { get; set; }

	public bool Looping { get; set; }

	public List<string> DateFormats { get; } = new List<string>();

	public bool PatternsCaseSensitive { get; set; } = true;

	public int SampleLineCount
	{
		get
		{
			return _SampleLineCount;
		}
		set
		{
			// Zero means "use the default", so it becomes 10000; negative values are stored as
			// given and are left for Verify to report. The field starts at 5000, which bypasses
			// this setter.
			_SampleLineCount = ((value == 0) ? 10000 : value);
		}
	}

	public FilePath SourceDirectoryForLooping { get; set; } = new FilePath();

	public FilePath SampleFilePath { get; set; } = new FilePath();

	public int StartLine
	{
		get
		{
			return _StartLine;
		}
		set
		{
			// Negative values clamp to zero, for example -3 is stored as 0.
			_StartLine = ((value >= 0) ? value : 0);
		}
	}

	public TextReportOutliningType OutliningType { get; set; } = TextReportOutliningType.ExpandAll;

	public string Encoding { get; set; }

	public string RecordDelimiter
	{
		get
		{
			return _RecordDelimiter;
		}
		set
		{
			_RecordDelimiter = value;
		}
	}

	public string FieldDelimiter { get; set; } = ",";

	public bool RemoveBlankLines { get; set; }

	public int BlankLinesForEof { get; set; } = 5;

	public int TabSize { get; set; } = 8;

	public string ExcelWorksheet { get; set; }

	public FlowColorsTextReportStyle ReportStyle { get; set; }

	public bool MaintainLocale { get; set; }

	public bool CalculateFields { get; set; }

	/// <summary>
	/// Taken from the thread's current culture when the object is created.
	/// </summary>
	public string Culture { get; set; } = CultureInfo.CurrentCulture.Name;


	public bool checkBoxUseOcr { get; set; }

	public PdfOptions PdfOptions { get; set; } = new PdfOptions();

	public string _RecordDelimiter = "\r\n";

	public int AddSpaceBetweenExcelColumns = 5;

	public char QuoteChar = '"';

	private int _SampleLineCount = 5000;

	private int _StartLine;

	/// <summary>
	/// Adds one localized message to the context for each failed check; it neither throws nor
	/// corrects the values. SampleLineCount can fail here only when set to a negative number, since
	/// the setter replaces 0.
	/// </summary>
	public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
	{
		if (TabSize <= 0)
		{
			context.AddMessage(Localizable.Messages.TabSizeMustBeGreaterThanZero.Text);
		}
		if (SampleLineCount <= 0)
		{
			context.AddMessage(Localizable.Messages.SampleLineCountMustBeGreaterThanZero.Text);
		}
	}
}

public class PdfOptions
{
	public bool NeedsOCR { get; set; }

	public bool DeleteTempFile { get; set; }

	public bool ShowOCRPanel { get; set; }

	public bool IsNewlyLoaded { get; set; }

	/// <summary>
	/// Runtime-only state, not written to XML.
	/// </summary>
	[XmlIgnore]
	public bool ConvertingOCR { get; set; }

	public bool RefreshOnNextRun { get; set; }

	public string PreviousReportPath { get; set; }

	public double ScalingFactor { get; set; }

	public int StartPage { get; set; }

	public int EndPage { get; set; }

	public string PagesFilter { get; set; }

	[XmlIgnore]
	public bool IsRunningOnServer { get; set; }

	public double OCRScaleFactor { get; set; } = 1d;

	public double MinPPI { get; set; } = 150d;

	/// <summary>
	/// The default 2 equals OCRResolutionType.Medium.
	/// </summary>
	public int OCRResolution { get; set; } = 2;

	/// <summary>
	/// The OCRResolution values, as the reading options' resolution combo sets them (its index + 1).
	/// </summary>
	public static class OCRResolutionType
	{
		public const int Low = 1;
		public const int Medium = 2;
		public const int High = 3;
	}

	public bool MaintainOriginalLayout { get; set; } = true;

	[XmlIgnore]
	public readonly ReportPdfPaginator Paginator = new ReportPdfPaginator();

	public EncryptedString OwnerPassword { get; set; } = new EncryptedString();

	public EncryptedString UserPassword { get; set; } = new EncryptedString();

	[XmlIgnore]
	public OcrOptions OcrOptions { get; set; } = new OcrOptions();
}

public class TesseractOCROptions
{
	public int HeightSpacing { get; set; } = 80;

	public int WidthSpacing { get; set; } = 100;
}
