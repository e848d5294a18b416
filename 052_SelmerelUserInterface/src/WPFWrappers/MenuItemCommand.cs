/*
 * A WPF MenuItem that carries an ISelmerelBarCommand in UiCommand and turns a click or a keyboard
 * shortcut into a run of the underlying ICommand. The command-based constructors copy the header,
 * icon, enabled and checked state, and the first shortcut's display text. SetEnabled and
 * SetChecked re-read that state later. Shortcuts become KeyBindings on the application's main
 * window, and all of them call the same click handler. Submenus are filled through AddItems, which
 * keeps one entry per header. WPFUIHelper.AddPopupMenu assembles whole menus from these entries.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;
using ContextMenu = System.Windows.Controls.ContextMenu;
using InputBinding = System.Windows.Input.InputBinding;
using KeyBinding = System.Windows.Input.KeyBinding;
using MenuItem = System.Windows.Controls.MenuItem;
using Application = System.Windows.Application;

namespace Selmerel.UserInterface.WPFWrappers
{

    public class MenuItemCommand: MenuItem
    {
        public MenuItemCommand(string name)
        {
            Header = name;
        }
        
        /// <summary>
        /// The icon is queued on the dispatcher at Loaded priority instead of being set at once.
        /// State comes from the link's CommandCore and its Command; a missing Command means not
        /// checkable, unchecked and no shortcut. Only the first shortcut is shown as gesture text,
        /// but SetInputBindings tries to bind all of them.
        /// </summary>
        public MenuItemCommand(ISelmerelBarCommandLink commandLink)
        {
            Header = commandLink.CommandCore.Text;
            UiCommand = commandLink.CommandCore;
            if (commandLink.CommandCore.Image != null)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    var dynamicImage = new SelmerelDynamicImage()
                    {
                        Source = commandLink.CommandCore.Image
                    };
                    Icon = dynamicImage;

                    return dynamicImage;
                }, DispatcherPriority.Loaded);
            }

            IsEnabled = commandLink.CommandCore.Enabled;
            Click += MenuItemCommand_Click;
            IsCheckable = commandLink.CommandCore.Command?.IsCheckable ?? false;
            IsChecked = commandLink.CommandCore.Command?.Checked ?? false;

            if ((commandLink.CommandCore.Command?.ShortcutKeys?.Count ?? 0) > 0)
            {
                InputGestureText = commandLink.CommandCore.Command?.ShortcutKeys[0].ToDisplayString();
                SetInputBindings();
            }
        }

        public MenuItemCommand(ISelmerelBarCommand command)
        {
            UiCommand = command;
            // Uses the command's MenuItemText and falls back to the bar command's Text when there
            // is no Command or MenuItemText is null.
            Header = UiCommand.Command?.MenuItemText ?? UiCommand.Text;

            if (command.Image != null)
            {
                var dynamicImage = new SelmerelDynamicImage()
                {
                    Source = command.Image
                };
                Icon = dynamicImage;
            }
            ToolTip = UiCommand.Command?.TooltipText;
            Click += MenuItemCommand_Click;
            IsEnabled = command.Enabled;
            IsCheckable = command.Command?.IsCheckable ?? false;
            IsChecked = command.Command?.Checked ?? false;
            
            // With a Command, shortcuts come from its ShortcutKeys. Without one, the display text
            // comes from the bar command's KeyboardShortcuts. In that case SetInputBindings
            // returns at once, so those shortcuts are shown but not bound.
            if (UiCommand.Command != null
                    ? UiCommand.Command.ShortcutKeys?.Count > 0
                    : UiCommand.KeyboardShortcuts?.Count > 0)
            {
                InputGestureText = UiCommand.Command != null
                    ? UiCommand.Command.ShortcutKeys[0].ToDisplayString()
                    : UiCommand.KeyboardShortcuts[0].Key.ToDisplayString();
                SetInputBindings();
            }
        }

        /// <summary>
        /// For a popup command no icon is set and the header comes from MenuItemText. Shortcut
        /// handling is the same as in the ISelmerelBarCommand constructor.
        /// </summary>
        public MenuItemCommand(WPFBarPopupButtonCommand pop)
        {
            UiCommand = pop;
            Header = pop.MenuItemText;
            
            
            ToolTip = UiCommand.Command?.TooltipText;
            Click += MenuItemCommand_Click;
            IsEnabled = pop.Enabled;
            IsCheckable = pop.Command?.IsCheckable ?? false;
            IsChecked = pop.Command?.Checked ?? false;
            
            if (UiCommand.Command != null
                    ? UiCommand.Command.ShortcutKeys?.Count > 0
                    : UiCommand.KeyboardShortcuts?.Count > 0)
            {
                InputGestureText = UiCommand.Command != null
                    ? UiCommand.Command.ShortcutKeys[0].ToDisplayString()
                    : UiCommand.KeyboardShortcuts[0].Key.ToDisplayString();
                SetInputBindings();
            }

        }

        /// <summary>
        /// Each shortcut's ToString is parsed back into a KeyGesture. A binding is added to
        /// Application.Current.MainWindow only if no KeyBinding there already has equal key and
        /// modifiers. The first menu item to claim a gesture therefore keeps it, and later items
        /// only show the text. A main window must exist when the item is built.
        /// </summary>
        private void SetInputBindings()
        {
            if (UiCommand.Command == null)
            {
                return;
            }
            
            foreach (var i in UiCommand.Command!.ShortcutKeys)
            {
                //parsing key gesture from string.
                KeyGesture gesture = WPFUIHelper.ParseKeyGesture(i.ToString());
                
                //checking if any existing key conflicts
                if (Application.Current.MainWindow.InputBindings.OfType<KeyBinding>().FirstOrDefault(kb =>
                        WPFUIHelper.CheckIfGestureEqual(kb.Gesture, gesture)) == null)
                {
                    Application.Current.MainWindow.InputBindings.Add(new KeyBinding(
                            command: new RelayCommand(OnShortcutInvoked),
                            gesture: gesture
                            ));
                }
            }
        }

        /// <summary>
        /// Key presses arrive here with no routed args, so the click handler runs the command but
        /// has nothing to mark as handled.
        /// </summary>
        private void OnShortcutInvoked(object obj)
        {
            // This method handles the shortcut triggered by key press

            MenuItemCommand_Click(obj, null);
        }

        public void SetEnabled()
        {
            IsEnabled = UiCommand.Enabled;
        }

        public void SetChecked()
        {
            IsChecked = UiCommand.Command?.Checked ?? false;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            FixShortcutChars();
        }

        /// <summary>
        /// These flags let RegisterSubMenuOpened and RegisterContextMenuOpening attach at most one
        /// handler each. A second call is ignored even with a different handler, while a null
        /// handler leaves the flag unset.
        /// </summary>
        private bool _IsSubMenuRegistered{ get; set; } = false;
        private bool _IsContextMenuRegistered{ get; set; } = false;

        public void RegisterSubMenuOpened(RoutedEventHandler menuItem_SubmenuOpened)
        {
            if(_IsSubMenuRegistered || menuItem_SubmenuOpened == null) return;
            SubmenuOpened += menuItem_SubmenuOpened;
            _IsSubMenuRegistered = true;
        }

        public void RegisterContextMenuOpening(ContextMenuEventHandler menuItem_ContextMenuOpening)
        {
            if(_IsContextMenuRegistered || menuItem_ContextMenuOpening == null) return;
            ContextMenuOpening += menuItem_ContextMenuOpening;
            _IsContextMenuRegistered = true;
        }

        /// <summary>
        /// WPF marks access keys with an underscore, so the first '&amp;' in a string header
        /// becomes '_'. For example, "&amp;File" becomes "_File" and shows F underlined. Only the
        /// first ampersand changes, and headers that are not strings are left alone.
        /// </summary>
        private void FixShortcutChars()
        {
            if (Header is string header && header.ContainsAnyChar('&'))
            {
                header = header.ReplaceFirst("&", "_");
                Header = header;
            }
        }

        /// <summary>
        /// A disabled item does nothing. The command is UiCommand.Command if set; otherwise it is
        /// the Command of an IToolBarButton reached through a bar command wrapper or container. If
        /// no command is found, or UiCommand is a popup-button command, nothing runs.
        /// </summary>
        private async void MenuItemCommand_Click(object sender, RoutedEventArgs e)
        {
            if (!IsEnabled) return;

            Selmerel.Core.ICommand command = null;

            if (UiCommand.Command != null)
            {
                command = UiCommand.Command;
            }
            else
            {
                IToolBarButton button = null;
                if (UiCommand is IIsBarCommandWrapper isBarCommandWrapper)
                {
                    button = isBarCommandWrapper.UiBarCommand as IToolBarButton;
                }
                else if (UiCommand is IBarCommandContainer barCommandContainer)
                {
                    button = barCommandContainer.Wrapper as IToolBarButton;
                }
               
                if (button != null)
                    command = button?.Command;
            }

            if (command == null || UiCommand is ISelmerelBarPopupButtonCommand)
                return;

            if (command.IsAsync)
            {
                await command.RunCommandAsync();
            }
            else
            {
                command.RunCommand();
            }

            // When the command ran synchronously, this line is reached before Click finishes
            // bubbling. Enclosing MenuItemCommand entries then skip their own handlers for the
            // same click.
            if (e != null)
                e.Handled = true;
        }
        
        public ISelmerelBarCommand UiCommand { get; set; }



        /// <summary>
        /// A linear search by Header equality over MenuItemCommand children only, so separators and
        /// plain MenuItems never match. It returns the first matching index, or -1.
        /// </summary>
        public int ItemExists(MenuItemCommand menuItem)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] is MenuItemCommand && ((Items[i] as MenuItemCommand).Header).Equals(menuItem.Header))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Replaces instead of duplicating: an entry with an equal header is removed and the new
        /// one is appended. With [Open, Save], adding a new Open gives [Save, Open].
        /// </summary>
        public void AddItems(MenuItemCommand menuItem)
        {
            if (ItemExists(menuItem) != -1)
            {
                Items.RemoveAt(ItemExists(menuItem));
            }

            Items.Add(menuItem);
        }

        /// <summary>
        /// Puts a separator between the last two items, so [A, B, C] becomes [A, B, Separator, C].
        /// Nothing happens with fewer than two items, or when the item before the last is already a
        /// Separator.
        /// </summary>
        public void AddSeperatorBeforeLast()
        {
            if (Items.Count < 2 || Items[Items.Count - 2] is Separator)
            {
                return;
            }

            Items.Insert(Items.Count - 1, new Separator());
        }
    }
}
