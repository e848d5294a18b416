/*
 * Holds shared display strings for the publishing metric cards, plus a column alias and an
 * average-duration expression for generated queries. The fields are static and not readonly, so
 * any assignment changes them for every later reader.
 */
namespace Selmerel.Transfer
{
	public class MetricContants
	{
		public MetricContants()
		{
		}

        public static string TotalRequestTitle = "Total";
        public static string TotalRequestUnit = "Request(s)";
        public static string Calculation = "Calculation";
        public static string AvgPerMinTitle = "Average Response";
        public static string AvgPerMinUnit = "Duration (ms)";
        public static string ReqPerMinTitle = "Requests";
        public static string ReqPerMInUnit = "Per second";
        public static string MostRecentLogRecords = "Most Recent Log Records";
        public static string AvgDurationMs = "sum(DurationMilliSeconds)/ count(DurationMilliSeconds)";
	}
}
