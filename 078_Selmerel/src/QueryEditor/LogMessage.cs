/*
 * Holds one immutable log entry: its text, its severity and the id of the test case it belongs to.
 */
namespace Selmerel.QueryEditor
{
	public class LogMessage
	{
		public readonly string Message;
		public readonly LogSeverity Severity;
		public readonly long TestCaseId;

		public LogMessage(string message, LogSeverity severity, long testCaseId)
		{
			Message = message;
			Severity = severity;
			TestCaseId = testCaseId;
		}
	}
}
