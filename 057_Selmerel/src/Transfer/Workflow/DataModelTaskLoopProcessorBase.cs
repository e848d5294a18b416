/*
 * Loop base for data-model tasks. SourceDbInfo, DataModel and CreateSourceAction all read
 * dmContext, which neither constructor sets, so a subclass must assign it before they are used.
 * CreateSourceAction builds a plain database source or a data-model query for the table from the
 * same DbInfo.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

internal abstract class DataModelTaskLoopProcessorBase : BackgroundTaskLoopProcessorBase
{
    protected DataModelOperationsContextBase dmContext;

    protected DataModelTaskLoopProcessorBase(WorkflowRuntimeContext context,
                                             WorkflowItemDataDataModelTaskBase task)
        : base(context, task.Name)
    {
    }

    protected DataModelTaskLoopProcessorBase(WorkflowRuntimeContext context, string name)
        : base(context, name)
    {
    }
    protected virtual DatabaseInfo SourceDbInfo => dmContext.DbInfo;



    protected virtual DataModelDocument DataModel => dmContext.DataModel;

    protected FlowDocumentItemAction CreateSourceAction(TableInfo tableInfo, bool UseDataModelQuerySource = false)
    {
        if (!UseDataModelQuerySource)
            return DynamicActionBuilder.CreateDbSource(dmContext.DbInfo, tableInfo);
        else
            return DynamicActionBuilder.CreateDataModelQuery(dmContext.DbInfo, tableInfo);
    }
}
