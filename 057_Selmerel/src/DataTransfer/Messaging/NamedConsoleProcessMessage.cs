/*
 * Console message that adds a name, a timestamp and text to the type name. ToString writes these
 * fields, and the string constructor reads them back through Parse.
 */
namespace Selmerel.DataTransfer.Messaging;

public class NamedConsoleProcessMessage : ConsoleProcessMessage
{
	private const string NameSpecifier      = "Name:";
	private const string TimeStampSpecifier = "TimeStamp:";
	private const string MessageSpecifier   = "Message:";

	public string         Name      { get; private set; }
	public DateTimeOffset TimeStamp { get; private set; }
	public string         Message   { get; private set; }

	public NamedConsoleProcessMessage(string str) : base(str)
	{
	}

	public NamedConsoleProcessMessage(string name, DateTime timeStamp, string message)
	{
		Name      = name;
		TimeStamp = timeStamp;
		Message   = message;
	}

	public override void Parse(string output)
	{
		base.Parse(output);
		Name = ExtractValueByPrefix(output, NameSpecifier);

		// An absent or unparsable timestamp leaves TimeStamp at its default instead of throwing.
		if (DateTime.TryParse(ExtractValueByPrefix(output, TimeStampSpecifier), out var timestamp))
		{
			TimeStamp = timestamp;
		}

		Message = ExtractValueByPrefix(output, MessageSpecifier);
	}

	public override bool Equals(object obj)
	{
		if (obj is NamedConsoleProcessMessage nmsg)
		{
			// Timestamps count as equal when minute and second agree, ignoring date, hour and
			// fractions. For example, 10:05:07.1 and 11:05:07.9 compare equal.
			return base.Equals(obj)           &&
			       Name            == nmsg.Name            &&
			       TimeStamp.Minute == nmsg.TimeStamp.Minute &&
			       TimeStamp.Second == nmsg.TimeStamp.Second &&
			       Message         == nmsg.Message;
		}

		return false;
	}

	public override string ToString()
	{
		// The round-trip "O" format keeps the offset and fractional seconds for Parse to read
		// back.
		return $"{base.ToString()} {NameSpecifier} [{Name}] {TimeStampSpecifier} [{TimeStamp:O}] {MessageSpecifier} [{Message}]";
	}
}
