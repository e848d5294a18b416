/*
 * Collects LogMessage entries in memory in the order they are added. AddMessage reaches the list
 * through both Add overloads, while AddError adds its entry directly.
 */
using System.Collections.Generic;

namespace Selmerel.QueryEditor
{
	public class TestLogger
	{
		readonly List<LogMessage> Log = new List<LogMessage>();

		public void Add(LogMessage message)
		{
			Log.Add(message);
		}

		public void Add(string message, LogSeverity severity, long testCaseId)
		{
			Add(new LogMessage(message, severity, testCaseId));
		}

		public void AddError(string message, long testCaseId)
		{
			Log.Add(new LogMessage(message, LogSeverity.Error, testCaseId));
		}

		public void AddMessage(string message, long testCaseId)
		{
			Add(message, LogSeverity.Message, testCaseId);
		}
	}
}
