namespace Selmerel.DataContracts;

public record ReportOptionsDescriptor
{
	/// <summary>
	/// The file path to a sample source file. All subsequent operations would be factored with regard the incoming sample file.
	/// </summary>
	public string? SampleFilePath { get; set; }

	/// <summary>
	/// Zoom level for the original PDF to get a clear and legible convertable image.
	///
	/// Only applicable for non-OCR capable models.
	/// </summary>
	public double ScalingFactor { get; set; }

	/// <summary>
	/// Whether LLM infers report layout from the OCR'd PDF.
	/// </summary>
	public bool NeedsOCR { get; set; }

	/// <summary>
	/// Zoom level for the original PDF to get a clear and legible OCR'd PDF.
	///
	/// Only applicable for non-OCR capable models.
	/// </summary>
	public string? OCRResolution { get; set; }
}
