/*
 * Edits a SAP BAPI data source as a WPF page with two editable combo boxes, one for the component
 * and one for the function, plus a parameter tree and a panel of detail labels. RefreshView fills
 * the component list, with the All entry first, and then the function list from the data source,
 * which is the Action cast to DataflowItemDataSourceSapBapi. Picking or typing a function loads
 * it, builds the tree from its metadata and keeps its parameter list in FunctionParameters.
 * Selecting a tree node clears the detail panel and fills it from either a parameter or a table
 * column. Choices are written straight back to the data source's component and function names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Sap.Ado.Net;

namespace Selmerel.Controls
{
    public partial class SapBapiFunctionNameWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Sentinel entry placed first in the component list; choosing it lists every function
        /// instead of one component's functions.
        /// </summary>
        private const string All = "<All>";
        protected DatabaseInfo _OriginalDbInfo;

        /// <summary>
        /// Parameters of the loaded function, keyed by name; set by SetObjectTree and read when a
        /// tree node is selected.
        /// </summary>
        private SapParameterList FunctionParameters { get; set; }

        /// <summary>
        /// Last component that was applied, restored by ddlComponentName_LostFocus when the typed
        /// component is empty or has no functions.
        /// </summary>
        private string ComponentName { get; set; }
        /// <summary>
        /// Function names for the current component (or all of them), used to fill the function
        /// list and to check whether a loaded function belongs to that component.
        /// </summary>
        private IEnumerable<string> Functions { get; set; }

        /// <summary>
        /// Null when the edited action is of another type; most handlers dereference it without
        /// checking.
        /// </summary>
        private DataflowItemDataSourceSapBapi SapSource => Action as DataflowItemDataSourceSapBapi;

        /// <summary>
        /// Headers of the tree's group nodes; a node under one of these is a parameter, while a
        /// node under a parameter is a table column.
        /// </summary>
        private readonly string[] ParentNodes = { "Import", "Export", "Tables", "Changing" };

        public SapBapiFunctionNameWPF()
        {
            InitializeComponent();

            // Both combo boxes commit on selection, on Enter (function only) and on losing focus,
            // and close their drop-downs while text is typed.
            treeView.SelectedItemChanged += treeView_AfterSelect;
            ddlFunctionName.LostFocus += ddlFunctionName_LostFocus;
            ddlComponentName.LostFocus += ddlComponentName_LostFocus;
            ddlFunctionName.SelectionChanged += ddlFunctionName_SelectedIndexChanged;
            ddlComponentName.SelectionChanged += DdlComponentName_SelectedIndexChanged;
            ddlComponentName.TextChanged += DdlComponentName_TextChanged;
            ddlFunctionName.TextChanged += DdlFunctionName_TextChanged;
            ddlFunctionName.KeyUp += ddlFunctionName_KeyUp;
            ddlComponentName.KeyUp += ddlComponentName_KeyUp;
        }

        /// <summary>
        /// Resets the detail panel first, so that labels hidden for a column are shown again, then
        /// shows the node's header and fills details when the node maps to a parameter or column.
        /// </summary>
        private void treeView_AfterSelect(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (treeView.SelectedItem != null)
            {
                if (treeView.SelectedItem is TreeViewItem selectedItem)
                {
                    ClearNodeInformation();
                    labelFunctionName.Content = ((TreeViewNodeViewModel)selectedItem.DataContext).HeaderText;
                    UpdateParameterInformation(selectedItem);
                }
            }
        }

        /// <summary>
        /// Works out what the selected node stands for by using its parent. For example, a node
        /// "RETURN" under an "Export" group is a parameter and fills SetNodeInformation, while a
        /// node "MESSAGE" under "RETURN" is found as column "MESSAGE" in the RETURN parameter's
        /// table metadata and fills SetElementInformation.
        /// </summary>
        private void UpdateParameterInformation(TreeViewItem selectedItem)
        {
            var node = selectedItem.DataContext as TreeViewNodeViewModel;
            if (node.HeaderText is { } nodeText)
            {
                // The root node carries the function name itself and has no parameter details, so
                // it is skipped; nothing is shown while no function name is set.
                if (!nodeText.Equals(SapSource?.BapiFunctionName) && !(string.IsNullOrEmpty(SapSource.BapiFunctionName)))
                {
                    var param = FunctionParameters.GetValueOrDefault(nodeText);
                    if (node.ParentNode is { } parentNode)
                    {
                        // The parent header is matched by substring, so a group header that
                        // contains one of the group names with extra text still counts as a group.
                        var parentNodeText = parentNode.HeaderText;
                        // check if parent node is Import, Export, Tables, or Changing
                        if (param != null && ParentNodes.Any((string p) => parentNodeText.Contains(p)))
                        {
                            SetNodeInformation(param);
                        }
                        else
                        {
                            // The node is not a direct parameter of a group, so its parent is
                            // looked up as a parameter that owns table metadata.
                            param = FunctionParameters.GetValueOrDefault(parentNodeText);
                            if (param != null)
                            {
                                var column = param?.TableMetadata?.Columns.GetValueOrDefault(nodeText);
                                SetElementInformation(column);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows a table column; the associate type, cardinality and optional rows do not apply to
        /// a column and are hidden until ClearNodeInformation shows them again.
        /// </summary>
        private void SetElementInformation(TableColumn paramInfo)
        {
            labelFunctionName.Content = paramInfo.Name;
            ValueShortText.Content = paramInfo.Description;
            ValueAssociateType.Visibility = Visibility.Collapsed;
            labelAssociateType.Visibility = Visibility.Collapsed;
            ValueCardinality.Visibility = Visibility.Collapsed;
            labelCardinality.Visibility = Visibility.Collapsed;
            ValueDataType.Content = paramInfo.DataType.ToString();
            // A column without a default value displays the text "Null".
            ValueDefault.Content = paramInfo.DefaultValue is null ? "Null" : paramInfo.DefaultValue;
            ValueOptional.Visibility = Visibility.Collapsed;
            labelOptional.Visibility = Visibility.Collapsed;
            ValueScale.Content = paramInfo.DecimalLength.ToString();
            ValuePrecision.Content = paramInfo.Length.ToString();
        }

        /// <summary>
        /// Shows a function parameter with every detail row filled.
        /// </summary>
        private void SetNodeInformation(SapBapiFuncParam paramInfo)
        {
            labelFunctionName.Content = paramInfo.Name;
            ValueShortText.Content = paramInfo.Description;
            // Parameters without an associated table display "None"; an empty default string
            // displays "Null".
            ValueAssociateType.Content = paramInfo.TableName is null ? "None" : paramInfo.TableName;
            ValueCardinality.Content = paramInfo.Cardinality.ToString();
            ValueDataType.Content = paramInfo.DataType.ToString();
            ValueDefault.Content = paramInfo.Default == string.Empty ? "Null" : paramInfo.Default;
            ValueOptional.Content = paramInfo.IsOptional.ToString();
            ValueScale.Content = paramInfo.Decimal.ToString();
            ValuePrecision.Content = paramInfo.Length.ToString();
        }

        /// <summary>
        /// Puts back the localized placeholder texts and makes visible the rows that
        /// SetElementInformation hides, so each selection starts from the same layout.
        /// </summary>
        private void ClearNodeInformation()
        {
            ValueShortText.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueShortText_Text;
            ValueAssociateType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueAssociateType_Text;
            ValueCardinality.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueCardinality_Text;
            ValueDataType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueDataType_Text;
            ValueDefault.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueDefault_Text;
            ValueOptional.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueOptional_Text;
            ValueScale.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueScale_Text;
            ValuePrecision.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValuePrecision_Text;
            ValueCardinality.Visibility = Visibility.Visible;
            ValueOptional.Visibility = Visibility.Visible;
            ValueDefault.Visibility = Visibility.Visible;
            labelCardinality.Visibility = Visibility.Visible;
            labelOptional.Visibility = Visibility.Visible;
            labelDefault.Visibility = Visibility.Visible;
            labelAssociateType.Visibility = Visibility.Visible;
            ValueAssociateType.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Closes the drop-down on every keystroke so that typing is not covered by the open list.
        /// </summary>
        private void DdlFunctionName_TextChanged(object sender, EventArgs e)
        {
            ddlFunctionName.IsDropDownOpen = false;
        }

        private void DdlComponentName_TextChanged(object sender, EventArgs e)
        {
            ddlComponentName.IsDropDownOpen = false;
        }

        /// <summary>
        /// Applies a component choice. A selection event takes the first added item, while any
        /// other call takes the typed text. The function list is then reloaded, either for that
        /// component or for every component when the choice is All.
        /// </summary>
        private void DdlComponentName_SelectedIndexChanged(object sender, EventArgs e)
        {
            var function = "";
            if (e is SelectionChangedEventArgs selectionChangedEventArgs)
            {
                if (selectionChangedEventArgs.AddedItems is { } collection && collection.Count > 0)
                {
                    SapSource.BapiComponentName = collection[0]?.ToString();
                    function = collection[0]?.ToString();
                }
            }
            else
            {
                SapSource.BapiComponentName = ddlComponentName.Text;
                function = ddlComponentName.Text;
            }

            ddlFunctionName.IsEnabled = true;

            var functionNames = new List<object>();
            // The items source is cleared before the new list is assigned, so the old function
            // entries are dropped first.
            ddlFunctionName.ItemsSource = null;
            if (function != All)
            {
                Functions = SapSource.GetFunctionNames(SapSource.BapiComponentName);
            }
            else
            {
                Functions = SapSource.GetFunctionNames();
            }

            functionNames.AddRange(Functions);

            ddlFunctionName.ItemsSource = functionNames;

            // A function that was already entered but is not offered by the new component triggers
            // a message, and both the combo text and the data source's function name are cleared.
            if (!string.IsNullOrEmpty(ddlFunctionName.Text))
            {
                if (!ddlFunctionName.Items.Contains(ddlFunctionName.Text))
                {
                    InfoBoxWPF.Show(String.Format(Localizable.Messages.BapiFunctionP0DoesNotExistInSelectedComponent.Text,
                        ddlFunctionName.Text));
                    SapSource.BapiFunctionName = ddlFunctionName.Text = string.Empty;
                }
            }

            // Remembered so that a later invalid component entry can be rolled back to this value.
            ComponentName = function;
            ddlFunctionName.IsEnabled = true;
        }

        /// <summary>
        /// Called by the base editor to redraw the page from the current data source state.
        /// </summary>
        protected override void RefreshView()
        {
            UpdateComponentFunctionBox();
        }

        /// <summary>
        /// Rebuilds both combo boxes from the data source; any exception is shown in a message box
        /// instead of being passed on.
        /// </summary>
        private void UpdateComponentFunctionBox()
        {
            try
            {
                // All is always the first entry, followed by the distinct object names from the
                // data source.
                var componentList = new List<object> { All };
                componentList.AddRange(SapSource.GetObjectNames().Distinct());

                ddlFunctionName.ItemsSource = null;
                ddlComponentName.ItemsSource = componentList;
                ddlComponentName.Text = SapSource.BapiComponentName;

                ddlFunctionName.ItemsSource = null;
                // A blank component is stored as All. Selecting the All entry by index raises
                // SelectionChanged when the index changes, which runs
                // DdlComponentName_SelectedIndexChanged and fills the function list.
                if (string.IsNullOrWhiteSpace(SapSource.BapiComponentName) || SapSource.BapiComponentName == All)
                {
                    ReloadComponentParameters(SapSource.BapiComponentName = All);
                    Functions = SapSource.GetFunctionNames();
                    var functions = Functions.Cast<object>().ToList();
                    ddlFunctionName.ItemsSource = functions;
                }
                else
                {
                    Functions = SapSource.GetFunctionNames(SapSource.BapiComponentName);
                    var functions = Functions.Cast<object>().ToList();
                    ddlFunctionName.ItemsSource = functions;
                }

                // The stored function name is matched against the component entries, and then
                // shown as the function combo text.
                ReloadComponentParameters(SapSource.BapiFunctionName);
                ddlFunctionName.Text = SapSource.BapiFunctionName;
            }
            catch (Exception ex)
            {
                MessageBoxWPF.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Selects the first component entry whose text equals the given name exactly; a blank name
        /// or a name with no match leaves the selection as it is.
        /// </summary>
        private void ReloadComponentParameters(string componentName)
        {
            if (!string.IsNullOrWhiteSpace(componentName))
            {
                for (var i = 0; i < ddlComponentName.Items.Count; i++)
                {
                    if (ddlComponentName.Items[i].ToString() == componentName)
                    {
                        // Setting SelectedIndex raises the combo box's SelectionChanged handler
                        // when the index actually changes.
                        ddlComponentName.SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets every caption and placeholder value from the localized resources after the base
        /// strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            lblFunctionName.Content = Localizable.Controls.WizardPageSapBapiFunctionName_lblFunctionName_Text;
            labelComponentName.Content = Localizable.Controls.WizardPageSapBapiFunctionName_lblComponentName_Text;
            labelFunctionName.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelFunctionName_Text;
            labelScale.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelScale_Text;
            labelDataType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelDataType_Text;
            labelPrecision.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelPrecision_Text;
            labelDefault.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelDefault_Text;
            labelOptional.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelOptional_Text;
            labelCardinality.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelCardinality_Text;
            labelAssociateType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_labelAssociateType_Text;
            ValueShortText.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueShortText_Text;
            ValueScale.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueScale_Text;
            ValueDataType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueDataType_Text;
            ValuePrecision.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValuePrecision_Text;
            ValueDefault.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueDefault_Text;
            ValueOptional.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueOptional_Text;
            ValueCardinality.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueCardinality_Text;
            ValueAssociateType.Content = Localizable.Controls.WizardPageSapBapiFunctionName_ValueAssociateType_Text;
        }

        /// <summary>
        /// Builds the parameter tree only when a function with a name is loaded: the function is
        /// declared to an interpreter with its display metadata, and the tree reads the
        /// interpreter's context.
        /// </summary>
        private void SetObjectTree()
        {
            if (!string.IsNullOrEmpty(SapSource.BapiFunction.Name))
            {
                var rdInterpreter = new NetInterpreter(false);

                FunctionParameters = SapSource.BapiFunction.Parameters;
                rdInterpreter.Declare(SapSource.BapiFunction.Name, SapSource.DisplayMeta, true);
                treeView.NetContext = rdInterpreter.Context;
            }
        }

        /// <summary>
        /// Commits a typed function name when focus leaves the combo box. It does nothing if there
        /// is no data source, the list is empty, no name is stored yet, or the text in upper case
        /// equals the stored name.
        /// </summary>
        private void ddlFunctionName_LostFocus(object sender, EventArgs e)
        {
            if (SapSource == null)
            {
                return;
            }

            if (ddlFunctionName.Items.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(SapSource.BapiFunctionName) ||
                SapSource.BapiFunctionName == ddlFunctionName.Text.ToUpper())
            {
                return;
            }

            // Passing the plain focus event makes the selection handler take the combo text in
            // upper case.
            ddlFunctionName_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Checks the typed component when focus leaves. Empty text, or a component with no
        /// functions, is rolled back to ComponentName and a message is shown; text equal to All
        /// checks the full function list.
        /// </summary>
        private void ddlComponentName_LostFocus(object sender, EventArgs e)
        {
            if (SapSource == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(ddlComponentName.Text))
            {
                ddlComponentName.Text = ComponentName;
                InfoBoxWPF.Show(Localizable.Messages.BapiFunctionComponentDoesNotExist.Text);
                return;
            }

            if (ddlComponentName.Text != All)
            {
                Functions = SapSource.GetFunctionNames(ddlComponentName.Text);
            }
            else
            {
                Functions = SapSource.GetFunctionNames();
            }

            if (Functions.Count() == 0)
            {
                ddlComponentName.Text = ComponentName;
                InfoBoxWPF.Show(Localizable.Messages.BapiFunctionComponentDoesNotExist.Text);
            }
        }

        /// <summary>
        /// Ctrl+comma selects all text in the editable part of the combo box, found through the
        /// template part "PART_EditableTextBox". Enter loads the typed function unless it already
        /// matches the stored name in upper case.
        /// </summary>
        private void ddlFunctionName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.OemComma)
            {
                if (sender is ComboBox cmbBox && cmbBox.IsEditable)
                {
                    if (cmbBox.Template.FindName("PART_EditableTextBox", cmbBox) is TextBox textBox)
                    {
                        textBox.SelectAll();
                    }
                }
            }

            if (SapSource.BapiFunctionName == ddlFunctionName.Text.ToUpper())
            {
                return;
            }

            // Runs the selection handler with key arguments, so the typed text in upper case
            // becomes the function name.
            if (e.Key == Key.Enter)
            {
                ddlFunctionName_SelectedIndexChanged(sender, e);
            }
        }

        /// <summary>
        /// Supports only the Ctrl+comma select-all shortcut; component text is committed on
        /// selection change or focus loss.
        /// </summary>
        private void ddlComponentName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.OemComma)
            {
                if (sender is ComboBox cmbBox && cmbBox.IsEditable)
                {
                    if (cmbBox.Template.FindName("PART_EditableTextBox", cmbBox) is TextBox textBox)
                    {
                        textBox.SelectAll();
                    }
                }
            }
        }

        /// <summary>
        /// Loads the chosen function and shows it. The name comes from the first added item of a
        /// selection event, or from the combo text in upper case for key and focus events.
        /// </summary>
        private void ddlFunctionName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The wait cursor is set here and put back to the arrow on each of the four exits
            // below.
            Mouse.OverrideCursor = Cursors.Wait;

            if (e is SelectionChangedEventArgs selectionChangedEventArgs)
            {
                if (selectionChangedEventArgs.AddedItems is { } collection && collection.Count > 0)
                {
                    SapSource.BapiFunctionName = collection[0]?.ToString();
                }
            }
            else
            {
                SapSource.BapiFunctionName = ddlFunctionName.Text.ToUpper();
            }

            // Nothing is loaded when no function name results, for example when a selection event
            // added no items.
            if (string.IsNullOrEmpty(SapSource?.BapiFunctionName))
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }

            // Load errors are shown to the user and stop the update, so the tree keeps its
            // previous content.
            try
            {
                SapSource.LoadFunction(true);
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }

            if (SapSource.BapiFunction == null)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }

            // A function loaded by typed name that is not in the current component's list moves
            // the component selection to All.
            if (!Functions.Contains(SapSource.BapiFunctionName))
            {
                ddlComponentName.SelectedItem = All;
            }

            // The tree is rebuilt before the function name label is set, so FunctionParameters
            // matches the newly loaded function.
            SetObjectTree();
            SetFunctionDetails();

            // Creates properties from the loaded function only when the data source has none yet,
            // so existing properties are kept.
            SapSource.Properties ??= new SapFuncProperties(SapSource.BapiFunction);
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void SetFunctionDetails()
        {
            labelFunctionName.Content = SapSource.BapiFunction.Name;
        }
    }
}
