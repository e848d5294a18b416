/*
 * Flow item for a Data Vault load. It builds its layout with DataVaultInboundMetaBuilder2 from the
 * data model and table name, and runs through DataVaultProcessorElt.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.DataVault;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;



namespace Selmerel.Transfer;

[FlowTemplateName("DvLoad")]
public class DataflowItemDataDvLoad : DataflowItemDataDwLoad, ISupportsDisablingColumns, ICanDeleteLayoutRows
{
    public PushdownExecutionInfo PushdownExecutionInfo = new PushdownExecutionInfo();
    public DataModelEntityType EntityType { get; set; }

    protected override IDbLayoutBuilder CreateDbLayoutBuilder()
    {
        return new DataVaultInboundMetaBuilder2(DataModel, TableInfo.Name);
    }

    public DatabaseInfo OriginalDbInfo { get; set; }

    public override FieldPropertyTypes[] SupportedFieldProperties
        => DwFieldsEditorHelper.GetFieldPropertyTypesForDV(EntityType);

    /// <summary>
    /// Every supported field property is also reported as disabled, so both sets change with
    /// EntityType.
    /// </summary>
    public override FieldPropertyTypes[] DisabledFieldProperties => SupportedFieldProperties;

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new DataVaultProcessorElt(context, this);
    }

    public bool CanDeleteLayoutRows { get; set; }
}
