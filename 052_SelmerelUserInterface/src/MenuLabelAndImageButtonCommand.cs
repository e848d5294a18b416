using System.Windows;
using System.Windows.Controls;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Button = System.Windows.Controls.Button;
using UserControl = System.Windows.Controls.UserControl;

namespace Selmerel.UserInterface;

/// <summary>
/// Represents a user control for a label and image button command in the menu bar.
/// </summary>
public partial class MenuLabelAndImageButtonCommand : UserControl
{
    /// <summary>
    /// Gets or sets the UI command associated with the label and image button command.
    /// </summary>
    private ISelmerelBarCommand UiCommand { get; set; } = null!;
    /// <summary>
    /// Initializes a new instance of the <see cref="MenuLabelAndImageButtonCommand"/> class.
    /// </summary>
    /// <param name="commandLink">The command link associated with the label and image button command.</param>
    public MenuLabelAndImageButtonCommand(ISelmerelBarCommandLink commandLink)
    {
        // InitializeComponent must run first because AddContent binds to the named elements it
        // creates.
        InitializeComponent();
        UiCommand = commandLink.CommandCore;
        BorderThickness = new Thickness(0);
        Padding = new Thickness(0);
        AddContent();
        button.Click += MenuButtonCommand_Click;
    }
    /// <summary>
    /// Adds content to the label and image button command.
    /// </summary>
    private void AddContent()
    {
        var textBinding = new System.Windows.Data.Binding("Text") { Source = UiCommand };
        text.SetBinding(ContentProperty, textBinding);

        var imageBinding = new System.Windows.Data.Binding("Image") { Source = UiCommand };
        Img.SetBinding(Image.SourceProperty, imageBinding);

        var enabledBinding = new System.Windows.Data.Binding("Enabled") { Source = UiCommand};
        // Enabled and Visible are bound on the whole UserControl, so disabling the command
        // disables the inner button too.
        SetBinding(IsEnabledProperty, enabledBinding);
        
        var visibleBinding = new System.Windows.Data.Binding("Visible") { Source = UiCommand };
        SetBinding(VisibilityProperty, visibleBinding);
    }

    private async void MenuButtonCommand_Click(object sender, RoutedEventArgs e)
    {
        // The command's own inner command takes priority; otherwise the wrapped toolbar button's
        // command is used, and with neither the click does nothing.
        Core.ICommand cmd;

        if (UiCommand.Command != null)
        {
            cmd = UiCommand.Command;
        }
        else if (UiCommand is IIsBarCommandWrapper { UiBarCommand: IToolBarButton { Command: not null } barButton })
        {
            cmd = barButton.Command;
        }
        else
        {
            return;
        }

        // Async commands are awaited so their exceptions surface on the UI dispatcher rather than
        // being lost.
        if (cmd.IsAsync)
        {
            await cmd.RunCommandAsync();
        }
        else
        {
            cmd.RunCommand();
        }
    }
}
