/*
 * A combo box bar command that can sit in front of an inner ISelmerelBarComboBoxCommand. Until
 * SetBarComboBoxCommand supplies that inner command, SelectedIndex, ControlValue, Width,
 * DropDownWidth and IsEditable are kept in local fields. After that, reads go to the inner command
 * and writes go to both places. The item list, the selected item and every event stay on this
 * object. Add, Clear and the SelectedIndex setter raise those events, so a WPF control listening
 * to them can follow the list and the selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WPFWrappers.Collections;
using Button = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.Button;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    public class WPFBarComboBoxCommand : WPFBarCommand, ISelmerelBarComboBoxCommand
    {
        protected bool _ModifiedByRefresh = false;

        public Interfaces.Collections.ISelmerelObjectCollection Items { get; } = new WPFObjectCollection();

        public event System.EventHandler<System.EventArgs> SelectedIndexChanged;
        public event System.EventHandler<System.EventArgs> SelectedItemChanged;
        public event System.EventHandler<ItemAdded> ItemAdded;
        public event System.EventHandler<System.EventArgs> ItemsCleared;
        public event System.EventHandler<System.EventArgs> DropdownOpened;

        /// <summary>
        /// This is the inner command that receives forwarded reads and writes. It stays null until
        /// SetBarComboBoxCommand runs, and while it is null the private fields below answer every
        /// read.
        /// </summary>
        private ISelmerelBarComboBoxCommand _barComboBoxCommand;

        /// <summary>
        /// The command is cast to ISelmerelBarComboBoxCommand. Passing any other ICommand therefore
        /// throws InvalidCastException, and no object is created.
        /// </summary>
        public WPFBarComboBoxCommand(Selmerel.Core.ICommand command) : base(command)
        {
            SetBarComboBoxCommand((ISelmerelBarComboBoxCommand)command);
        }

        public WPFBarComboBoxCommand(string category, string name, string text, bool enabled = true) : base(category, name, text, enabled)
        {
        }

        private bool _initSelectedIndex = false;

        private int _selectedIndex = -1;
        private object _selectedItem;
        private string _controlValue;
        private bool _initControlValue;
        private int _width;
        private bool _initWidth;
        private int _dropDownWidth;
        private bool _initDropDownWidth;
        private bool _isEditable;

        /// <summary>
        /// Replays only ControlValue, Width and DropDownWidth, and only those whose _init flag was
        /// set by an earlier write. An untouched width of 0 therefore never overwrites the inner
        /// command's own value. SelectedIndex and IsEditable are not replayed.
        /// </summary>
        public void SetBarComboBoxCommand(ISelmerelBarComboBoxCommand command)
        {
            _barComboBoxCommand = command;
            
            if (_initControlValue) _barComboBoxCommand.ControlValue = _controlValue;
            if (_initWidth) _barComboBoxCommand.Width = _width;
            if (_initDropDownWidth) _barComboBoxCommand.DropDownWidth = _dropDownWidth;
        }

        private void RaiseSelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseSelectedItemChanged()
        {
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets SelectedItem first, which raises SelectedItemChanged, and then raises
        /// SelectedIndexChanged. A null item ends the call before either event, which is what
        /// silences an out-of-range index coming from the SelectedIndex setter.
        /// </summary>
        public void RaiseSelectedIndexChanged(object selectedItem)
        {
            if (selectedItem == null)
            {
                return;
            }
            
            SelectedItem = selectedItem;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Passes a control's change notification on with this command as the sender, keeping the
        /// original event args.
        /// </summary>
        public void RaiseControlValueChanged(object sender, EventArgs e)
        {
            ControlValueChanged?.Invoke(this, e);
        }

        public void RaiseDropdownOpened()
        {
            DropdownOpened?.Invoke(this, EventArgs.Empty);
        }

        public System.Windows.Controls.Control Control { get; set; }

        public event System.EventHandler<EventArgs> ControlValueChanged;

        public int SelectedIndex
        {
            get
            {
                if (_barComboBoxCommand != null)
                {
                    return _barComboBoxCommand.SelectedIndex;
                }

                return _selectedIndex;
            }
            // The value is used as an index into Items only when it lies within range; -1 or an
            // index past the end raises no item.
            set
            {
                if (_barComboBoxCommand != null)
                {
                    _barComboBoxCommand.SelectedIndex = value;
                }

                // The value is also stored locally, so the getter still has an answer whenever no
                // inner command is present.
                _selectedIndex = value;
                _initSelectedIndex = true;
                // With three Items, setting 1 passes Items[1]. That item becomes SelectedItem and
                // raises SelectedItemChanged, then SelectedIndexChanged. Setting -1 or 5 passes
                // null, so the index is stored but no event fires.
                RaiseSelectedIndexChanged(value >= 0 && value < Items.Count ? Items[value] : null);
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Raises SelectedItemChanged even when the same item is assigned again.
                // SelectedIndex is not updated to match.
                _selectedItem = value;
                RaiseSelectedItemChanged();
            }
        }

        public string ControlValue
        {
            get
            {
                if (_barComboBoxCommand != null)
                {
                    return _barComboBoxCommand.ControlValue;
                }

                return _controlValue;
            }
            set
            {
                if (_barComboBoxCommand != null)
                {
                    _barComboBoxCommand.ControlValue = value;
                }

                _controlValue = value;
                _initControlValue = true;
            }
        }

        public int Width
        {
            get
            {
                if (_barComboBoxCommand != null)
                {
                    return _barComboBoxCommand.Width;
                }

                return _width;
            }
            set
            {
                if (_barComboBoxCommand != null)
                {
                    _barComboBoxCommand.Width = value;
                }

                // Besides being forwarded, the width is written straight onto the attached WPF
                // control when there is one, so the visible size changes at once.
                if (Control != null)
                {
                    Control.Width = value;
                }

                _width = value;
                _initWidth = true;
            }
        }

        public int DropDownWidth
        {
            get
            {
                if (_barComboBoxCommand != null)
                {
                    return _barComboBoxCommand.DropDownWidth;
                }

                return _dropDownWidth;
            }
            set
            {
                if (_barComboBoxCommand != null)
                {
                    _barComboBoxCommand.DropDownWidth = value;
                }

                _dropDownWidth = value;
                _initDropDownWidth = true;
            }
        }

        /// <summary>
        /// Items is this wrapper's own collection and the inner command is not told. ItemAdded is
        /// what carries the new item to listeners.
        /// </summary>
        public void Add(object item)
        {
            Items.Add(item);
            ItemAdded?.Invoke(this, new ItemAdded(item));
        }

        public void Clear()
        {
            // Empties the list but leaves SelectedIndex and SelectedItem as they were.
            Items.Clear();
            ItemsCleared?.Invoke(this, EventArgs.Empty);
        }

        public Enums.SelmerelBarComboBoxCommandStyle Style { get; set; }

        public bool IsEditable
        {
            get
            {
                if (_barComboBoxCommand != null)
                {
                    return _barComboBoxCommand.IsEditable;
                }

                return _isEditable;
            }
            set
            {
                if (_barComboBoxCommand != null)
                {
                    _barComboBoxCommand.IsEditable = value;
                }

                _isEditable = value;
            }
        }
    }
}
