/*
 * Document that wraps a RestApiSet, starting with an empty set, applies no transactions and always
 * saves through a persister with fixed names.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataflow.Document;
using Selmerel.Persistence;

namespace Selmerel.Transfer;

public class RestApiSetDocument : ObservedDocument
{
    public RestApiSet RestApiSet { get; set; }

    protected override Type DocumentTransactionType => typeof(RestApiSetTransaction);

    public RestApiSetDocument()
    {
        RestApiSet = new RestApiSet();
    }

    public RestApiSetDocument(RestApiSet restApiSet)
    {
        RestApiSet = restApiSet;
    }

    /// <summary>
    /// Transactions are ignored; the RestApiSet is left unchanged.
    /// </summary>
    public override void ApplyChanges(DocumentTransactionBase transaction)
    {

    }

    public override IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        // The repository argument is unused here.
        return new RestApiSetPersister("RestApiSet", "RestApiSet");
    }
}
