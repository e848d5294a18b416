/*
 * Adapts the SQL Server pushdown settings to Azure Synapse by marking the provider and registering
 * If as a CASE WHEN expression.
 */
namespace Selmerel.Core
{
    public class AzureSynapsePushdownInfo : SqlServerPushdownInfo
    {
        public AzureSynapsePushdownInfo()
        {
            DatabaseInfo.DataProvider = DataProviderType.AzureSynapse;
        }

        protected override void MapIfFunction()
        {
            // If takes a bool condition plus two values, filling the template's {0}, {1} and {2}
            // in that order.
            SqlFunctionMap.Add(If, new FunctionMap(true, new[]{typeof(bool), typeof(object), typeof(object)}, "CASE WHEN {0} THEN {1} ELSE {2} END"));
        }
    }
}
