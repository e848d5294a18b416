/*
 * Describes a profiling step that writes its results to the inherited file path. It picks one of
 * two processors depending on the regression flag.
 */
#region Namespace imports

using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

#endregion

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Profile")] 
public class DataflowItemDataProfile : DataflowItemDataProfileBase
{
    public FieldLevelStatisticsType FieldLevelStatistics { get; set; }

    public bool IsRegression { get; set; }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        
        // Regression mode gets only the name, the file's UNC path and the statistics type, not the
        // runtime context.
        if (IsRegression)
            return new RegressionProfileProcessor(Name, FilePath.UncPath, FieldLevelStatistics);

        return new ProfileProcessor(context, Name, this, FieldLevelStatistics);
    }
}
