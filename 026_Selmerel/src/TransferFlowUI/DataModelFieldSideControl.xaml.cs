/*
 * Keeps a side panel of editors in step with one data-model field, and writes the user's edits
 * back into that field. Assigning Field or calling SetAndShow refreshes the view, on the UI thread
 * if needed: it fills the text boxes, check boxes and type pickers, then shows role options that
 * depend on the kind of entity that owns the field. Edits reach the field through lost-focus,
 * click, selection and Enter-key handlers. Each handler then calls NotifyObservers, which records
 * a DataModelModifier for the owning action. The two flag fields stop these handlers from firing
 * while the code itself is changing the controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface.Factory;
using Selmerel.WindowsControls;
using static Selmerel.Core.EnumProcessor;
using static Selmerel.WindowsControls.InfoBoxWPF;
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for DataModelFieldSideControl.xaml
    /// </summary>
    public partial class DataModelFieldSideControl : BaseUserControlWPF, IDataModelSideViewControl
    {
        private DbLayoutField _field;
        /// <summary>
        /// Kind of the owning entity, cached by RefreshView before UpdateComboBoxes so that
        /// HandleEntityOptions picks the right option set.
        /// </summary>
        private DataModelEntityType _entityType;
        /// <summary>
        /// True while RefreshView fills the controls, so that the SelectionChanged and LostFocus
        /// handlers ignore changes the code itself makes and write nothing back.
        /// </summary>
        private bool _modifiedByRefresh;
        /// <summary>
        /// True while RenameField renames through the document and refreshes, so that events raised
        /// during that work are ignored in the same way.
        /// </summary>
        private bool _modifiedByFocus;
        private DataModelDocument _document;

        /// <summary>
        /// Unknown, Aggregate and any combined-flag entity kind reach the default branch, which
        /// hides the middle panel.
        /// </summary>
        private void HandleEntityOptions()
        {
            switch (_entityType)
            {
                case DataModelEntityType.Fact:
                    ShowFactFieldOptions();
                    break;
                case DataModelEntityType.Dimension:
                    ShowDimensionFieldOptions();
                    break;
                case DataModelEntityType.DvHub:
                    ShowHubFieldOptions();
                    break;
                case DataModelEntityType.DvLink:
                    ShowLinkFieldOptions();
                    break;
                case DataModelEntityType.DvSatellite:
                    ShowSatelliteFieldOptions();
                    break;
                case DataModelEntityType.Entity:
                    ShowGeneralFieldOptions();
                    break;
                default:
                    middlePanel.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Offers the general field roles, leaving out the date-key, key and dummy roles, and hides
        /// the second picker.
        /// </summary>
        private void ShowGeneralFieldOptions()
        {
            bool IsNotDateTyp(DataModelFieldRole role)
            {
                return role != DataModelFieldRole.DateKey && role != DataModelFieldRole.Key
                       && role != DataModelFieldRole.Dummy;
            }

            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            label3.Content = Selmerel.Localization.Localizable.Strings.FieldRole;
            comboBox3.Visibility = Visibility.Visible;
            comboBox3.IsEnabled = true;
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(DataModelFieldRole);
            comboBox3.EnumFilter = DataModelFieldRoleExtensions.GetFieldRoles(DataModelFieldRole.Attribute)
                .Where(IsNotDateTyp)
                .Cast<object>().ToList();
            comboBox3.CurrentEnumValue = _field?.DataModelRole ?? DataModelFieldRole.Attribute;
            label4.Visibility = Visibility.Collapsed;
            comboBox4.Visibility = Visibility.Collapsed;
            label4.IsEnabled = false;
            comboBox4.IsEnabled = false;
        }

        private bool GetScdOptions()
        {
            // Uses the indexer without a Contains check and an as-cast, so item data of another
            // type gives false rather than throwing.
            var entity
                = Document.Actions[Field.Layout.Name].ItemData as DataModelItemDataEntityTable;

            if (entity?.EntityType == DataModelEntityType.Dimension)
            {
                return entity?.DbLayout.AllowsScd3AndScd6FieldRoles ?? false;
            }

            return false;
        }

        /// <summary>
        /// For fact tables the role picker lists only the fact field types that suit the field's
        /// current data type, defaulting to Text when there is no field.
        /// </summary>
        private void ShowFactFieldOptions()
        {
            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            label3.Content = Selmerel.Localization.Localizable.Strings.FactRole;
            comboBox3.Visibility = Visibility.Visible;
            comboBox3.IsEnabled = true;
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(FactFieldType);
            comboBox3.EnumFilter = FactFieldTypeHelper.GetApplicableFieldTypes(Field.DataType).Cast<object>()
                .ToList();
            comboBox3.CurrentEnumValue = _field?.FactFieldType ?? FactFieldType.Text;
            label4.Visibility = Visibility.Collapsed;
            comboBox4.Visibility = Visibility.Collapsed;
            label4.IsEnabled = false;
            comboBox4.IsEnabled = false;
        }


        /// <summary>
        /// Only reached when _entityType is Dimension, which needs GetEntityFromField to have
        /// returned an entity, so the IsDateTimeEntity call below gets a non-null argument.
        /// </summary>
        private void ShowDimensionFieldOptions()
        {
            var scdOption = GetScdOptions();

            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            label3.Content = GetDescription(typeof(FieldPropertyTypes), FieldPropertyTypes.ScdFieldType);
            comboBox3.Visibility = Visibility.Visible;
            label3.IsEnabled = true;
            comboBox3.IsEnabled = true;
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(ScdFieldType);
            // The negated SCD3/SCD6 flag is passed as the second argument, so the applicable type
            // list depends on whether the layout allows those roles.
            comboBox3.EnumFilter =
                ScdFieldTypeHelper.GetApplicableFieldTypes(Field.DataType, !scdOption).Cast<object>().ToList();
            comboBox3.CurrentEnumValue = _field?.ScdFieldType ?? ScdFieldType.NotUsed;

            var entityType = GetEntityFromField();
            var isDateTimeEntity = IsDateTimeEntity(entityType);

            // The related-dimension-field picker appears only when SCD3/SCD6 roles are allowed and
            // the dimension is not a date or time dimension.
            if (scdOption && !isDateTimeEntity)
            {
                label4.Visibility = Visibility.Visible;
                comboBox4.Visibility = Visibility.Visible;
                label4.IsEnabled = true;
                label4.Content = Selmerel.Localization.Localizable.Strings.RelatedDimensionField;
                comboBox4.IsEnabled = true;
                comboBox4.Items.Clear();

                // The list of fields that can be related is copied into Items one by one, and then
                // the field's stored related name is selected.
                foreach (var item in Document.GetRelatedFields(Field, Field?.Layout?.Name ?? string.Empty).ToArray())
                {
                    comboBox4.Items.Add(item);
                }

                comboBox4.SelectedItem = _field?.RelatedScdFieldName;
            }
            else
            {
                // Otherwise, including for date and time dimensions, the picker is hidden,
                // disabled and emptied.
                label4.Visibility = Visibility.Collapsed;
                comboBox4.Visibility = Visibility.Collapsed;
                label4.IsEnabled = false;
                comboBox4.IsEnabled = false;
                comboBox4.Items.Clear();
            }
        }


        /// <summary>
        /// Hub, link and satellite fields all use the ScdFieldType enum, each narrowed by its own
        /// helper filter for the data type, and never show the second picker.
        /// </summary>
        private void ShowHubFieldOptions()
        {
            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            comboBox3.Visibility = Visibility.Visible;
            label3.Content = FieldPropertyTypes.HubFieldType.GetDescription();
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(ScdFieldType);
            comboBox3.EnumFilter =
                ScdFieldTypeHelper.GetHubFieldTypes(Field.DataType).Cast<object>().ToList();
            comboBox3.CurrentEnumValue = _field?.ScdFieldType ?? ScdFieldType.NotUsed;
            label4.Visibility = Visibility.Collapsed;
            comboBox4.Visibility = Visibility.Collapsed;
            label4.IsEnabled = false;
            comboBox4.IsEnabled = false;
        }


        private void ShowLinkFieldOptions()
        {
            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            comboBox3.Visibility = Visibility.Visible;
            label3.Content = FieldPropertyTypes.LinkFieldType.GetDescription();
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(ScdFieldType);
            comboBox3.EnumFilter =
                ScdFieldTypeHelper.GetLinkFieldTypes(Field.DataType).Cast<object>().ToList();
            comboBox3.CurrentEnumValue = _field?.ScdFieldType ?? ScdFieldType.NotUsed;
            label4.Visibility = Visibility.Collapsed;
            comboBox4.Visibility = Visibility.Collapsed;
            label4.IsEnabled = false;
            comboBox4.IsEnabled = false;
        }


        private void ShowSatelliteFieldOptions()
        {
            middlePanel.Visibility = Visibility.Visible;
            label3.Visibility = Visibility.Visible;
            comboBox3.Visibility = Visibility.Visible;
            label3.Content =  FieldPropertyTypes.SatelliteFieldType.GetDescription();
            comboBox3.Items.Clear();
            comboBox3.EnumType = typeof(ScdFieldType);
            comboBox3.EnumFilter =
                ScdFieldTypeHelper.GetSatelliteFieldTypes(Field.DataType).Cast<object>()
                    .ToList();
            comboBox3.CurrentEnumValue = _field?.ScdFieldType ?? ScdFieldType.NotUsed;
            label4.Visibility = Visibility.Collapsed;
            comboBox4.Visibility = Visibility.Collapsed;
            label4.IsEnabled = false;
            comboBox4.IsEnabled = false;
        }

        private void UpdateComboBoxes()
        {
            // Returns with no change when no field is set, because every step below reads Field.
            if (Field == null) return;

            // When the document has no DbInfo the whole provider chain yields null, so the
            // fallback list from GetDbDataTypes(DataType.Real) is shown instead.
            dataTypeCombo.ItemsSource = EnumProcessor.GetNames(Document.DbInfo
                                         ?.GetProvider()
                                         .GetSupportedDataTypes() ?? DataTypeExtensionMethods.GetDbDataTypes(DataType.Real))
                .ToArray();
            dataTypeCombo.SelectedItem = Field.DataType.GetDescription();

            // dbTypeCombo is filled through Items, whereas dataTypeCombo uses ItemsSource, so this
            // list is cleared and rebuilt by hand on each refresh.
            if (dbTypeCombo.Items.Count > 0)
            {
                dbTypeCombo.Items.Clear();
            }

            foreach (string item in LayoutGridSupport.GetDbTypeNames(Document.DbInfo, Field))
            {
                dbTypeCombo.Items.Add(item);
            }

            // With no database type names the selection is cleared to -1 rather than left pointing
            // at an old entry.
            if (dbTypeCombo.Items.Count > 0)
            {
                dbTypeCombo.SelectedItem = Field.DbDataTypeName;
            }
            else
            {
                dbTypeCombo.SelectedIndex = -1;
            }

            // Runs last, because the role filters read Field.DataType and the cached _entityType.
            HandleEntityOptions();
        }

        /// <summary>
        /// Setting the field triggers a full refresh, including when it is set off the UI thread.
        /// </summary>
        public DbLayoutField Field
        {
            get => _field;
            set
            {
                _field = value;
                RefreshDispatcher();
            }
        }

        public DataModelFieldSideControl()
        {
            InitializeComponent();
            AddDelegates();
        }

        /// <summary>
        /// Text boxes commit on LostFocus rather than on every keystroke; the name box goes to
        /// RenameField and all other editors go to UpdateField.
        /// </summary>
        private void AddDelegates()
        {
            nametextBox.LostFocus += RenameField;
            columnNameTextBox.LostFocus += UpdateField;
            allowNullBtn.Click += UpdateField;
            pkBtn.Click += UpdateField;
            sysGenBtn.Click += UpdateField;
            defaultValTextBox.LostFocus += UpdateField;
            descriptionTextBox.LostFocus += UpdateField;
            lengthTextBox.LostFocus += UpdateField;
            scaleTextBox.LostFocus += UpdateField;
            dataTypeCombo.SelectionChanged += dataTypeCombo_SelectedIndexChanged;
            dbTypeCombo.SelectionChanged += dbTypeCombo_SelectedIndexChanged;

            MainGridControls.KeyDown += MainGridControls_KeyDown;
        }

        /// <summary>
        /// Enter is marked handled and commits the focused editor at once. The name box renames,
        /// and any other TextBox or ComboBox commits the basic properties through UpdateField, not
        /// through its own selection handler.
        /// </summary>
        private void MainGridControls_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                e.Handled = true;

                if (ReferenceEquals(e.Source, nametextBox))
                {
                    RenameField(e.Source, EventArgs.Empty);
                    return;
                }

                if (e.Source is TextBox or ComboBox)
                {
                    UpdateField(e.Source, EventArgs.Empty);
                }
            }
        }

        private void dataTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped during refresh or rename, so that filling the combo does not rewrite the
            // field's data type.
            if (_modifiedByRefresh || _modifiedByFocus) return;

            // Clearing or rebinding the list can raise SelectionChanged with nothing selected;
            // that case is ignored.
            if (dataTypeCombo.SelectedItem == null) return;

            var dataType = (dataTypeCombo.SelectedItem?.ToString()).ConvertToDataType();

            Field.DataType = dataType;

            RefreshDbTypeCombo(dataType);
        }

        /// <summary>
        /// After a data-type change, the database type list is rebuilt for the field and its first
        /// entry is taken as the new database type.
        /// </summary>
        private void RefreshDbTypeCombo(DataType currentDataType)
        {
            if (dbTypeCombo.Items.Count > 0)
            {
                dbTypeCombo.Items.Clear();
            }

            foreach (string item in LayoutGridSupport.GetDbTypeNames(Document.DbInfo, Field))
            {
                dbTypeCombo.Items.Add(item);
            }

            if (dbTypeCombo.Items.Count == 0)
            {
                dbTypeCombo.SelectedIndex = -1;
                return;
            }

            // Setting SelectedIndex here also raises dbTypeCombo's SelectionChanged, which is not
            // suppressed, so that handler writes the same name and notifies as well before the
            // lines below run.
            dbTypeCombo.SelectedIndex = 0;
            Field.DbDataTypeName = dbTypeCombo.Items[0].ToString();

            var dataTypes = Document.DbInfo?.GetProvider().DbTypeProcessor.GetDbDataTypes(currentDataType, false);
            // CoreDbType is looked up by name among the provider's types for the data type; with
            // no DbInfo or no match it falls back to the enum default.
            Field.CoreDbType = dataTypes?.FirstOrDefault(x => x.Name == Field.DbDataTypeName)?.CoreDbType ?? default;
            NotifyObservers();
        }

        private void dbTypeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh || _modifiedByFocus) return;

            if (dbTypeCombo.SelectedItem == null) return;

            // The database type name comes from the selection, and the logical data type is read
            // back from dataTypeCombo so that the provider lookup uses the matching type family.
            Field.DbDataTypeName = dbTypeCombo.SelectedItem?.ToString();

            var dataType = (dataTypeCombo.SelectedItem?.ToString()).ConvertToDataType();

            var dataTypes = Document.DbInfo?.GetProvider().DbTypeProcessor.GetDbDataTypes(dataType, false);

            Field.CoreDbType = dataTypes?.FirstOrDefault(x => x.Name == Field.DbDataTypeName)?.CoreDbType ?? default;

            NotifyObservers();
        }

        /// <summary>
        /// Commits column name, default value, description, length, scale and the three check boxes
        /// together, and only when the column name passes validation.
        /// </summary>
        private void UpdateField(object sender, EventArgs e)
        {
            if (_modifiedByRefresh || _modifiedByFocus) return;

            // For an invalid column name the error is shown, the box is reset to the stored name,
            // and no other property is written.
            if (!IsValidName(columnNameTextBox.Text))
            {
                columnNameTextBox.Text = Field.ColumnName;
                return;
            }

            //First set basic properties
            Field.ColumnName = columnNameTextBox.Text;
            Field.DefaultValue = defaultValTextBox.Text;
            Field.Description = descriptionTextBox.Text;

            // Text that is not a number gives 0: "12" sets 12, while "" or "abc" sets 0. Length
            // below follows the same rule.
            if (int.TryParse(scaleTextBox.Text, out int scale))
            {
                Field.DecimalLength = scale;
            }
            else
            {
                Field.DecimalLength = 0;
            }

            if (int.TryParse(lengthTextBox.Text, out int length))
            {
                Field.Length = length;
            }
            else
            {
                Field.Length = 0;
            }

            // An indeterminate (null) check-box state is stored as false.
            Field.AllowsNull = allowNullBtn.IsChecked ?? false;
            Field.IsSystemGenerated = sysGenBtn.IsChecked ?? false;
            Field.IsPrimaryKey = pkBtn.IsChecked ?? false;

            NotifyObservers();
        }

        private FlowDocumentItemAction GetParentAction()
        {
            // The owning action is found by the layout name, so this needs a field with a layout.
            return Document.Actions[_field.Layout.Name];
        }

        private void RenameField(object sender, EventArgs e)
        {
            var parent = GetParentAction();
            // The parent lookup runs before the guard, so it happens even while a refresh or
            // rename is in progress.
            if (_modifiedByRefresh || _modifiedByFocus || parent == null)
            {
                return;
            }

            try
            {
                if (!IsValidName(nametextBox.Text))
                {
                    nametextBox.Text = Field?.Name;
                    return;
                }

                // The flag is raised before the document rename so that events raised by the
                // rename and the refresh below are ignored; the finally block always clears it,
                // even when the rename throws.
                _modifiedByFocus = true;
                var oldName = nametextBox.Text;
                Document.RenameElement(parent.Name, nametextBox.Text, Field.Name);
                // Field.Name gets the text from the name box, so the field object matches what the
                // document rename was given.
                Field.Name = oldName;
                RefreshView();
            }
            catch (Exception ex)
            {
                ShowError(ex.Message);
            }
            finally
            {
                _modifiedByFocus = false;
            }
        }

        private DataModelEntityType GetEntityType()
        {
            return GetEntityFromField()?.EntityType ?? DataModelEntityType.Unknown;
        }

        /// <summary>
        /// Returns null when the field has no layout or the document has no action under the layout
        /// name. The direct cast throws if that action's item data is of another type.
        /// </summary>
        private DataModelItemDataEntityTable GetEntityFromField()
        {
            if (Field?.Layout == null)
                return null;

            var id = Field.Layout.Name;

            if (!Document.Actions.Contains(id))
                return null;

            return (DataModelItemDataEntityTable)Document.Actions[id].ItemData;
        }

        /// <summary>
        /// Builds one undoable modification, described by the formatted ModifyP0 text with the
        /// field name, records the owning action's current state, and then tells observers.
        /// </summary>
        private void NotifyObservers()
        {
            var modifier =
                new DataModelModifier(Document,
                    string.Format(Selmerel.Localization.Localizable.Strings.ModifyP0, Field.Name));
            modifier.Update(Document.Actions[Field.Layout.Name]);
            modifier.NotifyObservers();
        }

        /// <summary>
        /// Sets IsEnabled on the group box and on each direct child of its Grid content; nested
        /// descendants are not set one by one.
        /// </summary>
        private void ToggleEnabledOnAllControls(bool enable)
        {
            groupBox1.IsEnabled = enable;
            if (groupBox1.Content is Grid g)
            {
                foreach (var c in g.Children)
                {
                    if (c is FrameworkElement control)
                    {
                        control.IsEnabled = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Off the UI thread the refresh is queued with BeginInvoke and runs later, so the caller
        /// returns before the controls are updated.
        /// </summary>
        private void RefreshDispatcher()
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(RefreshView);
                return;
            }

            RefreshView();
        }

        protected override void RefreshView()
        {
            if (_field == null)
            {
                return;
            }

            // Raised before any control is touched, so that the Text, IsChecked and selection
            // changes below do not feed back into the field through the handlers.
            _modifiedByRefresh = true;

            if (Field == null) return;
            _entityType = GetEntityType();

            nametextBox.Text = _field?.Name ?? string.Empty;
            columnNameTextBox.Text = _field?.ColumnName ?? string.Empty;
            lengthTextBox.Text = _field?.Length.ToString() ?? string.Empty;
            scaleTextBox.Text = _field?.DecimalLength.ToString() ?? string.Empty;
            defaultValTextBox.Text = _field?.DefaultValue ?? string.Empty;
            descriptionTextBox.Text = _field?.Description ?? string.Empty;
            fkLabel2.IsEnabled = _field?.IsForeignKey ?? false;

            // Shows the foreign-key icon for foreign keys and the crossed-key icon for all other
            // fields.
            fkImage.Source = _field?.IsForeignKey ?? false
                ? IconManager.GetImage(Selmerel.Localization.Localizable.Images.ForeignKey)
                : IconManager.GetImage(Selmerel.Localization.Localizable.Images.KeyWithCross);

            pkBtn.IsChecked = _field?.IsPrimaryKey ?? false;
            allowNullBtn.IsChecked = _field?.AllowsNull ?? false;
            sysGenBtn.IsChecked = _field?.IsSystemGenerated ?? false;

            UpdateComboBoxes();

            // Date or time dimensions, aggregates and combined-kind entities get every editor
            // disabled.
            var lockFields = IsDateOrTimeDimnsionOrAggregate();
            ToggleEnabledOnAllControls(!lockFields);

            // Runs after the bulk toggle, so its values win for these three controls: foreign-key
            // fields never get primary key, column name or name edited here.
            ToggleFkControls();

            _modifiedByRefresh = false;
        }

        private void ToggleFkControls()
        {
            var isEnabled = !_field.IsForeignKey;
            pkBtn.IsEnabled = isEnabled;
            columnNameTextBox.IsEnabled = isEnabled;
            nametextBox.IsEnabled = isEnabled;
        }

        private bool IsDateOrTimeDimnsionOrAggregate()
        {
            var entity = GetEntityFromField();
            if (entity == null)
                return false;

            var isDateTime = IsDateTimeEntity(entity);
            var isAggregate = entity.EntityType == DataModelEntityType.Aggregate;
            // The entity kind is matched against exact flag combinations, such as Entity|Fact or
            // all three together, which are counted as multi-aggregates.
            var isMultiAggregate
                = entity.EntityType is (DataModelEntityType.Entity | DataModelEntityType.Fact)
                    or (DataModelEntityType.Entity | DataModelEntityType.Dimension)
                    or (DataModelEntityType.Fact | DataModelEntityType.Dimension)
                    or (DataModelEntityType.Entity | DataModelEntityType.Fact | DataModelEntityType.Dimension);

            return isDateTime || isAggregate || isMultiAggregate;
        }

        /// <summary>
        /// Counts as date/time only a Dimension whose dimension type is Date, Time, TimeMinute,
        /// TimeHour, TimeSeconds or TimeMilliSeconds.
        /// </summary>
        private static bool IsDateTimeEntity(DataModelItemDataEntityTable entity)
        {
            return entity.EntityType == DataModelEntityType.Dimension
                   && (entity.DimensionType == DimensionType.Date ||
                       entity.DimensionType == DimensionType.Time ||
                       entity.DimensionType == DimensionType.TimeMinute ||
                       entity.DimensionType == DimensionType.TimeHour ||
                       entity.DimensionType == DimensionType.TimeSeconds ||
                       entity.DimensionType == DimensionType.TimeMilliSeconds);
        }

        /// <summary>
        /// Shows an error that includes the rejected name whenever CoreCommon.IsValidName fails, so
        /// callers only need to restore the old text.
        /// </summary>
        private bool IsValidName(string name)
        {
            if (!CoreCommon.IsValidName(name))
            {
                ShowError(string.Format(Selmerel.Localization.Localizable.Messages.P0IsNotAValidName_AValidViewNameMustStartWithALetterAndMayOnlyContainLettersDigitsAndUnderscoreCharacters.Text, name));
                return false;
            }

            return true;
        }

        public DataModelDocument Document { get => _document; set => _document = value; }

        public DocumentWindowDataModelGeneralWpf CurrentDocumentWindow { get; set; }

        /// <summary>
        /// Document has to be set first, since the current field is read from it and assigning it
        /// starts the refresh.
        /// </summary>
        public void SetAndShow()
        {
            Field = Document.CurrentField;
        }

        /// <summary>
        /// Passes through to the owning window, so CurrentDocumentWindow has to be assigned before
        /// this is read.
        /// </summary>
        public DataModelSideViewType CurrentDataModelSideViewType => CurrentDocumentWindow.CurrentSideControlViewType;
    }
}
