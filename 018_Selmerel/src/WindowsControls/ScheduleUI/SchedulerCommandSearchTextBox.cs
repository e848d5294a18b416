/*
 * A toolbar text box for searching jobs in the schedule view. Every edit copies the text into the
 * view's `SearchText`, but a search only runs when Enter is pressed. Like the clear button, it is
 * disabled while the current server has no known name.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Commands;
using System;
using System.Windows.Input;

namespace Selmerel.WindowsControls.ScheduleUI;

/// <summary>
/// Represents the job search control command located in the main menu.
/// </summary>
public sealed class SchedulerCommandSearchTextBox : WPFBarTextBoxCommand, IToolbarControl
{
    /// <summary>
    /// The command returned by `Command`; it holds a back-reference to this text box.
    /// </summary>
    private readonly ToolbarSchedulerSearchTextBox _toolbarJobsSearchTextBox;
    private ScheduleFileControlWPF ScheduleFileControl { get; }

    public SchedulerCommandSearchTextBox(ScheduleFileControlWPF scheduleFileControl)
        : base("Views", "ScheduleViews", Localizable.Menu.ScheduleListViews, true)
    {
        _toolbarJobsSearchTextBox = new ToolbarSchedulerSearchTextBox(this);

        ScheduleFileControl = scheduleFileControl;
        Category = "Views";
        Text = Localizable.Menu.SearchJobs;
        ControlValueChanged += ToolbarScheduleSearchTextBox_ControlValueChanged;
        ToolTipEnabled = true;
        ToolTipText = Localizable.Menu.SearchJobsByIdOrParentJobId;
    }

    /// <summary>
    /// The command is fixed; setting it throws.
    /// </summary>
    public override Selmerel.Core.ICommand Command {get => _toolbarJobsSearchTextBox; set => throw new NotSupportedException(); }

    /// <summary>
    /// Enter first syncs the latest text into the view and then awaits the search. Because this is
    /// an `async void` method, failures are handled in the catch block, since no caller can observe
    /// them.
    /// </summary>
    public override async void HandleEnterKey(KeyEventArgs e)
    {
        try
        {
            base.HandleEnterKey(e);
            SetSchedulesListSearchText();
            await ScheduleFileControl.Search();
        }
        catch (Exception exception)
        {
            SchedulerCommandBase.HandleServerException(exception);
        }
    }

    /// <summary>
    /// Typing only updates the view's search text; no search runs until Enter is pressed.
    /// </summary>
    private async void ToolbarScheduleSearchTextBox_ControlValueChanged(object sender, EventArgs e)
    {
        try
        {
            SetSchedulesListSearchText();
        }
        catch (Exception exception)
        {
            SchedulerCommandBase.HandleServerException(exception);
        }
    }

    private void SetSchedulesListSearchText()
    {
        ScheduleFileControl.SearchText = ControlValue;
    }

    /// <summary>
    /// This can only turn the box off when the server is down; it never turns it on.
    /// </summary>
    public override void SetEnabled()
    {
        Enabled = Enabled && !IsServerDown();
    }

    private bool IsServerDown()
    {
        return JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName == null;
    }

    /// <summary>
    /// The command wrapper behind the text box. It supplies the localized "search" descriptor.
    /// </summary>
    private class ToolbarSchedulerSearchTextBox : SchedulerCommandBase
    {
        private readonly ISelmerelBarTextBoxCommand _barTextBoxCommand;

        public ToolbarSchedulerSearchTextBox()
        {
            Descriptor = Localizable.Commands.CommandSearch;
        }

        public ToolbarSchedulerSearchTextBox(ISelmerelBarTextBoxCommand barTextBox)
        {
            _barTextBoxCommand = barTextBox;
            Descriptor = Localizable.Commands.CommandSearch;
        }
    }
}
