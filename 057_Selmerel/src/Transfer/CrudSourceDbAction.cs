/*
 * Adds the database source action for the two read operations. It points the action at the
 * endpoint's database and table and builds its layout. For GetById it also adds a where clause
 * that compares the key column with the request's path parameter.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

class CrudSourceDbAction : CrudActionBase
{
    public CrudSourceDbAction(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    public override bool IsApplicable
    {
        get
        {
            var crudtype = CrudEndpointInfo.Crudtype;
            
            // Only GetAll and GetById read from the database through this action.
            return crudtype is CrudOperationType.GetAll or CrudOperationType.GetById;
        }
    }

    public override void AddAction(RDataflowDocument document)
    {
        var dbSource = new DataflowItemDataSourceDatabase();
        // Name, role, database and table are set before BuildLayout is called.
        SetLayoutInfo(dbSource);
        dbSource.BuildLayout(null);

        AddWhereClause(dbSource);

        var action = new FlowDocumentItemAction(
            "DatabaseSource",
            Localizable.FlowTemplates.DatabaseSource.Prefix)
        {
            ItemData = dbSource
        };

        document.Actions.Add(action);
    }

    private void AddWhereClause(DataflowItemDataSourceDatabase dbSource)
    {
        // GetAll reads without a where clause.
        if (CrudEndpointInfo.Crudtype == CrudOperationType.GetAll)
            return;

        var id = CrudEndpointInfo.KeyColumn;

        // Uses the same parameter name that CrudRequestAction declares as the path field.
        var param = $"RestRequestContext.Parameters.{id.Name}";
        var sqlOperator = Assets.GetSqlBinaryOperatorType(id.DataType, "=")
            .GetSqlText();

        // The '{' and '}' characters put literal braces around the parameter path. For key Id the
        // clause becomes "Id <op> {RestRequestContext.Parameters.Id}". For a type that
        // RequireQuotes reports, it becomes "Id <op> '{RestRequestContext.Parameters.Id}'".
        dbSource.DbLayout.ReaderOptions.WhereClause =
            Assets.RequireQuotes(id.DataType) ?
            $"{id.Name} {sqlOperator} '{'{'}{param}{'}'}'" :
            $"{id.Name} {sqlOperator} {'{'}{param}{'}'}";
    }

    private void SetLayoutInfo(DataflowItemDataSourceDatabase sourceLookup)
    {
        sourceLookup.Name = Localizable.FlowTemplates.DatabaseSource.Prefix;
        sourceLookup.ActionRole = FlowActionRole.Transformation;
        sourceLookup.DbInfo = CrudEndpointInfo.DbInfo;
        sourceLookup.TableInfo = CrudEndpointInfo.TableInfo;
    }
}
