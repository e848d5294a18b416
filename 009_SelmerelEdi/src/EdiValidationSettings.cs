/*
 * Validation switches held by EdiReaderWriterOptions, shown as expandable objects through
 * ExpandableObjectConverter. ValidateAll starts true and the rest false;
 * X12ValidationSettings.SetOptions overwrites every flag except IgnoreLeadingZerosAndSpaces.
 */
using System.ComponentModel;
namespace Selmerel.Edi;
[TypeConverter(typeof(ExpandableObjectConverter))]
public class EdiValidationSettings
{
	public bool ValidateLength { get; set; }

	public bool ValidateCodes { get; set; }

	public bool ValidateMaxLoopCount { get; set; }

	public bool ValidateRequired { get; set; }

	public bool ValidateConditions { get; set; }

	public bool IgnoreLeadingZerosAndSpaces { get; set; }

	public bool ValidateMinLoopCount { get; set; }

	public bool ValidateNotUsedSegments { get; set; }

	public bool ValidateNotUsedElements { get; set; }

	public bool ValidateElementPattern { get; set; }

	public bool ValidateNotUsedCodeItems { get; set; }

	public bool ValidateAll { get; set; } = true;

}
