/*
 * The exclude variant of column selection: every field of the source layout except the named
 * columns is copied to the new Expression action and mapped.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal class AtlSelectColumnsExceptBuilder : AtlSelectColumnsBuilderBase
{
	public AtlSelectColumnsExceptBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		return OnBuildImp(context, isInclude: false);
	}

	protected override void AddFieldsAndMap(AtlFlowBuilderContext context, FlowDocumentItemAction source, FlowDocumentItemAction target, IReadOnlySet<string> selectedColumns)
	{
		BaseLayout layout = source.GetLayout();
		// Fields keep the order of the source layout. The set built by ToHashSet uses the default
		// case-sensitive string comparer, so a name that differs only in case is not excluded.
		layout.Fields.Cast<BaseField>().Where((BaseField item) => !selectedColumns.Contains(item.Name)).ForEach(delegate(BaseField item)
		{
			context.AddField(item, target);
		});
		context.MapBuilder.AddMaps(source, target, true, (string item) => !selectedColumns.Contains(item));
	}
}
