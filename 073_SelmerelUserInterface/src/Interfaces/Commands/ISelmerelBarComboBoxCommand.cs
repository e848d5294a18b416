/*
 * Contract for a combo box bar command: its items, current selection, text value, sizes, style and
 * editability, plus events for value, selection, item and drop-down changes.
 */
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.Collections;
using System;

#nullable enable

namespace Selmerel.UserInterface.Interfaces.Commands
{
    public interface ISelmerelBarComboBoxCommand : ISelmerelBarCommand
    {
        string                        ControlValue { get; set; }
        int                           DropDownWidth { get; set; }
        ISelmerelObjectCollection       Items         { get; }
        int                           SelectedIndex { get; set; }
        Object                        SelectedItem  { get; set; }
        int                           Width         { get; set; }
        SelmerelBarComboBoxCommandStyle Style         { get; set; }

        event EventHandler<EventArgs> ControlValueChanged;
        event EventHandler<EventArgs> SelectedIndexChanged;
        event EventHandler<EventArgs> SelectedItemChanged;
        /// <summary>
        /// Unlike the other events, ItemAdded uses its own ItemAdded argument type.
        /// </summary>
        event EventHandler<ItemAdded> ItemAdded;
        event EventHandler<EventArgs> ItemsCleared;
        event EventHandler<EventArgs> DropdownOpened;

        void Add     (Object item);
        void Clear   ();

        bool IsEditable { get; set; }
    }
}
