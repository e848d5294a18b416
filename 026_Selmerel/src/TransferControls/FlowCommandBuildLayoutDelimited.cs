/*
 * Delimited-text variant of the layout-building command, offered in the popup only for
 * single-record delimited parsers, building from the parser's delimited reader options.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferControls;

public class FlowCommandBuildLayoutDelimited : FlowCommandBuildLayoutBase
{
	public override bool PopupEnabled => SelectedAction.ItemData is DataflowItemDataDelimitedParser { IsMultipleRecords: false };
	
	protected override ILayoutBuilder CreateBuilder(IEnumerable<string> lines)
	{
		// This reads the selected action's own item data, not the clone Perform edits, so the
		// header flag is set on options taken from the original parser's layout.
		var parser = (DataflowItemDataDelimitedParser)SelectedAction.ItemData;
		var delimitedOptions = (DelimitedReaderOptions)parser.Layout.ReaderOptions;
		// Headers are honoured only when the parser is single-record with first-row headers set.
		delimitedOptions.FirstRowContainsHeaders = !parser.IsMultipleRecords && parser.FirstRowHasHeaders;

		return new DelimitedLayoutBuilder(lines, delimitedOptions);
	}
}
