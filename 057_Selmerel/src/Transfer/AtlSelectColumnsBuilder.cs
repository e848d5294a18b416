/*
 * The include variant of column selection: the new Expression action receives only the named
 * columns that exist in the source layout.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal class AtlSelectColumnsBuilder : AtlSelectColumnsBuilderBase
{
	public AtlSelectColumnsBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		return OnBuildImp(context, isInclude: true);
	}

	protected override void AddFieldsAndMap(AtlFlowBuilderContext context, FlowDocumentItemAction source, FlowDocumentItemAction target, IReadOnlySet<string> selectedColumns)
	{
		BaseLayout layout = source.GetLayout();
		// Each field is looked up by name in the source layout. The set holds only names already
		// found in that layout, and only maps whose names are in the set are added.
		selectedColumns.Select((string item) => layout.Fields[item, true]).ForEach(delegate(BaseField item)
		{
			context.AddField(item, target);
		});
		context.MapBuilder.AddMaps(source, target, true, selectedColumns.Contains);
	}
}
