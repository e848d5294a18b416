/*
 * Builds an editor form at run time for the public, readable and writable properties of the
 * ServerRuntimeAdvanceConfig held by the current ClusterSettings instance. RefreshView rebuilds
 * the whole grid while _isRefreshing is set. BuildDynamicGrid reads the properties by reflection
 * and groups them by the Category of their ConfigPropertyAttribute, with one GroupBox per
 * category. Each property gets a label and an editor chosen by its type. Editors write changes
 * straight back into the same config object through UpdatePropertyValue, so this control has no
 * separate save step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public partial class ServerRuntimeAdvanceConfigControlWpf : BaseControl_WPF
    {
        /// <summary>
        /// Set only while RefreshView runs. The numeric, text and combo box handlers check it, so
        /// change events raised during a rebuild are not written to the config.
        /// </summary>
        private bool _isRefreshing;

        /// <summary>
        /// Null when the base class's CurrentInstance is absent or is not a ClusterSettings. Config
        /// is then null too, and BuildDynamicGrid leaves the grid empty.
        /// </summary>
        private ClusterSettings ClusterSettings => CurrentInstance as ClusterSettings;

        private ServerRuntimeAdvanceConfig Config => ClusterSettings?.ServerRuntimeAdvanceConfig;

        public ServerRuntimeAdvanceConfigControlWpf()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            // The try/finally clears the flag even if BuildDynamicGrid throws; a flag left set
            // would make the guarded editors silently drop every later edit.
            _isRefreshing = true;
            try
            {
                BuildDynamicGrid();
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        private void BuildDynamicGrid()
        {
            // Clearing both the children and the row definitions makes every refresh a full
            // rebuild; without it, header rows would pile up on each call.
            PropertiesGrid.Children.Clear();
            PropertiesGrid.RowDefinitions.Clear();

            if (Config == null)
            {
                return;
            }

            // Only properties with both a getter and a setter are kept, because each editor reads
            // and writes through the same PropertyInfo. A property without ConfigPropertyAttribute
            // gets a null attribute and falls under "Other". OrderBy is stable, so within a
            // category the order from GetProperties is kept.
            var properties = typeof(ServerRuntimeAdvanceConfig)
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite)
                .Select(p =>
                {
                    var attr = p.GetCustomAttribute<ConfigPropertyAttribute>();
                    return new { Property = p, Attribute = attr };
                })
                .OrderBy(p => p.Attribute?.Category ?? "Other")
                .ToArray();

            string currentCategory = null;
            int rowIndex = 0;
            Grid categoryGrid = null;

            // Because the list is sorted by category, a change in the category string marks the
            // start of a new group. For example, categories A, A, B give two group boxes holding
            // two rows and one row.
            foreach (var item in properties)
            {
                var category = item.Attribute?.Category ?? "Other";

                if (category != currentCategory)
                {
                    currentCategory = category;
                    categoryGrid = AddCategoryHeader(category, ref rowIndex);
                }

                AddPropertyRow(item.Property, item.Attribute, categoryGrid);
            }
        }

        /// <summary>
        /// Adds one auto-height row to PropertiesGrid and places a GroupBox in it, then advances
        /// the caller's rowIndex so the next header lands in the row below. The returned inner grid
        /// is where AddPropertyRow puts that category's property rows.
        /// </summary>
        private Grid AddCategoryHeader(string category, ref int rowIndex)
        {
            PropertiesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var categoryGrid = new Grid();
            // Column 0 is a fixed 200 px for labels. Column 1 takes the remaining width, but no
            // less than 150 px, for editors.
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200), MinWidth = 200 });
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 150 });

            var groupBox = new GroupBox
            {
                Header = category,
                Margin = new Thickness(0, 10, 0, 5),
                Content = categoryGrid
            };

            groupBox.Header = new TextBlock { Text = category, FontWeight = FontWeights.Bold };

            Grid.SetRow(groupBox, rowIndex++);
            Grid.SetColumnSpan(groupBox, 2);
            PropertiesGrid.Children.Add(groupBox);

            return categoryGrid;
        }

        private void AddPropertyRow(PropertyInfo property, ConfigPropertyAttribute attribute, Grid container)
        {
            // Each property appends its own 40 px row to the category grid, so the new row's index
            // is Count - 1. For example, the third property in a category lands in row 2.
            container.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            int rowIndex = container.RowDefinitions.Count - 1;

            var label = CreateLabel(property.Name, attribute?.Unit);
            Grid.SetRow(label, rowIndex);
            Grid.SetColumn(label, 0);
            container.Children.Add(label);

            var editor = CreateEditor(property);

            // With a description, the editor and an info icon are wrapped in a horizontal
            // StackPanel so the tooltip icon sits to the right of the editor in column 1. Without
            // one, the editor goes into the cell directly.
            if (!string.IsNullOrEmpty(attribute?.Description))
            {
                var editorPanel = new StackPanel { Orientation = Orientation.Horizontal };
                editorPanel.Children.Add(editor);

                var descInfoIcon = new BaseControls.InfoIconWPF.InfoIconWPF();
                descInfoIcon.SetToolTipText(attribute.Description, maxWidth: 300);
                descInfoIcon.VerticalAlignment = VerticalAlignment.Center;
                descInfoIcon.Margin = new Thickness(10, 0, 0, 0);
                editorPanel.Children.Add(descInfoIcon);

                Grid.SetRow(editorPanel, rowIndex);
                Grid.SetColumn(editorPanel, 1);
                container.Children.Add(editorPanel);
            }
            else
            {
                Grid.SetRow(editor, rowIndex);
                Grid.SetColumn(editor, 1);
                container.Children.Add(editor);
            }
        }

        private Label CreateLabel(string propertyName, string unit)
        {
            // A non-empty unit is appended in parentheses before the colon, so a unit of "ms"
            // gives "<display name> (ms):".
            var displayName = propertyName.PascalCaseWithSpace();
            if (!string.IsNullOrEmpty(unit))
            {
                displayName += $" ({unit})";
            }

            return new Label
            {
                Content = $"{displayName}:",
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };
        }

        /// <summary>
        /// Chooses the editor by exact property type: bool, the five listed numeric types, string
        /// and enums are editable. Anything else, including nullable forms such as int?, falls
        /// through to the read-only text box.
        /// </summary>
        private FrameworkElement CreateEditor(PropertyInfo property)
        {
            var propertyType = property.PropertyType;
            // The value is read once, when the editor is built; changes made to Config elsewhere
            // show only after the next RefreshView.
            var currentValue = property.GetValue(Config);

            if (propertyType == typeof(bool))
            {
                return CreateBooleanEditor(property, currentValue);
            }

            if (propertyType == typeof(int) || propertyType == typeof(long) ||
                propertyType == typeof(double) || propertyType == typeof(float) ||
                propertyType == typeof(decimal))
            {
                return CreateNumericEditor(property, currentValue);
            }

            if (propertyType == typeof(string))
            {
                return CreateStringEditor(property, currentValue);
            }

            if (propertyType.IsEnum)
            {
                return CreateEnumEditor(property, propertyType, currentValue);
            }

            return CreateReadOnlyEditor(currentValue);
        }

        private CheckBox CreateBooleanEditor(PropertyInfo property, object currentValue)
        {
            // A null or non-bool value shows as unchecked.
            var checkBox = new CheckBox
            {
                IsChecked = (currentValue as bool?).GetValueOrDefault(),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 5, 0, 5),
            };

            // These handlers write the boxed true or false straight into the config.
            checkBox.Checked += (_, _) => UpdatePropertyValue(property, true);
            checkBox.Unchecked += (_, _) => UpdatePropertyValue(property, false);

            return checkBox;
        }

        private SelmerelNumericBox CreateNumericEditor(PropertyInfo property, object currentValue)
        {
            var propertyType = property.PropertyType;
            // Every numeric type is shown as a double, and a null value shows as 0. IsNumericOnly
            // is true for the int and long editors and false for double, float and decimal.
            var numericValue = Convert.ToDouble(currentValue ?? 0);

            var numericBox = new SelmerelNumericBox
            {
                Value = numericValue,
                VerticalAlignment = VerticalAlignment.Center,
                Width = 150,
                Height = 26,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 5, 0, 5),
                Minimum = 0,
                Maximum = int.MaxValue,
                IsNumericOnly = IsIntegerType(propertyType)
            };

            numericBox.ValueChanged += (_, _) =>
            {
                if (_isRefreshing) return;

                // The box's double is converted back to the property's exact type, because
                // SetValue needs a matching boxed type. A null result writes nothing.
                var newValue = ConvertToNumericType(numericBox.Value, propertyType);
                if (newValue != null)
                {
                    UpdatePropertyValue(property, newValue);
                }
            };

            return numericBox;
        }

        private static bool IsIntegerType(Type type)
        {
            return type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte);
        }

        /// <summary>
        /// Casts from double to int or long truncate toward zero, so 12.9 becomes 12. Any type not
        /// listed returns null, and the caller then skips the write.
        /// </summary>
        private static object ConvertToNumericType(double? value, Type targetType)
        {
            if (value == null) return null;

            if (targetType == typeof(int)) return (int)value.Value;
            if (targetType == typeof(long)) return (long)value.Value;
            if (targetType == typeof(double)) return value.Value;
            if (targetType == typeof(float)) return (float)value.Value;
            if (targetType == typeof(decimal)) return (decimal)value.Value;

            return null;
        }

        private TextBox CreateStringEditor(PropertyInfo property, object currentValue)
        {
            var textBox = new TextBox
            {
                Text = currentValue?.ToString() ?? string.Empty,
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Width = 250,
                Height = 26,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 5, 0, 5),
            };

            // TextChanged fires on each keystroke, so the config follows every edit. An empty box
            // writes an empty string, not null.
            textBox.TextChanged += (_, _) =>
            {
                if (_isRefreshing) return;
                UpdatePropertyValue(property, textBox.Text);
            };

            return textBox;
        }

        private ComboBox CreateEnumEditor(PropertyInfo property, Type enumType, object currentValue)
        {
            var comboBox = new ComboBox
            {
                VerticalAlignment = VerticalAlignment.Center,
                Width = 250,
                Height = 26,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 5, 0, 5),
            };

            // The items are the boxed enum values themselves. SelectedItem can therefore go
            // straight to SetValue, and the initial selection matches currentValue by value
            // equality.
            foreach (var enumValue in Enum.GetValues(enumType))
            {
                comboBox.Items.Add(enumValue);
            }

            comboBox.SelectedItem = currentValue;
            comboBox.SelectionChanged += (_, _) =>
            {
                if (_isRefreshing) return;
                UpdatePropertyValue(property, comboBox.SelectedItem);
            };

            return comboBox;
        }

        private static TextBox CreateReadOnlyEditor(object currentValue)
        {
            // Shows the value's ToString, or a placeholder text when the value is null. The box is
            // read-only, grey and has no handler, so such properties cannot be changed here.
            return new TextBox
            {
                Text = currentValue?.ToString() ?? "(Complex type)",
                IsReadOnly = true,
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Width = 250,
                Height = 26,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 5, 0, 5),
                Background = System.Windows.Media.Brushes.LightGray
            };
        }

        private void UpdatePropertyValue(PropertyInfo property, object value)
        {
            // Config is re-read on each call, so writes go to the current instance's config, and
            // nothing is written if CurrentInstance is no longer a ClusterSettings.
            if (Config == null) return;

            property.SetValue(Config, value);
        }
    }
}
