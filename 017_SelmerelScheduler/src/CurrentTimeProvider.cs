using System;
using System.Globalization;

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
			// Quotes DateTime.Now in an invariant ISO format, ready for SQL text.
			return string.Format("'{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
		}
	}
}
