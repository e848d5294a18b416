using System;

namespace Selmerel.Scheduler
{
	public class CurrentTimeProvider: ICurrentTimeProvider
	{
		public DateTime GetCurrentTime()
		{
			return DateTime.Now;
		}

		public string GetCurrentTimeDatabaseString()
		{
			// Quotes DateTime.Now in the current culture's format, ready for SQL text.
			return string.Format("'{0}'", DateTime.Now);
		}
	}
}
