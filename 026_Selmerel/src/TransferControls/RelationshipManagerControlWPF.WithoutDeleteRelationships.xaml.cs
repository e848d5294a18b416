/*
 * Drives a grid of data-model relationships with a field editor beside it, working on an XML clone
 * of Original rather than on Original itself. Setting Document rebuilds that copy from Original's
 * ghost-filtered relationships, and BuildGrid turns the copy into a DataTable whose rows map back
 * to relationships by UniqueId. Edits from the editor or the Is Identifying checkbox mark the
 * relationship as modified. UpdateData then commits it to the list and the table, but only after
 * CheckForeignKeyCollision passes; that check may ask the user in a dialog and records accepted
 * collisions in FkCollisions. A change of grid selection first commits pending edits, then loads
 * the new relationship into the editor and selects its diagram link.
 */
using Selmerel.BaseControls.Search_TextBox;
using Selmerel.Core;
using Selmerel.DataContracts.Base;
using Selmerel.DataModel;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Transfer.DataModel;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Interaction logic for RelationshipManagerControlWPF.xaml
	/// </summary>
	public sealed partial class RelationshipManagerControlWPF
	{
		FlowDocumentRelationshipList _relationships;
		DataModelDocument _document;

		/// <summary>
		/// Holds the UniqueId, as a string, of the first selected row when the selection last
		/// changed. It is null when nothing was selected, so two empty selections in a row count as
		/// no change.
		/// </summary>
		string _previouslySelectedRelationshipId;
		/// <summary>
		/// Set by editor changes and checkbox toggles. It is cleared only after UpdateData has
		/// written the edit to the list and the table.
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
		/// Reentrancy guard for UpdateData: a nested call made while a commit is running returns
		/// true at once.
		/// </summary>
		bool _isUpdatingData;

		internal FlowDocumentRelationshipList Original { get; set; }

		public FlowDocumentRelationshipList Relationships
		{
			// Prevents accidental modification of the underlying collection if it is passed by reference
			get => _relationships;
			private set => _relationships = value.CloneWithXmlSerialization(false);
		}

		/// <summary>
		/// Setting this refreshes at once and RefreshView reads Original, so Original has to be
		/// assigned before Document.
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
		public ForeignKeyCollisionInfoList FkCollisions { get; } = new ForeignKeyCollisionInfoList();
		/// <summary>
		/// Localized name used both for the hidden id column and as the key when reading a selected
		/// row's id.
		/// </summary>
		private readonly string _idField = Localization.Localizable.Strings.UniqueID;

		public RelationshipManagerControlWPF()
		{
			InitializeComponent();
			SearchBox = searchBox;
			GridView = relationshipGridView;
			ConfigureSearchBox();
			Loaded += RelationshipManagerControlWPF_Loaded;
			Unloaded += RelationshipManagerControlWPF_Unloaded;
		}

		/// <summary>
		/// Handlers are attached on each Loaded and detached on Unloaded, so a control that is
		/// reloaded is not subscribed twice.
		/// </summary>
		private void RelationshipManagerControlWPF_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			AddDelegates();
		}

		private void RelationshipManagerControlWPF_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			RemoveDelegates();
			// Also clears any link selection in the diagram, so no link stays highlighted once the
			// control is gone.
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

		private void RelationshipGridView_CurrentCellChanged(object sender, EventArgs e)
		{
			if (relationshipGridView.CurrentColumn is DataGridCheckBoxColumn && relationshipGridView.CurrentItem is DataRowView rowView)
			{
				// Deferred at Background priority so the row is read after the click has been
				// handled and holds the toggled checkbox value.
				relationshipGridView.Dispatcher.InvokeAsync(() => UpdateRelationship(rowView.Row), System.Windows.Threading.DispatcherPriority.Background);
			}
		}

		/// <summary>
		/// Blocks editing the Is Identifying cell on self relationships. The header can be a plain
		/// string or an ADGVHeader, so both forms are compared.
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

			// The editor's object replaces the list entry that has the same UniqueId, so the
			// IndexOf call inside UpdateData can find it.
			var modifiedRelationship = relationshipFieldEditor.Relationship;
			var originalRelationship = Relationships
				.FirstOrDefault(r => r.UniqueId == modifiedRelationship.UniqueId);

			if (originalRelationship is null)
			{
				return;
			}

			var index = Relationships.IndexOf(originalRelationship);
			Relationships[index] = modifiedRelationship;

			UpdateData();
		}
		/// <summary>
		/// Runs after a row has left the table: it selects the first row again and reloads the
		/// editor for whatever is now selected.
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

			// When the row already matches the editor, for example a click that left the box
			// unchanged, there is nothing to save.
			if (isIdentifyingFieldValue == relationship.IsIdentifying)
			{
				return;
			}

			// Self relationships keep their identifying flag; this matches the edit cancel in
			// GridView_BeginningEdit.
			if (relationship.IsSelfRelationship)
				return;

			relationship.IsIdentifying = isIdentifyingFieldValue;
			_isRelationshipModified = true;

			relationshipFieldEditor.Relationship = relationship;
			UpdateData();
		}

		/// <summary>
		/// Handles DataTable.RowDeleting, so the grid selection can still be read before the row
		/// goes away.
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
				// With no selection, the row being deleted is matched by its first item, which is
				// the hidden UniqueId column because BuildGrid adds that column first.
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
			// An empty grid hides the editor, so it never shows a relationship that has no row.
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
			// The id is stored before the commit, so a rejected commit is not retried for the same
			// selection.
			_previouslySelectedRelationshipId = relationshipId;

			// Update repository and relationship field editor
			if (!UpdateData()) return;

			// Select relationship link and update relationship field editor
			if (relationshipId is null)
				return;

			var id = new Guid(relationshipId);
			SelectRelationship(id);
		}

		/// <summary>
		/// Maps each selected row's id cell to the relationship with the same UniqueId, comparing
		/// as strings. Rows that are not DataRowViews, or whose id matches nothing, drop out.
		/// </summary>
		IEnumerable<FlowDocumentItemRelationship> GetSelectedRelationships() => relationshipGridView.SelectedRows
				.Select(row => (row.DataContext as DataRowView)?[_idField].ToString())
				.Select(id => Relationships.FirstOrDefault(r => r.UniqueId.ToString() == id))
				.Where(relationship => relationship != null)
				.ToList();

		/// <summary>
		/// Returns true when there is nothing to save or the save succeeded. It returns false when
		/// the editor's relationship is not in the list or the collision check refuses the edit.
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
				var index = Relationships.IndexOf(relationshipFieldEditor.Relationship);

				if (index == -1)
				{
					return false;
				}

				// Prefers the untouched relationship in Original as the baseline; a relationship
				// missing there falls back to the list entry.
				var original = Original.Find(edited.UniqueId) ?? Relationships[index];

				if (!CheckForeignKeyCollision(original, edited))
				{
					return false;
				}

				Relationships[index] = edited;
				DataTable.UpdateDataTableRow(edited);

				_isRelationshipModified = false;
			}
			finally
			{
				// Runs even on the early returns, so the guard never stays set.
				_isUpdatingData = false;
			}

			return true;
		}

		bool CheckForeignKeyCollision(
			FlowDocumentItemRelationship original,
			FlowDocumentItemRelationship modified)
		{
			// True when a modified element has the same ParentElementId as an original element but
			// a different ChildElement. For example, original P1→C1 and modified P1→C2 conflict.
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

			// The child table's entity data is passed so Create can work out which fields collide;
			// a null result means no real collision.
			var ffk = ForeignKeyCollisionInfo.Create(modified,
										  (DataModelItemDataEntityTable)Document.Actions[original.ChildActionName].ItemData);

			if (ffk == null)
			{
				return true;
			}

			// A collision already accepted for this relationship with the same fields is not
			// asked again on later edits.
			var resolved = FkCollisions.Find(ffk);
			// SequenceEqual is order-sensitive, so fields [A,B] against a stored [B,A] still show
			// the dialog.
			if (resolved != null && resolved.CollisionFields.Select(f => f.EntityField.Name).SequenceEqual(ffk.CollisionFields.Select(f => f.EntityField.Name)))
			{
				return true;
			}

			var form = new TransferFlowUI.FormRelationshipKeyConflictWPF() { ForeignKeyCollisionInfo = ffk };
			form.Init();
			form.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

			// ShowDialog returns a nullable bool; both null and false reject the edit.
			if (!form.ShowDialog().GetValueOrDefault())
				return false;

			// Any earlier entry for this relationship is replaced rather than kept beside the new
			// one.
			if (FkCollisions.Find(ffk) != null)
			{
				FkCollisions.Remove(ffk.Relationship);
			}

			FkCollisions.Add(ffk);

			return true;
		}

		void SelectRelationship(Guid id)
		{
			var relationship = Relationships.Find(id);
			relationshipFieldEditor.Relationship = relationship;
			SelectRelationshipLink(relationship);
		}

		void SelectRelationshipLink(FlowDocumentItemRelationship relationship)
		{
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

			// Cleared first so that a second build does not duplicate columns.
			relationshipGridView.Columns.Clear();

			// Collects the same definitions that ToDataTable receives, so the table columns match
			// the grid columns.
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

			relationshipGridView.Columns.Add(relationshipGridView.CreateAdvancedCheckBoxColumn(col));

			if (DataTable != null)
			{
				DataTable.RowDeleting += Delete;
				DataTable.RowDeleted += AfterRowDelete;
			}
			// Each build creates a new table from the current copy of the relationships.
			DataTable = Relationships.ToDataTable(columnsData);

			DataTable.RowDeleting += Delete;
			DataTable.RowDeleted += AfterRowDelete;

			View = DataTable.AsDataView();

			// Selects the first row, which through the selection handler loads it into the editor.
			ResetRelationshipGridSelection();
		}

		void ResetRelationshipGridSelection()
		{
			relationshipGridView.SelectedIndex = 0;
			// Focus is deferred through the dispatcher so it is applied after the selection change
			// has been processed.
			Dispatcher.InvokeAsync(() => relationshipGridView.Focus());
		}

		protected override void RefreshView()
		{
			relationshipFieldEditor.FlowDocument = Document;
			// The setter clones this list, so edits never reach Original.
			Relationships = Original.GetGhostFilteredRelationships();

			if (Relationships.Any())
			{
				// An existing editor relationship is kept; only an empty editor gets the first
				// relationship.
				relationshipFieldEditor.Relationship ??= Relationships.FirstOrDefault();
			}

			base.RefreshView();
		}
	}
}
