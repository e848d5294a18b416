/*
 * Shows and edits one field of the current analytics model: its name, expression, data type, and
 * its included and categorical flags. Setting Document registers the control as an observer, and
 * Delete or RefreshSideViewControls transactions call SetAndShow, which reloads CurrentModel and
 * CurrentField from the document and lets RefreshView fill the controls. Each edit handler takes
 * the card's item data and an XML clone of it, changes CurrentField, and passes an
 * AnalyticsLayoutPropertiesChange to Document.UpdateLayout or Document.RenameField. The
 * _IsModifiedByRefresh flag keeps those handlers from writing back while RefreshView sets the
 * controls.
 */
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.VisualizationDashboard;
using System;
using Selmerel.BaseControls;
using Selmerel.Localization;
using System.Windows.Controls;
using Selmerel.WindowsControls;
using System.Linq;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.AnalyticsWorkbench
{
    public partial class FieldPropertiesControlWPF : BaseUserControlWPF, IDocumentObserver
    {
        /// <summary>
        /// Set to false only while DocumentModified runs; the finally block restores it even when
        /// that method throws.
        /// </summary>
        public bool IsObserving { get; private set; } = true;

        public FieldPropertiesControlWPF()
        {
            InitializeComponent();
        }

        private AnalyticsDocument _document;
        /// <summary>
        /// With MinimumMargin, sets the group box widths. A control 500 wide gets 470-wide group
        /// boxes, and one 300 wide is forced to 360 with 360-wide group boxes.
        /// </summary>
        private const int MinimumWidth = 360;
        private const int MinimumMargin = 30;

        public AnalyticsDocument Document
        {
            get => _document;

            // Detaches the event and observer from the previous document before attaching to the
            // new one. A null value detaches and returns without assigning _document.
            set
            {
                if (_document != null)
                {
                    _document.CurrentItemSelectionChanged -= Document_CurrentItemSelectionChanged;
                    _document.RemoveObserver(this);
                }

                if (value == null) return;

                _document = value;
                _document.AddObserver(this);
                _document.CurrentItemSelectionChanged += Document_CurrentItemSelectionChanged;
            }
        }

        public void SetAndShow()
        {
            // True when the document still points at the same field object and its XML matches the
            // snapshot taken when CurrentField was last set. An edited field object therefore
            // still refreshes.
            bool IsFieldUnchanged() => ReferenceEquals(Document.CurrentField, CurrentField) && !HasPropertyChanges();

            if (Document?.CurrentField == null || IsFieldUnchanged()) return;

            // CurrentModel is set first so its setter looks up CurrentCard. Setting CurrentField
            // then takes a new snapshot for later comparisons.
            CurrentModel = Document.CurrentModel;
            CurrentField = Document.CurrentField;
            RefreshView();
        }

        public IAnalyticsSideViewControl.AnalyticsSideViewType CurrentAnalyticsSideViewType
            => IAnalyticsSideViewControl.AnalyticsSideViewType.Field;

        /// <summary>
        /// Compares XML serializations, so any serialized property difference from the snapshot
        /// counts as a change, not just a reference change.
        /// </summary>
        private bool HasPropertyChanges() => XmlConverter.GetXml(CurrentField) != XmlConverter.GetXml(_previousField);

        #region IDocumentObserver

        /// <summary>
        /// The transaction is cast without a check, so a transaction of another type throws out of
        /// this method. Action types other than the two below are ignored, and TransferException is
        /// shown as a validation message instead of propagating.
        /// </summary>
        public void DocumentModified(DocumentTransactionBase transaction)
        {
            try
            {
                IsObserving = false;
                var analyticsTransaction = (AnalyticsDocumentTransaction)transaction;

                try
                {
                    switch (analyticsTransaction.ActionType)
                    {
                        case AnalyticsActionType.Delete:
                        case AnalyticsActionType.RefreshSideViewControls:
                            SetAndShow();
                            break;
                    }
                }
                catch (TransferException ex)
                {
                    InfoBoxWPF.ShowValidation(this, ex.Message);
                }
            }
            finally
            {
                IsObserving = true;
            }
        }

        #endregion

        #region private properties

        /// <summary>
        /// Filled by the CurrentModel setter from Document.GetCardByCurrentModel. Every edit
        /// handler returns early while its CardDetails is null.
        /// </summary>
        AnalyticsCard CurrentCard { get; set; }

        /// <summary>
        /// The setter stores an XML clone as _previousField, which HasPropertyChanges compares
        /// against. A null field leaves a null snapshot.
        /// </summary>
        RecordField CurrentField
        {
            get => _currentField;
            set
            {
                _currentField = value;
                _previousField = value?.CloneWithXmlSerialization();
            }
        }

        private RecordField _currentField;
        private RecordField _previousField;
        private FlowItemDataBase _currentModel;


        FlowItemDataBase CurrentModel
        {
            get => _currentModel;
            set
            {
                _currentModel = value;
                CurrentCard = Document?.GetCardByCurrentModel();
            }
        }

        /// <summary>
        /// Null when the model does not implement IHasLayout. RefreshView and
        /// PopulateDataTypesComboBox then leave the layout-driven values untouched.
        /// </summary>
        IHasLayout CurrentModelWithLayout => CurrentModel as IHasLayout;

        #endregion private properties
        #region private methods

        private bool _IsModifiedByRefresh;
        /// <summary>
        /// Raises _IsModifiedByRefresh while controls are set, so the change events they fire
        /// return early instead of sending layout updates. Visibility and enabled state are set
        /// before the checkbox values.
        /// </summary>
        protected override void RefreshView()
        {
            if (CurrentField == null)
                return;

            _IsModifiedByRefresh = true;

            SetFieldControl();
            ToggleDependentCheckbox();
            ToggleCategoricalCheckbox();

            if (CurrentModelWithLayout != null)
            {
                checkBoxIsIncluded.IsChecked =
                    CurrentModelWithLayout.Layout.Fields[CurrentField.Name, true].IsIncluded;

                // Checked when the layout marks the field categorical or its type is anything but
                // String, Boolean or Date. A Real field therefore shows as checked, while
                // ToggleCategoricalCheckbox leaves it disabled.
                checkBoxCategorical.IsChecked
                    = CurrentModelWithLayout.Layout.Fields[CurrentField.Name, true].IsCategorical
                      || CurrentField.DataType is not (DataType.String or DataType.Boolean or DataType.Date);
            }

            PopulateDataTypesComboBox();
            _IsModifiedByRefresh = false;
        }

        private void Document_CurrentItemSelectionChanged(object sender, SmdLayoutRefreshEventArgs e)
        {
        }

        /// <summary>
        /// Widths above MinimumWidth keep the control width and shrink the group boxes by
        /// MinimumMargin. Smaller widths are clamped to MinimumWidth.
        /// </summary>
        private void FieldPropertiesControl_SizeChanged(object sender, EventArgs e)
        {
            if (Width > MinimumWidth)
            {
                SetLayoutForDockableWindow((int)(Width - MinimumMargin));
                Width = Width;
            }
            else
            {
                SetLayoutForDockableWindow(MinimumWidth);
                Width = MinimumWidth;
            }
        }

        private void SetLayoutForDockableWindow(int width)
        {
            FieldPropertiesGroupBox.Width = width;
            ExpressionGroupBox.Width = width;
        }

        /// <summary>
        /// Rebuilds the items on every refresh from the names of DataType.Real.GetDbDataTypes().
        /// The selection comes from the layout entry's data type, not from CurrentField.DataType.
        /// </summary>
        private void PopulateDataTypesComboBox()
        {
            enumComboBoxDataType.EnumType = typeof(DataType);
            enumComboBoxDataType.Items.Clear();
            EnumProcessor.GetNames(DataType
                .Real
                .GetDbDataTypes())
                .ForEach(type => enumComboBoxDataType.Items.Add(type));

            if (CurrentField != null && CurrentModelWithLayout != null)
            {
                enumComboBoxDataType.CurrentEnumValue = CurrentModelWithLayout.Layout.Fields[CurrentField.Name, true].DataType;
            }
        }

        /// <summary>
        /// Text and expression are set before checkbox visibility and group box height are worked
        /// out.
        /// </summary>
        private void SetFieldControl()
        {
            SetFieldProperties();
            SetFieldInternalControls();
        }

        private void SetFieldProperties()
        {
            textBoxFieldName.Text = CurrentField?.Name;
            expressionBox.Interpreter = CurrentModel?.CreateInterpreter(null);
            expressionBox.Text = CurrentField?.Expression;
        }

        /// <summary>
        /// Group box height depends on how many checkboxes are visible: 210 for both, 170 for one,
        /// 130 for none, adding 40 per checkbox.
        /// </summary>
        private void SetFieldInternalControls()
        {
            bool HasIncludeFieldCheckbox()
            {
                checkBoxIsIncluded.Visibility = System.Windows.Visibility.Collapsed;
                if (SupportsFieldExclusion(CurrentModelWithLayout))
                {
                    checkBoxIsIncluded.Visibility = System.Windows.Visibility.Visible;
                    return true;
                }

                return false;
            }

            bool HasCategoricalCheckbox()
            {
                checkBoxCategorical.Visibility = System.Windows.Visibility.Collapsed;
                if (CurrentModelWithLayout is not null && SupportsCategoricalToggle(CurrentModelWithLayout))
                {
                    // A field the layout marks dependent keeps the categorical checkbox hidden
                    // even when the model supports the toggle.
                    if (CurrentField is null || CurrentModelWithLayout.Layout.Fields[CurrentField.Name, true].IsDependent)
                        return false;

                    checkBoxCategorical.Visibility = System.Windows.Visibility.Visible;
                    return true;
                }

                return false;
            }

            bool SupportsFieldExclusion(IHasLayout model)
            {
                return model is DataflowItemDataAnalytics;
            }

            bool showIncludeField = HasIncludeFieldCheckbox();
            bool showCategoricalView = HasCategoricalCheckbox();

            if (showCategoricalView && showIncludeField)
            {
                FieldPropertiesGroupBox.Height = 210;
            }
            else if (showIncludeField || showCategoricalView)
            {
                FieldPropertiesGroupBox.Height = 170;
            }
            else
            {
                FieldPropertiesGroupBox.Height = 130;
            }
        }

        /// <summary>
        /// Dependent and time-variable fields are shown but cannot be excluded, so the included
        /// checkbox is disabled for them.
        /// </summary>
        private void ToggleDependentCheckbox()
        {
            if (CurrentField == null)
                return;
            var isDependentField = CurrentField.IsDependent || CurrentField.IsTimeVariable;
            
            var canIncludeField = !isDependentField;
            checkBoxIsIncluded.IsEnabled = canIncludeField;
        }

        private void ToggleCategoricalCheckbox()
        {
            if (CurrentField == null)
                return;

            // Enabled only for String, Boolean and Date fields, matching the types RefreshView
            // does not force to checked.
            checkBoxCategorical.IsEnabled = CurrentField.DataType is DataType.String or DataType.Boolean or DataType.Date;
        }

        private void EnumComboBoxDataType_SelectedValueChanged(object sender, EventArgs e)
        {
            void ChangeDatatype()
            {
                CurrentField.DataType = (DataType)enumComboBoxDataType.CurrentEnumValue;
            }

            // Skipped during refresh, when there is no card detail, or when there is no field.
            if (_IsModifiedByRefresh || CurrentCard?.CardDetails == null || CurrentField == null)
                return;

            // Acts only when the selection differs from the field's type. The update passes the
            // same FieldQueries as old and new, and the RefreshSideViewControls action makes
            // DocumentModified call SetAndShow.
            if (CurrentField.DataType != (DataType)enumComboBoxDataType.CurrentEnumValue)
            {
                var oldFlowItem = CurrentCard.CardDetails.ItemData;
                var newFlowItem = CurrentCard.CardDetails.ItemData?.CloneWithXmlSerialization();
                ChangeDatatype();
                Document?.UpdateLayout(
                    CurrentCard,
                    new AnalyticsLayoutPropertiesChange(oldFlowItem, newFlowItem, CurrentCard.CardDetails.FieldQueries,
                        CurrentCard.CardDetails.FieldQueries, CurrentField.Name), AnalyticsActionType.RefreshSideViewControls);
            }
        }

        private bool _isRenaming;
        private void TextBoxFieldName_LostFocus(object sender, EventArgs e)
        {
            // Formula fields are renamed without a query. Other fields get generated rename-column
            // code appended to the card's FieldQueries. This step reads CurrentField.Name as the
            // source column, so it must run before ChangeFieldName.
            void AppendQuery()
            {
                if (!CurrentField.IsFormulaField)
                {
                    var renameFieldCommand = new AtlRenameColumn(new AtlColumn(CurrentField.Name))
                    {
                        newColumnName = new AeIdentifier(textBoxFieldName.Text)
                    };

                    CurrentCard.CardDetails.FieldQueries += renameFieldCommand.GenerateCode();
                }
            }

            void ChangeFieldName()
            {
                CurrentField.Name = textBoxFieldName.Text;
            }


            if (_IsModifiedByRefresh || _isRenaming || CurrentCard?.CardDetails == null || CurrentField == null)
                return;

            // Empty input is reset to the current name, so the comparison below finds no change
            // and nothing is sent.
            if (string.IsNullOrEmpty(textBoxFieldName.Text))
            {
                textBoxFieldName.Text = CurrentField.Name;
            }

            if (CurrentField.Name != textBoxFieldName.Text)
            {
                var oldFlowItem = CurrentCard.CardDetails.ItemData;
                var newFlowItem = CurrentCard.CardDetails.ItemData?.CloneWithXmlSerialization();
                // The queries from before the append are kept both as the change's old queries and
                // for restoring after a failure.
                var fieldQueries = CurrentCard.CardDetails.FieldQueries;
                var priorField = CurrentField.CloneWithXmlSerialization();
                try
                {
                    // Makes re-entrant calls return at the guard above until the rename finishes
                    // or fails.
                    _isRenaming = true;
                    if (!CoreCommon.IsValidName(textBoxFieldName.Text))
                    {
                        throw new CPException(
                            string.Format(Localizable.Messages.InvalidFieldNameP0.Text, textBoxFieldName.Text));
                    }

                    AppendQuery();
                    ChangeFieldName();
                    Document?.RenameField(CurrentCard,
                        new AnalyticsLayoutPropertiesChange(oldFlowItem, newFlowItem, CurrentCard.CardDetails.FieldQueries,
                            fieldQueries, CurrentField.Name, priorField.Name));
                }
                catch (Exception ex)
                {
                    // Any exception, including the invalid-name CPException, resets the text box
                    // to CurrentField.Name and restores the saved FieldQueries.
                    InfoBoxWPF.ShowValidation(ex.Message);
                    textBoxFieldName.Text = CurrentField.Name;
                    CurrentCard.CardDetails.FieldQueries = fieldQueries;
                }
                finally
                {
                    _isRenaming = false;
                }
            }
        }

        /// <summary>
        /// True while the expression box has focus, so edits are not pushed one at a time while the
        /// user types.
        /// </summary>
        private bool _suppressExpressionChanges;

        private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
        {
            void SetExpression()
            {
                CurrentField.Expression = expressionBox.Text;
            }

            if (_IsModifiedByRefresh || _suppressExpressionChanges || CurrentCard?.CardDetails == null || CurrentField == null)
                return;

            // A null expression counts as empty, so empty text on a field with no expression is
            // not treated as a change.
            if (expressionBox.Text != (CurrentField.Expression ?? ""))
            {
                var oldFlowItem = CurrentCard.CardDetails.ItemData;
                var newFlowItem = CurrentCard.CardDetails.ItemData?.CloneWithXmlSerialization();
                SetExpression();
                Document?.UpdateLayout(
                    CurrentCard,
                    new AnalyticsLayoutPropertiesChange(oldFlowItem, newFlowItem, CurrentCard.CardDetails.FieldQueries,
                        CurrentCard.CardDetails.FieldQueries, CurrentField.Name), AnalyticsActionType.RefreshSideViewControls);
            }
        }

        /// <summary>
        /// Clears the suppression and applies the expression once. This is skipped when focus moved
        /// to the box's own button.
        /// </summary>
        private void ExpressionBox_LostFocus(object sender, EventArgs e)
        {
            _suppressExpressionChanges = false;

            if (!expressionBox.HasFocusOnButton())
                ExpressionBox1_ExpressionChanged(sender, e);
        }

        private void ExpressionBox_GotFocus(object sender, EventArgs e)
        {
            _suppressExpressionChanges = true;
        }

        /// <summary>
        /// No comparison with the field's current value here: every check change outside a refresh
        /// sends a layout update.
        /// </summary>
        private void CheckBoxCategorical_CheckChanged(object sender, EventArgs e)
        {
            void SetCategorical()
            {
                CurrentField.IsCategorical = checkBoxCategorical.IsChecked ?? false;
            }

            if (_IsModifiedByRefresh || CurrentCard?.CardDetails == null || CurrentField == null)
                return;

            var oldFlowItem = CurrentCard.CardDetails.ItemData;
            var newFlowItem = CurrentCard.CardDetails.ItemData?.CloneWithXmlSerialization();
            SetCategorical();
            Document?.UpdateLayout(
                CurrentCard,
                new AnalyticsLayoutPropertiesChange(oldFlowItem, newFlowItem, CurrentCard.CardDetails.FieldQueries,
                    CurrentCard.CardDetails.FieldQueries, CurrentField.Name), AnalyticsActionType.RefreshSideViewControls);
        }

        private void CheckBoxIncluded_CheckChanged(object sender, EventArgs e)
        {
            // Despite its name, this sets IsIncluded from the checkbox, with an indeterminate
            // state read as false.
            void SetDependent()
            {
                CurrentField.IsIncluded = checkBoxIsIncluded.IsChecked ?? false;
            }

            if (_IsModifiedByRefresh || CurrentCard?.CardDetails == null || CurrentField == null)
                return;

            var oldFlowItem = CurrentCard.CardDetails.ItemData;
            var newFlowItem = CurrentCard.CardDetails.ItemData?.CloneWithXmlSerialization();
            SetDependent();
            Document?.UpdateLayout(
                CurrentCard,
                new AnalyticsLayoutPropertiesChange(oldFlowItem, newFlowItem, CurrentCard.CardDetails.FieldQueries,
                    CurrentCard.CardDetails.FieldQueries, CurrentField.Name), AnalyticsActionType.RefreshSideViewControls);
        }

        #endregion

        private void FieldPropertiesGroupBox_Collapsed(object sender)
        {
        }
        /// <summary>
        /// True only for a DataflowItemDataAnalytics model whose SupportedFieldProperties contains
        /// IsCategorical. Any other model, or null, gives false.
        /// </summary>
        internal static bool SupportsCategoricalToggle(IHasLayout model) => model is DataflowItemDataAnalytics item && item.SupportedFieldProperties.Contains(FieldPropertyTypes.IsCategorical);

    }
}
