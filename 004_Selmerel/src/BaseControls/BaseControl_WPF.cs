/*
 * Serves as a WPF user-control base that holds one current object, enables itself only while that
 * object is non-null, and calls the overridable RefreshView hook each time a non-null object is
 * assigned. Derived controls override RefreshView to redraw from CurrentInstance and call
 * RaiseCurrentInstanceReplaced to tell listeners the object changed. It also has small helpers for
 * grid columns, type display names, layout field names and reading cell values.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.UserInterface.WPF;
using Selmerel.UserInterface;

namespace Selmerel.BaseControls
{
    public class BaseControl_WPF : BaseUserControlWPF
    {
        protected object _CurrentInstance;

        public BaseControl_WPF()
        {
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object CurrentInstance
        {
            get => _CurrentInstance;
            set
            {
                _CurrentInstance = value;
                // Assigning null disables the control but skips RefreshView, so the view keeps
                // whatever it last showed.
                IsEnabled = value != null; // set to false if no current instance

                if (value != null) RefreshView();
            }
        }

        public event CurrentInstanceReplaced CurrentInstanceReplaced;

        protected void RaiseCurrentInstanceReplaced()
        {
            // Listeners receive the current value of CurrentInstance at the time of the call, not
            // a value passed in.
            CurrentInstanceReplaced?.Invoke(this, CurrentInstance);
        }
        /// <summary>
        /// Sets only the header and display position; the column is returned so calls can be
        /// chained.
        /// </summary>
        public DataGridColumn SetColumnFormatting(DataGridColumn column, string name, Type type, int index)
        {
            column.Header = name;
            column.DisplayIndex = index;
            return column;
        }
        protected string GetDisplayDatatype(Type type)
        {
            // Matches on the short type name only, so any type not listed, such as Decimal, falls
            // back to "Text".
            switch (type.Name)
            {
                case "Int32":
                case "Int64":
                    return "Integer";
                case "Single":
                case "Double":
                    return "Real Number";
                case "DateTime":
                    return "Date time";
                case "String":
                    return "Text";
                case "Boolean":
                    return "Boolean";
                default:
                    return "Text";
            }
        }

        protected List<string> MakeSettingFieldCollection(ILayout layout)
        {
            if (layout != null) return layout.Fields.Cast<ILayoutField>().Select(x => x.Name).ToList();
            // A null layout gives null rather than an empty list, so callers must check for it.
            return null;
        }

        protected string GetStringFromCellValue(object cellValue)
        {
            return (cellValue?.ToString() ?? "");
        }

        protected int GetIntFromCellValue(object cellValue)
        {
            // Only boxed int or long values are read; a string "5", a double or DBNull all give 0.
            if (cellValue == null || cellValue is DBNull || !(cellValue is int || cellValue is long)) return 0;
            // An int unboxes directly; a long goes through Convert.ToInt32, so 5L gives 5 but a
            // long beyond the int range throws OverflowException.
            return (cellValue as int?) ?? Convert.ToInt32(cellValue);
        }

        protected virtual void RefreshView()
        {
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }
}
