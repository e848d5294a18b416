/*
 * Builds the record meta and the database parameter for SQL file steps. The meta has a FilePath
 * input defaulted from the step, plus Success and ErrorMessage results. GetParameters offers the
 * step's DbInfo under the name DbConnectInfo, and UpdateParameters reads it back under that same
 * name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    internal static class RunSql
    {

        public const string STR_FilePath = "FilePath";

        public static MetaObject BuildMeta(this IFlowItemDataRunSqlFile data)
        {
            var retVal = new MetaObject()
            {
                Name = data.Name
            };

            retVal.AddElementWithDefault(STR_FilePath, data.FilePath.UncPath);

            retVal.AddReadOnlyElement("Success", DataType.Boolean);
            retVal.AddReadOnlyElement("ErrorMessage", DataType.String);

            return retVal;
        }

        public static ActionParameterInfo GetParameters(IFlowItemDataRunSqlFile data)
        {   
            return new ActionParameterInfo
            (
                data.Name,
                "DbConnectInfo",
                data.DbInfo
            );
        }

        public static void UpdateParameters(IFlowItemDataRunSqlFile data, ActionParameterInfo replaceInfo)
        {
            var newDbInfo = replaceInfo.GetNewDbInfo("DbConnectInfo");
            // When no new database info comes back under DbConnectInfo, the step keeps its current
            // DbInfo.
            if (newDbInfo != null)
            {
                data.DbInfo = newDbInfo;
            }
        }
    }
}
