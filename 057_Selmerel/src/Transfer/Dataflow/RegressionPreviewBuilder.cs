/*
 * Plain parameter holders with public fields and no behaviour, used to group inputs for profiler
 * and regression preview building. They cover a profiler action with its maps and their direction,
 * profiler creation settings, document-wide and per-action preview options, and the inputs for a
 * diff profiler over a whole results set or over one action between a baseline file and a current
 * file.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    class AddProfilerMapsModel
    {
        public FlowDocumentItemAction Profiler;
        public IEnumerable<FlowDocumentItemMap> Maps;
        public bool AreMapsOutbound;
    }
    class CreateProfilerModel
    {
        public string Prefix;
        public string TemplateType;
        public bool NoStatistics;
    }
    class PreviewRegressionBuilderOptionsModel
    {
        public DataflowDocument Document;
        public DataflowRegressionResults Results;
        public RegressionProperties Properties;
        public RegressionType RegressionType;
        public FieldLevelStatisticsType StatisticsType;
    }
    class PreviewRegressionBuilderActionOptionsModel
    {
        public DataflowDocument Document;
        public DataflowRegressionResults Results;
        public string ActionName;
        public RegressionProperties Properties;
        public RegressionType RegressionType;
        public FieldLevelStatisticsType StatisticsType;
    }
    class RegressionBuildDiffProfilerModel
    {
        public DataflowActionRegressionResults Results;
        public string DocumentFilePath;
        public RegressionProperties Properties;
        public FieldLevelStatisticsType StatisticsType;
    }
    class RegressionBuildActionDiffProfilerModel
    {
        public DataflowActionRegressionResults Results;
        public string ActionName;
        public string BaselineFilePath;
        public string CurrentFilePath;
        public string OutputFilePath;
        public FieldLevelStatisticsType StatisticsType;
    }
}
