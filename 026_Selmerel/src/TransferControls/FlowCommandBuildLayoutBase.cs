/*
 * Base for commands that infer a parser layout from sample input. Perform clones the selected
 * action, reads up to 10000 preview rows, and passes the "Text0" column of each row to the builder
 * the subclass returns from CreateBuilder. It stores the built layout on the clone's parser data
 * and updates the document with it. Any exception is shown in an error box.
 */
using System.Data;

using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public abstract class FlowCommandBuildLayoutBase : FlowCommandBase
{
	protected FlowCommandBuildLayoutBase()
	{
		Descriptor = Localizable.Commands.FlowCommandBuildLayoutBase;
	}

	public override bool Enabled => true;

	public override bool PopupEnabled => Enabled;

	protected override void Perform()
	{
		try
		{
			// Edits go to a clone, so the document changes only through Document.Update; a failure
			// before that leaves the selected action as it was.
			FlowDocumentItemAction copy = SelectedAction.Clone();
			var itemData = (DataflowItemDataParserBase)copy.ItemData;

			const Selmerel.Core.DataPreviewType previewType = Selmerel.Core.DataPreviewType.NextNRecords;
			DataTable dataTable = GetInputDataTable(previewType, 10000);

			if (dataTable == null)
			{
				return;
			}

			ILayoutBuilder builder = CreateBuilder(dataTable.Rows.Cast<DataRow>().Select(row => Convert.ToString(row["Text0"])));

			var designerContext = new DesignerContext
			{
				DocumentContext = new FlowDocumentContext(Document, "Perform", null, null)
			};

			ILayout layout = builder.Build(designerContext);
			itemData.Layout = (BaseLayout)layout;

			Document.Update(copy);
		}
		catch (Exception e)
		{
			InfoBoxWPF.ShowError(e);
		}
	}

	protected abstract ILayoutBuilder CreateBuilder(IEnumerable<string> lines);
}
