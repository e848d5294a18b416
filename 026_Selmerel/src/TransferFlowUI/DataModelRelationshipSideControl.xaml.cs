/*
 * Edits one relationship of a data model: its heading, type, aliases, verb names, constraint name,
 * mandatory flag, and a grid that pairs each parent field with a child field. The relationship
 * arrives either from SetAndShow, which takes the document's CurrentRelationship, or from
 * DocumentModified, which takes the first updated relationship in a transaction. Either way the
 * Relationship setter refreshes the view on the UI thread. RefreshView fills the controls with
 * _modifiedByRefresh raised, so the handlers wired in AddDelegates ignore those changes. Real user
 * edits copy every control back into the relationship and commit it through a DataModelModifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI
{
    public partial class DataModelRelationshipSideControl : BaseUserControlWPF, IDataModelSideViewControl, IDocumentObserver
    {
        #region [Fields]

        /// <summary>
        /// Child field names offered by the grid's combo box column. BuildGrid binds this same
        /// instance, and it is refilled in place, so the column sees new names without being
        /// rebuilt.
        /// </summary>
        private readonly ObservableCollection<string> _childFields = new ObservableCollection<string>();
        /// <summary>
        /// Filled by FillParentObjectComboBox with the parent entity's layout fields.
        /// </summary>
        private readonly List<DbLayoutField> _parentFields = new List<DbLayoutField>();
        private FlowDocumentItemRelationship _relationship;
        /// <summary>
        /// Header text of the grid's read-only parent column.
        /// </summary>
        private const string PARENTFIELD = "Parent Field";
        private const string CHILDFIELD = "Child Field";
        private const string NAME = "Name";
        private DataModelDocument _dataModelDocument;
        /// <summary>
        /// Raised during RefreshView. UpdateElements and UpdateRelationship return early while it
        /// is set, so programmatic changes to selections, text and check state are not written back
        /// as a modify transaction mid-refresh.
        /// </summary>
        private bool _modifiedByRefresh;

        #endregion

        /// <summary>
        /// For example, parent "Customer" and child "Order" give "Customer to Order".
        /// </summary>
        private string RelationshipHeadingText() => Relationship.ParentActionName + " to " + Relationship.ChildActionName;
        /// <summary>
        /// Cleared for the duration of DocumentModified and restored in its finally block, so it
        /// reads false only while a transaction is being handled.
        /// </summary>
        public bool IsObserving { get; private set; } = true;

        public DataModelRelationshipSideControl()
        {
            InitializeComponent();
            relTypeComboBox.EnumType = typeof(RelationshipType);
            // The type box offers only one-to-many and one-to-one; a many-to-many relationship is
            // shown with the box disabled by ToggleEnableDisable.
            relTypeComboBox.EnumFilter = new List<Object> { RelationshipType.OneToMany, RelationshipType.OneToOne };
            dataGridViewRelationshipFields.ColumnSizingType = ColumnInitialSizing.SizeToFit;
            // Creates the columns before any relationship is assigned; FillGrid rebuilds them on
            // every refresh.
            BuildGrid();
            AddDelegates();
        }

        public FlowDocumentItemRelationship Relationship
        {
            get => _relationship;
            set
            {
                _relationship = value;
                // A null assignment is stored but skips the refresh, so the panel keeps showing
                // the previous relationship's values.
                if (_relationship != null)
                {
                    RefreshDispatcher();
                }
            }
        }

        #region [ IDataModelSideViewControl ]
        public DocumentWindowDataModelGeneralWpf CurrentDocumentWindow { get; set; }
        public DataModelDocument Document
        {
            get => _dataModelDocument;
            set
            {
                _dataModelDocument = value;
                (_dataModelDocument as ObservedDocument)?.AddObserver(this);
            }
        }

        public void SetAndShow()
        {
            if (Document == null)
            {
                return;
            }

            // Going through the setter refreshes the panel when the document has a current
            // relationship.
            Relationship = Document.CurrentRelationship;
        }

        public void DocumentModified(DocumentTransactionBase transaction)
        {
            // Returns the first Update item whose value is a relationship, or null when the
            // transaction holds none, for example one that only inserts items.
            FlowDocumentItemRelationship GetRelationshipFromTransaction(FlowDocumentTransaction txn)
            {
                // Get updated relationship from the transaction items
                var fdirTransactionItem = txn.Items
                    .Where(item => item.ActionType == TransactionActionType.Update)
                    .Where(c => c.Value is FlowDocumentItemRelationship)
                    .Select(b => (FlowDocumentItemRelationship)b.Value);

                // No relationships in transaction items; might have been performed via undo/redo
                return fdirTransactionItem.FirstOrDefault();
            }

            try
            {
                // we don't want to respond to transactions created from this control directly
                IsObserving = false;

                // The transaction must be a FlowDocumentTransaction; any other type throws
                // InvalidCastException, and the finally block still restores IsObserving.
                FlowDocumentItemRelationship currentRelationship = GetRelationshipFromTransaction((FlowDocumentTransaction)transaction);

                if (currentRelationship == null)
                {
                    return;
                }

                // Shows the transaction's relationship even if it differs from the one currently
                // displayed.
                Relationship = currentRelationship;
            }
            finally
            {
                IsObserving = true;
            }
        }

        public DataModelSideViewType CurrentDataModelSideViewType => CurrentDocumentWindow.CurrentSideControlViewType;
        #endregion [ IDataModelSideViewControl ]

        #region [ Methods ]

        #region [Private Instance Methods]

        /// <summary>
        /// RefreshView of DataModelRelationshipSideControl is sometimes called from Server manager which is STA thread.
        /// The UI update operations in RefreshView need to be executed on UI thread.
        /// </summary>
        private void RefreshDispatcher()
        {
            // BeginInvoke queues RefreshView asynchronously, so a caller off the UI thread returns
            // before the controls update.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(RefreshView));
                return;
            }
            RefreshView();
        }

        protected override void RefreshView()
        {
            if (Relationship == null)
            {
                return;
            }

            _modifiedByRefresh = true;

            // Rebuilds the columns and refills the child names before binding the rows, so the
            // combo box column has its options when the rows appear.
            FillGrid();

            relTypeComboBox.CurrentEnumValue = Relationship.RelationshipType;
            mandatoryCheckBox.IsEnabled = Relationship.RelationshipType == RelationshipType.OneToMany;
            
            // Self-relationships lock both the type and the mandatory flag regardless of the type.
            if (_relationship.IsSelfRelationship)
            {
                mandatoryCheckBox.IsEnabled = relTypeComboBox.IsEnabled = false;
            }
            else
            {
                relTypeComboBox.IsEnabled = true;
            }


            relTitleLabel.Content = RelationshipHeadingText();

            parentAliasTextBox.Text = Relationship.ParentAlias;
            parentToChildTextBox.Text = Relationship.VerbName;

            // A fixed thin grey label serves as the visual divider between the parent and child
            // sections.
            separatorlineLabel.Width = 350;
            separatorlineLabel.Height = 1;
            separatorlineLabel.Background = Brushes.LightGray;
            separatorlineLabel.Foreground = Brushes.LightGray;

            childAliasTextBox.Text = Relationship.ChildAlias;
            constraintNameTextBox.Text = Relationship.ConstraintName;
            childToParentTextBox.Text = Relationship.ChildVerbName;
            mandatoryCheckBox.IsChecked = Relationship.IsMandatory;
            // Runs after the enable rules above: for many-to-many every editor is disabled,
            // otherwise the self-relationship lock and the one-to-many rule for mandatory are kept.
            ToggleEnableDisable();

            _modifiedByRefresh = false;
        }
        
        /// <summary>
        /// Final enable rules, for example: a self one-to-many disables type and mandatory; a
        /// non-self one-to-one disables only mandatory; many-to-many disables every editor and the
        /// grid.
        /// </summary>
        private void ToggleEnableDisable()
        {
            var isManyToMany = Relationship.RelationshipType == RelationshipType.ManyToMany;
            relTypeComboBox.IsEnabled = !isManyToMany && !Relationship.IsSelfRelationship;
            parentAliasTextBox.IsEnabled = !isManyToMany;
            childAliasTextBox.IsEnabled = !isManyToMany;
            constraintNameTextBox.IsEnabled = !isManyToMany;
            parentToChildTextBox.IsEnabled = !isManyToMany;
            childToParentTextBox.IsEnabled = !isManyToMany;
            mandatoryCheckBox.IsEnabled = Relationship.RelationshipType == RelationshipType.OneToMany && !Relationship.IsSelfRelationship;
            // Turning off hit testing blocks mouse input on the grid without setting IsEnabled on
            // it.
            dataGridViewRelationshipFields.IsHitTestVisible = !isManyToMany;
        }

        private void FillGrid()
        {
            BuildGrid();

            FillChildObjectComboBox();
            // Binds a fresh collection of the relationship's elements, replacing the null source
            // that BuildGrid left.
            dataGridViewRelationshipFields.ItemsSource = new ObservableCollection<FlowDocumentRelationshipElement>(_relationship.Elements);
        }

        private void FillParentObjectComboBox()
        {
            _parentFields.Clear();

            DataModelDocumentBase dataModel = Document;

            // A blank parent name leaves the list empty.
            if (!String.IsNullOrEmpty(Relationship.ParentActionName))
            {
                // Only a LayoutFieldList is used; any other Elements type leaves the list empty.
                LayoutFieldList parentLayout = dataModel.GetMeta(Relationship.ParentActionName).Elements as LayoutFieldList;
                if (parentLayout != null)
                {
                    foreach (DbLayoutField field in parentLayout)
                    {
                        _parentFields.Add(field);
                    }
                }
            }
        }

        /// <summary>
        /// The default of Unknown applies no type filter.
        /// </summary>
        private void FillChildObjectComboBox(DataType parentFieldDatatype = DataType.Unknown)
        {
            UpdateChildObjectItemSource(parentFieldDatatype);
        }

        private void UpdateChildObjectItemSource(DataType parentFieldDatatype)
        {
            // Returns before clearing, so a relationship without a child name keeps the previous
            // names in the list.
            if (String.IsNullOrEmpty(Relationship.ChildActionName))
            {
                return;
            }

            _childFields.Clear();

            LayoutFieldList childLayout = Document.GetMeta(Relationship.ChildActionName).Elements as LayoutFieldList;

            if (childLayout != null)
            {
                foreach (DbLayoutField childField in childLayout)
                {
                    // With a parent type of String only String child fields are kept; with Unknown
                    // every child field is kept.
                    if (parentFieldDatatype == DataType.Unknown || childField.DataType == parentFieldDatatype)
                    {
                        _childFields.Add(childField.Name);
                    }
                }
            }
        }

        private void AddDelegates()
        {
            relTypeComboBox.SelectionChanged += UpdateRelationship;
            // Text boxes commit on LostFocus, so each edit gives one modify when focus leaves,
            // while the type and mandatory controls commit at once.
            parentAliasTextBox.LostFocus += UpdateRelationship;
            childAliasTextBox.LostFocus += UpdateRelationship;
            constraintNameTextBox.LostFocus += UpdateRelationship;
            parentToChildTextBox.LostFocus += UpdateRelationship;
            childToParentTextBox.LostFocus += UpdateRelationship;
            mandatoryCheckBox.Click += UpdateRelationship;
        }

        private void BuildGrid()
        {
            // Rows mirror the relationship's elements, so users cannot add or remove them.
            dataGridViewRelationshipFields.CanUserAddRows = false;
            dataGridViewRelationshipFields.CanUserDeleteRows = false;
            dataGridViewRelationshipFields.AutoGenerateColumns = false;
            // The source is reassigned in FillGrid after the new columns exist.
            dataGridViewRelationshipFields.ItemsSource = null;
            dataGridViewRelationshipFields.Columns.Clear();

            dataGridViewRelationshipFields.AddTextColumn(PARENTFIELD, nameof(FlowDocumentRelationshipElement.ParentElement), isReadOnly: true, dataType: DataType.String);
            // The editable combo column binds to _childFields, so names outside the list can be
            // typed; its LostFocus goes to DataGridComboBox_LostFocus.
            dataGridViewRelationshipFields.AddComboBoxColumnWithStaticTemplate(new ColumnHeaderWithTag(Localizable.Strings.ForeignKeyOrKeys), _childFields, nameof(FlowDocumentRelationshipElement.ChildElement), isEditable: true, DataGridComboBox_LostFocus);

            SetColumnWidth();
        }

        private void SetColumnWidth()
        {
            dataGridViewRelationshipFields.Columns.ForEach(column =>
            {
                ConfigureEditableColumn(column);
            });
        }

        private static void ConfigureEditableColumn(DataGridColumn editableColumn)
        {
            // Both columns share the width equally, each at least 230 wide.
            editableColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            editableColumn.MinWidth = 230;
        }

        private void DataGridComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Focus still inside the combo box, for example on its editable text part, means the
            // edit is not finished; the commit waits until focus has fully left.
            if (comboBox == null || comboBox.IsKeyboardFocusWithin)
            {
                return;
            }

            // The typed name is added to the options first so that SelectedItem can point to it,
            // and only then is the change committed.
            UpdateElements(sender);
            UpdateRelationship(sender, e);
        }

        private void UpdateElements(object sender)
        {
            if (_modifiedByRefresh)
                return;

            var comboBox = sender as ComboBox;

            // A typed name that is missing from the list, for example "CustId", is appended and
            // selected so the combo box keeps it; blank or already listed names are left alone.
            if (comboBox != null && !string.IsNullOrWhiteSpace(comboBox.Text) &&
                !_childFields.Contains(comboBox.Text))
            {
                _childFields.Add(comboBox.Text);
                comboBox.SelectedItem = comboBox.Text;
            }
        }

        private void UpdateRelationship(object sender, EventArgs e)
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            if (_relationship == null)
            {
                return;
            }

            // Every editor is copied back on any single change, so one modify records the whole
            // panel's state.
            _relationship.ParentAlias = parentAliasTextBox.Text;
            _relationship.ChildAlias = childAliasTextBox.Text;
            _relationship.ConstraintName = constraintNameTextBox.Text;
            _relationship.VerbName = parentToChildTextBox.Text;
            _relationship.ChildVerbName = childToParentTextBox.Text;
            // An unset check state counts as not mandatory.
            _relationship.IsMandatory = mandatoryCheckBox.IsChecked ?? false;
            _relationship.RelationshipType = (RelationshipType)relTypeComboBox.CurrentEnumValue;
            // Applies the one-to-many rule right after a type change, without waiting for a
            // refresh.
            mandatoryCheckBox.IsEnabled = (RelationshipType)relTypeComboBox.CurrentEnumValue == RelationshipType.OneToMany;

            DataModelModifier modifier = new DataModelModifier(Document, String.Format(Localizable.Strings.ModifyRelationship));
            // Records the relationship in the modifier, then tells the document's observers, which
            // include this control.
            modifier.Modify(Relationship);
            modifier.NotifyObservers();
        }

        private IEnumerable<string> GetForeignKeyFields()
        {
            // Returns the database field names of the child entity's table; a null document or an
            // item that is not an entity table yields an empty list.
            return (Document?.Actions[Relationship.ChildActionName].ItemData as DataModelItemDataEntityTable)?.DbFields.Select(field => field.Name) ?? new List<string>();
        }
        #endregion [Private Instance Methods]

        #endregion
    }
}
