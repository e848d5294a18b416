/*
 * Hosts one log window per output category inside panelOutputTextContainer and keeps at most one
 * of them visible. AddItem and Clear can be called from any thread; they hop to the UI thread,
 * find the window for the category and, for AddItem only, create it on demand. Creating a window
 * raises CategoryAdded. The constructor registers the instance with OutputWindowController and
 * builds the toolbar. ChangeOutputType switches categories through the toolbar's
 * CommandChangeOutput selection, and activates a window directly only when that category is
 * already the selected item.
 */
using System;
using System.Linq;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface;

namespace Selmerel.ServerManager;

/// <summary>
/// Interaction logic for BackgroundTaskOutputControlWpf.xaml
/// </summary>
public partial class BackgroundTaskOutputControlWpf : BaseDockableControlWithBannerWPF
{
    public BackgroundTaskOutputControlWpf()
    {
        InitializeComponent();

        // Designer instances stop here, so they neither register with the controller nor build a
        // toolbar.
        if (DesignMode)
            return;

        OutputWindowController.Instance.OutputWindow = this;
        BuildToolbar();
    }

    /// <summary>
    /// Raised by CreateNewTextWindow each time a category gets its first window.
    /// </summary>
    public event EventHandler<OutputEventArgs> CategoryAdded;

    protected virtual void BuildToolbar()
    {
        var manager = IdeManager.Instance.BarManager;

        ProgramOutputToolbarBuiler builder = new ProgramOutputToolbarBuiler(this);
        // The builder fills the toolbar's command links before the bar manager is assigned.
        builder.Build(_toolBarBackgroundTask.CommandLinks);

        _toolBarBackgroundTask.BarManager = manager;
    }

    
    /// <summary>
    /// Each call builds the menu from a new builder, so nothing is cached between calls.
    /// </summary>
    private PopupMenuBase GetPopupMenu()
    {
        ProgramOutputToolbarBuiler builder = new ProgramOutputToolbarBuiler(this);
        return builder.BuildMenu();
    }

    protected virtual void OnCategoryAdded(object sender, OutputEventArgs e)
    {
        CategoryAdded?.Invoke(sender, e);
    }

    /// <summary>
    /// Off the UI thread, Dispatcher.Invoke blocks the caller until the line has been added.
    /// </summary>
    public void AddItem(string category, string message, TraceSeverity severity = TraceSeverity.Info, TraceItem item = null)
    {
        if (Dispatcher.CheckAccess())
        {
            PerformAddLine(category, message, severity, item);
        }
        else
        {
            Dispatcher.Invoke(() => PerformAddLine(category, message, severity, item));
        }
    }

    /// <summary>
    /// A null category matches only a window whose Category is null, and no window is created for
    /// it.
    /// </summary>
    public void Clear(string category = null)
    {
        if (Dispatcher.CheckAccess())
        {
            PerformClearLine(category);
        }
        else
        {
            Dispatcher.Invoke(() => PerformClearLine(category));
        }
    }

    private void PerformAddLine(string category, string message, TraceSeverity severity = TraceSeverity.Info, TraceItem item = null)
    {
        BackgroundTaskOutputTraceInMemoryWindowWpf outputTextWindow = GetOutputWindow(category);

        // The count is read after GetOutputWindow may have created a window, so the first window
        // ever added becomes visible. For example, the first AddItem("Build") leaves one child,
        // which is shown. A later AddItem("Deploy") leaves two children, so Deploy stays hidden
        // until it is made active.
        if (panelOutputTextContainer.Children.Count == 1)
            MakeActive(outputTextWindow);

        outputTextWindow.AddLine(message, severity, true, item);
    }

    private void PerformClearLine(string category)
    {
        // With createNew false, clearing an unknown category neither adds an empty window nor
        // raises CategoryAdded.
        BackgroundTaskOutputTraceInMemoryWindowWpf outputTextWindow = GetOutputWindow(category, false);
        outputTextWindow?.Clear();
    }

    private BackgroundTaskOutputTraceInMemoryWindowWpf GetOutputWindow(string category, bool createNew = true)
    {
        // This is a linear search that returns the first window whose Category equals the argument
        // by ordinal comparison. The typed foreach casts every child, so the panel must hold only
        // these windows.
        foreach (BackgroundTaskOutputTraceInMemoryWindowWpf textWindow in panelOutputTextContainer.Children)
        {
            if (textWindow.Category == category)
                return textWindow;
        }

        if (!createNew)
            return null;

        return CreateNewTextWindow(category);
    }

    /// <summary>
    /// Relies on MakeActive keeping at most one window visible. Returns null before any window has
    /// been shown.
    /// </summary>
    private BackgroundTaskOutputTraceInMemoryWindowWpf GetCurrentOutputWindow()
    {
        foreach (BackgroundTaskOutputTraceInMemoryWindowWpf textWindow in panelOutputTextContainer.Children)
        {
            if (textWindow.Visible)
                return textWindow;
        }

        return null;
    }

    public string GetCurrentCategory()
    {
        BackgroundTaskOutputTraceInMemoryWindowWpf currentTextWindow = GetCurrentOutputWindow();
        return currentTextWindow?.Category;
    }


    public void ChangeOutputType(string category)
    {
        var changeOutputLink = _toolBarBackgroundTask.CommandLinks.ToArray().FirstOrDefault(link => link.CommandCore is CommandChangeOutput);

        if (changeOutputLink?.CommandCore is not CommandChangeOutput command)
            return;

        // IndexOf returns -1 when the command does not list the category.
        int actualIndex = command.Items.IndexOf(category);

        // When the category is already selected, the window is activated here. Otherwise only the
        // command's SelectedIndex is changed.
        if (actualIndex == command.SelectedIndex)
        {
            MakeActive(category);
            return;
        }

        // An unlisted category leaves both the selection and the visible window unchanged.
        if (actualIndex != -1)
            command.SelectedIndex = actualIndex;
    }

    public void MakeActive(string category)
    {
        // GetOutputWindow creates a missing window and raises CategoryAdded, so activating an
        // unknown category adds a new window and shows it.
        BackgroundTaskOutputTraceInMemoryWindowWpf outputTextWindow = GetOutputWindow(category);

        if (outputTextWindow != null)
            MakeActive(outputTextWindow);
    }

    private void MakeActive(BackgroundTaskOutputTraceInMemoryWindowWpf windowWpf)
    {
        // Every window is hidden before the target is shown, which keeps GetCurrentOutputWindow's
        // single-visible assumption true.
        foreach (BackgroundTaskOutputTraceInMemoryWindowWpf textWindow in panelOutputTextContainer.Children)
        {
            textWindow.Visible = false;
        }

        windowWpf.Visible = true;
    }

    private BackgroundTaskOutputTraceInMemoryWindowWpf CreateNewTextWindow(string category)
    {
        var newTextWindow = new BackgroundTaskOutputTraceInMemoryWindowWpf(category);
        // The window is added to the panel before CategoryAdded fires, so handlers can already
        // find it by category.
        panelOutputTextContainer.Children.Add(newTextWindow);

        OnCategoryAdded(this, new OutputEventArgs(category));
        return newTextWindow;
    }


    public void RefreshStatus()
    {
        IdeManager.Instance.RefreshEnabledDisabled(_toolBarBackgroundTask.CommandLinks);
    }
}
