using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.KeyboardShortcuts;
using Selmerel.UserInterface.Interfaces.Wrappers;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Selmerel.UserInterface.WPFWrappers.CommandLinks;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarCommand class
    /// </summary>
    public class WPFBarCommand : ISelmerelBarButtonCommand, INotifyPropertyChanged
    {
        /// <summary>
        /// Dictionary: Command list
        /// </summary>
        public static Dictionary<string, ICommand> Commands { get; } = new();

        /// <summary>
        /// WPFBarCommand constructor
        /// </summary>
        public WPFBarCommand()
        {

        }

        /// <summary>
        /// WPFBarCommand constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarCommand(ICommand command)
        {
            // Command must be non-null here, since Name, Category, MenuItemText and MenuImage are
            // read from it straight away.
            Command = command;
            Name = command.Name;
            Category = command.Category;
            Text = command.MenuItemText;
            MenuItemText = command.MenuItemText;
            // MenuImage is cast directly, so it has to be null or an ImageSource; any other type
            // throws InvalidCastException while the object is being built.
            Image = (ImageSource)command.MenuImage;
        }

        /// <summary>
        /// WPFBarCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="command">ICommand</param>
        public WPFBarCommand(string category, string name, ICommand command)
        {
            // This overload leaves Text, MenuItemText and Image null and keeps the default Enabled
            // of true.
            Category = category;
            Name = name;
            Command = command;
        }

        /// <summary>
        /// WPFBarCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarCommand(string category, string name, string text, bool enabled)
        {
            // The text goes through the Text setter, which rewrites the first '&'. MenuItemText
            // stays null with this overload.
            Category = category;
            Name = name;
            Text = text;
            Enabled = enabled;
        }

        /// <summary>
        /// WPFBarCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="menuItemText">string</param>
        public WPFBarCommand(string category, string name, string menuItemText)
        {
            // MenuItemText keeps the raw string, while Text gets the '&' to '_' rewrite. For
            // example, "&Open" is stored as "&Open" in MenuItemText and "_Open" in Text.
            Category = category;
            Name = name;
            Text = menuItemText;
            MenuItemText = menuItemText;
        }

        /// <summary>
        /// Keyboard shortcuts
        /// </summary>
        public ISelmerelBarKeyboardShortcutCollection KeyboardShortcuts { get; set; } = new WPFBarKeyboardShortcutCollection();

        /// <summary>
        /// Menu item
        /// </summary>
        public string MenuItemText { get; set; }

        /// <summary>
        /// bool Enabled: default true
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Wrapper for UI Menuitem object's Button.Click event
        /// </summary>
        public event EventHandler<SelmerelBarCommandLinkEventArgs> Click;


        /// <summary>
        /// string
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// string
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// string
        /// </summary>
        public string FullName
        {
            // A null part becomes empty, so Category "File" with a null Name gives "File.". The
            // link collection matches links on this value.
            get { return Category + "." + Name; }
        }


        /// <summary>
        /// bool
        /// </summary>
        public bool StaysOpenOnClick { get; set; }


        /// <summary>
        /// object
        /// </summary>
        public object Tag { get; set; }


        /// <summary>
        /// string
        /// </summary>
        public string ToolTipText { get; set; }


        /// <summary>
        /// bool
        /// </summary>
        public bool ToolTipEnabled { get; set; }


        /// <summary>
        /// bool
        /// </summary>
        public bool CanCustomizeCreate { get; set; }
        
        /// <summary>
        /// SelmerelBarCommand core
        /// </summary>
        public virtual ICommand Command
        {
            get;
            set;
        }

        /// <summary>
        /// Create a new command link.
        /// </summary>
        public ISelmerelBarCommandLink CreateCommandLink()
        {
            return new WPFBarCommandLink(this);
        }


        /// <summary>
        /// Updates the enabled state from the command
        /// </summary>
        public virtual void SetEnabled()
        {
            // The fallback order is this Command first, then the Command of UiBarCommand when that
            // is an IToolBarButton, then true. A wrapper with neither stays enabled.
            Enabled = Command?.IsAllowed ?? (UiBarCommand as IToolBarButton)?.Command?.IsAllowed ?? true;
        }

        /// <summary>
        /// is checkable command
        /// </summary>
        public bool Checkable { get; set; }


        /// <summary>
        /// check group name
        /// </summary>
        public string CheckGroupName
        {
            get;
            set;
        }


        /// <summary>
        /// for check
        /// </summary>
        public virtual void SetChecked()
        {
            // Checked is copied only for checkable commands. Otherwise it keeps its last value.
            if (Command is { IsCheckable: true })
            {
                Checked = Command.Checked;
            }
        }


        /// <summary>
        /// Only an explicit Visible of false collapses the item. A null Command or a null Visible
        /// counts as visible.
        /// </summary>
        public virtual void SetVisibility()
        {
            // Until this method runs, Visible holds the default of the Visibility enum, which is
            // Visible.
            Visible = Command?.Visible == false ? Visibility.Collapsed : Visibility.Visible;
        }


        public ISelmerelBarCommand UiBarCommand
        {
            get;
            set;
        }

        private bool _checked;

        /// <summary>
        /// UnCheck and Check Command
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Setting the same value again raises no PropertyChanged, so bindings are notified
                // only on real changes.
                if (_checked != value)
                {
                    _checked = value;
                    OnPropertyChanged("Checked");
                }
            }
        }

        /// <summary>
        /// Enable and Disable Command
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        private Visibility _visible;
        /// <summary>
        /// Visible and Hidden Command
        /// </summary>
        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    OnPropertyChanged("Visible");
                }
            }
        }

        private string _text;
        /// <summary>
        /// Text(Menu item)
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // The raw value is compared with the stored value, which is the already-rewritten
                // one. Setting "&Open" twice therefore raises PropertyChanged both times.
                if (_text != value)
                {
                    _text = FixShortcutChars(value);
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// This turns the first '&amp;' into '_', the WPF access-key marker. Only the first '&amp;'
        /// changes: "A&amp;B&amp;C" becomes "A_B&amp;C". Null passes through as null.
        /// </summary>
        private string FixShortcutChars(string text)
        {
            if (text?.ContainsAnyChar('&') == true)
            {
                text = text?.ReplaceFirst("&", "_");
            }
            return text;
        }

        private ImageSource _image;
        /// <summary>
        /// Menu item image
        /// </summary>
        public ImageSource Image
        {
            get { return _image; }
            set
            {
                if (_image != value)
                {
                    _image = value;
                    OnPropertyChanged("Image");
                }
            }
        }

        /// <summary>
        /// PropertyChanged instance
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// PropertyChanged instance
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="menuPopupButtonCommand">The menu popup button command wrapper.</param>
        internal void RaiseClickEvent(MenuPopupButtonCommand menuPopupButtonCommand)
        {
            // The sender is the popup wrapper, not this command, and the event args are always
            // null, so handlers must not dereference e.
            Click?.Invoke(menuPopupButtonCommand, null);
        }
    }
}
