/*
 * Editor page tied to item data and a designer context; SetItemDataAsync sets item data
 * asynchronously beside the property setter.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public interface IFlowActionEditorPage : IEditorPage, IEnableDisableOkButton
	{
		FlowItemDataBase ItemData { get; set; }

        System.Threading.Tasks.Task SetItemDataAsync(FlowItemDataBase value);

		DesignerContext DesignerContext { get; set; }
	}
}
