/*
 * A ribbon combo box that mirrors an ISelmerelBarComboBoxCommand in both directions. The
 * constructor casts the link's command, applies appearance settings, queues the item load on the
 * dispatcher and then subscribes to events on both the control and the command. A shared
 * Refreshing flag prevents echoes: every handler returns early while it is set, and sets it while
 * writing to the other side, so a change pushed from the command is not sent back to it. User
 * selection and focus loss reach the command only through
 * WPFBarComboBoxCommand.RaiseSelectedIndexChanged. Dispose unsubscribes everything and clears the
 * command reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using Selmerel.Core;
using Selmerel.Core.Helpers;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Button = System.Windows.Controls.Button;
using ComboBox = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ComboBox;
using WPFBarComboBoxCommand = Selmerel.UserInterface.WPFWrappers.Commands.WPFBarComboBoxCommand;

namespace Selmerel.UserInterface;

internal class MenuComboBoxCommand : ComboBox, IDisposable
{
    private bool _isDisposed;

    /// <summary>
    /// Gets the UI command associated with the strip combo box.
    /// </summary>
    public ISelmerelBarComboBoxCommand UiCommand { get; set; }

    private bool Refreshing { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuComboBoxCommand"/> class.
    /// </summary>
    /// <param name="commandLink">The command link for the strip combo box.</param>
    public MenuComboBoxCommand(ISelmerelBarCommandLink commandLink)
    {
        // The cast throws InvalidCastException if the link's command core is not a combo box
        // command.
        UiCommand = (ISelmerelBarComboBoxCommand)commandLink.CommandCore;

        InitializeControl();
        // The fill is deferred with BeginInvoke, so the handlers hooked on the next line are
        // already attached when the items arrive.
        LoadItemsAsync();
        HookEventHandlers();
    }

    /// <summary>
    /// Initializes the control properties.
    /// </summary>
    private void InitializeControl()
    {
        IsEnabled = UiCommand.Enabled;
        ToolTip = UiCommand.Command?.TooltipText;

        Height = 28;
        // A command width of 0 leaves the control's current Width, which is automatic sizing
        // unless something else has set it.
        Width = UiCommand.Width == 0 ? Width : UiCommand.Width;
        MinWidth = 50;
        BorderThickness = new Thickness(0);
        Padding = new Thickness(2);
        IsTextSearchEnabled = true;
        IsTextSearchCaseSensitive = false;
        IsEditable = UiCommand.IsEditable;
        SetMacStyleKey();
    }

    private void SetMacStyleKey()
    {
        // The named style is applied only in the Mac context, and FindResource throws if no
        // resource has that key.
        if (!JaldaLinContext.IsMac) return;

        OverridesDefaultStyle = true;
        Style = (Style)FindResource("MacComboBoxStyleKey");
    }

    /// <summary>
    /// Loads the items from the UI command to the strip combo box.
    /// </summary>
    private void LoadItemsAsync()
    {
        // Clearing happens at once, but the refill runs later in the queued callback.
        Items.Clear();
        Dispatcher.BeginInvoke(() =>
        {
            try
            {
                BeginInit();

                Refreshing = true;
                var items = UiCommand.Items;
                int count = items.Count;
                int batchSize = 100;

                // For example, 250 items are added as 0–99, 100–199 and 200–249. All batches run
                // inside one dispatcher callback, so the UI is not updated between them.
                for (int i = 0; i < count; i += batchSize)
                {
                    var end = Math.Min(i + batchSize, count);
                    for (int j = i; j < end; j++)
                    {
                        Items.Add(items[j]);
                    }
                }

                // Refreshing is still true here, so the SelectionChanged this raises is not sent
                // back to the command.
                SelectedIndex = UiCommand.SelectedIndex;
                
            }
            finally
            {
                // The finally block makes sure EndInit runs and Refreshing is reset even if
                // reading the command's items throws.
                EndInit();
                Refreshing = false;
            }
          
        }, System.Windows.Threading.DispatcherPriority.Normal);
    }

    /// <summary>
    /// Hooks up the event handlers for the strip combo box.
    /// </summary>
    private void HookEventHandlers()
    {
        // After Dispose, no handlers are attached again.
        if (_isDisposed) return;
        SelectionChanged += MenuComboBoxCommand_SelectionChanged;
        DropDownOpened += MenuComboBoxCommand_DropDownOpened;
        UiCommand.SelectedIndexChanged += UiCommandOnSelectedIndexChanged;
        UiCommand.SelectedItemChanged += UiCommandOnSelectedItemChanged;
        UiCommand.ItemAdded += UiCommandOnItemAdded;
        UiCommand.ItemsCleared += UiCommandOnItemsCleared;
    }

    private void UiCommandOnItemsCleared(object? sender, EventArgs e)
    {
        if (Refreshing) return;
        Refreshing = true;
        Items.Clear();
        Refreshing = false;
    }

    private void UnhookHandlers()
    {
        // UiCommand is checked for null before its events are removed. The control's own events
        // are removed in either case.
        if (UiCommand != null)
        {
            UiCommand.SelectedIndexChanged -= UiCommandOnSelectedIndexChanged;
            UiCommand.SelectedItemChanged -= UiCommandOnSelectedItemChanged;
            UiCommand.ItemAdded -= UiCommandOnItemAdded;
            UiCommand.ItemsCleared -= UiCommandOnItemsCleared;
        }
        SelectionChanged -= MenuComboBoxCommand_SelectionChanged;
        DropDownOpened -= MenuComboBoxCommand_DropDownOpened;
    }

    public void Dispose()
    {
        if (_isDisposed) return;

        UnhookHandlers();
        // The command reference is cleared only after its events have been unhooked.
        UiCommand = null!;

        _isDisposed = true;
        GC.SuppressFinalize(this);
    }

    private void UiCommandOnSelectedItemChanged(object? sender, EventArgs e)
    {
        if (Refreshing) return;
        Refreshing = true;
        Text = UiCommand.SelectedItem?.ToString() ?? string.Empty;
        Refreshing = false;
    }

    private void UiCommandOnSelectedIndexChanged(object? sender, EventArgs e)
    {
        if (Refreshing) return;
        Refreshing = true;
        SelectedIndex = UiCommand.SelectedIndex;
        // The control's selected item is written back to the command. Refreshing keeps the
        // SelectedItemChanged handler from overwriting Text during this step.
        UiCommand.SelectedItem = SelectedItem;
        Refreshing = false;
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        // For editable boxes, typed text is committed only when focus actually leaves the box, the
        // text is not empty and no refresh is in progress.
        if (Refreshing || IsFocused || string.IsNullOrEmpty(Text) || !IsEditable)
            return;

        Refreshing = true;

        (UiCommand as WPFBarComboBoxCommand)?.RaiseSelectedIndexChanged(Text);
        // Text is then replaced with the command's SelectedItem as it stands after the raise.
        Text = (UiCommand as WPFBarComboBoxCommand)?.SelectedItem.ToString();

        Refreshing = false;

        base.OnLostKeyboardFocus(e);
    }

    private void MenuComboBoxCommand_SelectionChanged(object? sender, EventArgs e)
    {
        // Editable boxes skip this handler; their value is committed in OnLostKeyboardFocus
        // instead.
        if (Refreshing || IsEditable) return;
        Refreshing = true;
        
        (UiCommand as WPFBarComboBoxCommand)?.RaiseSelectedIndexChanged(SelectedItem);
        Refreshing = false;
    }

    private void UiCommandOnItemAdded(object? sender, ItemAdded e)
    {
        if (Refreshing) return;
        Refreshing = true;
        // Only the single new item is appended; the rest of the list is not reloaded.
        Items.Add(e.Item);
        Refreshing = false;
    }

    private void MenuComboBoxCommand_DropDownOpened(object? sender, EventArgs e)
    {
        // During a refresh, the drop-down notification is not raised.
        if (Refreshing) return;
        (UiCommand as WPFBarComboBoxCommand)?.RaiseDropdownOpened();
    }
}
