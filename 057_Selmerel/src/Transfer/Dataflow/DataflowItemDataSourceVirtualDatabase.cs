/*
 * Database source variant that starts with an empty DbLayout, always reports tree-layout support,
 * and accepts only the Normal action role.
 */
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("VirtualDatabaseSource")]
public class DataflowItemDataSourceVirtualDatabase : DataflowItemDataSourceDatabase
{
    public DataflowItemDataSourceVirtualDatabase()
    {
        Layout = new DbLayout();
    }

    public override bool SupportsTreeLayout => true;

    public override bool IsActionRoleAllowed(FlowActionRole role)
    {
        return role == FlowActionRole.Normal;
    }
}
