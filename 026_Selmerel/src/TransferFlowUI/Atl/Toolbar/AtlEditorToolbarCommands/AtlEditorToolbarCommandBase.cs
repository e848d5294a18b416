/*
 * Base for the editor toolbar commands. It gives subclasses null-tolerant access to the current
 * document window's editor, scripts panel and controller. It files the commands under the
 * "AtlToolbar" category and offers the popup only while the command is enabled.
 */
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public abstract class AtlEditorToolbarCommandBase : AtlToolbarCommandBase
{
	/// <summary>
	/// This is null when no document window is current or when its editor is not an AtlEditorWPF.
	/// </summary>
	protected AtlEditorWPF Editor => CurrentDocumentWindow?.Editor as AtlEditorWPF;

	protected DataPrepScriptsPanelWPF ScriptPanel => CurrentDocumentWindow?.DataPrepMainPanel.ScriptsPanelWpf;

	protected AtlCommandEditorController Controller => CurrentDocumentWindow?.AtlCommandEditorController;

	public override bool PopupEnabled
	{
		get
		{
			if (Enabled)
			{
				return base.PopupEnabled;
			}
			return false;
		}
	}

	public AtlEditorToolbarCommandBase()
	{
		// The default Name is the runtime class name; subclass constructors run after this one, so
		// a Name set there replaces it.
		base.Name = GetType().Name;
		base.Category = "AtlToolbar";
	}
}
