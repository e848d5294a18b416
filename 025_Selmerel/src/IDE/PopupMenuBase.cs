/*
 * Wraps a popup menu tied to an IIdeManager and shows nothing when the menu has no links. Before
 * showing, it passes the target control to the WPF-backed button commands throughout the menu's
 * link tree. It then asks the manager to refresh enabled states. Instances come only from
 * CreateInstance, because the constructor is private.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using System.Collections.Generic;
using System.Diagnostics;


namespace Selmerel.IDE;

[DebuggerDisplay("{GetType().Name} {Key}")]
public class PopupMenuBase : UiPopupMenu, IPopupMenuBase
{
	protected IIdeManager _IdeManager;

	private PopupMenuBase(string key, IIdeManager ideManager)
	 : base(key)
	{
		_IdeManager = ideManager;
	}

	public static PopupMenuBase CreateInstance(string key, IIdeManager ideManager)
	{
		return new PopupMenuBase(key, ideManager);
	}

	/// <summary>
	/// Yields the inner Command of each top-level link whose command is an IToolBarButton with a
	/// non-null Command; nested links are not visited.
	/// </summary>
	private IEnumerable<ICommand> IdeCommands
	{
		get
		{
			foreach (var item in CommandLinks)
			{
				if (item.CommandCore is IToolBarButton { Command: not null } toolBarButton)
				{
					yield return toolBarButton.Command;
					continue;
				}
			}
		}
	}

	public void Show(object? contextControl = null)
	{
		// Forwards to the two-argument overload with usePopupFlag set to true.
		Show(contextControl, true);
	}

	public void Show(object? contextControl, bool usePopupFlag)
	{
		// When the menu has no links, it is simply not shown.
		if (CommandLinks.Count > 0)
		{
			SetContextControl(CommandLinks, contextControl);

			_IdeManager.RefreshEnabledDisabled(CommandLinks);
			base.Show(contextControl);

		}
	}
	public override void Show(object contextControl, ContextMenuPlacement menuPlacement)
	{
		if (CommandLinks.Count > 0)
		{
			SetContextControl(CommandLinks, contextControl);

			_IdeManager.RefreshEnabledDisabled(CommandLinks);
			base.Show(contextControl, menuPlacement);
		}
	}

	/// <summary>
	/// A null control leaves all commands unchanged. Otherwise the manager's deep link list is
	/// walked, and each button command whose Command is a CommandBaseWPF receives control as its
	/// ContextControl. The control must be a WPF Control, or the cast throws.
	/// </summary>
	public void SetContextControl(ISelmerelBarCommandLinkCollection commandLinks, object control)
	{
		if (control is null)
		{
			return;
		}

		foreach (var commandLink in _IdeManager.GetDeepCommandLinkList(commandLinks))
		{
			CommandBaseWPF commandBaseWpfCommand;
			var command = commandLink.CommandCore;
			if (command is Selmerel.UserInterface.Interfaces.Commands.ISelmerelBarButtonCommand)
			{
				commandBaseWpfCommand = command.Command as CommandBaseWPF;
				if (commandBaseWpfCommand != null)
				{
					commandBaseWpfCommand.ContextControl = (System.Windows.Controls.Control)control;
				}
			}
		}
	}
}
