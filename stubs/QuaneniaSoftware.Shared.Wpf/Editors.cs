// Stand-in for QuaneniaSoftware WPF editors (typed edit boxes, enum list, data grid columns), written from the calls this product makes; not the vendor's code.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;

namespace QuaneniaSoftware.Windows.Controls.Editors.Primitives
{
    public enum IncrementalChangeRequestKind { IncreaseSmallChange, IncreaseLargeChange, DecreaseSmallChange, DecreaseLargeChange }

    public class IncrementalChangeRequest<T>
    {
        public T Value { get; set; }
    }

    public abstract class EditBoxBase<T> : TextBox where T : struct
    {
        private bool syncing;
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(T?), typeof(EditBoxBase<T>),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((EditBoxBase<T>)d).OnValueChanged()));
        public T? Value { get => (T?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public T? Minimum { get; set; }
        public T? Maximum { get; set; }
        public T SmallChange { get; set; }
        public string Format { get; set; }
        public string PlaceholderText { get; set; }
        public string CurrentText { get => Text; set => Text = value; }
        public event EventHandler ValueChanged;

        /// <summary>The text is parsed into Value as it changes, so nothing is left to commit.</summary>
        public void Commit() { }

        private void OnValueChanged()
        {
            if (!syncing) { syncing = true; Text = Value is IFormattable f ? f.ToString(Format, CultureInfo.CurrentCulture) : Value?.ToString() ?? string.Empty; syncing = false; }
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (syncing) return;
            syncing = true;
            try
            {
                if (string.IsNullOrWhiteSpace(Text)) Value = null;
                else if (TypeDescriptor.GetConverter(typeof(T)).IsValid(Text)) Value = Clamp((T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.CurrentCulture, Text));
            }
            catch (Exception) { }
            finally { syncing = false; }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            IncrementalChangeRequestKind? kind = e.Key switch
            {
                Key.Up => IncrementalChangeRequestKind.IncreaseSmallChange,
                Key.Down => IncrementalChangeRequestKind.DecreaseSmallChange,
                Key.PageUp => IncrementalChangeRequestKind.IncreaseLargeChange,
                Key.PageDown => IncrementalChangeRequestKind.DecreaseLargeChange,
                _ => null
            };
            if (kind == null || IsReadOnly) return;
            var request = CreateIncrementalChangeRequest(kind.Value);
            if (request != null) Value = Clamp(request.Value);
            e.Handled = true;
        }

        protected virtual IncrementalChangeRequest<T?> CreateIncrementalChangeRequest(IncrementalChangeRequestKind kind)
            => new IncrementalChangeRequest<T?> { Value = Step(Value, kind is IncrementalChangeRequestKind.IncreaseSmallChange or IncrementalChangeRequestKind.IncreaseLargeChange) };

        protected abstract T? Step(T? value, bool increase);

        private T? Clamp(T? value)
        {
            if (value is T v && v is IComparable<T> c)
            {
                if (Minimum is T min && c.CompareTo(min) < 0) return min;
                if (Maximum is T max && c.CompareTo(max) > 0) return max;
            }
            return value;
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.Editors
{
    public class DoubleEditBox : EditBoxBase<double>
    {
        public DoubleEditBox() { SmallChange = 1; }
        protected override double? Step(double? value, bool increase) => (value ?? 0) + (increase ? SmallChange : -SmallChange);
    }

    public class Int32EditBox : EditBoxBase<int>
    {
        public Int32EditBox() { SmallChange = 1; }
        protected override int? Step(int? value, bool increase) => (value ?? 0) + (increase ? SmallChange : -SmallChange);
    }

    public class TimeEditBox : EditBoxBase<DateTime>
    {
        protected override DateTime? Step(DateTime? value, bool increase) => (value ?? DateTime.Today).AddMinutes(increase ? 1 : -1);
    }

    public class EnumEditBox : ComboBox
    {
        public object Value { get => SelectedItem; set => SelectedItem = value; }
    }

    public class EnumListBox : ListBox
    {
        private Type enumType;
        public EnumListBox() { SelectionMode = SelectionMode.Multiple; }
        public object EnumValue
        {
            get
            {
                if (enumType == null) return null;
                long bits = SelectedItems.Cast<object>().Aggregate(0L, (acc, v) => acc | Convert.ToInt64(v));
                return Enum.ToObject(enumType, bits);
            }
            set
            {
                if (value == null) { enumType = null; ItemsSource = null; return; }
                if (value.GetType() != enumType) { enumType = value.GetType(); ItemsSource = Enum.GetValues(enumType); }
                long bits = Convert.ToInt64(value);
                SelectedItems.Clear();
                foreach (var v in Enum.GetValues(enumType).Cast<object>())
                {
                    long b = Convert.ToInt64(v);
                    if (b != 0 && (bits & b) == b) SelectedItems.Add(v);
                }
            }
        }
    }
}

namespace QuaneniaSoftware.Windows.Controls.Editors.Interop.DataGrid
{
    public class DataGridDoubleColumn : DataGridTextColumn
    {
        public double SmallChange { get; set; } = 1;
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
    }

    public class DataGridEnumColumn : DataGridComboBoxColumn
    {
        private Type enumType;
        public Type EnumType { get => enumType; set { enumType = value; ItemsSource = value == null ? null : Enum.GetValues(value); } }
        public bool UseDisplayAttributes { get; set; }
    }
}
