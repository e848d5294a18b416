/*
 * Pairs a description with a value and an optional format string; FormattedValue applies the
 * format only to long, double and DateTime values and falls back to ToString otherwise.
 */
namespace Selmerel.Transfer.Log;

public class LogNameValue
{
	private string? _FormattedValue;

	public LogNameValue(string description, object? value)
	{
		Description = description;
		Value = value;
	}

	public LogNameValue(string description, object? value, string format)
	{
		Description = description;
		Value = value;
		Format = format;
	}

	public string? Description { get; set; }

	public string? Format { get; set; }

	public object? Value { get; set; }

	public string? FormattedValue
	{
		get
		{
			if (Value == null)
			{
				return null;
			}

			if (!string.IsNullOrEmpty(Format))
			{
				// A boxed int does not match the long case, so it is shown without the format; a
				// double 1234.5 with "F2" gives "1234.50" in the current culture.
				switch (Value)
				{
					case long value:
						return value.ToString(Format);
					case double value:
						return value.ToString(Format);
					case DateTime value:
						return value.ToString(Format);
				}
			}

			return Value.ToString();
		}

		set => _FormattedValue = value;
	}
}
