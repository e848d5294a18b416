/*
 * Reads from a shared source action and follows it with a passthrough action that the rest of the
 * flow reads from. The shared action is deep-copied through XML serialization, given a unique
 * name, the archive and parameter values, and then added. A Passthru2 action is then filled either
 * with copies of every source field or with one field per selected meta element, each mapped from
 * the source. The passthrough action, not the source, is returned.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

internal class AtlReadFromSourceBuilder : AtlCommandFlowBuilder
{
	public AtlReadFromSourceBuilder(AtlCommand command)
		: base(command)
	{
	}

	protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
	{
		var command = (AtlReadFromSource)Command;
		// Cloning means the renaming and parameter setting below change only this copy, not the
		// shared definition.
		FlowDocumentItemAction action = XmlConverter.CloneWithXmlSerialization(context.SharedItemsManager.GetSharedSourceActionByRelativePath(command.SharedAction.Token, command.SharedAction.TextRange), false);
		action.Name = context.Dataflow.Actions.GetUniqueName(action.Name);
		if (action.ItemData is IRequiresArchiveForMetaData obj)
		{
			IProjectContext archive = context.Dataflow.Archive;
			if (archive != null)
			{
				obj.SetArchive(archive);
			}
		}

		if (action.ItemData is ISupportsParameters2 supportsParameters)
		{
			context.SetParameterValues(supportsParameters, command);
		}

		context.Dataflow.Actions.Add(action);
		// The placeholder name given here is replaced with a unique one just before the branch at
		// the end.
		FlowDocumentItemAction passthru = context.CreateAction("Passthru2", "Passthru2");
		// Copies every field of the source layout into the passthrough layout and clears each
		// copy's expression, so its value comes only through the data map from the same-named
		// source field.
		FlowDocumentItemAction AddMapsForSource(FlowDocumentItemAction source)
		{
			BaseLayout passthruLayout = passthru.GetLayout();
			LayoutFieldList fields = passthruLayout.Fields;
			LayoutFieldList fields2 = source.GetLayout().Fields;
			for (int i = 0; i < fields2.Count; i++)
			{
				BaseField baseField = ObjectCopier.DeepCopy(fields2[i]);
				baseField.Expression = string.Empty;
				fields.Add(baseField);
				context.Dataflow.Maps.Add($"{source.Name}.{baseField.Name}", $"{passthruLayout.Name}.{baseField.Name}", MapType.Data);
			}

			context.Dataflow.Actions.Add(passthru);
			return passthru;
		}

		FlowDocumentItemAction AddMapsForSelectedFields()
		{
			BaseLayout passthroughLayout = passthru.GetLayout();
			// Creates a field from the meta element under a unique name, so repeated element names
			// get distinct fields, and maps the element's source path on the cloned action to it.
			void AddFieldAndMap(IMetaElement element, string sourcePath)
			{
				RecordField recordField = new RecordField(element)
				{
					Name = passthroughLayout.GetUniqueName(element.Name)
				};
				recordField.Expression = string.Empty;
				passthroughLayout.Fields.Add(recordField);
				context.Dataflow.Maps.Add($"{action.Name}.{sourcePath}", $"{passthroughLayout.Name}.{recordField.Name}", MapType.Data);
			}

			// Elements and source paths are paired by index, so SourcePaths must hold at least as
			// many entries as Meta has elements.
			for (int i = 0; i < command.Meta.Elements.Count; i++)
			{
				IMetaElement elementAt = command.Meta.GetElementAt(i);
				string path = command.SourcePaths[i];
				AddFieldAndMap(elementAt, path);
			}

			context.Dataflow.Actions.Add(passthru);
			return passthru;
		}

		passthru.Name = context.GetUniqueActionNameFromActionNameProvider(command);
		// With no select query, every source field passes through; otherwise only the selected
		// elements do.
		if (command.SelectQuery == null)
		{
			return AddMapsForSource(action);
		}

		return AddMapsForSelectedFields();
	}
}
