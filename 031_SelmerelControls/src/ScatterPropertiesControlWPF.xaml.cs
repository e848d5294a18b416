/*
 * Edits the scatter plot settings held by the current dataflow action: which layout fields feed
 * the X axis, Y axis, category and circle size, whether categories, sizes and a trend line are
 * used, and the trend line and symbol types. RefreshView copies those settings into the controls.
 * It first fills the four field lists from LayoutFields and reconciles the stored field names and
 * indexes. While it runs, _ModifiedByRefresh makes each change handler return at once, so shown
 * values are not written back; afterwards each handler writes one user change straight into the
 * shared ScatterProperties object. CanMoveNext and CanMoveBack run identical field checks before
 * the page may be left, showing an error box and returning false on the first failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using ListView = System.Windows.Controls.ListView;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for ScatterPropertiesControlWPF.xaml
    /// </summary>
    public partial class ScatterPropertiesControlWPF : PlotPropertiesControlWPF
    {
        /// <summary>
        /// Subscribes the four field lists and the symbol list to their selection handlers; the
        /// trend line list and the three check boxes are not subscribed in this constructor.
        /// </summary>
        public ScatterPropertiesControlWPF() : base()
        {
            InitializeComponent();
            comboBoxXAxisField.SelectionChanged += ComboBoxXAxisField_SelectedIndexChanged;
            comboBoxYAxisField.SelectionChanged += ComboBoxYAxisField_SelectedIndexChanged;
            comboBoxCategoryField.SelectionChanged += ComboBoxCategoryField_SelectedIndexChanged;
            comboBoxCircleSizeField.SelectionChanged += ComboBoxCircleSizeField_SelectedIndexChanged;
            enumComboBoxSymbolType.SelectionChanged += EnumComboBoxSymbolType_SelectedIndexChanged;
        }

        /// <summary>
        /// Identifies this page as the scatter plot editor.
        /// </summary>
        public override PlotType PlotType
        {
            get { return PlotType.Scatter; }
        }

        /// <summary>
        /// Resolves the settings object through Action on every access, so reads and writes always
        /// reach the object Action currently holds; the casts throw InvalidCastException if Action
        /// is not a DataflowItemDataBasicPlots or its PlotProperties is not a ScatterProperties.
        /// </summary>
        ScatterProperties PlotProperties
        {
            get
            {
                return ((ScatterProperties)((DataflowItemDataBasicPlots)Action).PlotProperties);
            }
        }

        protected override void RefreshView()
        {
            // Set before any control is touched, because assigning SelectedIndex, IsChecked or
            // SelectedItem below raises change events, and the handlers test this flag so the
            // values being displayed are not stored back into PlotProperties.
            _ModifiedByRefresh = true;

            // With no fields the lists only lose their selection; their ItemsSource and the stored
            // field names and indexes are left unchanged.
            if (LayoutFields == null || LayoutFields.Length == 0)
            {
                comboBoxXAxisField.SelectedIndex = -1;
                comboBoxYAxisField.SelectedIndex = -1;
                comboBoxCategoryField.SelectedIndex = -1;
                comboBoxCircleSizeField.SelectedIndex = -1;
            }
            else
            {
                // ItemsSource must be assigned before the Set calls below, since they compare
                // stored indexes with Items.Count and then select by index.
                comboBoxXAxisField.ItemsSource = LayoutFields;
                comboBoxYAxisField.ItemsSource = LayoutFields;
                comboBoxCategoryField.ItemsSource = LayoutFields;
                comboBoxCircleSizeField.ItemsSource = LayoutFields;

                SetXAxisField();
                SetYAxisField();
                SetCategoryField();
                SetCircleSizeField();
            }

            // These settings are applied whether or not fields exist; each optional field list is
            // enabled only while its option is on.
            comboBoxCategoryField.IsEnabled = PlotProperties.IncludeCategories;
            comboBoxCircleSizeField.IsEnabled = PlotProperties.IncludeSize;
            checkBoxTrendLine.IsChecked = PlotProperties.ShowTrendLine;
            checkBoxScatterSize.IsChecked = PlotProperties.IncludeSize;
            checkBoxScatterCategory.IsChecked = PlotProperties.IncludeCategories;

            // The enum list is reset to the TrendLineType enum and its default value, then the
            // stored value is selected by its description text, which is what the list displays.
            enumComboBoxTrendLineType.EnumType = typeof(TrendLineType);
            enumComboBoxTrendLineType.CurrentEnumValue = default(TrendLineType);
            enumComboBoxTrendLineType.SelectedItem = EnumProcessor.GetDescription(typeof(TrendLineType), PlotProperties.TrendLineType);

            // The trend line type can be chosen only while the trend line is shown, the same rule
            // checkBox1_CheckedChanged applies on user changes.
            if (checkBoxTrendLine.IsChecked == true)
            {
                enumComboBoxTrendLineType.IsEnabled = true;
            }
            else
            {
                enumComboBoxTrendLineType.IsEnabled = false;
            }

            // Same pattern for the symbol; its handler is subscribed in the constructor, so the
            // flag is what keeps this selection from being stored back.
            enumComboBoxSymbolType.EnumType = typeof(PlotSymbol);
            enumComboBoxSymbolType.CurrentEnumValue = default(PlotSymbol);
            enumComboBoxSymbolType.SelectedItem = EnumProcessor.GetDescription(typeof(PlotSymbol), PlotProperties.PlotSymbol);

            // Cleared only after every control is set, so none of the changes above reach
            // PlotProperties.
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Reconciles the stored X field with the current list. With no stored name, the stored
        /// index is kept if it is below the item count and replaced by 0 otherwise, and the name is
        /// then taken from LayoutFields; for example, index 5 with three fields selects item 0 and
        /// stores index 0 and LayoutFields[0]. With a stored name, GetFieldNameAndIndex supplies
        /// the index and name that are stored and selected.
        /// </summary>
        private void SetXAxisField()
        {
            var XAxisFieldName = PlotProperties.XAxisFieldName;
            if (string.IsNullOrEmpty(XAxisFieldName))
            {
                comboBoxXAxisField.SelectedIndex = PlotProperties.XAxisIndex >= comboBoxXAxisField.Items.Count ? 0 : PlotProperties.XAxisIndex;
                PlotProperties.XAxisIndex = PlotProperties.XAxisIndex >= comboBoxXAxisField.Items.Count ? 0 : PlotProperties.XAxisIndex;
                PlotProperties.XAxisFieldName = LayoutFields[PlotProperties.XAxisIndex];
                return;
            }

            // Index and name both come from this one lookup, so the stored pair is replaced
            // together rather than one part being kept.
            var (index, fieldName) = GetFieldNameAndIndex(XAxisFieldName);
            PlotProperties.XAxisIndex = index;
            PlotProperties.XAxisFieldName = fieldName;

            comboBoxXAxisField.SelectedIndex = PlotProperties.XAxisIndex;
        }

        /// <summary>
        /// Same reconciliation as SetXAxisField, applied to the Y axis index and name.
        /// </summary>
        private void SetYAxisField()
        {
            var YAxisFieldName = PlotProperties.YAxisFieldName;
            if (string.IsNullOrEmpty(YAxisFieldName))
            {
                comboBoxYAxisField.SelectedIndex = PlotProperties.YAxisIndex >= comboBoxYAxisField.Items.Count ? 0 : PlotProperties.YAxisIndex;
                PlotProperties.YAxisIndex = PlotProperties.YAxisIndex >= comboBoxYAxisField.Items.Count ? 0 : PlotProperties.YAxisIndex;
                PlotProperties.YAxisFieldName = LayoutFields[PlotProperties.YAxisIndex];
                return;
            }

            var (index, fieldName) = GetFieldNameAndIndex(YAxisFieldName);
            PlotProperties.YAxisIndex = index;
            PlotProperties.YAxisFieldName = fieldName;

            comboBoxYAxisField.SelectedIndex = PlotProperties.YAxisIndex;
        }

        /// <summary>
        /// Same reconciliation as SetXAxisField, applied to the category index and name.
        /// </summary>
        private void SetCategoryField()
        {
            var CategoryFieldName = PlotProperties.CategoryFieldName;
            if (string.IsNullOrEmpty(CategoryFieldName))
            {
                comboBoxCategoryField.SelectedIndex = PlotProperties.CategoryIndex >= comboBoxCategoryField.Items.Count ? 0 : PlotProperties.CategoryIndex;
                PlotProperties.CategoryIndex = PlotProperties.CategoryIndex >= comboBoxCategoryField.Items.Count ? 0 : PlotProperties.CategoryIndex;
                PlotProperties.CategoryFieldName = LayoutFields[PlotProperties.CategoryIndex];
                return;
            }

            var (index, fieldName) = GetFieldNameAndIndex(CategoryFieldName);
            PlotProperties.CategoryIndex = index;
            PlotProperties.CategoryFieldName = fieldName;

            comboBoxCategoryField.SelectedIndex = PlotProperties.CategoryIndex;
        }

        /// <summary>
        /// Same reconciliation as SetXAxisField, applied to the circle size index and name.
        /// </summary>
        private void SetCircleSizeField()
        {
            var CircleSizeFieldName = PlotProperties.CircleSizeFieldName;
            if (string.IsNullOrEmpty(CircleSizeFieldName))
            {
                comboBoxCircleSizeField.SelectedIndex = PlotProperties.CircleSizeIndex >= comboBoxCircleSizeField.Items.Count ? 0 : PlotProperties.CircleSizeIndex;
                PlotProperties.CircleSizeIndex = PlotProperties.CircleSizeIndex >= comboBoxCircleSizeField.Items.Count ? 0 : PlotProperties.CircleSizeIndex;
                PlotProperties.CircleSizeFieldName = LayoutFields[PlotProperties.CircleSizeIndex];
                return;
            }

            var (index, fieldName) = GetFieldNameAndIndex(CircleSizeFieldName);
            PlotProperties.CircleSizeIndex = index;
            PlotProperties.CircleSizeFieldName = fieldName;

            comboBoxCircleSizeField.SelectedIndex = PlotProperties.CircleSizeIndex;
        }

        /// <summary>
        /// Validates the chosen fields, returning false after showing an error for the first rule
        /// broken. If X or Y is unselected it returns true with no further checks. Rules: X and Y
        /// differ; both are Integer, Real or Decimal; with categories on, the category field
        /// differs from X and Y and is String; with sizes on, the size field differs from X, from Y
        /// and, when categories are on, from the category, and is numeric.
        /// </summary>
        public override bool CanMoveNext()
        {
            if (comboBoxXAxisField.SelectedIndex < 0 || comboBoxYAxisField.SelectedIndex < 0)
                return true;

            if (comboBoxXAxisField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Y-Axis"));
                return false;
            }

            //ensure that XAxis is numeric, otherwise return false 
            var fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxXAxisField.SelectedIndex].DataType;
            // The type comes from Layout.Fields at the list index while the message takes the name
            // from LayoutFields at that index, so list items are taken to follow Layout.Fields in
            // order.
            if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
            {
                string fieldName = LayoutFields[comboBoxXAxisField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                return false;
            }

            fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxYAxisField.SelectedIndex].DataType;
            if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
            {
                string fieldName = LayoutFields[comboBoxYAxisField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                return false;
            }

            if (checkBoxScatterCategory.IsChecked.Value)
            {
                // An unselected category list ends validation with true here, so the size rules
                // below are not checked in that case.
                if (comboBoxCategoryField.SelectedIndex < 0)
                    return true;

                if (comboBoxCategoryField.SelectedIndex == comboBoxXAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Category"));
                    return false;
                }

                if (comboBoxCategoryField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Category"));
                    return false;
                }

                //ensure that category field type is a string, otherwise return false 
                fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxCategoryField.SelectedIndex].DataType;
                // Categories must be text; the message used is AnalyticsNumericData, the
                // counterpart of the non-numeric message shown for the axes.
                if (fieldType != DataType.String)
                {
                    string fieldName = LayoutFields[comboBoxCategoryField.SelectedIndex];
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNumericData.Text, fieldName));
                    return false;
                }
            }

            if (checkBoxScatterSize.IsChecked.Value)
            {
                // Likewise an unselected size list ends validation with true.
                if (comboBoxCircleSizeField.SelectedIndex < 0)
                    return true;

                if (comboBoxCircleSizeField.SelectedIndex == comboBoxXAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Size"));
                    return false;
                }

                if (comboBoxCircleSizeField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Size"));
                    return false;
                }

                // The category clash counts only while categories are on, since a disabled
                // category list may still hold the same index as the size list.
                if (checkBoxScatterCategory.IsChecked.Value & comboBoxCategoryField.SelectedIndex == comboBoxCircleSizeField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Category", "Size"));
                    return false;
                }

                //ensure that Size field type is numeric, otherwise return false 
                fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxCircleSizeField.SelectedIndex].DataType;
                if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
                {
                    string fieldName = LayoutFields[comboBoxCircleSizeField.SelectedIndex];
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same rules in the same order as CanMoveNext, so moving back is also refused
        /// while the selection is invalid; a rule changed in one method needs the same change here.
        /// </summary>
        public override bool CanMoveBack()
        {
            if (comboBoxXAxisField.SelectedIndex < 0 || comboBoxYAxisField.SelectedIndex < 0)
                return true;

            if (comboBoxXAxisField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
            {
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Y-Axis"));
                return false;
            }

            //ensure that XAxis is numeric, otherwise return false 
            var fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxXAxisField.SelectedIndex].DataType;
            if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
            {
                string fieldName = LayoutFields[comboBoxXAxisField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                return false;
            }

            fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxYAxisField.SelectedIndex].DataType;
            if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
            {
                string fieldName = LayoutFields[comboBoxYAxisField.SelectedIndex];
                InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                return false;
            }

            if (checkBoxScatterCategory.IsChecked.Value)
            {
                if (comboBoxCategoryField.SelectedIndex < 0)
                    return true;

                if (comboBoxCategoryField.SelectedIndex == comboBoxXAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Category"));
                    return false;
                }

                if (comboBoxCategoryField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Category"));
                    return false;
                }

                fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxCategoryField.SelectedIndex].DataType;
                if (fieldType != DataType.String)
                {
                    string fieldName = LayoutFields[comboBoxCategoryField.SelectedIndex];
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNumericData.Text, fieldName));
                    return false;
                }
            }

            if (checkBoxScatterSize.IsChecked.Value)
            {
                if (comboBoxCircleSizeField.SelectedIndex < 0)
                    return true;

                if (comboBoxCircleSizeField.SelectedIndex == comboBoxXAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "X-Axis", "Size"));
                    return false;
                }

                if (comboBoxCircleSizeField.SelectedIndex == comboBoxYAxisField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Y-Axis", "Size"));
                    return false;
                }

                if (checkBoxScatterCategory.IsChecked.Value && comboBoxCategoryField.SelectedIndex == comboBoxCircleSizeField.SelectedIndex)
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.VisualizationFieldsCannotBeSame.Text, "Category", "Size"));
                    return false;
                }

                fieldType = ((DataflowItemDataWithLayout)Action).Layout.Fields[comboBoxCircleSizeField.SelectedIndex].DataType;
                if (fieldType != DataType.Integer && fieldType != DataType.Real && fieldType != DataType.Decimal)
                {
                    string fieldName = LayoutFields[comboBoxCircleSizeField.SelectedIndex];
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.AnalyticsNonNumericData.Text, fieldName));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the trend line type unless the change comes from RefreshView; the value is read
        /// from CurrentEnumValue, not from the displayed description.
        /// </summary>
        private void enumComboBoxTrendLineType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.TrendLineType = (TrendLineType)enumComboBoxTrendLineType.CurrentEnumValue;
        }

        /// <summary>
        /// Stores the trend line flag and enables the type list only while it is set, the same rule
        /// RefreshView applies when loading.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.ShowTrendLine = checkBoxTrendLine.IsChecked.Value;

            if (checkBoxTrendLine.IsChecked.Value)
            {
                enumComboBoxTrendLineType.IsEnabled = true;
            }
            else
            {
                enumComboBoxTrendLineType.IsEnabled = false;
            }
        }

        /// <summary>
        /// Ignored during RefreshView, which sets the check box and the size list state itself.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The size flag is stored and the size list is enabled to match it.
            PlotProperties.IncludeSize = checkBoxScatterSize.IsChecked.Value;

            comboBoxCircleSizeField.IsEnabled = checkBoxScatterSize.IsChecked.Value;
        }

        /// <summary>
        /// Stores the category flag, enables the category list to match, and only then calls
        /// SetSortInput, so it runs after the new flag is in place.
        /// </summary>
        private void checkBox3_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.IncludeCategories = checkBoxScatterCategory.IsChecked.Value;

            comboBoxCategoryField.IsEnabled = checkBoxScatterCategory.IsChecked.Value;
            SetSortInput();
        }

        /// <summary>
        /// Stores both the index and the displayed name of the new X field, keeping the pair
        /// consistent for SetXAxisField, which prefers the name on the next refresh.
        /// </summary>
        private void ComboBoxXAxisField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.XAxisIndex = comboBoxXAxisField.SelectedIndex;
            PlotProperties.XAxisFieldName = comboBoxXAxisField.SelectedItem.ToString();
        }

        /// <summary>
        /// Same as the X handler, storing the Y field index and name.
        /// </summary>
        private void ComboBoxYAxisField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.YAxisIndex = comboBoxYAxisField.SelectedIndex;
            PlotProperties.YAxisFieldName = comboBoxYAxisField.SelectedItem.ToString();
        }

        /// <summary>
        /// Same as the X handler, storing the category field index and name.
        /// </summary>
        private void ComboBoxCategoryField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.CategoryIndex = comboBoxCategoryField.SelectedIndex;
            PlotProperties.CategoryFieldName = comboBoxCategoryField.SelectedItem.ToString();
        }

        /// <summary>
        /// Same as the X handler, storing the circle size field index and name.
        /// </summary>
        private void ComboBoxCircleSizeField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.CircleSizeIndex = comboBoxCircleSizeField.SelectedIndex;
            PlotProperties.CircleSizeFieldName = comboBoxCircleSizeField.SelectedItem.ToString();
        }

        /// <summary>
        /// Stores the chosen symbol from CurrentEnumValue; the symbol selection that RefreshView
        /// makes is skipped by the flag check.
        /// </summary>
        private void EnumComboBoxSymbolType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            PlotProperties.PlotSymbol = (PlotSymbol)enumComboBoxSymbolType.CurrentEnumValue;
        }
    }
}
