/*
 * Base for messages sent as console text of the form 'Key: [value]'. The parsing constructor
 * strips spaces between fields, then Parse pulls each value out by its prefix.
 */
using System.Text.RegularExpressions;

namespace Selmerel.DataTransfer.Messaging;

public abstract class ConsoleProcessMessage
{
	private const string MessageTypeSpecifier = "MessageType:";

	public string MessageTypeName { get; private set; }

	protected ConsoleProcessMessage()
	{
		MessageTypeName = GetType().AssemblyQualifiedName;
	}

	protected ConsoleProcessMessage(string str)
	{
		str = RemoveSpacesOutsideBrackets(str);
		Parse(str);
	}

	public virtual void Parse(string output)
	{
		MessageTypeName = ExtractValueByPrefix(output, MessageTypeSpecifier);
	}

	protected static string ExtractValueByPrefix(string input, string prefix)
	{
		string escapedPrefix = Regex.Escape(prefix);
		// The match is non-greedy, so 'Name: [a b]' yields 'a b'. A value cannot hold ']', and a
		// missing prefix gives null.
		string pattern       = escapedPrefix + @"\s*\[(.*?)\]";
		Match  match         = Regex.Match(input, pattern);

		if (match.Success)
		{
			return match.Groups[1].Value;
		}

		return null;
	}

	private static string RemoveSpacesOutsideBrackets(string input)
	{
		// Spaces between a ']' and the next '[' are dropped, so '] Name: [' becomes ']Name:['.
		// Text inside brackets keeps its spaces.
		string pattern = @"(?<=\])(.*?)(?=\[)";

		string result = Regex.Replace(input,
									  pattern,
									  m => m.Value.Replace(" ", ""));

		result = Regex.Replace(result, @"^\s*|\s*$", "");

		return result;
	}

	public override bool Equals(object obj)
	{
		return obj is ConsoleProcessMessage comsg &&
		       MessageTypeName == comsg.MessageTypeName;
	}

	public override string ToString()
	{
		// This writes the assembly qualified name, which the default constructor also stores.
		return $"MessageType: [{GetType().AssemblyQualifiedName}]";
	}
}
