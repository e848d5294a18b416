using Selmerel.Core;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WrapperContainers.Commands
{
    /// <summary>
    /// wrapper for BarComboBox commands for other kind of UI
    /// </summary>
    public class UiBarComboBoxCommand : UiBarCommand, ISelmerelBarComboBoxCommand
    {
        /// <summary>
        /// Constructor for wrapper class
        /// </summary>
        public UiBarComboBoxCommand(string category, string name, string text, int imageIndex = -1) : base(SelmerelCommandType.ComboBox, category, name, text, imageIndex)
        {
            ((ISelmerelBarComboBoxCommand)Wrapper).ControlValueChanged += OnControlValueChanged;
            ((ISelmerelBarComboBoxCommand)Wrapper).SelectedIndexChanged += OnSelectedIndexChanged;
            ((ISelmerelBarComboBoxCommand)Wrapper).ItemAdded += OnItemAdded;
            ((ISelmerelBarComboBoxCommand)Wrapper).DropdownOpened += OnDropdownOpened;
        }

        /// <summary>
        /// Constrcutor with command interface as parameter
        /// </summary>
        /// <param name="command"></param>
        public UiBarComboBoxCommand(ICommand command) : base(SelmerelCommandType.ComboBox, command)
        {
            ((ISelmerelBarComboBoxCommand)Wrapper).ControlValueChanged += OnControlValueChanged;
            ((ISelmerelBarComboBoxCommand)Wrapper).SelectedIndexChanged += OnSelectedIndexChanged;
            ((ISelmerelBarComboBoxCommand)Wrapper).ItemAdded += OnItemAdded;
            ((ISelmerelBarComboBoxCommand)Wrapper).DropdownOpened += OnDropdownOpened;
        }

        /// <summary>
        /// wrapper for ControlValue property of BarComboBox for other kind of UI
        /// </summary>
        public string ControlValue
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).ControlValue;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).ControlValue = value;
        }

        /// <summary>
        /// wrapper for DropDownWidth of BarComboBox for other kind of UI
        /// </summary>
        public int DropDownWidth
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).DropDownWidth;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).DropDownWidth = value;
        }

        /// <summary>
        /// wrapper for Items of BarComboBox for other kind of UI
        /// </summary>
        public ISelmerelObjectCollection Items => ((ISelmerelBarComboBoxCommand)Wrapper).Items;

        /// <summary>
        /// wrapper for SelectedIndex of BarComboBox for other kind of UI
        /// </summary>
        public int SelectedIndex
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).SelectedIndex;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).SelectedIndex = value;
        }

        /// <summary>
        /// wrapper for SelectedItem of BarComboBox for other kind of UI
        /// </summary>
        public object SelectedItem
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).SelectedItem;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).SelectedItem = value;
        }

        /// <summary>
        /// wrapper for Width of BarComboBox for other kind of UI
        /// </summary>
        public int Width
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).Width;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).Width = value;
        }

        /// <summary>
        /// wrapper for Style (whether editable or selectable) of BarComboBox for other kind of UI
        /// </summary>
        public SelmerelBarComboBoxCommandStyle Style
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).Style;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).Style = value;
        }

        /// <summary>
        /// wrapper for selecting item of bar combobox  other kind of UI
        /// </summary>
        public void Clear()
        {
            ((ISelmerelBarComboBoxCommand)Wrapper).Clear();
        }

        /// <summary>
        /// wrapper for Editable or Selectable of bar combobox for other kind of UI
        /// </summary>
        public bool IsEditable
        {
            get => ((ISelmerelBarComboBoxCommand)Wrapper).IsEditable;
            set => ((ISelmerelBarComboBoxCommand)Wrapper).IsEditable = value;
        }

        /// <summary>
        /// wrapper for ControlValueChanged of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<EventArgs> ControlValueChanged;
        /// <summary>
        /// wrapper for SelectedIndexChanged of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<EventArgs> SelectedIndexChanged;
        /// <summary>
        /// wrapper for SelectedItemChanged of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<EventArgs> SelectedItemChanged;
        /// <summary>
        /// wrapper for ItemAdded of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<Interfaces.Commands.ItemAdded> ItemAdded;
        /// <summary>
        /// wrapper for ItemCleared of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<EventArgs> ItemsCleared;
        /// <summary>
        /// wrapper for DropdownOpened of bar combobox for other kind of UI
        /// </summary>
        public event EventHandler<EventArgs> DropdownOpened;

        /// <summary>
        /// wrapper for Add item to the bar combobox for other kind of UI
        /// </summary>
        public void Add(object item)
        {
            ((ISelmerelBarComboBoxCommand)Wrapper).Add(item);
        }

        private void OnItemAdded(object sender, Interfaces.Commands.ItemAdded e)
        {
            ItemAdded?.Invoke(this, e);
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedIndexChanged?.Invoke(sender, e);
        }

        private void OnControlValueChanged(object sender, EventArgs e)
        {
            ControlValueChanged?.Invoke(sender, e);
        }

        private void OnDropdownOpened(object sender, EventArgs e)
        {
            DropdownOpened?.Invoke(sender, e);
        }
    }
}
