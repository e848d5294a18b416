/*
 * Supplies the generation info for the average response card: resource name, card title and unit,
 * and a query. The query computes the mean request duration over ApiLogs in the host database's
 * SQL dialect.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
	public class PublishingMetricAvgDuration : PublishingMetricFlowGeneration
	{
		public PublishingMetricAvgDuration(IServerComponentHost host) : base(host)
		{
		}

		protected override MetricGenerationInfo GetMetricGenerationInfo()
		{
			var metricInfo = new MetricGenerationInfo()
			{
				Resource = "AvgResponse",
				QueryText = GetQueryText(),
				MetricProperties = new CardMetricProperties(MetricContants.AvgPerMinTitle, MetricContants.AvgPerMinUnit)
			};
			return metricInfo;
		}

		private string GetQueryText()
		{
			SqlQuery sqlQuery = new SqlQuery();
			// SUM and COUNT are each generated through the host's dialect and then joined as raw
			// text with a slash between them.
			SqlFunction sumFunction = new SqlFunction("SUM", new SqlColumn("DurationMilliSeconds"));
			SqlFunction countFunction = new SqlFunction("COUNT", new SqlColumn("DurationMilliSeconds"));
			var sumSqlStat = Host.DbInfo.CreateSqlCodeGenerator(sumFunction).GenerateSql();
			var countSqlStat = Host.DbInfo.CreateSqlCodeGenerator(countFunction).GenerateSql();

			SqlSnippet sumDivideCount = new SqlSnippet(sumSqlStat + "/" +
			                                           countSqlStat);

			// For example, durations of 100, 120 and 80 give 300/3 = 100 under the Calculation
			// alias.
			sqlQuery.Select.AddColumn(sumDivideCount, MetricContants.Calculation);
			sqlQuery.From = new SqlFrom(new TableInfo("ApiLogs"));

			return Host.DbInfo.CreateSqlCodeGenerator(sqlQuery).GenerateSql();
		}
	}
}
