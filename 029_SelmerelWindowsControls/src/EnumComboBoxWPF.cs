/*
 * Shows the descriptions of an enum type as combo items and maps the selected description back to
 * an enum value through EnumProcessor. Setting EnumType fills the list with every description, and
 * setting EnumFilter replaces it with the descriptions of the filter's values only. EnumType has
 * to be set first, because the value, string and filter setters all look up descriptions against
 * _EnumType. Setting EnumType after EnumFilter refills the full list and drops the filter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    public class EnumComboBoxWPF : SelmerelComboBoxWPF
    {
        /// <summary>
        /// Selects by description, so the selection only works when the description of _EnumValue
        /// is among Items.
        /// </summary>
        protected virtual void SelectValue()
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

        /// <summary>
        /// Items follow the order of the filter list, one per entry, so duplicate entries give
        /// duplicate items.
        /// </summary>
        protected virtual void FilterCombo()
        {
            Items.Clear();
            foreach (object filterItem in _EnumFilter)
            {
                string description = EnumProcessor.GetDescription(_EnumType, filterItem);
                Items.Add(description);
            }
        }

        protected System.Type _EnumType;
        protected System.Enum _EnumValue;
        private List<object> _EnumFilter;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public virtual System.Enum CurrentEnumValue
        {
            get
            {
                if (SelectedItem is null)
                    return null;

                string description = SelectedItem.ToString();
                // The description is resolved back to its underlying value, which is then
                // converted to an instance of _EnumType.
                object enumValue = EnumProcessor.GetValueForDescription(_EnumType, description);
                return (System.Enum)System.Enum.ToObject(_EnumType, enumValue);
            }
            set
            {
                _EnumValue = value;
                SelectValue();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string CurrentEnumValueString
        {
            get
            {
                if (SelectedItem is null)
                {
                    return null;
                }
                return SelectedItem.ToString();
            }
            set
            {
                // Takes a description, not an enum name, and resolves it to the value before
                // selecting.
                _EnumValue = (System.Enum)EnumProcessor.GetValueForDescription(_EnumType, value);
                SelectValue();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Type EnumType
        {
            get { return _EnumType; }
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
            get { return _EnumFilter; }
            set
            {
                _EnumFilter = value;
                FilterCombo();
            }
        }
    }
}
