/*
 * Edits a copy of a relationship list in a grid and a field editor, and guards edits that would
 * clash with existing foreign keys. The copy comes from Original's ghost-filtered relationships
 * and is cloned with XML serialization, so Original stays as the baseline for comparison.
 * BuildGrid turns the copy into a DataTable. The hidden UniqueId column in that table is what
 * links a grid row back to its relationship for selection and deletion. Changes from the editor or
 * the Is Identifying checkbox set a modified flag, and UpdateData commits them only after
 * CheckForeignKeyCollision passes; that check can show a dialog and keeps accepted collisions in
 * FkCollisions. When the grid selection changes, pending edits are committed first, then the
 * editor and the diagram link follow the new row.
 */
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.DataContracts.Base;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for RelationshipManagerControlWPF.xaml
    /// </summary>
    public sealed partial class RelationshipManagerControlWPF
    {
        /// <summary>
        /// Working copy shown in the grid. It is reached through Relationships, whose setter clones
        /// whatever is assigned.
        /// </summary>
        FlowDocumentRelationshipList _relationships;
        DataModelDocument _document;
        
        /// <summary>
        /// Holds the string UniqueId of the first selected row from the last selection change. It
        /// is null for no selection, so two empty selections in a row are treated as unchanged.
        /// </summary>
        string _previouslySelectedRelationshipId;
        /// <summary>
        /// Raised by editor property changes and by checkbox toggles. It is lowered only once
        /// UpdateData has written the edit into both the list and the table.
        /// </summary>
        bool _isRelationshipModified;

        private const string FromTableField = "From";
        private const string ToTableField = "To";
        private const string ConstraintField = "Foreign Key";
        private const string ParentAliasField = "Parent Alias";
        private const string ChildAliasField = "Child Alias";
        private const string TypeField = "Is Identifying";
        private const string SelfField = "Is Self";
        /// <summary>
        /// Set while UpdateData is committing, so any nested call returns true without doing
        /// anything.
        /// </summary>
        bool _isUpdatingData;

        /// <summary>
        /// Baseline relationships. RefreshView reads it to rebuild the copy, and UpdateData uses it
        /// as the "before" side of the collision check.
        /// </summary>
        internal FlowDocumentRelationshipList Original { get; set; }

        public FlowDocumentRelationshipList Relationships
        {
            // Prevents accidental modification of the underlying collection if it is passed by reference
            get => _relationships;
            private set => _relationships = value.CloneWithXmlSerialization(false);
        }

        /// <summary>
        /// Assigning a value calls RefreshView immediately, which reads Original, so Original must
        /// already be set.
        /// </summary>
        internal DataModelDocument Document
        {
            private get => _document;
            set
            {
                _document = value;
                RefreshView();
            }
        }

        public IDiagramFlowDocument Diagram { get; set; }
        /// <summary>
        /// Collisions the user has accepted. CheckForeignKeyCollision replaces an existing entry
        /// for a relationship instead of adding a second one.
        /// </summary>
        public ForeignKeyCollisionInfoList FkCollisions { get; } = new ForeignKeyCollisionInfoList();
        /// <summary>
        /// Localized column name. It serves both as the hidden id column's name and as the key used
        /// to read ids from selected rows.
        /// </summary>
        private readonly string _idField = Localization.Localizable.Strings.UniqueID;

        public RelationshipManagerControlWPF()
        {
            InitializeComponent();
            SearchBox = searchBox;
            // The base class is given the concrete search box and grid before ConfigureSearchBox
            // runs.
            GridView = relationshipGridView;
            ConfigureSearchBox();
            Loaded += RelationshipManagerControlWPF_Loaded;
            Unloaded += RelationshipManagerControlWPF_Unloaded;
        }

        /// <summary>
        /// Handlers go on at every Loaded and come off at Unloaded, so a reloaded control holds
        /// only one subscription.
        /// </summary>
        private void RelationshipManagerControlWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            AddDelegates();
        }

        private void RelationshipManagerControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            RemoveDelegates();
            // Clears the diagram link selection so nothing stays highlighted after the control
            // unloads.
            DeselectAllLinks();
        }

        protected override void AddDelegates()
        {
            base.AddDelegates();
            GridView.SelectionChanged += GridViewSelectionChanged;
            GridView.BeginningEdit += GridView_BeginningEdit;
            relationshipFieldEditor.PropertyChanged += RelationshipModified;
            relationshipGridView.PreviewMouseLeftButtonUp += RelationshipGridView_CurrentCellChanged;
        }

        protected override void RemoveDelegates()
        {
            base.RemoveDelegates();
            GridView.SelectionChanged -= GridViewSelectionChanged;
            GridView.BeginningEdit -= GridView_BeginningEdit;
            relationshipFieldEditor.PropertyChanged -= RelationshipModified;
            relationshipGridView.PreviewMouseLeftButtonUp -= RelationshipGridView_CurrentCellChanged;
        }

        /// <summary>
        /// Runs on mouse-up and acts only when the click landed in a checkbox column of a
        /// DataRowView row.
        /// </summary>
        private void RelationshipGridView_CurrentCellChanged(object sender, EventArgs e)
        {
            if (relationshipGridView.CurrentColumn is DataGridCheckBoxColumn && relationshipGridView.CurrentItem is DataRowView rowView)
            {
                // Runs at Background priority so it reads the row after the click's own handling
                // has toggled the value.
                relationshipGridView.Dispatcher.InvokeAsync(() => UpdateRelationship(rowView.Row), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Cancels editing of the Is Identifying cell on a self relationship. The header is
        /// compared both as a plain string and as an ADGVHeader's Text.
        /// </summary>
        private static void GridView_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            const string isSelfRelationship = "IsSelfRelationship";
            var rowView = (e.Row.DataContext) as DataRowView;

            if (rowView != null && (bool)rowView[isSelfRelationship])
            {
                if (e.Column.Header as string == TypeField || (e.Column.Header as ADGVHeader)?.Text == TypeField)
                    e.Cancel = true;
            }
        }

        private void RelationshipModified(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _isRelationshipModified = true;

            // The editor may hold a different object with the same UniqueId. Putting it into the
            // list lets the IndexOf call in UpdateData find it.
            var modifiedRelationship = relationshipFieldEditor.Relationship;
            var originalRelationship = Relationships
                .FirstOrDefault(r => r.UniqueId == modifiedRelationship.UniqueId);

            // An editor relationship with no match in the list is left unsaved, although the
            // modified flag stays set.
            if (originalRelationship is null)
            {
                return;
            }

            var index = Relationships.IndexOf(originalRelationship);
            Relationships[index] = modifiedRelationship;

            UpdateData();
        }
        /// <summary>
        /// Called after the row has left the DataTable: selection goes back to the first row, and
        /// the editor follows the new selection.
        /// </summary>
        void AfterRowDelete(object sender, DataRowChangeEventArgs e)
        {
            ResetRelationshipGridSelection();
            UpdateSelectedRelationship();
        }

        void UpdateRelationship(DataRow item)
        {
            const string isIdentifying = "IsIdentifying";
            bool isIdentifyingFieldValue = (bool)item[isIdentifying];
            var relationship = relationshipFieldEditor.Relationship;

            // An unchanged value, such as a click that did not flip the box, needs no save.
            if (isIdentifyingFieldValue == relationship.IsIdentifying)
            {
                return;
            }

            // Self relationships never change their identifying flag, which matches the edit
            // cancel in GridView_BeginningEdit.
            if (relationship.IsSelfRelationship)
                return;

            relationship.IsIdentifying = isIdentifyingFieldValue;
            _isRelationshipModified = true;

            // Reassigning the editor's relationship refreshes it; the following UpdateData then
            // commits the flag.
            relationshipFieldEditor.Relationship = relationship;
            UpdateData();
        }

        /// <summary>
        /// Subscribed to DataTable.RowDeleting, so the grid's selected rows are still readable when
        /// it runs.
        /// </summary>
        void Delete(object sender, EventArgs e)
        {
            List<FlowDocumentItemRelationship> selectedRelationships = GetSelectedRelationships().ToList();

            if (selectedRelationships.Any())
            {
                DeleteRelationships(selectedRelationships);
            }

            else if (e is DataRowChangeEventArgs changeArgs)
            {
                // With no selected rows, the deleting row is matched through ItemArray[0], which
                // is the hidden UniqueId column because BuildGrid adds it first. The comparison is
                // done as strings.
                var relationship = Relationships.FirstOrDefault(r => r.UniqueId.ToString() == changeArgs.Row.ItemArray[0].ToString());
                if (relationship != null)
                {
                    DeleteRelationships(new List<FlowDocumentItemRelationship>() { relationship });
                }
            }

            ResetRelationshipGridSelection();
        }

        void GridViewSelectionChanged(object sender, EventArgs e)
        {
            // With no rows the editor is collapsed, so it cannot show a relationship without a
            // row.
            if (relationshipGridView.Items.Count == 0)
            {
                relationshipFieldEditor.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            if (!relationshipFieldEditor.IsVisible)
            {
                relationshipFieldEditor.Visibility = System.Windows.Visibility.Visible;
            }

            UpdateSelectedRelationship();
        }

        void UpdateSelectedRelationship()
        {
            // Get selected relationship id
            string relationshipId = GetSelectedRelationships().FirstOrDefault()?.UniqueId.ToString();

            // Update data only if selection has changed
            if (_previouslySelectedRelationshipId == relationshipId) return;
            // The id is recorded before the commit, so a rejected commit is not retried while the
            // same row stays selected.
            _previouslySelectedRelationshipId = relationshipId;

            // Update repository and relationship field editor
            if (!UpdateData()) return;

            // Select relationship link and update relationship field editor
            if (relationshipId is null)
                return;

            // relationshipId came from Guid.ToString, so it parses back into the same Guid.
            var id = new Guid(relationshipId);
            SelectRelationship(id);
        }

        /// <summary>
        /// Takes the relationships out of the edited list; their grid rows are the ones being
        /// deleted.
        /// </summary>
        void DeleteRelationships(List<FlowDocumentItemRelationship> relationships)
        {
            // Only the working copy changes; Original keeps the relationship.
            relationships.ForEach(relationship => Relationships.Remove(relationship));
        }

        /// <summary>
        /// Reads each selected row's id cell and finds the relationship whose UniqueId string
        /// matches. Rows that are not DataRowViews, or whose ids match nothing, are dropped, and
        /// the result is materialized with ToList.
        /// </summary>
        IEnumerable<FlowDocumentItemRelationship> GetSelectedRelationships() => relationshipGridView.SelectedRows
                .Select(row => (row.DataContext as DataRowView)?[_idField].ToString())
                .Select(id => Relationships.FirstOrDefault(r => r.UniqueId.ToString() == id))
                .Where(relationship => relationship != null)
                .ToList();

        /// <summary>
        /// True means nothing needed saving or the save went through. False means the editor's
        /// relationship is not in the list or the collision check refused it; the flag then stays
        /// set for a later attempt.
        /// </summary>
        protected override bool UpdateData()
        {
            if (_isUpdatingData)
            {
                return true;
            }

            if (!_isRelationshipModified)
            {
                return true;
            }

            _isUpdatingData = true;

            try
            {
                var edited = relationshipFieldEditor.Relationship;
                // IndexOf uses the editor's current object, so it returns -1 unless
                // RelationshipModified or an earlier commit put that object into the list.
                var index = Relationships.IndexOf(relationshipFieldEditor.Relationship);

                if (index == -1)
                {
                    return false;
                }

                // The untouched relationship in Original is the baseline; one that is missing from
                // Original is compared with the list entry.
                var original = Original.Find(edited.UniqueId) ?? Relationships[index];

                if (!CheckForeignKeyCollision(original, edited))
                {
                    return false;
                }

                Relationships[index] = edited;
                // The table row is updated as well, so the grid shows the committed values.
                DataTable.UpdateDataTableRow(edited);

                _isRelationshipModified = false;
            }
            finally
            {
                // Cleared in finally, so the early returns above do not leave the guard set.
                _isUpdatingData = false;
            }

            return true;
        }

        bool CheckForeignKeyCollision(
            FlowDocumentItemRelationship original,
            FlowDocumentItemRelationship modified)
        {
            // True if any modified element has the same ParentElementId as an original element but
            // a different ChildElement. For example, original P1→C1 against modified P1→C2
            // conflicts, while P1→C1 on both sides does not. A null modified item is compared with
            // a null ParentElementId.
            bool HasConflictingElements()
            {
                return modified.Elements.Any(item =>
                                                 original.Elements.Any(be =>
                                                                           be.ParentElementId == item?.ParentElementId
                                                                         && be.ChildElement != item?.ChildElement));
            }

            if (!HasConflictingElements())
            {
                return true;
            }

            // The child table's entity data is passed in so Create can find the colliding fields;
            // a null result means there is nothing to ask about.
            var ffk = ForeignKeyCollisionInfo.Create(modified,
                                          (DataModelItemDataEntityTable)Document.Actions[original.ChildActionName].ItemData);

            if (ffk == null)
            {
                return true;
            }

            // A collision already accepted for this relationship with the same fields is not
            // asked again on later edits.
            var resolved = FkCollisions.Find(ffk);
            // SequenceEqual compares field names in order. A stored [A,B] therefore matches a new
            // [A,B] and skips the dialog, while [B,A] shows it again.
            if (resolved != null && resolved.CollisionFields.Select(f => f.EntityField.Name).SequenceEqual(ffk.CollisionFields.Select(f => f.EntityField.Name)))
            {
                return true;
            }

            var form = new TransferFlowUI.FormRelationshipKeyConflictWPF() { ForeignKeyCollisionInfo = ffk };
            form.Init();
            form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

            // A null or false dialog result rejects the edit, and UpdateData then returns false.
            if (!form.ShowDialog().GetValueOrDefault())
                return false;

            // Any earlier entry for this relationship is removed before the new one is added, so
            // the list keeps a single entry for it.
            if (FkCollisions.Find(ffk) != null)
            {
                FkCollisions.Remove(ffk.Relationship);
            }

            FkCollisions.Add(ffk);

            return true;
        }

        /// <summary>
        /// Loads the relationship into the editor and highlights its link. Both steps are driven by
        /// UpdateSelectedRelationship once a commit has succeeded.
        /// </summary>
        void SelectRelationship(Guid id)
        {
            var relationship = Relationships.Find(id);
            relationshipFieldEditor.Relationship = relationship;
            SelectRelationshipLink(relationship);
        }

        void SelectRelationshipLink(FlowDocumentItemRelationship relationship)
        {
            // Does nothing when Diagram is not a DiagramDocumentDataModelBase or no link control
            // matches.
            if ((Diagram as DiagramDocumentDataModelBase)?.FindRelationshipLink(relationship) is DataModelLinkControl link)
                link.SelectLink();
        }

        void DeselectAllLinks()
        {
            if ((Diagram as DiagramDocumentDataModelBase)?.DefaultView is DiagramViewDataModelBaseWpf view)
                view.ClearSelection();
        }
        protected override void BuildGrid()
        {
            relationshipGridView.AutoGenerateColumns = false;
            relationshipGridView.CanUserAddRows = false;
            relationshipGridView.CanUserResizeRows = false;
            relationshipGridView.DisplayDeleteCommand = true;
            relationshipGridView.DisplayRowNumbers = true;
            relationshipGridView.HeadersVisibility = DataGridHeadersVisibility.All;

            // Clearing first keeps a repeated build from stacking duplicate columns.
            relationshipGridView.Columns.Clear();

            // The same definitions go to ToDataTable, so the table's columns line up with the
            // grid's columns.
            List<ColumnData> columnsData = new List<ColumnData>();

            var col = new ColumnData
            {
                Name = _idField,
                HeaderText = _idField,
                Visible = false,
                ReadOnly = true,
                DataPropertyName = "UniqueId",
                ValueType = typeof(Guid)
            };

            columnsData.Add(col);

            // Hidden, read-only id column, which Delete and GetSelectedRelationships use to map
            // rows back to relationships.
            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = FromTableField,
                HeaderText = FromTableField,
                Width = 150,
                ReadOnly = true,
                DataPropertyName = "ParentActionName",
                ValueType = typeof(string),
                MinimumWidth = 120
            };

            columnsData.Add(col);

            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = ToTableField,
                HeaderText = ToTableField,
                Width = 150,
                ReadOnly = true,
                DataPropertyName = "ChildActionName",
                ValueType = typeof(string),
                MinimumWidth = 120
            };

            columnsData.Add(col);

            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = ConstraintField,
                HeaderText = ConstraintField,
                Visible = false,
                DataPropertyName = "ConstraintName",
                ValueType = typeof(string)
            };

            columnsData.Add(col);

            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = ParentAliasField,
                HeaderText = ParentAliasField,
                Width = 150,
                ReadOnly = true,
                DataPropertyName = "ParentAlias",
                ValueType = typeof(string),
                MinimumWidth = 120
            };

            columnsData.Add(col);
            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = ChildAliasField,
                HeaderText = ChildAliasField,
                Width = 150,
                ReadOnly = true,
                DataPropertyName = "ChildAlias",
                ValueType = typeof(string),
                MinimumWidth = 120
            };

            columnsData.Add(col);
            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedTextBoxColumn(col));

            col = new ColumnData
            {
                Name = TypeField,
                HeaderText = TypeField,
                ReadOnly = false,
                Width = 95,
                DataPropertyName = "IsIdentifying",
                ValueType = typeof(bool)
            };

            columnsData.Add(col);

            // The Is Identifying checkbox column is marked editable, and toggling it is picked up
            // by RelationshipGridView_CurrentCellChanged.
            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedCheckBoxColumn(col));

            col = new ColumnData
            {
                Name = SelfField,
                HeaderText = SelfField,
                DataPropertyName = "IsSelfRelationship",
                ValueType = typeof(bool),
                Visible = false
            };
            columnsData.Add(col);

            // Hidden Is Self column, whose value GridView_BeginningEdit reads to block identifying
            // edits.
            relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedCheckBoxColumn(col));

            if (DataTable != null)
            {
                DataTable.RowDeleting += Delete;
                DataTable.RowDeleted += AfterRowDelete;
            }
            // A new table is built from the working copy each time this runs.
            DataTable = Relationships.ToDataTable(columnsData);

            // Delete handles the row before it is removed and AfterRowDelete handles it after.
            DataTable.RowDeleting += Delete;
            DataTable.RowDeleted += AfterRowDelete;

            View = DataTable.AsDataView();

            // Selects the first row so the editor starts on a relationship.
            ResetRelationshipGridSelection();
        }

        void ResetRelationshipGridSelection()
        {
            relationshipGridView.SelectedIndex = 0;
            // Focus is deferred so it is applied after the selection change has been processed.
            Dispatcher.InvokeAsync(() => relationshipGridView.Focus());
        }

        protected override void RefreshView()
        {
            // The editor gets the document before its relationship is set.
            relationshipFieldEditor.FlowDocument = Document;
            // The setter clones the filtered list, so edits never reach Original.
            Relationships = Original.GetGhostFilteredRelationships();

            if (Relationships.Any())
            {
                // An editor that already holds a relationship keeps it; an empty one gets the
                // first item.
                relationshipFieldEditor.Relationship ??= Relationships.FirstOrDefault();
            }

            // Called last, once the working copy and the editor are ready.
            base.RefreshView();
        }
    }
}
