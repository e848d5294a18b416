/*
 * Fills a toolbar command collection with the index list editor's commands, each created around
 * the same editor control.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.Controls;

public class DataModelIndexListEditorControlToolbarBuilder : ToolBarBuilderBase
{
	public DataModelIndexListEditorControlWPF IndexControl { get; set; }

	public DataModelIndexListEditorControlToolbarBuilder(DataModelIndexListEditorControlWPF control)
	{
		IndexControl = control;
	}

	public void Build(ISelmerelBarCommandLinkCollection commands)
	{
		commands.Add(ToolBarBuilderBase.MakeLink((ICommand)(object)new DataModelIndexListEditorControlCommandAddIndex(IndexControl)));
		commands.Add(ToolBarBuilderBase.MakeLink((ICommand)(object)new DataModelIndexListEditorControlCommandDeleteIndex(IndexControl)));
		// Auto-generation is left off the toolbar entirely when the editor's Action is a
		// VirtualDataModelEntityInfo. Add and delete are always added, and their Enabled checks
		// decide whether they can be used.
		if (!(IndexControl.Action is VirtualDataModelEntityInfo))
		{
			commands.Add(ToolBarBuilderBase.MakeLink((ICommand)(object)new DataModelIndexListEditorControlCommandAutoGenerateIndexes(IndexControl)));
		}
	}
}
