/*
 * A ribbon popup button that mirrors one bar command. The constructor takes the command from the
 * link and binds its enabled, visible and checked state and its text or image to the button. It
 * builds a style that sets opacity and checked-state looks, and registers the command's keyboard
 * shortcuts on the main window. For popup and split commands it shows a placeholder menu until the
 * popup opens, then rebuilds the menu from the command's links, nesting submenus for composite
 * commands. Clicks and shortcuts both go to one handler, which runs the command synchronously or
 * asynchronously, or else raises the wrapper's click event.
 */
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.UserInterface.WPFWrappers.Helper;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using Menu = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Menu;
using Button = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Button;
using Separator = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Separator;
using PopupButton = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
using Application = System.Windows.Application;

namespace Selmerel.UserInterface
{
    class MenuPopupButtonCommand : PopupButton
    {
        /// <summary>
        /// Defaults to false. SetBindings binds it to the command's Checked value, and it drives
        /// the border and background triggers in AddTriggersForOpacity.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register(nameof(IsChecked), typeof(bool), typeof(MenuPopupButtonCommand), new PropertyMetadata(false));

        /// <summary>
        /// Holds the first shortcut's display text in parentheses, such as "(Ctrl+S)".
        /// SetInputBindings sets it once, and the tooltip uses it on non-Mac systems.
        /// </summary>
        string _ShortcutTextTooltip;

        public MenuPopupButtonCommand(ISelmerelBarCommandLink commandLink, PopupButtonDisplayMode displayMode)
        {
            // Set before the type checks below, which may replace it with Split for popup
            // commands.
            DisplayMode = displayMode;
            UiCommand = commandLink.CommandCore as WPFBarCommand;

            StaysOpen = false;
            IsEnabled = UiCommand.Enabled;

            AddContent();
            // Prefers the inner command's tooltip and falls back to the wrapper's. The shortcut
            // text is added later, when the tooltip opens.
            ToolTip = UiCommand?.Command?.TooltipText ?? UiCommand?.ToolTipText;
            // Lets the tooltip show even while the Enabled binding has disabled the button.
            ToolTipService.SetShowOnDisabled(this, true);
            SetBindings();
            Height = 28;
            Padding = new Thickness(4.5);
            Click += MenuButtonCommand_Click;
            // Must run before any tooltip opens, because it fills _ShortcutTextTooltip, which
            // GetShortcutText reads on non-Mac systems.
            SetInputBindings();
            // A popup command whose ShowDropDownArrow is true forces Split mode; otherwise the
            // mode passed in is kept.
            if (UiCommand is WPFBarPopupButtonCommand popupButton)
                DisplayMode = popupButton.ShowDropDownArrow ? PopupButtonDisplayMode.Split : displayMode;

            // Gives the button popup content before its first opening; PopupOpening swaps in the
            // real menu.
            if (UiCommand is WPFBarPopupButtonCommand or WPFBarSplitButtonCommand)
                PopupContent = AddPlaceHolderPopupMenu();

            // The menu is rebuilt on every opening, so later changes to the command's links show
            // up.
            PopupOpening += MenuPopupButtonCommand_PopupOpening;

            AddTriggersForOpacity();
            ToolTipOpening += MenuPopupButtonCommand_ToolTipOpening;
            SetPropertiesForMac();
        }

        private void SetPropertiesForMac()
        {
            if (!JaldaLinContext.IsMac) return;

            // FindResource throws if this resource key cannot be found from the button.
            CornerRadius = (CornerRadius)FindResource("MacOs.InnerControls.CornerRadius");
        }

        private void MenuPopupButtonCommand_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // On Mac the first shortcut is formatted fresh each time; elsewhere the cached text
            // from the first parsed gesture is used. Returns an empty string when the command has
            // no shortcuts.
            string GetShortcutText()
            {
                return UiCommand?.Command is { ShortcutKeys.Count: > 0 }
                    ? JaldaLinContext.IsMac
                        ? $"({UiCommand.Command.ShortcutKeys[0].ToDisplayString()})"
                        : _ShortcutTextTooltip
                    : string.Empty;
            }

            // Read again at each opening, so a tooltip text changed on the command since
            // construction is shown.
            var toolTip = UiCommand?.Command?.TooltipText ?? UiCommand?.ToolTipText;
            if (toolTip == null) return;

            // For example, "Save" with Ctrl+S gives "Save (Ctrl+S)". With no shortcut, the text is
            // "Save " and Trim below removes the trailing space.
            toolTip += " " + GetShortcutText();

            // Replaces the tooltip set in the constructor.
            ToolTipService.SetToolTip(this, toolTip.Trim());
        }

        object AddPlaceHolderPopupMenu()
        {
            var defaultMenu = new Menu
            {
                ItemVariantSize = VariantSize.Small,
            };
            defaultMenu.SetValue(Menu.IsMenuItemInputGestureTextVisibleProperty, true);

            // A single disabled "<Empty>" entry, which stands in until PopupOpening builds the
            // real menu.
            defaultMenu.Items.Add(new Button { Label = "<Empty>", IsEnabled = false });

            return defaultMenu;
        }

        private void AddTriggersForOpacity()
        {
            Style newStyle = new Style(typeof(MenuPopupButtonCommand));
            // Based on the application's PopupButton style. Assigning Style directly replaces the
            // implicit style, so the theme look is kept only through BasedOn.
            newStyle.BasedOn = (Style)Application.Current.FindResource(typeof(PopupButton));

            newStyle.Setters.Add(new Setter(OverridesDefaultStyleProperty, false));
            newStyle.Setters.Add(new Setter(BackgroundProperty, System.Windows.Media.Brushes.Transparent));
            // The two opacity triggers dim the button to 0.5 while disabled and restore 1.0 when
            // enabled.
            Trigger triggerOpacityDisabled = new Trigger
            {
                Property = IsEnabledProperty,
                Value = false
            };
            triggerOpacityDisabled.Setters.Add(new Setter(OpacityProperty, 0.5));
            Trigger triggerOpacityEnable = new Trigger
            {
                Property = IsEnabledProperty,
                Value = true
            };
            triggerOpacityEnable.Setters.Add(new Setter(OpacityProperty, 1.0));

            Trigger triggerCheckedFalse = new Trigger
            {
                Property = IsCheckedProperty,
                Value = false
            };
            // Unchecked buttons have no border, and on Mac they also turn transparency mode on.
            triggerCheckedFalse.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0)));
            if (JaldaLinContext.IsMac)
            {
                triggerCheckedFalse.Setters.Add(new Setter(IsTransparencyModeEnabledProperty, true));
            }

            Trigger triggerCheckedTrue = new Trigger
            {
                Property = IsCheckedProperty,
                Value = true
            };
            // Checked buttons get a thin border and activate-state brushes from dynamic resources,
            // so a theme change updates them without rebuilding the style.
            triggerCheckedTrue.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0.5)));
            triggerCheckedTrue.Setters.Add(new Setter(BorderBrushProperty, new DynamicResourceExtension("BorderColorButtonActivateState")));
            triggerCheckedTrue.Setters.Add(new Setter(BackgroundProperty, new DynamicResourceExtension("BackgroundColorButtonActivateState")));
            if (JaldaLinContext.IsMac)
            {
                triggerCheckedTrue.Setters.Add(new Setter(IsTransparencyModeEnabledProperty, false));
            }

            newStyle.Triggers.Add(triggerOpacityDisabled);
            newStyle.Triggers.Add(triggerOpacityEnable);
            newStyle.Triggers.Add(triggerCheckedTrue);
            newStyle.Triggers.Add(triggerCheckedFalse);

            Style = newStyle;
        }

        private void SetBindings()
        {
            // Each binding reads a property by name from UiCommand. It follows later changes only
            // if the command raises property change notifications.
            Binding b = new Binding("Enabled") { Source = UiCommand };
            SetBinding(IsEnabledProperty, b);
            Binding b2 = new Binding("Visible") { Source = UiCommand };
            SetBinding(VisibilityProperty, b2);
            Binding b3 = new Binding("Checked") { Source = UiCommand };
            SetBinding(IsCheckedProperty, b3);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        private void SetInputBindings()
        {
            // Without an inner command, no keyboard shortcuts are registered.
            if (UiCommand.Command == null) return;

            var shortcuts = UiCommand.Command.ShortcutKeys;

            foreach (var shortcut in shortcuts)
            {
                // Each shortcut goes through its string form and is parsed back into a KeyGesture.
                var gesture = WPFUIHelper.ParseKeyGesture(shortcut.ToString());

                // ??= keeps only the first gesture's text for the tooltip.
                _ShortcutTextTooltip ??= $"({gesture.GetDisplayStringForCulture(CultureInfo.CurrentUICulture)})";

                //Prevent duplicates
                var existing = Application.Current.MainWindow.InputBindings.OfType<KeyBinding>()
                 .FirstOrDefault(kb => WPFUIHelper.CheckIfGestureEqual(kb.Gesture, gesture));

                // If another button already bound an equal gesture on the main window, that
                // binding wins and this button gets no handler for it.
                if (existing != null) continue;

                // The binding is added to the main window, so the shortcut fires anywhere in that
                // window, not only when the button has focus.
                Application.Current.MainWindow.InputBindings.Add(
                    new KeyBinding(
                        new RelayCommand(OnShortcutInvoked),
                        gesture
                    )
                );
            }
        }

        void OnShortcutInvoked(object obj)
        {
            // Passes null event args; the click handler does not read them, and it still returns
            // early when the button is disabled.
            MenuButtonCommand_Click(obj, null);
        }

        void MenuPopupButtonCommand_PopupOpening(object sender, CancelRoutedEventArgs e)
        {
            // Only popup and split commands rebuild their menu; any other command type keeps its
            // current PopupContent.
            if (UiCommand is WPFBarPopupButtonCommand popupButton)
            {
                PopupContent = AddPopupMenu(popupButton.CommandLinks);
            }
            else if (UiCommand is WPFBarSplitButtonCommand splitButton)
            {
                PopupContent = AddPopupMenu(splitButton.CommandLinks);
            }
        }

        /// <summary>
        /// Creates a small-item menu with gesture text shown, the same settings as the placeholder,
        /// and fills it from the links.
        /// </summary>
        public Menu AddPopupMenu(ISelmerelBarCommandLinkCollection commandLinks)
        {
            var popup = new Menu
            {
                ItemVariantSize = VariantSize.Small
            };
            popup.SetValue(Menu.IsMenuItemInputGestureTextVisibleProperty, true);
            PopulatePopup(popup, commandLinks);
            return popup;
        }

        public void PopulatePopup(Menu menu, ISelmerelBarCommandLinkCollection links)
        {
            foreach (var link in links)
            {
                // Adds a separator only after existing items, so a group that starts the menu does
                // not begin with a separator.
                if (link.BeginAGroup && !menu.Items.IsEmpty)
                {
                    menu.Items.Add(new Separator());
                }

                ButtonBase uiLink = null;
                // A composite command becomes a nested popup button whose menu is built through
                // AddPopupMenu. Recursion goes as deep as the link tree.
                if (link.CommandCore is ISelmerelCompositeCommand cmd)
                {
                    uiLink = new WPFMenuPopupButton(link);
                    ((uiLink as WPFMenuPopupButton)!).PopupContent = AddPopupMenu(cmd.CommandLinks);
                }
                else
                {
                    // Links that are not composite commands become plain menu buttons.
                    uiLink = new WPFMenuButton(link);
                }

                menu.Items.Add(uiLink);
            }
        }

        /// <summary>
        /// Tries three routes in order: the wrapper's own Command, then the inner bar command of an
        /// IIsBarCommandWrapper, then the wrapper's click event.
        /// </summary>
        async void MenuButtonCommand_Click(object sender, RoutedEventArgs e)
        {
            // This guard matters for shortcuts, because the window KeyBinding invokes this handler
            // even while the button is disabled.
            if (IsEnabled == false) return;
            if (UiCommand.Command is not null)
            {
                var command = UiCommand.Command;
                // Async commands are awaited, so the handler returns to the dispatcher while they
                // run.
                if (command.IsAsync)
                    await command.RunCommandAsync();
                else
                    command.RunCommand();
            }
            else if (UiCommand is IIsBarCommandWrapper wrapper && wrapper.UiBarCommand?.Command is Selmerel.Core.ICommand command)
            {
                if (command.IsAsync)
                    await command.RunCommandAsync();
                else
                    command.RunCommand();
            }
            else
            {
                // Fallback when neither route supplies a command: the wrapper raises its own click
                // event with this button as sender.
                UiCommand.RaiseClickEvent(this);
            }
        }

        private void AddContent()
        {
            if (UiCommand == null)
            {
                return;
            }

            // Text or image is chosen once, at construction. If Image is null now, the content
            // stays text-bound even if an image is set later.
            if (UiCommand.Image == null)
            {
                Binding textBinding = new Binding("Text")
                {
                    Source = UiCommand
                };

                this.SetBinding(ContentControl.ContentProperty, textBinding);
                return;
            }

            // Content becomes an image control bound to the command's Image property.
            SelmerelDynamicImage imageGrid = new();

            Binding imageBinding = new Binding("Image")
            {
                Source = UiCommand
            };

            imageGrid.SetBinding(SelmerelDynamicImage.SourceProperty, imageBinding);
            Content = imageGrid;
            return;

        }

        /// <summary>
        /// Set in the constructor by an as-cast from the link's CommandCore.
        /// </summary>
        public WPFBarCommand UiCommand { get; set; }
    }
}
