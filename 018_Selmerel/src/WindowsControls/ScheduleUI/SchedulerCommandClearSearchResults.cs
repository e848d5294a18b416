/*
 * A toolbar button that clears the job search in the schedule view. It has two paths. Clicking it
 * clears the search text on the view and in the search box, but only when a search is applied. The
 * nested command, exposed through `Command`, clears both and then awaits a new search. The button
 * is disabled while the current server has no known name.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Threading.Tasks;

namespace Selmerel.WindowsControls.ScheduleUI;

/// <summary>
/// Represents the clear search results command located in the main menu.
/// </summary>
public sealed class SchedulerCommandClearSearchResults : WPFBarButtonCommand, IToolbarControl
{
    /// <summary>
    /// The command object returned by `Command`. It holds references to the view and the search box
    /// so it can clear them and search again.
    /// </summary>
    private readonly ToolbarButtonScheduleClearSearchResults _toolbarButtonScheduleClearSearchResults;
    private ScheduleFileControlWPF ScheduleFileControl { get; }
    public SchedulerCommandSearchTextBox ToolbarSearchTextBox;

    public SchedulerCommandClearSearchResults(ScheduleFileControlWPF scheduleFileControl, SchedulerCommandSearchTextBox searchBox)
        : base("Views", "Show", Localizable.Menu.Show)
    {
        _toolbarButtonScheduleClearSearchResults = new ToolbarButtonScheduleClearSearchResults(this, scheduleFileControl, searchBox);

        ScheduleFileControl = scheduleFileControl;
        Category = "Views";
        Text = Localizable.Menu.Go;
        Image = IconManager.GetImage(Localizable.Images.clearSearch);
        Click += ToolbarButtonClearSearch_Click;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.ClearSearchResults;
        ToolbarSearchTextBox = searchBox;
    }

    /// <summary>
    /// The command is fixed at construction; assigning a new one throws.
    /// </summary>
    public override ICommand Command {get => _toolbarButtonScheduleClearSearchResults; set => throw new NotSupportedException(); }

    /// <summary>
    /// This only ANDs with the current state, so it can disable the button when the server is down
    /// but never enables it.
    /// </summary>
    public override void SetEnabled()
    {
        Enabled = Enabled && !IsServerDown();
    }

    private void ToolbarButtonClearSearch_Click(object sender, SelmerelBarCommandLinkEventArgs e)
    {
        try
        {
            // Without an applied search there is nothing to clear, so the click does nothing.
            if (ScheduleFileControl.IsSearchApplied)
            {
                ScheduleFileControl.SearchText = string.Empty;
                ToolbarSearchTextBox.ControlValue = string.Empty;
            }
        }
        catch (Exception exception)
        {
            SchedulerCommandBase.HandleServerException(exception);
        }
    }


    private bool IsServerDown()
    {
        // The server counts as down when any link in the chain, from the server list to the server
        // name, is null.
        return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    }

    private class ToolbarButtonScheduleClearSearchResults : SchedulerCommandBase
    {
        private readonly ISelmerelBarButtonCommand _barButtonCommand;
        private readonly ScheduleFileControlWPF _scheduleFileControl;
        private readonly SchedulerCommandSearchTextBox _schedulerCommandSearchTextBox;

        public ToolbarButtonScheduleClearSearchResults()
        {
            Descriptor = Localizable.Commands.CommandClearSearchResult;
        }

        public ToolbarButtonScheduleClearSearchResults(ISelmerelBarButtonCommand barButtonCommand
            ,ScheduleFileControlWPF scheduleFileControl
            ,SchedulerCommandSearchTextBox schedulerCommandSearchTextBox)
        {
            _barButtonCommand = barButtonCommand;
            Descriptor = Localizable.Commands.CommandClearSearchResult;
            IsAsync = true;
            _scheduleFileControl = scheduleFileControl;
            _schedulerCommandSearchTextBox = schedulerCommandSearchTextBox;
        }

        /// <summary>
        /// Clears the view's filter and the visible text box, then awaits `Search` so the list is
        /// reloaded with the emptied search text.
        /// </summary>
        protected override async Task PerformAsync()
        {
            _scheduleFileControl.SearchText =  string.Empty;
            _schedulerCommandSearchTextBox.SetTextBoxControlValue(string.Empty);
            await _scheduleFileControl.Search();
        }
    }
}
