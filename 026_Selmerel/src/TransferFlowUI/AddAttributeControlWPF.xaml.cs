/*
 * Collects the settings for one new entity field (name, description, default value, data type,
 * database type, length and scale) and turns them into an add-field bulk operation. Assigning
 * DbProvider fills the data-type combo from the provider's supported types, then fills the
 * database-type combo for the selected data type. Each later data-type change refills that second
 * combo. Apply only raises ApplyClicked; the host then calls GetBulkOperation, which reads the
 * current inputs. The combos stay empty until DbProvider is assigned.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Database;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class AddAttributeControlWPF : IDataModelBulkOperationControl
    {
        private DbProviderBase _dbProvider;

        public IDbProvider DbProvider
        {
            get { return _dbProvider; }
            set
            {
                // The cast accepts only DbProviderBase instances; any other IDbProvider throws
                // InvalidCastException before the combos are touched.
                _dbProvider = (DbProviderBase)value;
                InitializeCombos();
            }
        }

        public AddAttributeControlWPF()
        {
            InitializeComponent();
            AddDelegates();
        }

        private void InitializeCombos()
        {
            ComboBoxDataType.EnumType = typeof(DataType);

            var items = DbProvider.GetSupportedDataTypes();
            ComboBoxDataType.EnumFilter = items!.Cast<object>().ToList();

            if (ComboBoxDataType.Items[0] != null && ComboBoxDataType.Items.Count > 0)
                ComboBoxDataType.SelectedItem = ComboBoxDataType.Items[0];

            // The data type chosen here decides which database type names are listed next.
            var type = (DataType)ComboBoxDataType.CurrentEnumValue!;

            SetDbTypeCombo(type);
        }

        /// <summary>
        /// Rebuilds the database-type list from scratch so that names from the previous data type
        /// never remain, then preselects the first entry.
        /// </summary>
        private void SetDbTypeCombo(DataType currentDataType)
        {
            var items = DbProvider.DbTypeProcessor.GetDbDataTypes(currentDataType);

            if (ComboBoxDbType.Items.Count > 0)
                ComboBoxDbType.Items.Clear();

            // Entries are reduced to distinct display names, so several provider types sharing one
            // display name show up once. GetBulkOperation maps the name back to the first type
            // with that display name.
            foreach (var item in items.Select(x => x.DisplayName).Distinct().Cast<object>().ToList())
                ComboBoxDbType.Items.Add(item);

            if (ComboBoxDbType.Items.Count > 0)
                ComboBoxDbType.SelectedItem = ComboBoxDbType.Items[0];
        }

        private void AddDelegates()
        {
            btnReset.Click += BtnReset_Click;
            btnApply.Click += BtnApply_Click;
            // Every data-type change goes through this handler, including the one made by reset,
            // so the database-type list always matches the selected data type.
            this.ComboBoxDataType.SelectionChanged+= ComboBoxDataType_SelectedIndexChanged;
        }

        private void ComboBoxDataType_SelectedIndexChanged(object? sender, EventArgs e)
        {
            var type = (DataType)ComboBoxDataType.CurrentEnumValue!;

            SetDbTypeCombo(type);
        }

        private void BtnReset_Click(object? sender, EventArgs e)
        {
            textBoxName.Text = string.Empty;
            textBoxDescription.Text = string.Empty;
            textBoxDefaultValue.Text = string.Empty;

            // The data type is reset before the database type because changing it refills the
            // database-type combo; the reverse order would select an item from a list about to be
            // replaced.
            if (ComboBoxDataType.Items.Count > 0)
                ComboBoxDataType.SelectedItem = ComboBoxDataType.Items[0];

            if (ComboBoxDbType.Items.Count > 0)
                ComboBoxDbType.SelectedItem = ComboBoxDbType.Items[0];

            // Zero matches the fallback GetBulkOperation uses for an empty length or scale.
            NumericUpDownLength.Value = 0;
            NumericUpDownScale.Value = 0;
        }

        private void BtnApply_Click(object? sender, EventArgs e)
        {
            // No operation is built here; listeners pull it through GetBulkOperation.
            ApplyClicked?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ApplyClicked;

        /// <summary>
        /// Returns null when no data type is selected. Otherwise it wraps a DbLayoutField built
        /// from the inputs in a context and attaches it to an EntityAddField operation from the
        /// factory.
        /// </summary>
        public IDataModelBulkOperationStrategy? GetBulkOperation()
        {
            var context = new BulkOperationContext();

            if (ComboBoxDataType.SelectedItem == null)
            {
                return null;
            }

            var currentDatatype = (DataType)ComboBoxDataType.CurrentEnumValue!;
            // The database-type combo holds plain display-name strings, so SelectedItem is cast
            // straight to string.
            var dbDataTypeName = (string)ComboBoxDbType.SelectedItem;

            // A null or empty value gives 0; a value of 10 gives the string "10" and converts to
            // 10.
            var length = string.IsNullOrEmpty(NumericUpDownLength.Value?.ToString()) ? 0 : Convert.ToInt32(NumericUpDownLength.Value);
            var scale = string.IsNullOrEmpty(NumericUpDownScale.Value?.ToString()) ? 0 : Convert.ToInt32(NumericUpDownScale.Value);

            var controlMetaData = DbProvider?.DbTypeProcessor.GetDbDataTypes(currentDatatype);
            // The lookup is by display name, so if no db type matches, CoreDbType falls back to the
            // enum default.
            var selectedDbType = controlMetaData?.FirstOrDefault(x => x.DisplayName == dbDataTypeName);
            var coreDbType = selectedDbType?.CoreDbType ?? default(CoreDbType);

            context.Field = new DbLayoutField()
            {
                Name = textBoxName.Text,
                Length = length,
                DecimalLength = scale,
                DataType = currentDatatype,
                DbDataTypeName = selectedDbType?.Name ?? dbDataTypeName,
                CoreDbType = coreDbType,
                Description = textBoxDescription.Text, 
                DefaultValue = textBoxDefaultValue.Text
            };

            var operation = BulkOperationFactory.CreateOperation(ModificationActionType.EntityAddField);
            operation.Context = context;
            return operation;
        }
    }
}
