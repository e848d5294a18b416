/*
 * Presents an enum as a drop-down list of its descriptions and converts between the selected text
 * and enum values through EnumProcessor. Setting EnumType fills the list with every description,
 * while EnumFilter replaces it with the descriptions of the given values only. The current value
 * can be set or read either as an Enum or as its description text. Set EnumType before any value,
 * since both conversions pass it to EnumProcessor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class EnumComboBox : ComboBox
    {
        private List<object> _EnumFilter;
        protected Type _EnumType;
        private Enum _EnumValue;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual Enum CurrentEnumValue
        {
            get
            {
                if (SelectedItem == null) return null;
                // Maps the shown description back to its underlying value, then to an Enum of
                // _EnumType; with nothing selected the result is null.
                return (Enum)Enum.ToObject(_EnumType, EnumProcessor.GetValueForDescription(_EnumType, SelectedItem.ToString()));
            }
            set
            {
                // The value is stored, then selected in the list by its description.
                _EnumValue = value;
                SelectValue();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CurrentEnumValueString
        {
            get => SelectedItem?.ToString();
            set
            {
                _EnumValue = (Enum)EnumProcessor.GetValueForDescription(_EnumType, value);
                SelectValue();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type EnumType
        {
            get => _EnumType;
            set
            {
                _EnumType = value;
                FillCombo();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public List<object> EnumFilter
        {
            get => _EnumFilter;
            set
            {
                _EnumFilter = value;
                FilterCombo();
            }
        }

        /// <summary>
        /// Clears the full list first, so the filter replaces the items rather than narrowing them.
        /// </summary>
        protected virtual void FilterCombo()
        {
            Items.Clear();
            foreach (var value in _EnumFilter)
            {
                var description = EnumProcessor.GetDescription(_EnumType, value);
                Items.Add(description);
            }
        }

        private void SelectValue()
        {
            SelectedItem = EnumProcessor.GetDescription(_EnumType, _EnumValue);
        }


        private void FillCombo()
        {
            Items.Clear();
            foreach (var description in EnumProcessor.GetDescriptions(_EnumType))
            {
                Items.Add(description);
            }
        }


        protected override void InitLayout()
        {
            base.InitLayout();
            AutoCompleteSource = AutoCompleteSource.ListItems;
            AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            // DropDownList stops free typing, so any selected item is one of the descriptions
            // added to the list.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }
}
