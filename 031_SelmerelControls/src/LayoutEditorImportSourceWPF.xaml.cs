/*
 * A WPF editor page that ties an import source's data model table to a layout editor, text boxes
 * and a checkbox. Assigning Action points the layout editor at the item's table and fills the
 * inputs with defaults. After that, each input's change handler writes straight back into the
 * table. OkToProceed is the final check: it renames the table against names found in Document,
 * then throws ValidationException if the name, the schema or a primary key is missing. Document
 * starts as a freshly constructed instance unless a caller replaces it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

// ReSharper disable once CheckNamespace
namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for LayoutEditorImportSourceWPF.xaml
    /// </summary>
    public partial class LayoutEditorImportSourceWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// The cast requires the assigned Action to implement IContainsDataModelItemData, or every
        /// member below throws InvalidCastException.
        /// </summary>
        private IContainsDataModelItemData Item => (IContainsDataModelItemData)Action;
        private DataModelItemDataEntityTable DataModelItem => Item.DataModelItemData;

        public override IFlowItemData Action
        {
            get { return base.Action; }
            set
            {
                // The base setter runs first so that DataModelItem reads the new action before the
                // layout editor is wired to it.
                base.Action = value;

                layoutEditorControl.ShowTreeVisibilityCommand = DataModelItem.SupportsTreeLayout;
                layoutEditorControl.ItemData                  = DataModelItem;
                layoutEditorControl.DisableColumns();
                layoutEditorControl.EnableOrDisableDeleteCommand();
                // The TextChanged handlers are attached in the constructor, so changing a text box
                // here also writes the default back into the table; for example, an empty table
                // name becomes the file name.
                SetDefaultOptions();
            }
        }

        /// <summary>
        /// Takes the file name without folder or extension, so "C:\data\orders.csv" gives "orders";
        /// Item must be a DataflowItemDataSourceFileBase.
        /// </summary>
        private string FilePath => Path.GetFileNameWithoutExtension(((DataflowItemDataSourceFileBase)Item).FilePath);

        public DataModelDocument Document = new();

        public LayoutEditorImportSourceWPF()
        {
            InitializeComponent();

            textBoxTableName.TextChanged   += TextBoxTableName_TextChanged;
            textBoxSchemaName.TextChanged  += TextBoxSchemaName_TextChanged;
            textBoxDescription.TextChanged += TextBoxDescription_TextChanged;
            checkBoxVPK.Click              += CheckBoxVPK_CheckedChanged;

            layoutEditorControl.ShowContextMenu = true;
        }


        private void CheckBoxVPK_CheckedChanged(object sender, EventArgs e)
        {
            // An indeterminate (null) checkbox keeps the current flag, which is then copied to
            // every primary key column so the columns match the table setting.
            DataModelItem.HasVirtualPrimaryKey = checkBoxVPK.IsChecked ?? DataModelItem.HasVirtualPrimaryKey;
            DataModelItem.Layout.Fields.Cast<IColumn>().Where(col => col.IsPrimaryKey)
                .ForEach(col => col.IsVirtual = DataModelItem.HasVirtualPrimaryKey);
        }

        private void TextBoxDescription_TextChanged(object sender, EventArgs e)
        {
            DataModelItem.Definition = textBoxDescription.Text;
        }

        private void TextBoxSchemaName_TextChanged(object sender, EventArgs e)
        {
            // The schema is stored on both TableInfo and DbInfo so the two stay equal.
            DataModelItem.TableInfo.Schema = DataModelItem.DbInfo.Schema = textBoxSchemaName.Text;
        }

        private void TextBoxTableName_TextChanged(object sender, EventArgs e)
        {
            DataModelItem.TableInfo.Name = DataModelItem.Name = textBoxTableName.Text;
        }

        private void SetDefaultOptions()
        {
            textBoxTableName.Text     =  string.IsNullOrEmpty(DataModelItem.Name) ? FilePath : DataModelItem.Name;
            // A blank schema falls back to "dbo".
            textBoxSchemaName.Text    =  string.IsNullOrEmpty(DataModelItem?.DbInfo.Schema) ? "dbo" : DataModelItem.DbInfo.Schema;
            textBoxDescription.Text   =  DataModelItem?.Definition ?? string.Empty;
            checkBoxVPK.IsChecked     =  DataModelItem?.HasVirtualPrimaryKey ?? false;
        }


        private string[] GetExisitngTableNames()
        {
            var existingTableNames =
                Document.Actions.Where(action => action.ItemData is DataModelItemDataEntityTable)
                    .Select(action => ((DataModelItemDataEntityTable)action.ItemData).TableInfo.Name).ToArray();

            // Action names and entity table names are checked together; a name that appears in
            // both lists does no harm.
            var allExisting = Document.ActionNames.Concat(existingTableNames).ToArray();
            return allExisting;
        }

        public void OkToProceed()
        {
            var existingNames = GetExisitngTableNames();

            // The comparison ignores case, so "Orders" clashes with an existing "orders".
            var tableNameUnique = new Func<string, bool>(name => !existingNames.Any(existingName => existingName.Equals(name, StringComparison.OrdinalIgnoreCase)));


            // Renaming happens before the empty check, so that check sees the adjusted name, and
            // TableInfo gets the same value.
            DataModelItem.Name = DataModelItem.TableInfo.Name = DataModelItem.Name.GetUniqueName(tableNameUnique);

            if (string.IsNullOrEmpty(DataModelItem.Name))
            {
                throw new ValidationException(Messages.DataModelWizardPageTableNameEmpty.Text);
            }

            if (string.IsNullOrEmpty(DataModelItem.DbInfo.Schema))
            {
                throw new ValidationException(Messages.DataModelWizardPageSchemaNameEmpty.Text);
            }

            // This reads DbLayout, not the Layout that the checkbox handler edits; an empty field
            // list also fails the check.
            if (DataModelItem.DbLayout.Fields.ToArray().All(field => !field.IsPrimaryKey))
            {
                throw new ValidationException(Messages.DataModelWizardPagePleaseSelectAPrimaryKeyOrVPK.Text);
            }
        }
    }
    /// <summary>
    /// Thrown by OkToProceed with a localized message describing the first check that failed.
    /// </summary>
    public class ValidationException : CPException
    {
        public ValidationException(string message) : base(message) { }
    }
}
