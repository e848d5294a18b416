/*
 * Common base for the profiling catalog builders. It stores the profile output path. When it is
 * given a destination of profile type, it points that destination at the path and turns on
 * case-insensitive unique statistics per field.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Runtime.CompilerServices;

namespace Selmerel.DataTransfer
{
    public abstract class DataProfilingCatalogFlowBuilder : CatalogFlowBuilderBase
    {
        private readonly string _ProfilePath;

        protected override string DestinationItemDataPrefix => Localizable.FlowTemplates.Profile.Prefix;

        protected override string DestinationItemDataTemplate => "Profile";

        protected DataProfilingCatalogFlowBuilder(string profilePath, IServerComponentHost host)
            : base(host)
        {
            _ProfilePath = profilePath;
        }

        protected override void SetDestinationSpecificProperties(DataflowItemDataWithLayout destinationItemData)
        {
            // Destinations of any other type are left untouched.
            if(destinationItemData is DataflowItemDataProfile profileItemData)
            {
                profileItemData.FilePath = GetFilePath();
                profileItemData.FieldLevelStatistics = FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive;
            }
        }

        private SharedResourceFilePath GetFilePath()
        {
            // A new SharedResourceFilePath is built from the stored path on each call.
            return new SharedResourceFilePath(_ProfilePath);
        }
    }
}
