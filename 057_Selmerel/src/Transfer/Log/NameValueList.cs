/*
 * A list of LogNameValue entries, with shortcuts that build each entry from a description, value
 * and format.
 */
namespace Selmerel.Transfer.Log;

public class NameValueList : List<LogNameValue>
{
	public void Add(string description, object? value, string format)
	{
		Add(new LogNameValue(description, value, format));
	}

	public void Add(string description, object? value)
	{
		Add(new LogNameValue(description, value));
	}
}
