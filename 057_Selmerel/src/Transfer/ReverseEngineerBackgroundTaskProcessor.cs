/*
 * Background task that loads table schemas for a synchronizer context read from the task's XML,
 * then returns that context with the tables attached, again as XML. The constructor builds the
 * synchronizer from the context's document, transaction and table infos. StartTask must run before
 * GetTaskResultXml, which reads the tables StartTask stores. The document is set to null before
 * serializing, so the returned XML carries no document.
 */
using static Selmerel.Localization.Localizable;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class ReverseEngineerBackgroundTaskProcessor : DataModelBackgroundTask, IBackgroundTaskImpWithResult
{
    public ReverseEngineerBackgroundTaskProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData)
        : base(context, Strings.ReverseEngineer)
    {
        _synchronizerContext = itemData.TaskInfo.XmlToClassObject<DataModelSynchronizerContext>();
        _synchronizer = new DataModelSynchronizer(_synchronizerContext.Document, _synchronizerContext.Txn, _synchronizerContext.TableInfos);
    }

    #region Fields

    private DataModelSynchronizer _synchronizer;
    private DataModelSynchronizerContext _synchronizerContext;
    private IEnumerable<Table> _tables;

    #endregion

    #region Methods

    public override void StartTask()
    {
        _tables = _synchronizer.RetrieveTableInfos().Values.ToList();
    }

    public override string GetTaskResultXml()
    {
        var tableList = new TableList();
        tableList.AddRange(_tables);

        _synchronizerContext.Tables = tableList;

        _synchronizerContext.Document = null;

        var xml = _synchronizerContext.ClassObjectToXml();

        return xml;
    }

    #endregion
}
