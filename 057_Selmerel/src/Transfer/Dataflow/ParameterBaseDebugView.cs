/*
 * Debugger view of parameter item data that shows its name and its parameters sorted by name.
 */
using System.Linq;


namespace Selmerel.Transfer.Dataflow;

public class ParameterBaseDebugView
{
	private DataflowItemDataValuesBase itemData;

	public string Name => itemData.Name;

	public ParameterInfoBase[] Parameters => (from item in itemData.Parameters
		orderby item.Name
		select item).ToArray();

	public ParameterBaseDebugView(DataflowItemDataValuesBase itemData)
	{
		this.itemData = itemData;
	}
}
