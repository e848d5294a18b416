/*
 * Edits one "modify column" step: the user picks a field from the current layout and one of three
 * operations (data type, value expression or header), and a matching child editor is placed in
 * ModifyChildPanel. The working AtlColumn in _columnProperties decides which operation is
 * preselected and what the child editor shows. Edits flow back through the Update methods, which
 * overwrite a property only when the new value differs. RefreshView fills both combo boxes while
 * _ModifiedByRefresh is raised, so the selection handlers ignore those changes.
 * GetAppropriateAtlColumnObject returns a column that carries only the property of the active
 * operation, and the panel's first child is always treated as the active editor.
 */
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepModify;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class ModifyPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Working copy of the column. It is replaced when the user selects another field, or
        /// through SetColumnProperties.
        /// </summary>
        private AtlColumn _columnProperties = new AtlColumn();

        private AeIdentifier ColumnName => _columnProperties.Name;

        private AeIdentifier Header
        {
            get => _columnProperties.Header;
            set => _columnProperties.Header = value;
        }

        private AtlExpression Expression
        {
            get => _columnProperties.Expression;
            set => _columnProperties.Expression = value;
        }

        private AtlDataType DataType
        {
            get => _columnProperties.DataType;
            set
            {
                // The previous type is stored before it is overwritten, so
                // ResetDataTypeToLastSelectedDataType can show it again.
                LastSelectedDataType = _columnProperties.DataType;
                _columnProperties.DataType = value;
            }
        }

        private AtlDataType LastSelectedDataType { get; set; }

        /// <summary>
        /// Action must be a DataflowItemDataExpressionMap, otherwise this cast throws.
        /// </summary>
        private DataflowItemDataExpressionMap CurrentInstance =>
            (DataflowItemDataExpressionMap)Action;

        /// <summary>
        /// Read from the panel on every access. It is null when the panel is empty or its first
        /// child is not an editor control.
        /// </summary>
        private BaseDataFlowItemEditorControlWPF CurrentEditorControl => GetControlFromPanel();

        /// <summary>
        /// Empty when nothing is selected.
        /// </summary>
        private string CurrentModifyColumnName => MetaElementComboBox?.SelectedItem?.ToString()
                                                  ?? string.Empty;

        public ModifyPropertiesControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            SetEventsToControls();
            SetTabIndexes();
        }

        #region Dropdown

        /// <summary>
        /// The order matters. The fields are listed, the operation is picked from the current
        /// column properties, then the child editor is built, and only then filled.
        /// </summary>
        private void FillDropDown()
        {
            MetaElementComboBox.Items.Clear();
            // OfType keeps only BaseField entries, so any other kind of field is left out of the
            // list.
            CurrentInstance.Layout.Fields.OfType<BaseField>()
                .ForEach(
                item =>
                {
                    MetaElementComboBox.Items.Add(item.Name);
                });

            OperationEnumComboBox.EnumType = typeof(ModificationOperationTypes);
            // Preselects the operation that matches whichever property the column already has set.
            OperationEnumComboBox.CurrentEnumValue = GetCurrentEnumValue();

            ShowAppropriateControl();
            SetControlUsingColumnProperties();
        }

        #endregion

        #region RefreshView

        protected override void RefreshView()
        {
            // Guards against re-entry while a refresh is already running.
            if (_ModifiedByRefresh)
            {
                return;
            }

            _ModifiedByRefresh = true;
            FillDropDown();

            // This selection is made while the flag is raised, so
            // MetaElementComboBoxOnSelectedValueChanged returns early and does not replace
            // _columnProperties with the layout's values.
            MetaElementComboBox.SelectedItem = ColumnName.Token;
            SetCurrentColumnDataType();

            _ModifiedByRefresh = false;
        }
        #endregion

        #region Event Setting

        // Here all the events of the relevant controls are set inside this method.
        private void SetEventsToControls()
        {
            MetaElementComboBox.SelectionChanged += MetaElementComboBoxOnSelectedValueChanged;
            OperationEnumComboBox.SelectionChanged += OperationEnumComboBoxOnSelectedValueChanged;
        }

        #endregion

        private void OperationEnumComboBoxOnSelectedValueChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // At this point the panel still holds the previous editor, so its value is saved into
            // _columnProperties before ShowAppropriateControl swaps in the new editor.
            SetPropertiesAccordingToOperation();
            ShowAppropriateControl();
            SetControlUsingColumnProperties();

            SetCurrentColumnDataType();
        }

        private void MetaElementComboBoxOnSelectedValueChanged(
            object          sender,
            System.EventArgs eventArgs)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var name = CurrentModifyColumnName;
            var recordField = GetRecordField(name);
            // Selecting a field discards earlier edits and starts again from that field's layout
            // values. If no field matches, an empty placeholder is used instead.
            _columnProperties = BuildAtlColumnProperties(recordField);

            if (CurrentEditorControl is ModifyPropertiesHeaderControlWPF
                headerControl)
            {
                headerControl.HeaderTextBox.Text = recordField.Header;
            }

            SetCurrentColumnDataType();
            ValidateColumnName();
        }

        /// <summary>
        /// Does nothing when there is no editor or no selected column. Only the data type editor is
        /// told the field's layout type.
        /// </summary>
        private void SetCurrentColumnDataType()
        {
            if (CurrentEditorControl == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(CurrentModifyColumnName))
            {
                return;
            }

            var recordField = GetRecordField(CurrentModifyColumnName);

            if (CurrentEditorControl is ModifyPropertiesDataTypeControlWPF
                dataTypeControl)
            {
                dataTypeControl.SetCurrentColumnDataType(recordField.DataType.ToString());
            }
        }

        private void ShowAppropriateControl()
        {
            var currentEnumValue = (ModificationOperationTypes)OperationEnumComboBox.CurrentEnumValue;

            // Only these three operations build a new editor. Any other value leaves the current
            // child in place.
            if (OperationEnumComboBox.CurrentEnumValue is ModificationOperationTypes type and
                (ModificationOperationTypes.DataType or ModificationOperationTypes.Value
                 or ModificationOperationTypes.Header))
            {
                var controlToAdd = GetControl(currentEnumValue);
                BuildControl(controlToAdd);
            }
        }

        private RecordField GetRecordField(string columnName)
        {
            // Returns null when no field has the given name.
            return CurrentInstance.Layout.Fields.Cast<RecordField>()
               .FirstOrDefault(
                    field =>
                        field.Name.Equals(columnName));
        }

        /// <summary>
        /// No control is updated here. The values show up once FillDropDown runs through
        /// RefreshView.
        /// </summary>
        public void SetColumnProperties(AtlColumn columnProperties)
        {
            _columnProperties = columnProperties;
        }

        /// <summary>
        /// Header takes priority over expression, and expression over data type. For example, a
        /// column with both the header "Total" and an expression gives Header. A header made only
        /// of whitespace counts as absent.
        /// </summary>
        private ModificationOperationTypes GetCurrentEnumValue()
        {
            var header = Header?.Token;
            var expression = Expression?.GetExpressionText();

            if (!string.IsNullOrEmpty(header) && !string.IsNullOrWhiteSpace(header))
            {
                return ModificationOperationTypes.Header;
            }

            if (!string.IsNullOrEmpty(expression) && !string.IsNullOrWhiteSpace(expression))
            {
                return ModificationOperationTypes.Value;
            }

            return ModificationOperationTypes.DataType;
        }

        private void SetPropertiesAccordingToOperation()
        {
            var currentControl = CurrentEditorControl;
            if (currentControl is ModifyPropertiesDataTypeControlWPF
                dataTypeControl)
            {
                UpdateDataType(dataTypeControl);
            }
            else if (currentControl is ModifyPropertiesHeaderControlWPF
                headerControl)
            {
                UpdateHeader(headerControl);
            }
            else if (currentControl is ModifyPropertiesValueExpressionControlWPF
                expressionControl)
            {
                UpdateExpression(expressionControl);
            }
        }

        /// <summary>
        /// The returned expression is the newly built one even when it was not stored, and
        /// GetAppropriateAtlColumnObject relies on that value.
        /// </summary>
        private AtlExpression UpdateExpression(ModifyPropertiesValueExpressionControlWPF expressionControl)
        {
            var newExpression = BuildAtlExpression(expressionControl);

            if (ExpressionCheck(newExpression))
            {
                Expression = BuildAtlExpression(expressionControl);
            }

            return newExpression;
        }

        private AeIdentifier UpdateHeader(ModifyPropertiesHeaderControlWPF headerControl)
        {
            var newHeader = BuildAeIdentifier(headerControl);

            if (HeaderCheck(newHeader))
            {
                Header = newHeader;
            }

            return newHeader;
        }

        private void SetControlUsingColumnProperties()
        {
            var currentControl = CurrentEditorControl;

            if (currentControl is ModifyPropertiesDataTypeControlWPF
                dataTypeControl)
            {
                // A column without a type shows Infer.
                dataTypeControl.Type = DataType?.Type ?? Selmerel.Core.DataType.Infer;
            }
            else if (currentControl is ModifyPropertiesHeaderControlWPF
                headerControl)
            {
                // Falls back to the column name when no header is set.
                headerControl.Header = Header?.Token ?? ColumnName.Token;
            }
            else if (currentControl is ModifyPropertiesValueExpressionControlWPF
                expressionControl)
            {
                // The default expression text is "true", because true.ToString() gives "True" and
                // ToLower turns it into "true".
                var defaultToken = true.ToString().ToLower();
                expressionControl.Expression = Expression?.Expression?.Expression ?? defaultToken;
            }
        }

        /// <summary>
        /// A new editor is created on every call, so anything typed into the previous editor is
        /// kept only if it was saved through SetPropertiesAccordingToOperation.
        /// </summary>
        private BaseDataFlowItemEditorControlWPF GetControl(
            ModificationOperationTypes currentEnumValue)
        {
            BaseDataFlowItemEditorControlWPF editorControl;

            switch (currentEnumValue)
            {
                case ModificationOperationTypes.DataType:
                    editorControl = new ModifyPropertiesDataTypeControlWPF();
                    break;

                case ModificationOperationTypes.Value:
                    var expressionControl = new ModifyPropertiesValueExpressionControlWPF
                        ();

                    // The expression editor gets an interpreter that the current dataflow item
                    // builds for DesignerContext.
                    var interpreter =
                        CurrentInstance.CreateInterpreter(DesignerContext);

                    expressionControl.ExpressionBox.Interpreter = interpreter;
                    expressionControl.ExpressionBox.Focus();
                    editorControl = expressionControl;
                    break;

                case ModificationOperationTypes.Header:
                    editorControl = new ModifyPropertiesHeaderControlWPF();

                    // Prefills the header box when the field combo reports a non-empty
                    // CurrentEnumValueString. SetControlUsingColumnProperties may overwrite this
                    // text afterwards.
                    if (!string.IsNullOrEmpty(MetaElementComboBox.CurrentEnumValueString))
                    {
                        ((ModifyPropertiesHeaderControlWPF)editorControl)
                            .HeaderTextBox.Text = MetaElementComboBox.CurrentEnumValueString;
                    }

                    break;

                // Any other operation falls back to a data type editor.
                default:
                    return new ModifyPropertiesDataTypeControlWPF();
            }

            return editorControl;
        }

        private void BuildControl(BaseDataFlowItemEditorControlWPF editorControl)
        {
            ModifyChildPanel.Children.Clear();
            editorControl.Width = ModifyColumnGroupBox.Width;
            ModifyChildPanel.Children.Add(editorControl);
        }

        private BaseDataFlowItemEditorControlWPF GetControlFromPanel()
        {
            // Returns the first child, or null when the panel is empty.
            return ModifyChildPanel.Children.Count == 0 ? null :
                    ModifyChildPanel.Children[0] as BaseDataFlowItemEditorControlWPF;
        }

        /// <summary>
        /// Only the active editor's property is set, and the other two stay null. For example, with
        /// the header editor holding "Amount", the result has Name set to ColumnName.Token and
        /// Header set to "Amount". The Update call also stores the value in _columnProperties.
        /// </summary>
        public AtlColumn GetAppropriateAtlColumnObject()
        {
            AeIdentifier header = null;
            AtlExpression expression = null;
            AtlDataType dataType = null;

            var currentControl = CurrentEditorControl;

            if (currentControl is ModifyPropertiesDataTypeControlWPF
                dataTypeControl)
            {
                dataType = UpdateDataType(dataTypeControl);
            }
            else if (currentControl is ModifyPropertiesHeaderControlWPF
                headerControl)
            {
                header = UpdateHeader(headerControl);
            }
            else if (currentControl is ModifyPropertiesValueExpressionControlWPF
                expressionControl)
            {
                expression = UpdateExpression(expressionControl);
            }

            return BuildAtlColumn(header, expression, dataType);
        }

        private AtlDataType UpdateDataType(ModifyPropertiesDataTypeControlWPF dataTypeControl)
        {
            var newDataType = BuildAtlDataType(dataTypeControl);

            if (DataTypeCheck(newDataType))
            {
                // Assigning through the property updates LastSelectedDataType, but only when the
                // new type differs from the current one.
                DataType = newDataType;
            }

            return newDataType;
        }

        #region Build Atl Column

        private static AtlDataType BuildAtlDataType(ModifyPropertiesDataTypeControlWPF dataTypeControl)
        {
            return new AtlDataType(dataTypeControl.Type);
        }

        private static AeIdentifier BuildAeIdentifier(ModifyPropertiesHeaderControlWPF headerControl)
        {
            return new AeIdentifier(headerControl.Header ?? string.Empty);
        }

        private static AtlExpression BuildAtlExpression(
            ModifyPropertiesValueExpressionControlWPF expressionControl)
        {
            return new AtlExpression(new AeIdentifier(expressionControl.Expression ?? string.Empty));
        }

        #endregion

        #region Validation of Properties

        private bool ExpressionCheck(AtlExpression expression)
        {
            return Expression == null ||
                   string.IsNullOrEmpty(Expression.RawExpressionText) ||
                   !Expression.RawExpressionText.Equals(expression.RawExpressionText);
        }

        private bool HeaderCheck(AeIdentifier header)
        {
            return Header == null || !Header.Equals(header);
        }

        private bool DataTypeCheck(AtlDataType dataType)
        {
            return DataType == null || !DataType.Equals(dataType);
        }

        /// <summary>
        /// Only the data type editor's display goes back to the previous type. _columnProperties
        /// keeps the newer type.
        /// </summary>
        public void ResetDataTypeToLastSelectedDataType()
        {
            if (CurrentEditorControl is not ModifyPropertiesDataTypeControlWPF re)
            {
                return;
            }

            if (LastSelectedDataType == null)
            {
                return;
            }

            re.Type = LastSelectedDataType.Type;
        }

        private AtlColumn BuildAtlColumn(
            AeIdentifier header,
            AtlExpression expression,
            AtlDataType dataType)
        {
            // A new identifier is built from the token rather than reusing the working column's
            // name object.
            var atlColumn = new AtlColumn(new AeIdentifier(ColumnName.Token))
            {
                Header     = header,
                Expression = expression,
                DataType   = dataType
            };

            return atlColumn;
        }

        private static AtlColumn BuildAtlColumnProperties(RecordField recordField)
        {
            // A missing field gives a placeholder with an empty name and header and the type
            // Infer.
            if (recordField != null)
            {
                return new AtlColumn(recordField.Name)
                {
                    Header = new AeIdentifier(recordField.Header),
                    DataType = new AtlDataType(recordField.DataType)
                };
            }

            return new AtlColumn(new AeIdentifier(string.Empty))
            {
                Header = new AeIdentifier(string.Empty),
                DataType = new AtlDataType(Selmerel.Core.DataType.Infer)
            };
        }
        #endregion


        /// <summary>
        /// Sets the tab index of the controls inside this panel
        /// The tab index is based on the logic flow of tabs
        /// </summary>
        private void SetTabIndexes()
        {
            MetaElementComboBox.TabIndex = 0;

            OperationEnumComboBox.TabIndex = 1;

            // The panel starts with a data type editor, so CurrentEditorControl is not null before
            // the first refresh.
            ModifyChildPanel.Children.Clear();
            ModifyChildPanel.Children.Add(new ModifyPropertiesDataTypeControlWPF());
        }


        #region Column Name Validation

        private bool ValidateColumnName()
        {
            // Shows a localized "column name required" error through NameErrorProvider when no
            // field is selected.
            var requiredColumnNameError = Selmerel.Localization.Localizable.Messages.ErrorColumnNameRequired.Text;

            return DataPrepValidations.ValidateComboBoxSelection(
                MetaElementComboBox,
                NameErrorProvider,
                requiredColumnNameError);
        }

        #endregion

        public void EndEditExpressionBox()
        {
            // Moves focus to the group box, taking it off the child editor's expression box.
            ModifyColumnDynamicGroupBoxControl.Focus();
        }

        public bool ValidateAllRequiredFields()
        {
            // Called first, so focus leaves the expression box before the child editor is
            // validated.
            EndEditExpressionBox();
            var isValid = true;

            // A child editor that does not implement IModifyPropertiesControl counts as valid.
            if(CurrentEditorControl is IModifyPropertiesControl validation)
            {
                isValid = validation.ValidateControl();
            }

            // The non-short-circuit & makes ValidateColumnName run, and show its error, even when
            // the child editor is already invalid.
            if (ValidateColumnName() & isValid)
            {
                return true;
            }

            return false;
        }
    }
}
