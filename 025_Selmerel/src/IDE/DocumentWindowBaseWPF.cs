using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.IDE.BaseWPF;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.WindowsControls;

namespace Selmerel.IDE;

/// <summary>
/// Base for document window content. When the window is selected it attaches its commands to the
/// shared standard toolbar items, adds its main-menu entries and undo/redo lists, and starts the
/// timer; when deselected it reverses these and stops the timer.
/// </summary>
public class DocumentWindowBaseWPF : UserControl, IDocumentWindowContentControl
{
	/// <summary>
	/// Created in every constructor but ticks only after Initializing subscribes and starts it.
	/// Selecting and deselecting the window start and stop it.
	/// </summary>
	private DispatcherTimer Timer;

	#region IDocumentWindow Members

	/// <summary>
	/// Parent document window
	/// </summary>
	public IDocumentWindow ParentDocumentWindow { get; set; }

	public DocumentWindowHolder DocumentWindowHolder => ParentDocumentWindow as DocumentWindowHolder;

	#endregion

	/// <summary>
	/// Indicates whether the document is opened in design mode in Visual Studio Designer
	/// </summary>
	protected bool DesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

	/// <summary>
	/// Every standard item that received a command from this window, so DetachCommonCommands can
	/// clear them. Entries are never removed, so repeated selections add the same item again.
	/// </summary>
	protected List<IToolBarButton> _CommandsAttached = new List<IToolBarButton>();

	/// <summary>
	/// Indicates if the window should show the "Open File" command enabled when this document window is selected.
	/// Affects the selection enabled/disabled state of the command.
	/// </summary>
	public virtual bool ShouldOpenFileByEnabledInSelectedDocument { get; set; } = true;

	/// <summary>
	/// Indicates if the <see cref="CopyCommand"/> should be enabled when the containing document window is selected.
	/// </summary>
	public virtual bool ShouldCopyInSelectedDocument { get; set; } = true;

	/// <summary>
	/// Indicates if the <see cref="CutCommand"/> should be enabled when the containing document window is selected.
	/// </summary>
	public virtual bool ShouldCutInSelectedDocument { get; set; } = true;

	/// <summary>
	/// Indicates if the <see cref="PasteCommand"/> should be enabled when the containing document window is selected.
	/// </summary>
	public virtual bool ShouldPasteInSelectedDocument { get; set; } = true;

	/// <summary>
	/// Initializes the timer and the right to left layout.
	/// </summary>
	public DocumentWindowBaseWPF()
	{
		Timer = new DispatcherTimer();

		// The RTL hook runs in the constructor, before any derived constructor body, so an
		// override cannot rely on fields those bodies set.
		if(Localizable.RTL)
		{
			SetRightToLeft(this);
		}
	}

	/// <summary>
	/// Loaded and Unloaded are wired only here. The parameterless constructor leaves
	/// ParentDocumentWindow null and never calls Initializing, and the FileName, FileType,
	/// ToolTipText and Text members then throw when used.
	/// </summary>
	public DocumentWindowBaseWPF(IDocumentWindow holder) : this()
	{
		ParentDocumentWindow = holder;
		this.Loaded   += OnLoaded;
		this.Unloaded += OnUnloaded;
	}

	protected virtual void OnLoaded(object sender, RoutedEventArgs e)
	{
		Initializing();
	}

	void OnUnloaded(object sender, RoutedEventArgs e)
	{
		Closing();
	}

	private void OnTextChanged(object sender, EventArgs e)
	{
		if (ParentDocumentWindow != null)
		{
			ParentDocumentWindow.Title = Text;
		}
	}

	public string FileName
	{
		get { return ParentDocumentWindow.FileName; }
		set { ParentDocumentWindow.FileName = value; }
	}

	public string FileType
	{
		get { return ParentDocumentWindow.FileType; }
		set { ParentDocumentWindow.FileType = value; }
	}

	public string ToolTipText
	{
		get { return ParentDocumentWindow.ToolTipText; }
		set { ParentDocumentWindow.ToolTipText = value; }
	}

	public bool IsLoading => ParentDocumentWindow.IsLoading;

	public void Activate(bool b)
	{
		ParentDocumentWindow.Activate(b);
	}

	public void Activate()
	{
		ParentDocumentWindow.Activate();
	}

	/// <summary>
	/// Closing runs before the holder closes, so the timer is stopped first, and Closed runs after.
	/// Unloaded may also call Closing, which is harmless because removing the Tick handler twice
	/// does nothing.
	/// </summary>
	public void CloseHolder()
	{
		Closing();
		ParentDocumentWindow.CloseHolder();
		Closed();
	}

	/// <summary>
	/// Null when the client has no server list; Client itself is not null-checked.
	/// </summary>
	public ITransferServerProxy Server => JaldaLinContext.Client.Servers?.Current;

	public ITransferServerProxyAsync ServerAsync => JaldaLinContext.Client.Servers?.CurrentAsync;

	/// <summary>
	/// Initializes the toolbar and menubar that are to be used with this object. THIS FUNCTION SHOULD ONLY BE CALLED AT RUNTIME, NEVER IN DESIGN MODE.
	/// </summary>
	public virtual void Initializing()
	{
		// Every call adds another handler. If Initializing runs again without a Closing in
		// between, OnTimerTick fires more than once per tick.
		Timer.Tick += Timer_Tick;
		Timer.Start();
	}

	/// <summary>
	/// Set whether content is right to left on this control.
	/// </summary>
	/// <param name="control"></param>
	protected virtual void SetRightToLeft(Control control)
	{
	}

	private void Timer_Tick(object sender, EventArgs e)
	{
		OnTimerTick();
	}

	protected virtual void OnTimerTick()
	{
	}

	protected virtual void LocalizeStrings()
	{
	}

	/// <summary>
	/// Gets the <see cref="ICommand"/> actual implementation at the <see cref="CommandGroup"/> specified.
	/// </summary>
	/// <param name="fullName"></param>
	/// <returns></returns>
	private IToolBarButton GetCommand(string fullName)
	{
		// A command found by the WPF bar manager is used first. The generic Commands lookup is
		// only the fallback, and a miss in both shows an error box and returns null.
		var bm      = IdeManager.Instance.BarManager;
		var command = (bm as WPFBarManager)?.GetToolbarCommand(fullName);
		command ??= bm.Commands[fullName];
		if(command == null)
		{
			InfoBoxWPF.ShowError(string.Format(Localizable.Messages.CommandP0NotFound1.Text, fullName));
			return null;
		}

		// A command that is found but is not a toolbar button also returns null after an error
		// box, so callers must treat null as failure either way.
		if(!(command is IToolBarButton))
		{
			InfoBoxWPF.ShowError(string.Format(Localizable.Messages.CommandP0CannotBeAttached.Text, fullName));
			return null;
		}
		return command as IToolBarButton;
	}

	/// <summary>
	/// Given a common standard command name (e.g. Edit.Undo) attaches the <see cref="ICommand"/> specified
	/// on <see cref="ICommand.Command"/> overriding the command implementation that should be fired when the command item is used.
	/// </summary>
	/// <param name="standardCommandFullName">The standard name from where to override the command handling.</param>
	/// <param name="command">The <see cref="ICommand"/> to where to redirect the command handling on the standard command item.</param>
	protected void AttachCommand(string standardCommandFullName, ICommand command)
	{
		var standardCommand = GetCommand(standardCommandFullName);
		if(standardCommand == null) return;
		// Recorded before the command is set, so DetachCommonCommands later clears it as well.
		_CommandsAttached.Add(standardCommand);
		// A split button keeps a link of its own under the same full name. That link's command and
		// text are redirected too, so its menu entry does not keep firing the standard handler.
		if(standardCommand is ToolBarSplitButtonCommand)
		{
			var commandLinked = (standardCommand as ToolBarSplitButtonCommand).CommandLinks[standardCommandFullName].CommandCore;
			if(commandLinked != null)
			{
				commandLinked.Command = command;
				commandLinked.Text    = command.MenuItemText;
			}
		}
		standardCommand.Command = command;
	}

	/// <summary>
	/// Configures the standard command item to be overriden by another command item at runtime.
	/// </summary>
	/// <param name="standardCommandFullName">The standard command item full name to be overriden.</param>
	/// <param name="commandToAttachFullName">The new command item to override the standard command.</param>
	protected void AttachCommand(string standardCommandFullName, string commandToAttachFullName)
	{
		// An unknown name throws here, while an unknown standard item only shows an error box and
		// returns.
		if(!IdeManager.Instance.IdeCommands.ContainsKey(commandToAttachFullName))
		{
			throw new CPException(string.Format(Localizable.Messages.CommandP0DoesNotExistInIdeCommandList.Text, commandToAttachFullName));
		}
		AttachCommand(standardCommandFullName, IdeManager.Instance.IdeCommands[commandToAttachFullName]);
	}

	/// <summary>
	/// Detaches the command from the standard command item referenced.
	/// </summary>
	/// <param name="fullName"></param>
	protected void DetachCommand(string fullName)
	{
		var command = GetCommand(fullName);
		if(command == null)
			return;

		// Not removed from _CommandsAttached, so a later DetachCommonCommands sets it to null
		// again.
		command.Command = null;
	}

	/// <summary>
	/// Gets the main menu bar.
	/// </summary>
	protected ISelmerelMenuBar GetMainMenu()
	{
		// The WPF bar manager exposes the menu directly. Other managers keep it as a dockable
		// toolbar named "Main Menu", and the cast throws if that entry is not a menu bar.
		if(!(IdeManager.Instance.BarManager is WPFBarManager))
		{
			return (ISelmerelMenuBar)IdeManager.Instance.BarManager.DockableToolBars["Main Menu"];
		}
		return IdeManager.Instance.BarManager.MenuBar;
	}

	/// <summary>
	/// Adds the specified menu bar to the dockable toolbars.
	/// </summary>
	/// <param name="menu">The menu bar to add.</param>
	protected void AddMenuBar(ISelmerelMenuBar menu)
	{
		menu.UpdateLayout();
		IdeManager.Instance.BarManager.DockableToolBars.Add(menu);
		menu.Active       = true;
		// Row 0, column 1 puts the menu in the top docked row, in the second column.
		menu.DockedRow    = 0;
		menu.DockedColumn = 1;
	}

	/// <summary>
	/// Removes the main menu bar from the dockable toolbars.
	/// </summary>
	/// <returns>The removed menu bar.</returns>
	protected ISelmerelMenuBar RemoveMenuBar()
	{
		var menu = GetMainMenu();
		IdeManager.Instance.BarManager.DockableToolBars.Remove(menu);
		return menu;
	}

	/// <summary>
	/// Adds the specified command to the main menu at the index specified.
	/// </summary>
	/// <param name="command">The command to add to the main menu.</param>
	/// <param name="index">The position where to put the command in the main menu.</param>
	protected void AddCommandToMenu(ISelmerelBarCommand command, int index)
	{
		if(IdeManager.Instance.BarManager is WPFBarManager)
		{
			var bm = (IdeManager.Instance.BarManager as WPFBarManager);
			bm.AddMenuItem((command as IBarCommandContainer).Wrapper, null, index, false);
		}
		else
		{
			var menu = GetMainMenu();

			// Index is passed through unchecked; outside the link list's range, Insert throws.
			menu.CommandLinks.Insert(index, command.CreateCommandLink());

			// The structural invalidation forces the menu to rebuild its layout from the changed
			// link list.
			menu.Invalidate(SelmerelInvalidationLevels.Structural, SelmerelInvalidationTypes.All);
			menu.UpdateLayout();
		}
	}

	/// <summary>
	/// Removes the specified command from the main menu.
	/// </summary>
	/// <param name="fullName"></param>
	protected void RemoveCommandFromMenu(string fullName)
	{
		if(IdeManager.Instance.BarManager is WPFBarManager)
		{
			var bm = (IdeManager.Instance.BarManager as WPFBarManager);
			bm.RemoveMenuItem(fullName, null);
		}
		else
		{
			var menu = GetMainMenu();

			int index = menu.CommandLinks.IndexOf(fullName, false, null);
			// A name that is not found gives -1, and the menu is left unchanged apart from the
			// relayout.
			if(index >= 0) menu.CommandLinks.RemoveAt(index); ;

			menu.Invalidate(SelmerelInvalidationLevels.Structural, SelmerelInvalidationTypes.All);
			menu.UpdateLayout();
		}
	}

	/// <summary>
	/// Override attached commands for this tool at runtime. THIS FUNCTION SHOULD ONLY BE CALLED AT RUNTIME, NEVER IN DESIGN MODE.
	/// </summary>
	protected virtual void AttachCommonCommands()
	{
	}

	/// <summary>
	/// Detach any commands for this tool at runtime. THIS FUNCTION SHOULD ONLY BE CALLED AT RUNTIME, NEVER IN DESIGN MODE.
	/// </summary>
	protected void DetachCommonCommands()
	{
		foreach(var command in _CommandsAttached)
		{
			command.Command = null;
		}
	}

	/// <summary>
	/// Adding commands to the main menu at runtime. THIS FUNCTION SHOULD ONLY BE CALLEDAT RUNTIME, NEVER IN DESIGN MODE.
	/// </summary>
	protected virtual void AddCommandsToMainMenu()
	{
	}

	/// <summary>
	/// Removing commands from the main menu at runtime. THIS FUNCTION SHOULD ONLY BE CALLEDAT RUNTIME, NEVER IN DESIGN MODE.
	/// </summary>
	protected virtual void RemoveCommandsFromMainMenu()
	{
	}

	#region IMdiDocument Members

	/// <summary>
	/// Gets whether the current window can be closed by user interface actions.
	/// </summary>
	public virtual bool CanCloseWindow => true;

	public string DocumentType => this.GetType().Name;

	public string CurrentMode { get; set; }

	/// <summary>
	/// Called when the document window gets focus.
	/// </summary>
	public void WindowSelected()
	{
		// Order matters. Commands are attached before the menu and undo/redo lists are built, and
		// the timer restarts last so its refresh sees the final state.
		AttachCommonCommands();
		AddCommandsToMainMenu();
		AddUndoRedoCommands();
		Timer.Start();
	}

	/// <summary>
	/// Called when the document windows loses focus.
	/// </summary>
	public void WindowDeselected()
	{
		// Mirrors WindowSelected. The undo/redo handler must be removed here, or the observer
		// would keep updating the shared Edit.Undo and Edit.Redo buttons for a window that is no
		// longer active.
		DetachCommonCommands();
		RemoveCommandsFromMainMenu();
		RemoveUndoRedoCommands();
		Timer.Stop();
	}

	/// <summary>
	/// Closes the window according to the <see cref="TabbedMdiWindowCloseReason"/> specified.
	/// </summary>
	/// <param name="reason">The reason for which the window is about to be closed.</param>
	public virtual void Close(TabbedMdiWindowCloseReason reason)
	{
		ParentDocumentWindow.CloseHolder(reason);
	}

	/// <summary>
	/// The window is closing.
	/// </summary>
	public virtual void Closing()
	{
		if(Timer != null)
		{
			Timer.Tick -= Timer_Tick;
			Timer.Stop();
		}
	}

	/// <summary>
	/// The window has been closed.
	/// </summary>
	public virtual void Closed()
	{
	}

	public void DisposeAll()
	{
	}

	#endregion

	#region undo/redo buttons

	private void AddUndoRedoCommands()
	{
		// With the default null observer, the undo/redo buttons keep whatever lists they already
		// had.
		IUndoRedoCommandObserver observer = GetObserver();
		if(observer != null)
		{
			// The lists are filled once now because the event only reports later changes.
			UpdateUndoRedoCommands(observer);
			observer.UndoRedoUpdated += observer_UndoRedoUpdated;
		}
	}

	private void RemoveUndoRedoCommands()
	{
		IUndoRedoCommandObserver observer = GetObserver();
		if(observer != null)
		{
			observer.UndoRedoUpdated -= observer_UndoRedoUpdated;
		}
	}

	protected virtual IUndoRedoCommandObserver GetObserver()
	{
		return null;
	}

	protected void observer_UndoRedoUpdated(object sender, EventArgs e)
	{
		// Works only because the handler is attached to an IUndoRedoCommandObserver. Any other
		// sender throws InvalidCastException.
		IUndoRedoCommandObserver observer = (IUndoRedoCommandObserver)sender;
		UpdateUndoRedoCommands(observer);
	}

	private void UpdateUndoRedoCommands(IUndoRedoCommandObserver observer)
	{
		UpdateUndoCommands(observer);
		UpdateRedoCommands(observer);
	}

	private void UpdateUndoCommands(IUndoRedoCommandObserver observer)
	{
		// A direct cast; if GetCommand returns null, undo is null and Clear throws.
		var undo = (ToolBarSplitButtonCommand) GetCommand("Edit.Undo");
		string[] commands = observer.GetUndoCommands();
		undo.CommandLinks.Clear();
		for(int i = 0; i < commands.Length; i++)
		{
			// The break at i > 20 lets indices 0 through 20 through, so at most 21 entries appear.
			// Entry i undoes i + 1 steps; the first entry undoes 1 step.
			if(i > 20) break;
			var cmd = new StandardCommandEditUndo(i + 1);
			cmd.Descriptor = new LocalizableCommand { MenuItemText = commands[i] };
			undo.CommandLinks.Add(ToolBarBuilderBase.MakeLink(cmd));
		}
	}

	private void UpdateRedoCommands(IUndoRedoCommandObserver observer)
	{
		var redo = (ToolBarSplitButtonCommand) GetCommand("Edit.Redo");
		string[] commands = observer.GetRedoCommands();
		redo.CommandLinks.Clear();
		for(int i = 0; i < commands.Length; i++)
		{
			// Same cap as undo: at most 21 entries, and entry i redoes i + 1 steps.
			if(i > 20) break;
			var cmd = new StandardCommandEditRedo(i + 1);
			cmd.Descriptor = new LocalizableCommand { MenuItemText = commands[i] };
			redo.CommandLinks.Add(ToolBarBuilderBase.MakeLink(cmd));
		}
	}

	#endregion

	public virtual string GetDescription(CpContextJson context = null)
	{
		return "Document type: " + this.GetType().Name;
	}

	#region IDocumentWindowContentControl Members

	public string Text
	{
		get => ParentDocumentWindow.Title;

		set
		{
			// A null title is ignored, so the holder keeps its previous title.
			if(value != null)
			{
				ParentDocumentWindow.Title = value;
			}
		}
	}

	public bool IsDisposed => false;

	public object ImageSource { get; set; } = null;

	#endregion
}
