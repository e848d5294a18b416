/*
 * Provides a dialog control for creating or editing one relationship between two meta objects of a
 * data model. The relationship has a parent object, a child object, a name, a cardinality and a
 * grid of paired parent and child element names. Assigning WorkingObject keeps the passed
 * relationship as the original and builds a separate working object, which the controls read and
 * change. On OK, the grid rows are copied into the field list, the working object is verified, and
 * it is either added to the model after a circular-dependency check or put in place of the
 * original. The _IsLoadTime flag is raised while controls are filled from code so that the change
 * handlers ignore those events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.WindowsControls;


namespace Selmerel.DataModelUI
{
	
	public class RelationshipEditor : OKCancelDialogControl
	{
		#region Private variables
		/// <summary>
		/// Raised while combos and the grid are filled from code. Handlers that test it return
		/// early, so programmatic selections are not written back into the working relationship.
		/// </summary>
		private bool _IsLoadTime;
		
		/// <summary>
		/// The relationship as it was handed in. Replace in ProcessExistingRelationship and the
		/// Cancel handler both refer to it.
		/// </summary>
		private VerifiableBase _OriginalObject;
		/// <summary>
		/// The object the controls edit. It reaches the model only through the OK path.
		/// </summary>
		private VerifiableBase _WorkingObject;
		
		private System.Windows.Forms.GroupBox groupBoxLine;
		private System.Windows.Forms.Label labelSecondObj;
		private System.Windows.Forms.ComboBox comboBoxChildObject;
		private System.Windows.Forms.Label labelPrimaryObj;
		private System.Windows.Forms.ComboBox comboBoxParentObject;
		private System.Windows.Forms.ToolStrip toolStripFieldCommands;
		private System.Windows.Forms.ToolStripLabel labelFieldHeader;
		private System.Windows.Forms.ToolStripButton deleteToolStripButton;
		private System.Windows.Forms.ToolStripButton newToolStripButton;
		private SelmerelDataGridView dataGridViewRelationshipView;
		private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelFields;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxRelationshipName;
        private EnumComboBox comboBoxCardinality;
        private System.Windows.Forms.Label labelCardinality;
        private System.Windows.Forms.DataGridViewComboBoxColumn POCol;
        private System.Windows.Forms.DataGridViewComboBoxColumn ROCol;
        private System.Windows.Forms.Label labelRelationship;
        
        private System.Windows.Forms.ComboBox comboBoxRelationship;
        
        /// <summary>
        /// Source of the relationship list and of the meta objects offered in both object combos
        /// and in the grid column lists.
        /// </summary>
        private DbDataModel _DataModel;
        /// <summary>
        /// Chooses between adding and replacing on OK. LoadRelation also uses it to decide whether
        /// the parent and child combos stay editable.
        /// </summary>
        private bool _IsNew;

        [Browsable(false)]
        public VerifiableBase OriginalObject
		{
			get { return _OriginalObject; }		   
		}

		/// <summary>
		/// Reads as null when the working object is not a DbRelationship.
		/// </summary>
		[Browsable(false)]
		public IDbRelationship WorkingObject
		{
			get { return _WorkingObject as DbRelationship; }
			
			// A null value is ignored and the current original and working objects are kept.
			// Otherwise the value becomes the original, and a second object is built from it:
			// through Clone when the type offers it, or else by writing it to XML and reading it
			// back.
			set
			{
				if (value == null)
				{
					return;
				}
				_OriginalObject = (VerifiableBase) value;

				if (value is ICloneable)
				{
					//  Use the cloning mechanism if one is present
					_WorkingObject = (VerifiableBase) ((ICloneable) value).Clone();
				}
				else
				{
					//  Use the XML Serializer to do the cloning
					string xmlContent = XmlConverter.ClassObjectToXml(value);
					_WorkingObject = (VerifiableBase) XmlConverter.XmlToClassObject(xmlContent, value.GetType());
				}
			}
		}

		/// <summary>
		/// Exposes the base class OK button to the hosting form.
		/// </summary>
		public BitmapButton buttonOK
		{
			get { return bitmapButtonOK; }
		}

		/// <summary>
		/// Exposes the base class Cancel button to the hosting form.
		/// </summary>
		public BitmapButton buttonCancel
		{
			get { return bitmapButtonCancel; }
		}

		/// <summary>
		/// Copies the grid rows into the working relationship's Fields. It must run before
		/// verification, so the verifier sees the rows currently on screen.
		/// </summary>
		public void PreProcessOK()
		{
			UpdateFieldList();
		}

		/// <summary>
		/// Commits the working object. Each path sets the parent form's DialogResult back to None
		/// on failure, and bitmapButtonOK_Click reads that to keep the dialog open.
		/// </summary>
		public void PostProcessOK()
		{
			if (IsNew)
			{
				ProcessNewRelationship();
			}
			else
			{
				ProcessExistingRelationship();
			}
		}

		/// <summary>
		/// Swaps the original for the working object in the model's list. A DbModelException is
		/// shown to the user and turns into a false result.
		/// </summary>
		private bool ProcessExistingRelationship()
		{
			try
			{
				((DbRelationshipList) DataModel.Relationships).Replace((DbRelationship) OriginalObject, (DbRelationship) WorkingObject);
			}
			catch (DbModelException dmx)
			{
				InfoBox.ShowError(dmx);
				if (ParentForm != null)
				{
					ParentForm.DialogResult = DialogResult.None;
				}
				return false;
			}
			return true;
		}

		private bool ProcessNewRelationship()
		{
			return AddRelationship((DbRelationship) WorkingObject);
		}

		/// <summary>
		/// Runs the circular-dependency check before adding, so a relationship that fails it is
		/// never put into the list.
		/// </summary>
		private bool AddRelationship(DbRelationship relationship)
		{
			try
			{
				var modelVerifier = new ModelVerifier();
				if (modelVerifier.CausesCircularDependency(DataModel, relationship))
				{
					InfoBox.ShowValidation(Localizable.Messages.AddingThisRelationshipWillResultInCircularDependency.Text);
					if (ParentForm != null)
					{
						ParentForm.DialogResult = DialogResult.None;
					}
					return false;
				}
				else
				{
					((DbRelationshipList) DataModel.Relationships).Add(relationship);
				}
			}
			catch (DbModelException dmx)
			{
				InfoBox.ShowError(dmx);
				if (ParentForm != null)
				{
					ParentForm.DialogResult = DialogResult.None;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The setter casts to DbDataModel. A non-null value of another IDataModel type throws
		/// here.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IDataModel DataModel
		{
			get { return _DataModel; }
			set
			{
				_DataModel = (DbDataModel)value;
				if (value != null)
				{
					PopulateRelationshipCombo();
				}
			}
		}

		public bool IsNew
		{
			get { return _IsNew; }
			set { _IsNew = value; }
		}

		/// <summary>
		/// Reused by PerformVerification, which creates it on first use and clears its messages
		/// before each run.
		/// </summary>
		public VerificationContext Context;

		#endregion

		#region Constructors etc.

		/// <summary>
		/// In design mode only InitializeComponent runs. At runtime the handlers are wired, the
		/// grid is made editable, the columns are rebuilt and the cardinality list is filled, all
		/// with the load flag raised.
		/// </summary>
		public RelationshipEditor()
		{

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if (DesignMode)
			{
				return;
			}
			AddDelegates();
			comboBoxRelationship.Enabled = false;
			_IsLoadTime = true;
            // The designer marks the grid ReadOnly, and this line overrides that so cells can be
            // edited.
            dataGridViewRelationshipView.ReadOnly = false;
            dataGridViewRelationshipView.AllowUserToDeleteRows = true;

			BuildGrid();
			PopulateCardinalityCombo();
			_IsLoadTime = false;
		}
		#endregion
        
        /// <summary>
        /// Lists every RelationshipCardinality value and preselects OneToMany for a relationship
        /// that sets nothing else.
        /// </summary>
        private void PopulateCardinalityCombo()
        {
            if (DesignMode)
            {
                return;
            }
            comboBoxCardinality.EnumType = typeof(RelationshipCardinality);
            comboBoxCardinality.CurrentEnumValue = RelationshipCardinality.OneToMany;
        }
        
        
        /// <summary>
        /// Entry 0 is always the localized "new" item, followed by each relationship's ParentAlias.
        /// Index 0 is selected while the flag is up, so the selection handler does not create a
        /// relationship yet.
        /// </summary>
        private void PopulateRelationshipCombo()
        {
            _IsLoadTime = true;
            comboBoxRelationship.Items.Clear();
            comboBoxRelationship.Items.Add(Selmerel.Localization.Localizable.Strings.NewWithLtGt);
            foreach (IRelationship relationship in _DataModel.Relationships)
            {
                comboBoxRelationship.Items.Add(relationship.ParentAlias);
            }
            comboBoxRelationship.SelectedIndex = 0;
            _IsLoadTime = false;
        }

		/// <summary>
		/// Both combos hold the same DbMetaObject instances and show their Name. Text is blanked so
		/// nothing appears chosen until LoadRelation sets SelectedItem.
		/// </summary>
		private void PopulateMetaObjectsCombo()
		{
			comboBoxParentObject.Items.Clear();
			comboBoxChildObject.Items.Clear();

			foreach (DbMetaObject metaObject in _DataModel.MetaObjects)
			{
				comboBoxParentObject.Items.Add(metaObject);
				comboBoxChildObject.Items.Add(metaObject);
			}

			comboBoxParentObject.DisplayMember = "Name";     
			comboBoxParentObject.Text = string.Empty;         
			comboBoxChildObject.DisplayMember = "Name";    
			comboBoxChildObject.Text = string.Empty;         
		}

		/// <summary>
		/// Replaces the grid's columns with two combo columns. Index 0 is the parent column and
		/// index 1 the child column, and FillParentObjectComboBox, FillChildObjectComboBox and
		/// UpdateFieldList rely on those positions.
		/// </summary>
		private void BuildGrid()
		{
			// this will be the parent object
			dataGridViewRelationshipView.Columns.Clear();
			DataGridViewComboBoxColumn col = new DataGridViewComboBoxColumn();
			col.DisplayMember = "Name";
			col.Name = "Parent Field";
			col.SortMode = DataGridViewColumnSortMode.Automatic;
			dataGridViewRelationshipView.Columns.Add(col);

			// here comes the child object...
			col = new DataGridViewComboBoxColumn();
			col.DisplayMember = "Name";
			col.Name = "Child Field";
			col.SortMode = DataGridViewColumnSortMode.Automatic;
			dataGridViewRelationshipView.Columns.Add(col);
		}

        /// <summary>
        /// Wired only at runtime, after InitializeComponent. The cardinality handler is wired in
        /// the designer code instead.
        /// </summary>
        private void AddDelegates()
        {
            comboBoxRelationship.SelectedIndexChanged +=new System.EventHandler(comboBoxRelationship_SelectedIndexChanged);
            this.comboBoxChildObject.Enter += new System.EventHandler(this.comboBoxChildObject_Enter);
            this.comboBoxParentObject.SelectedIndexChanged += new System.EventHandler(this.comboBoxParentObject_SelectedIndexChanged);
            this.comboBoxChildObject.SelectedIndexChanged += new System.EventHandler(this.comboBoxChildObject_SelectedIndexChanged);
            this.textBoxRelationshipName.TextChanged += new System.EventHandler(this.txtRelName_TextChanged);
            this.Load += new System.EventHandler(this.RelationshipEditor_Load);
            this.newToolStripButton.Click += new System.EventHandler(this.newToolStripButton_Click);
            this.deleteToolStripButton.Click += new System.EventHandler(this.deleteToolStripButton_Click);
            dataGridViewRelationshipView.UserDeletingRow += new DataGridViewRowCancelEventHandler(dataGridViewRelationshipView_UserDeletingRow);
            dataGridViewRelationshipView.CellLeave +=new DataGridViewCellEventHandler(dataGridViewRelationshipView_CellLeave);

        }

	
       /// <summary>
       /// When the cell holds no string yet, it takes the value shown in its editor. This keeps a
       /// combo choice that was not committed, because UpdateFieldList reads only Value.
       /// </summary>
       void dataGridViewRelationshipView_CellLeave(object sender, DataGridViewCellEventArgs e)
	    {
		    if(_IsLoadTime)
		    {
		        return;
		    }
		    var cell = dataGridViewRelationshipView[e.ColumnIndex,e.RowIndex];
		    if(cell.Value == null || string.IsNullOrEmpty(cell.Value as string))
		    {
		        cell.Value = cell.EditedFormattedValue;
            }
	    }
       
        /// <summary>
        /// Asks for confirmation, then removes the selected row itself.
        /// </summary>
        void dataGridViewRelationshipView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            DeleteRelationship();
        }

        private void RelationshipEditor_Load(object sender, System.EventArgs e)
        {
            this.comboBoxParentObject.Focus();
        }

        /// <summary>
        /// The "new" entry yields a fresh DbRelationship. Any other text is looked up as a
        /// relationship name, and text that is not found leaves WorkingObject unchanged. Assigning
        /// WorkingObject goes through its setter, so the chosen relationship is copied before it is
        /// edited.
        /// </summary>
        private void comboBoxRelationship_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsLoadTime || comboBoxRelationship.SelectedIndex < 0)
            {
                return;
            }
            string relationshipText = Convert.ToString(comboBoxRelationship.SelectedItem);

            if (relationshipText == Selmerel.Localization.Localizable.Strings.NewWithLtGt)
            {
                WorkingObject = new DbRelationship();
            }
            else
            {
                if (_DataModel.Relationships.Contains(relationshipText))
                {
                    WorkingObject = _DataModel.Relationships[relationshipText];
                }
            }
        }

		/// <summary>
		/// Enables or disables the editing controls as one group.
		/// </summary>
		private void EnableControls(bool enable)
		{
			bool result = enable;
            newToolStripButton.Enabled = deleteToolStripButton.Enabled =
			dataGridViewRelationshipView.Enabled = comboBoxChildObject.Enabled =
			comboBoxParentObject.Enabled = textBoxRelationshipName.Enabled = result;
		}

		/// <summary>
		/// Loads the working relationship into the controls, or blanks them when there is none.
		/// </summary>
		protected void RefreshInstance()
		{
			EnableControls(WorkingObject != null);
			if (WorkingObject != null)
			{
				LoadRelation();
			}
			else
			{
				Clear();
			}
		}

		/// <summary>
		/// Blanks the visible fields and grid rows only. The working relationship keeps its data.
		/// </summary>
		public void Clear()
		{
			textBoxRelationshipName.Text = string.Empty;
			comboBoxChildObject.Text = string.Empty;
			comboBoxParentObject.Text = string.Empty;
		    dataGridViewRelationshipView.Rows.Clear();
		}

		/// <summary>
		/// Fills every control from the working relationship with the load flag raised, so none of
		/// the handlers write back during the fill.
		/// </summary>
		private void LoadRelation()
		{
			_IsLoadTime = true;
		    string relationshipName = ((DbRelationship) WorkingObject).ParentAlias;
            // FindString matches a case-insensitive prefix. For example, alias "Order" would
            // select a listed "OrderLine" that comes first. A miss gives -1, which falls back to
            // entry 0, the "new" item.
            int index = comboBoxRelationship.FindString(relationshipName);
            comboBoxRelationship.SelectedIndex = index == -1 ? 0 : index;
            
			PopulateMetaObjectsCombo();
			textBoxRelationshipName.Text = ((DbRelationship) WorkingObject).ParentAlias;
			
            if (_DataModel.MetaObjects.Contains(WorkingObject.ChildObjectName))
			{
				comboBoxChildObject.SelectedItem = _DataModel.MetaObjects[WorkingObject.ChildObjectName];
			}
			else
			{
                comboBoxChildObject.SelectedItem = null;
            }
            
            // The parent and child objects can be changed only while creating a relationship. An
            // existing one keeps its ends.
            comboBoxChildObject.Enabled = _IsNew;
            if (_DataModel.MetaObjects.Contains(WorkingObject.ParentObjectName))
			{
				comboBoxParentObject.SelectedItem = _DataModel.MetaObjects[WorkingObject.ParentObjectName];
			}
			else
			{
                comboBoxParentObject.SelectedItem = null;
            }

            comboBoxParentObject.Enabled = _IsNew;
            // Selects the item whose text equals the enum's description. If no item matches,
            // IndexOf gives -1 and the selection is cleared.
            comboBoxCardinality.SelectedIndex = comboBoxCardinality.Items.IndexOf(
                 EnumProcessor.GetDescription(typeof(RelationshipCardinality), WorkingObject.Cardinality));
            
            FillGrid();
            
            _IsLoadTime = false;
		}

		/// <summary>
		/// Rebinds both column lists to the current objects' elements, then adds one row per field,
		/// in field order, holding the parent and child element names.
		/// </summary>
		private void FillGrid()
		{
			_IsLoadTime = true;
			dataGridViewRelationshipView.Rows.Clear();
		    FillParentObjectComboBox();
		    FillChildObjectComboBox();
            
			foreach (DbRelationshipField field in WorkingObject.Fields)
			{
                dataGridViewRelationshipView.Rows.Add(field.ParentElementName, field.ChildElementName);
            }
			_IsLoadTime = false;
		}

		/// <summary>
		/// Clearing DataSource first drops the previous object's list. With a child name set, the
		/// column is bound to that meta object's Elements, with Name as both display and value, so
		/// cell values are element names. With no child name, the column keeps no list.
		/// </summary>
		private void FillChildObjectComboBox()
		{
            _IsLoadTime = true;
            DataGridViewComboBoxColumn cbCell = dataGridViewRelationshipView.Columns[1] as DataGridViewComboBoxColumn;
            cbCell.DataSource = null;
            if (!string.IsNullOrEmpty(WorkingObject.ChildObjectName))
            {
                cbCell.DataSource = _DataModel.MetaObjects[WorkingObject.ChildObjectName].Elements;
                cbCell.DisplayMember = "Name";
                cbCell.ValueMember = "Name";
            }
            _IsLoadTime = false;
		}
		

		/// <summary>
		/// Same as the child version but for column 0 and the parent object's elements.
		/// </summary>
		private void FillParentObjectComboBox()
		{
            _IsLoadTime = true;
            DataGridViewComboBoxColumn cbCell = dataGridViewRelationshipView.Columns[0] as DataGridViewComboBoxColumn;
            cbCell.DataSource = null;
            if (!string.IsNullOrEmpty(WorkingObject.ParentObjectName))
            {
                cbCell.DataSource = _DataModel.MetaObjects[WorkingObject.ParentObjectName].Elements;
                cbCell.DisplayMember = "Name";
                cbCell.ValueMember = "Name";
            }
			_IsLoadTime = false;
		}


		/// <summary>
		/// Rebuilds Fields from the grid rows in order. The scan stops at the first row whose
		/// parent or child value is null, and later rows are dropped. For example, rows (A,B),
		/// (null,C), (D,E) leave only A-B in Fields.
		/// </summary>
		private void UpdateFieldList()
		{
			if (WorkingObject == null)
			{
				return;
			}
			WorkingObject.Fields.Clear();
			foreach (DataGridViewRow row in dataGridViewRelationshipView.Rows)
			{
				DbRelationshipField field = new DbRelationshipField();
				if (row.Cells[0] == null || row.Cells[1] == null)
				{
					break;
				}
				if (row.Cells[0].Value == null)
				{
                    break;
				}
				if (row.Cells[1].Value == null)
				{
				    return;
				}
				field.ParentElementName = row.Cells[0].Value.ToString();
				field.ChildElementName = row.Cells[1].Value.ToString();
				WorkingObject.Fields.Add(field);
			}
		}


		#region Control Events

		/// <summary>
		/// Writes ParentAlias on every text change, including changes made from code by
		/// LoadRelation and by the parent selection handler.
		/// </summary>
		private void txtRelName_TextChanged(object sender, System.EventArgs e)
		{
			((DbRelationship) WorkingObject).ParentAlias = textBoxRelationshipName.Text;
		}

		/// <summary>
		/// Records the chosen parent and its table, copies its name into the name box (which
		/// updates ParentAlias through TextChanged), then empties Fields and refills the grid so
		/// column 0 lists the new parent's elements.
		/// </summary>
		private void comboBoxParentObject_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_IsLoadTime || string.IsNullOrEmpty(comboBoxParentObject.Text))
			{
				return;
			}
			DbRelationship dbRelationship = (DbRelationship) WorkingObject;
			dbRelationship.ParentObjectName = comboBoxParentObject.Text;
			DbMetaObject dbMetaObject = _DataModel.MetaObjects[comboBoxParentObject.Text];
			dbRelationship.ParentSchema = dbMetaObject.TableName;
			dbRelationship.ParentTableName = dbMetaObject.TableName;
		    textBoxRelationshipName.Text = comboBoxParentObject.Text;
            WorkingObject.Fields.Clear();
			FillGrid();
		}

		/// <summary>
		/// Mirrors the parent handler for the child side. Existing field pairs are discarded
		/// because their child element names belong to the old object.
		/// </summary>
		private void comboBoxChildObject_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_IsLoadTime || string.IsNullOrEmpty(comboBoxChildObject.Text))
			{
				return;
			}
			DbRelationship dbRelationship = (DbRelationship) WorkingObject;
			DbMetaObject dbMetaObject = _DataModel.MetaObjects[comboBoxChildObject.Text];
			dbRelationship.ChildSchema = dbMetaObject.TableName;
			dbRelationship.ChildTableName = dbMetaObject.TableName;
			((DbRelationship) WorkingObject).ChildObjectName = comboBoxChildObject.Text;
            WorkingObject.Fields.Clear();
			FillGrid();
		}


		/// <summary>
		/// Rebuilds the list from names of all meta objects except the current parent, so the
		/// parent cannot also be chosen as the child. With no working relationship, every object is
		/// listed.
		/// </summary>
		private void comboBoxChildObject_Enter(object sender, System.EventArgs e)
		{
			comboBoxChildObject.Items.Clear();
			foreach (IMetaObject mo in _DataModel.MetaObjects)
			{
				if(WorkingObject == null || !mo.Name.Equals(WorkingObject.ParentObjectName))
				{
					comboBoxChildObject.Items.Add(mo.Name);
				}
			}
		}

		/// <summary>
		/// A row is added only when both objects are set, since before that the columns have no
		/// element lists to choose from.
		/// </summary>
		private void newToolStripButton_Click(object sender, System.EventArgs e)
		{
			if (!string.IsNullOrEmpty(WorkingObject.ParentObjectName) &&
				!string.IsNullOrEmpty(WorkingObject.ChildObjectName))
			{
			    dataGridViewRelationshipView.Rows.Add();
            }
		}

		/// <summary>
		/// Acts only when a cell is selected, because DeleteRelationship reads SelectedCells[0].
		/// </summary>
		private void deleteToolStripButton_Click(object sender, System.EventArgs e)
		{
            if (dataGridViewRelationshipView.SelectedCells.Count > 0)
			{
				DeleteRelationship();
			}
		}

		/// <summary>
		/// Removes the row of the first selected cell after the user answers Yes. The grid has
		/// MultiSelect off, so there is at most one selected cell.
		/// </summary>
		private void DeleteRelationship()
		{
			if (InfoBox.ShowYesNo(Localizable.Messages.AreYouSureYouWantToDeleteTheRelationship.Text) == 
				DialogResult.Yes)
			{
				var rowIndex = dataGridViewRelationshipView.SelectedCells[0].RowIndex;
                dataGridViewRelationshipView.Rows.RemoveAt(rowIndex);
            }
        }

		/// <summary>
		/// Copies the chosen enum value into the working relationship, unless a fill is in progress
		/// or there is nothing to edit.
		/// </summary>
		private void comboBoxCardinality_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (_IsLoadTime || WorkingObject == null)
			{
				return;
			}
			((DbRelationship)WorkingObject).Cardinality = 
                ((RelationshipCardinality)comboBoxCardinality.CurrentEnumValue);
		}
		#endregion Control Events

		/// <summary>
		/// Marks the editor as creating and selects the "new" entry. Its selection handler then
		/// builds a fresh DbRelationship, unless a fill is in progress.
		/// </summary>
		public void InitializeWithNew()
		{
			_IsNew = true ;
			comboBoxRelationship.SelectedItem = Localizable.Strings.NewWithLtGt;
		}

		/// <summary>
		/// Shows only the first verification message and returns false when any exist. On success
		/// it sets DialogResult to OK.
		/// </summary>
		public bool PerformVerification()
		{
			if (Context == null)
			{
				Context = new VerificationContext();
			}
			Context.Messages.Clear();
			((VerifiableBase) WorkingObject).Verify(Context);
			if (Context.Messages.Count > 0)
			{
				InfoBox.ShowError(Context.Messages[0].Message);
				return false;
			}
			if (ParentForm != null)
			{
				ParentForm.DialogResult = DialogResult.OK;
			}
			return true;
		}
		#region Standard Button Event Handlers
		


		/// <summary>
		/// Passing the original back through the setter rebuilds the working object from it, so
		/// edits made so far are discarded.
		/// </summary>
		protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
		{
			WorkingObject = (IDbRelationship) OriginalObject;
			if (ParentForm != null)
			{
				ParentForm.DialogResult = DialogResult.Cancel;
				ParentForm.Close();
			}
		}
		
		/// <summary>
		/// Order matters here. Grid rows are copied first, and a failed check returns with the
		/// dialog still open. Otherwise DialogResult is set to OK and the commit runs. A commit
		/// failure resets DialogResult to None, which skips the Close.
		/// </summary>
		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			PreProcessOK();
			if (!PerformVerification())
			{
				return;
			}
			if (ParentForm != null)
			{
				ParentForm.DialogResult = DialogResult.OK;
			}
			PostProcessOK();
			if (ParentForm != null && ParentForm.DialogResult == DialogResult.OK)
			{
				ParentForm.Close();
			}
		}
		#endregion

        /// <summary>
        /// Base captions are set first, then each of this control's captions and tooltips comes
        /// from the localized resources.
        /// </summary>
        protected override void LocalizeStrings()
        {
          base.LocalizeStrings();
            POCol.HeaderText = Localizable.Controls.RelationshipEditor_POCol_HeaderText;
            POCol.ToolTipText = Localizable.Controls.RelationshipEditor_POCol_ToolTipText;
            ROCol.HeaderText = Localizable.Controls.RelationshipEditor_ROCol_HeaderText;
            ROCol.ToolTipText = Localizable.Controls.RelationshipEditor_ROCol_ToolTipText;
            toolStripFieldCommands.Text = Localizable.Controls.RelationshipEditor_toolStripFieldCommands_Text;
            labelFieldHeader.Text = Localizable.Controls.RelationshipEditor_labelFieldHeader_Text;
            deleteToolStripButton.Text = Localizable.Controls.RelationshipEditor_deleteToolStripButton_Text;
            deleteToolStripButton.ToolTipText = Localizable.Controls.RelationshipEditor_deleteToolStripButton_ToolTipText;
            newToolStripButton.Text = Localizable.Controls.RelationshipEditor_newToolStripButton_Text;
            newToolStripButton.ToolTipText = Localizable.Controls.RelationshipEditor_newToolStripButton_ToolTipText;
            labelCardinality.Text = Localizable.Controls.RelationshipEditor_labelCardinality_Text;
            labelName.Text = Localizable.Controls.RelationshipEditor_labelName_Text;
            labelPrimaryObj.Text = Localizable.Controls.RelationshipEditor_labelPrimaryObj_Text;
            labelSecondObj.Text = Localizable.Controls.RelationshipEditor_labelSecondObj_Text;
            labelRelationship.Text = Localizable.Controls.RelationshipEditor_labelRelationship_Text;

        }
        
		
		/// <summary>
		/// Holds designer-created components, which Dispose releases.
		/// </summary>
		private System.ComponentModel.IContainer components;

		
		#region Component Designer generated code
		/// <summary>
		/// Releases the component container when disposing, then lets the base class dispose the
		/// rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer-built layout. The grid's ReadOnly setting and its columns are changed again by
		/// the constructor and BuildGrid.
		/// </summary>
		private void InitializeComponent()
		{
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.groupBoxLine = new System.Windows.Forms.GroupBox();
            this.panelFields = new System.Windows.Forms.Panel();
            this.dataGridViewRelationshipView = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.POCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ROCol = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.toolStripFieldCommands = new System.Windows.Forms.ToolStrip();
            this.labelFieldHeader = new System.Windows.Forms.ToolStripLabel();
            this.deleteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.panelTop = new System.Windows.Forms.Panel();
            this.comboBoxCardinality = new Selmerel.WindowsControls.EnumComboBox();
            this.labelCardinality = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxRelationshipName = new System.Windows.Forms.TextBox();
            this.comboBoxParentObject = new System.Windows.Forms.ComboBox();
            this.labelPrimaryObj = new System.Windows.Forms.Label();
            this.comboBoxChildObject = new System.Windows.Forms.ComboBox();
            this.labelSecondObj = new System.Windows.Forms.Label();
            this.comboBoxRelationship = new System.Windows.Forms.ComboBox();
            this.labelRelationship = new System.Windows.Forms.Label();
            this.panelBotom.SuspendLayout();
            this.groupBoxLine.SuspendLayout();
            this.panelFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRelationshipView)).BeginInit();
            this.toolStripFieldCommands.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new System.Drawing.Point(782, 0);
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(875, 0);
            // 
            // panelBotom
            // 
            this.panelBotom.Location = new System.Drawing.Point(0, 491);
            this.panelBotom.Size = new System.Drawing.Size(968, 28);
            // 
            // panelBody
            // 
            this.panelBody.Size = new System.Drawing.Size(968, 491);
            // 
            // groupBoxLine
            // 
            this.groupBoxLine.Controls.Add(this.panelFields);
            this.groupBoxLine.Controls.Add(this.panelTop);
            this.groupBoxLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLine.Location = new System.Drawing.Point(0, 0);
            this.groupBoxLine.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxLine.Name = "groupBoxLine";
            this.groupBoxLine.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxLine.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.groupBoxLine.Size = new System.Drawing.Size(968, 491);
            this.groupBoxLine.TabIndex = 0;
            this.groupBoxLine.TabStop = false;
            // 
            // panelFields
            // 
            this.panelFields.Controls.Add(this.dataGridViewRelationshipView);
            this.panelFields.Controls.Add(this.toolStripFieldCommands);
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFields.Location = new System.Drawing.Point(4, 109);
            this.panelFields.Margin = new System.Windows.Forms.Padding(4);
            this.panelFields.Name = "panelFields";
            this.panelFields.Size = new System.Drawing.Size(960, 378);
            this.panelFields.TabIndex = 22;
            // 
            // dataGridViewRelationshipView
            // 
            this.dataGridViewRelationshipView.AllowUserToAddRows = false;
            this.dataGridViewRelationshipView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewRelationshipView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewRelationshipView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewRelationshipView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewRelationshipView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridViewRelationshipView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRelationshipView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewRelationshipView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewRelationshipView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.POCol,
            this.ROCol});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewRelationshipView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewRelationshipView.DisplayDeleteCommand = true;
            this.dataGridViewRelationshipView.DisplayNullValues = false;
            this.dataGridViewRelationshipView.DisplayRowNumbers = false;
            this.dataGridViewRelationshipView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewRelationshipView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridViewRelationshipView.Location = new System.Drawing.Point(0, 30);
            this.dataGridViewRelationshipView.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridViewRelationshipView.MRUTag = null;
            this.dataGridViewRelationshipView.MultiSelect = false;
            this.dataGridViewRelationshipView.Name = "dataGridViewRelationshipView";
            this.dataGridViewRelationshipView.ReadOnly = true;
            this.dataGridViewRelationshipView.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dataGridViewRelationshipView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewRelationshipView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewRelationshipView.RowHeadersVisible = false;
            this.dataGridViewRelationshipView.RowHeadersWidth = 38;
            this.dataGridViewRelationshipView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewRelationshipView.ShowCellToolTips = false;
            this.dataGridViewRelationshipView.Size = new System.Drawing.Size(960, 348);
            this.dataGridViewRelationshipView.TabIndex = 1;
            // 
            // POCol
            // 
            this.POCol.HeaderText = "Parent object columns";
            this.POCol.MaxDropDownItems = 64;
            this.POCol.Name = "POCol";
            this.POCol.ReadOnly = true;
            this.POCol.ToolTipText = "Parent object columns";
            // 
            // ROCol
            // 
            this.ROCol.HeaderText = "Child object columns";
            this.ROCol.Name = "ROCol";
            this.ROCol.ReadOnly = true;
            this.ROCol.ToolTipText = "child object columns";
            // 
            // toolStripFieldCommands
            // 
            this.toolStripFieldCommands.AutoSize = false;
            this.toolStripFieldCommands.CanOverflow = false;
            this.toolStripFieldCommands.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFieldCommands.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStripFieldCommands.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labelFieldHeader,
            this.deleteToolStripButton,
            this.newToolStripButton});
            this.toolStripFieldCommands.Location = new System.Drawing.Point(0, 0);
            this.toolStripFieldCommands.Name = "toolStripFieldCommands";
            this.toolStripFieldCommands.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripFieldCommands.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStripFieldCommands.Size = new System.Drawing.Size(960, 30);
            this.toolStripFieldCommands.TabIndex = 0;
            this.toolStripFieldCommands.Text = "Relation Field Management :";
            // 
            // labelFieldHeader
            // 
            this.labelFieldHeader.BackColor = System.Drawing.SystemColors.Control;
            this.labelFieldHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFieldHeader.Name = "labelFieldHeader";
            this.labelFieldHeader.Size = new System.Drawing.Size(151, 27);
            this.labelFieldHeader.Text = "Relationship Fields";
            // 
            // deleteToolStripButton
            // 
            this.deleteToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.deleteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteToolStripButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.deleteToolStripButton.Name = "deleteToolStripButton";
            this.deleteToolStripButton.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.deleteToolStripButton.Size = new System.Drawing.Size(23, 27);
            this.deleteToolStripButton.Text = "Delete";
            this.deleteToolStripButton.ToolTipText = "Delete";
            // 
            // newToolStripButton
            // 
            this.newToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.newToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Size = new System.Drawing.Size(23, 27);
            this.newToolStripButton.Text = "&New";
            this.newToolStripButton.ToolTipText = "Add";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.comboBoxCardinality);
            this.panelTop.Controls.Add(this.labelCardinality);
            this.panelTop.Controls.Add(this.labelName);
            this.panelTop.Controls.Add(this.textBoxRelationshipName);
            this.panelTop.Controls.Add(this.comboBoxParentObject);
            this.panelTop.Controls.Add(this.labelPrimaryObj);
            this.panelTop.Controls.Add(this.comboBoxChildObject);
            this.panelTop.Controls.Add(this.labelSecondObj);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(4, 19);
            this.panelTop.Margin = new System.Windows.Forms.Padding(4);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(960, 90);
            this.panelTop.TabIndex = 21;
            // 
            // comboBoxCardinality
            // 
            this.comboBoxCardinality.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxCardinality.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxCardinality.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCardinality.FormattingEnabled = true;
            this.comboBoxCardinality.Location = new System.Drawing.Point(628, 47);
            this.comboBoxCardinality.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxCardinality.Name = "comboBoxCardinality";
            this.comboBoxCardinality.Size = new System.Drawing.Size(313, 24);
            this.comboBoxCardinality.TabIndex = 7;
            this.comboBoxCardinality.SelectedIndexChanged += new System.EventHandler(this.comboBoxCardinality_SelectedIndexChanged);
            // 
            // labelCardinality
            // 
            this.labelCardinality.AutoEllipsis = true;
            this.labelCardinality.AutoSize = true;
            this.labelCardinality.Location = new System.Drawing.Point(488, 52);
            this.labelCardinality.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCardinality.Name = "labelCardinality";
            this.labelCardinality.Size = new System.Drawing.Size(78, 17);
            this.labelCardinality.TabIndex = 6;
            this.labelCardinality.Text = "Cardinality:";
            // 
            // labelName
            // 
            this.labelName.AutoEllipsis = true;
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(488, 17);
            this.labelName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(103, 17);
            this.labelName.TabIndex = 4;
            this.labelName.Text = "Relation name:";
            // 
            // textBoxRelationshipName
            // 
            this.textBoxRelationshipName.Location = new System.Drawing.Point(628, 12);
            this.textBoxRelationshipName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxRelationshipName.Name = "textBoxRelationshipName";
            this.textBoxRelationshipName.Size = new System.Drawing.Size(313, 22);
            this.textBoxRelationshipName.TabIndex = 5;
            // 
            // comboBoxParentObject
            // 
            this.comboBoxParentObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxParentObject.FormattingEnabled = true;
            this.comboBoxParentObject.Location = new System.Drawing.Point(148, 12);
            this.comboBoxParentObject.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxParentObject.Name = "comboBoxParentObject";
            this.comboBoxParentObject.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.comboBoxParentObject.Size = new System.Drawing.Size(313, 24);
            this.comboBoxParentObject.TabIndex = 1;
            // 
            // labelPrimaryObj
            // 
            this.labelPrimaryObj.AutoEllipsis = true;
            this.labelPrimaryObj.AutoSize = true;
            this.labelPrimaryObj.Location = new System.Drawing.Point(7, 17);
            this.labelPrimaryObj.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPrimaryObj.Name = "labelPrimaryObj";
            this.labelPrimaryObj.Size = new System.Drawing.Size(96, 17);
            this.labelPrimaryObj.TabIndex = 0;
            this.labelPrimaryObj.Text = "Parent object:";
            // 
            // comboBoxChildObject
            // 
            this.comboBoxChildObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChildObject.FormattingEnabled = true;
            this.comboBoxChildObject.Location = new System.Drawing.Point(148, 47);
            this.comboBoxChildObject.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxChildObject.Name = "comboBoxChildObject";
            this.comboBoxChildObject.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.comboBoxChildObject.Size = new System.Drawing.Size(313, 24);
            this.comboBoxChildObject.TabIndex = 3;
            // 
            // labelSecondObj
            // 
            this.labelSecondObj.AutoEllipsis = true;
            this.labelSecondObj.AutoSize = true;
            this.labelSecondObj.Location = new System.Drawing.Point(7, 52);
            this.labelSecondObj.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSecondObj.Name = "labelSecondObj";
            this.labelSecondObj.Size = new System.Drawing.Size(85, 17);
            this.labelSecondObj.TabIndex = 2;
            this.labelSecondObj.Text = "Child object:";
            // 
            // comboBoxRelationship
            // 
            this.comboBoxRelationship.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRelationship.FormattingEnabled = true;
            this.comboBoxRelationship.Location = new System.Drawing.Point(111, 6);
            this.comboBoxRelationship.Name = "comboBoxRelationship";
            this.comboBoxRelationship.Size = new System.Drawing.Size(235, 25);
            this.comboBoxRelationship.TabIndex = 9;
            // 
            // labelRelationship
            // 
            this.labelRelationship.AutoSize = true;
            this.labelRelationship.Location = new System.Drawing.Point(5, 10);
            this.labelRelationship.Name = "labelRelationship";
            this.labelRelationship.Size = new System.Drawing.Size(97, 13);
            this.labelRelationship.TabIndex = 8;
            this.labelRelationship.Text = "Relationship name:";
            // 
            // RelationshipEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Beige;
            this.Controls.Add(this.groupBoxLine);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "RelationshipEditor";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.helpProvider.SetShowHelp(this, true);
            this.Size = new System.Drawing.Size(968, 519);
            this.Controls.SetChildIndex(this.panelBotom, 0);
            this.Controls.SetChildIndex(this.panelBody, 0);
            this.Controls.SetChildIndex(this.groupBoxLine, 0);
            this.panelBotom.ResumeLayout(false);
            this.panelBotom.PerformLayout();
            this.groupBoxLine.ResumeLayout(false);
            this.panelFields.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRelationshipView)).EndInit();
            this.toolStripFieldCommands.ResumeLayout(false);
            this.toolStripFieldCommands.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion		
   

       

    }
    }
