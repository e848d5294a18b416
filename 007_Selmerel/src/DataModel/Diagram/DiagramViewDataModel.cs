using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.DataModelUI;
using FormRelationshipFieldEditorWPF = Selmerel.DataModelUI.Diagram.FormRelationshipFieldEditorWPF;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;
using Index = Selmerel.Core.Index;
using Northwoods.Go;

namespace Selmerel.DataModel.Diagram
{
	/// <summary>
	/// An interactive documents containing nodes, reconstructed tables and
	/// relationships
	/// </summary>
	public class DiagramViewDataModel : DiagramViewBase, IDbBrowserControl
	{
		#region Fields

		private LinkMode _LinkMode;
		private GoObject _SelectedObject;
		private GoObject _SelectedSubObject;
        private IContainer components;

        #endregion

        #region Constructors and Destructors
        
		/// <summary>
		/// Initializes an instance of DiagramViewDataModel
		/// </summary>
		public DiagramViewDataModel()
		{
			InitializeComponent();

			LinkMode = LinkMode.None;

			NewLinkPrototype = new DataModelRelationshipLink();

			// Everything below reads DataModelDocument, which casts Document to
			// DiagramDocumentDataModel, so the document must be replaced before the delegates are
			// hooked.
			Document = new DiagramDocumentDataModel();
			Document.UndoManager = new GoUndoManager();
			// In the designer no event handlers are hooked and the selection appearance keeps its
			// defaults.
			if (DesignMode)
				return;
			AddDelegates();

			// Selected objects keep the primary selection color even when the view loses focus.
			NoFocusSelectionColor = PrimarySelectionColor;
			BoundingHandlePenWidth = 2f;
		}

		/// <summary>
		/// Returns the data model node selected, if any
		/// </summary>
		public DataModelElementNode SelectedElementNode
		{
			get { return _SelectedSubObject as DataModelElementNode; }
		}

		/// <summary>
		/// Returns the diagram document containing all the objects and relationships
		/// </summary>
		public DiagramDocumentDataModel DataModelDocument
		{
			get { return (DiagramDocumentDataModel) Document; }
		}

		/// <summary>
		/// Returns the selected link, if any
		/// </summary>
		public DataModelRelationshipLink SelectedLink
		{
			get { return _SelectedObject as DataModelRelationshipLink; }
		}

		/// <summary>
		/// Returns the selected data model relationship, if any
		/// </summary>
		public DbRelationship SelectedRelationship
		{
			get
			{
				return (SelectedLink != null) ? SelectedLink.Relationship : null;
			}
		}

		/// <summary>
		/// Return/set the link mode
		/// </summary>
		public LinkMode LinkMode
		{
			get { return _LinkMode; }
			set
			{
				_LinkMode = value;
				// we don't allow both moving and linking!
				AllowMove = value == LinkMode.None;
				// AllowLink is always the inverse of AllowMove. With LinkMode.None nodes can be
				// dragged but no links drawn; any other mode allows drawing links but freezes node
				// positions.
				AllowLink = !AllowMove;
			}
		}

		#endregion

		#region Implementing IDbBrowserControl

		/// <summary>
        /// Returns the selected foreign key, if any
        /// </summary>
        public ForeignKey SelectedForeignKey
        {
            // data model diagram does not have foreign keys
            get { return null; }
        }

		/// <summary>
		/// Returns the data model table selected, if any
		/// </summary>
		public TableInfo SelectedTable
		{
			get
			{
				if (!(_SelectedObject is DataModelObjectNode))
					return null;

				DbMetaObject Obj = (_SelectedObject as DataModelObjectNode).Meta;
				// A new TableInfo is built from the node's metadata on every read. Views are
				// flagged so the provider treats them as views.
				return new TableInfo(Obj.TableName, Obj.TableSchema) {TableType = Obj.IsView ? TableObjectTypes.View : TableObjectTypes.Table};
			}
		}

		/// <summary>
		/// Returns the structure of the selected table if any.
		/// The actual resulting structure will be bigger than DataModelObjectNode
		/// because it has a whole DataModelObject
		/// </summary>
		public Table SelectedTableStructure
		{
	        get
	        {
                TableInfo TI = SelectedTable;
		        if (TI == null)
			        return null;

		        try
		        {
                    // Each read queries the database provider. Provider errors are shown to the
                    // user and give null instead of propagating.
                    return DbInfo.GetProvider().GetTableSchema(TI, DbInfo);
		        }
		        catch (DbProviderException Ex)
		        {
			        InfoBox.ShowError(this, Ex);
			        return null;
		        }
		    }
		}

		/// <summary>
		/// Returns the selected column, if any
		/// </summary>
		public TableColumn SelectedColumn
		{
			get
			{
				if (SelectedTableStructure == null)
					return null;

				// The column is looked up by the element's column name in the live table
				// structure, not in the diagram's metadata.
				if (_SelectedSubObject is DataModelElementNode)
					return SelectedTableStructure.Columns[(_SelectedSubObject as DataModelElementNode).Meta.ColumnName];

				return null;
			}
		}

		/// <summary>
		/// Returns the data model view selected, if any
		/// </summary>
		public TableInfo SelectedView
		{
			// data model diagram does not have Views
			get { return null; }
		}

		/// <summary>
		/// Returns the selected index, if any
		/// </summary>
		public Index SelectedIndex
		{
			// data model diagram does not have Indices
			get { return null; }
		}

		/// <summary>
		/// Returns the database structure
		/// </summary>
		public DatabaseInfo DbInfo
		{
			get { return DataModelDocument.DataModel.DbInfo; }
		}

        /// <summary>
        /// Returns the selected cache info, if any
        /// </summary>
        public EntityCacheInfo SelectedCacheInfo
        {
            // data model diagram does not have cache info
            get { return null; }
        }

        public TreeNodeCollection EntityNodeCollection
        {
            // data model diagram does not have an entity tree
            get { return null; }
        }

		#endregion

		#region Implementation

		/// <summary>
		/// Hooks up the event handlers of the document and the view
		/// </summary>
		private void AddDelegates()
		{
			// The data model diagram should call document_RelationshipAdding() when a new relationship has 
			// been drawn
			DataModelDocument.RelationshipAdding += docment_RelationshipAdding;

			// The data model diagram should call this.DiagramViewDataModel_ObjectDoubleClicked() when an object is double clicked.
			ObjectDoubleClicked += DiagramViewDataModel_ObjectDoubleClicked;

			ObjectContextClicked += DiagramViewDataModel_ObjectContextClicked;

			DragDrop += DiagramViewDataModel_DragDrop;
		}

        private void DiagramViewDataModel_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent(typeof(DatabaseTableInfoList).FullName, false))
                {
                    // The drop point in document coordinates is used only when exactly one table
                    // is dropped; several tables are placed by auto layout instead.
                    PointF ptf = GetAbsolutePoint(e);

                    DatabaseTableInfoList Selections = (DatabaseTableInfoList)e.Data.
                                           GetData(typeof(DatabaseTableInfoList).FullName);

                    // An empty selection changes nothing, not even the model's connection.
                    if (Selections.Count == 0)
                        return;

                    // The first drop into a model with no connection adopts a copy of the source's
                    // connection. Later drops keep the existing connection, even if the tables
                    // come from elsewhere.
                    if (DataModelDocument.DataModel.DbInfo == null)
                        DataModelDocument.DataModel.DbInfo = Selections.DbInfo.Clone() as DatabaseInfo;

                    AddTables(Selections);

                    // single table should get dropped exactly where it was dropped
                    // drop operation was called with a table from fields tree
                    if (Selections.Count == 1)
                    {
                        // The node is looked up by the table name passed through MakeValidName, so
                        // the document must name nodes the same way. If the found node is not a
                        // DataModelObjectNode, the cast throws and the catch below reports it.
                        GoObject node = (DataModelObjectNode)Document.FindNode(Selections[0].Name.MakeValidName());
                        node.Top = ptf.Y;
                        node.Left = ptf.X;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(this, ex);
            }
        }

        public void AddTables(DatabaseTableInfoList tableInfoList)
        {
            ModelReverseEngineer Mre = new ModelReverseEngineer(tableInfoList.DbInfo);

            // finalize the model with the importing the info
            Mre.ReverseEngineer(DataModelDocument.DataModel, tableInfoList);
            
            // The document is rebuilt from the updated model before any layout, so auto layout
            // works on the new nodes.
            DataModelDocument.RefreshDocument(this);

            // if more than one table, auto layout
            if (tableInfoList.Count > 1)
                AutoLayout();
        }

        private void DiagramViewDataModel_ObjectContextClicked(object sender, GoObjectEventArgs e)
		{
			// get the top-level object that was right-clicked
			// and its selected child object
			GoObject GoObject = e.GoObject.TopLevelObject;
			// The parent of the clicked part, not the part itself, is what gets tested as the
			// element node.
			GoObject ParentObject = e.GoObject.Parent;

			if (GoObject is DataModelObjectNode || GoObject is DataModelRelationshipLink)
			{
				_SelectedObject = GoObject;
				if (ParentObject is DataModelElementNode)
					_SelectedSubObject = ParentObject;
				else
					_SelectedSubObject = null;
			}
			else
			{
				// A right-click on anything else clears the selection, so the edit and delete
				// commands then do nothing.
				_SelectedObject = null;
				_SelectedSubObject = null;
			}
		}

		/// <summary>
		/// In response to <see cref="DiagramViewDataModel.ObjectDoubleClicked"/>
		/// this finds the link or node double clicked, based on pick point
		/// and brings up appropriate editors
		/// </summary>
		/// <param name="sender">The object that fired the event.</param>
		/// <param name="e">A <see cref="GoObjectEventArgs"/> that contains the event data.</param>
		private void DiagramViewDataModel_ObjectDoubleClicked(object sender, GoObjectEventArgs e)
		{
			try
			{
				// Only a left-button double-click opens the editor.
				if ((e.Buttons & MouseButtons.Left) != MouseButtons.Left)
					return;

				// Double-clicking a table node does nothing here; only relationship links are
				// edited.
				if (!(e.GoObject.TopLevelObject is DataModelRelationshipLink))
					return;

				DataModelRelationshipLink DMRL = (DataModelRelationshipLink) e.GoObject.TopLevelObject;
				EditRelationship(DMRL);
			}
			catch (Exception Ex)
			{
				InfoBox.ShowError(this, Ex);
			}
		}

		/// <summary>
		/// Called from the UI to edit the properties of a relationship
		/// </summary>
		public void EditRelationship()
		{
			if (SelectedLink == null)
				return;

			EditRelationship(SelectedLink);
		}

		/// <summary>
		/// Called from the UI to delete a relationship
		/// </summary>
		public void DeleteRelationship()
		{
			if (SelectedLink == null)
				return;

			DataModelDocument.RemoveRelationship(SelectedLink);
		}
        
		/// <summary>
		/// Called from the UI to delete an element
		/// </summary>
		public void DeleteElement()
		{
			if (SelectedColumn == null)
				return;

			// SelectedColumn is non-null only when _SelectedSubObject is a DataModelElementNode,
			// so this cast cannot fail.
			DataModelDocument.RemoveElement((DataModelElementNode)_SelectedSubObject);
		}

		/// <summary>
		/// Called from the UI to delete a table
		/// </summary>
		public void DeleteTable()
		{
			if (SelectedTable == null)
				return;

			// SelectedTable is non-null only when _SelectedObject is a DataModelObjectNode, so
			// this cast cannot fail.
			DataModelDocument.RemoveObject((DataModelObjectNode)_SelectedObject);
		}

		/// <summary>
		/// Called from the UI to refresh a  table
		/// </summary>
		public void RefreshTable()
		{
			try
			{
				// refreshing an empty table will simply return
				if (DataModelDocument.DataModel == null || DataModelDocument.DataModel.DbInfo == null || SelectedTable == null)
					return;

				ModelReverseEngineer Mre = new ModelReverseEngineer(DataModelDocument.DataModel.DbInfo);
				TableInfoList TIL = new TableInfoList();
				DataModelObjectNode DMON = (DataModelObjectNode)_SelectedObject;
				TableInfo TI = new TableInfo(DMON.Meta.TableName, DMON.Meta.TableSchema)
				{
					TableType = DMON.Meta.IsView ? TableObjectTypes.View : TableObjectTypes.Table
				};
				TIL.Add(TI);

				// The table is checked against the live database first. If it is missing, the user
				// is told and the model is left unchanged.
				if (!DataModelDocument.DataModel.DbInfo.GetProvider().DoesTableExist(DataModelDocument.DataModel.DbInfo, TIL[0]))
				{
					InfoBox.ShowMessage(string.Format(Localizable.Messages.TableP0DoesNotExist.Text, DMON.Meta.TableName));
					return;
				}

				// make sure the added table really exists and everything goes well
				Mre.ReverseEngineer(DataModelDocument.DataModel, TIL);

				DataModelDocument.RefreshDocument(this);
			}
			catch (Exception Ex)
			{
				InfoBox.ShowError(this, Ex);
			}
		}

		/// <summary>
		/// Brings up the relationship editor on a link
		/// </summary>
		/// <param name="link">The link to be edited</param>
		protected void EditRelationship(DataModelRelationshipLink link)
		{
			// get the position of the relationship to be edited
			int Index = DataModelDocument.DataModel.Relationships.IndexOf(link.Relationship);
			// The position is taken before the dialog so the edited relationship replaces the
			// original in place. This requires the link's relationship to be in the model's list.
			FormRelationshipFieldEditorWPF F = new FormRelationshipFieldEditorWPF(DataModelDocument.DataModel, link.Relationship);
			F.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

			if (F.ShowDialog() != true)
				return;

			// store the  result and update the link
			DataModelDocument.DataModel.Relationships[Index] = F.Relationship;
			link.Refresh();
		}

		/// <summary>
		/// In response to <see cref="DiagramDocumentDataModel.RelationshipAdding"/>
		/// this ensures that the created relatonship is valid
		/// </summary>
		/// <param name="sender">The object that fire the event.</param>
		/// <param name="e">A <see cref="RelationshipAddingEventArgs"/> that contains the event data.</param>
		private void docment_RelationshipAdding(object sender, RelationshipAddingEventArgs e)
		{
            // The circular check runs before the editor opens, so such a link is refused without a
            // dialog. Setting Cancel stops the document from adding the link.
            if (DataModelDocument.CreatesCircularDependency(e.Relationship))
			{
				InfoBox.Show(Localizable.Messages.ThisRelationshipCannotBeAddedBecauseItWouldCreateACircularDependency.Text);
				e.Cancel = true;
				return;
			}

			// Containment mode produces containment relationships; every other mode produces
			// foreign keys.
			e.Relationship.RelationshipType = LinkMode == LinkMode.Containment
												? RelationshipType.Containment
												: RelationshipType.ForeignKey;
			FormRelationshipFieldEditorWPF F = new FormRelationshipFieldEditorWPF(DataModelDocument.DataModel, e.Relationship);
			if (F.ShowDialog() != true)
			{
				e.Cancel = true;
				return;
			}

			// The relationship enters the model only after the editor is confirmed. A cancelled
			// editor leaves the model untouched.
			DataModelDocument.DataModel.Relationships.Add(F.Relationship);
		}
       
		public void ReverseEngineerDataModel()
		{
			ReverseEngineerDataModel(false);
		}

		/// <summary>
		/// Called from the UI
		/// </summary>
		public void ReverseEngineerDataModel(bool selectAllByDefault)
		{
			try
			{
				FormReverseEngg F = new FormReverseEngg
				{
					SelectedByDefault = selectAllByDefault,
					DataModel = DataModelDocument.DataModel,
					StartPosition = FormStartPosition.CenterParent
				};
				F.ShowDialog(this);
				// Only a confirmed dialog rebuilds the diagram from the model.
				if (F.DialogResult != DialogResult.OK)
					return;

				DataModelDocument.RefreshDocument(this);
			}
			catch (Exception E)
			{
				InfoBox.ShowError(this, E);
			}
		}

		/// <summary>
		/// Called from the UI
		/// </summary>
		public void RefreshDataModel()
		{
			try
			{
				// refreshing an empty doc will simply return
				if (DataModelDocument.DataModel == null || DataModelDocument.DataModel.DbInfo == null)
					return;

				ModelReverseEngineer Mre = new ModelReverseEngineer(DataModelDocument.DataModel.DbInfo);
				// With no table list, every table already in the model is reverse engineered again
				// from the database.
				Mre.ReverseEngineer(DataModelDocument.DataModel);

				DataModelDocument.RefreshDocument(this);
			}
			catch (Exception E)
			{
				InfoBox.ShowError(E);
			}
		}

		/// <summary>
		///  Remove all tables-nodes and relationships from the diagram and the data model.
		/// </summary>
		public void ClearDataModel()
		{
			// Remove all the diagram nodes and relationship links	
			Document.Clear();

			// Remove all the relationships from the data model
			DataModelDocument.DataModel.Relationships.Clear();
			// The view document is cleared first, then the model's relationships and objects, so
			// no node is left pointing at removed metadata.
			DataModelDocument.DataModel.MetaObjects.Clear();
		}

		/// <summary>
		/// Called from the UI
		/// </summary>
		public void ChangeDbInfo()
		{
			DbDataModel Dm = DataModelDocument.DataModel;
			if (Dm == null)
				return;

			FormConnectionCollWPF F = new FormConnectionCollWPF
			{
				AskForDatabaseName = true,
				DataProviderTypeFilter = Common.GetFilterForSupportedProviders()
			};
			F.LoadDataSourcesFromRepository();

			// An empty DataSource name marks a model that stores its connection details itself;
			// these are shown as an unnamed instance. A named source that no longer exists throws
			// CPException. The name is then dropped and the stored details are used instead.
			if (Dm.DbInfo != null)
			{
				// for backwards compatibility: earlier, the data model diagram used
				// to reference the database directly
				if (string.IsNullOrEmpty(Dm.DbInfo.DataSource))
					F.CurrentInstance = new Selmerel.Persistence.DataSource(Dm.DbInfo);
				else
				{
					try
					{
						F.DataSourceName = Dm.DbInfo.DataSource; // will throw error if a data source by that name does not exist
					}
					catch (CPException)
					{
						Dm.DbInfo.DataSource = string.Empty;
						F.CurrentInstance = new Selmerel.Persistence.DataSource(Dm.DbInfo);
					}
				}
			}
			else
				F.CurrentInstance = new Selmerel.Persistence.DataSource(new DatabaseInfo());
			F.ShowSchema = false;
			F.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;

			F.MruTag = DefaultManager.ConnectionMru;

			if (F.ShowDialog() != true)
				return;

			// Only a confirmed dialog replaces the connection. The diagram is not refreshed here;
			// later refreshes use the new connection.
			Dm.DbInfo = F.CurrentInstance.DatabaseInfo;
		}

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataModelDiagram
            // 
            this.Name = "DataModelDiagram";
            this.Size = new System.Drawing.Size(615, 579);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
