/*
 * Describes a record-level logging step that hands its name and log level to a
 * LogRecordProfileProcessor.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Log")]
public class DataflowItemDataRecordLevelLog : DataflowItemDataProfileBase
{
    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        var name = Name;
        return new LogRecordProfileProcessor(context, name, this, LogLevel);
    }

    /// <summary> 
    /// Gets or sets log detail type.
    /// </summary>
    public LogLevelType LogLevel { get; set; } = LogLevelType.Error;
    public int StopAfterErrorCount = 1000;
}
