/*
 * Chooses the profile table class from a column's declared data type and passes on the raw values.
 * Only the numeric profile takes the invalid and missing counts, and the date, numeric and
 * abnormal profiles record the type's name as their data-type text.
 */
using Selmerel.Core;

namespace Selmerel.TransferControls;

internal class FieldProfileCreationFactory
{
	public static FieldProfileTable Create(DataType Type, string[] values, int invalidCount, int missingCount)
	{
		FieldProfileTable result = Type switch
		{
			DataType.String => new StringProfileTable(values),
			DataType.Boolean => new BooleanProfileTable(values),
			DataType.Date or DataType.DateTimeWithOffset or DataType.DateTime3
				=> new DateProfileTable(values, Type.ToString()),
			DataType.Integer or DataType.Real or DataType.Decimal
				=> new NumericProfileTable(values, invalidCount, missingCount, Type.ToString()),
			DataType.Integer or DataType.Any or DataType.FixedLengthString or DataType.EDIDocument
				=> new AbnormalDataProfileTable(values, Type.ToString())
		};
		return result;
	}
}
