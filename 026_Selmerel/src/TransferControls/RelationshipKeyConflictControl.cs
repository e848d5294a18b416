/*
 * A WinForms control for resolving conflicts when a relationship's key elements already exist in
 * the child entity: each row pairs a parent element with either an existing child layout field or
 * a typed new child name. Init stores the relationship, BuildGrid builds a three-column grid from
 * the target node's layout and database fields, and RefreshView fills rows from the relationship's
 * current elements. Edits keep the dropdown and name columns in step, then UpdateData rebuilds the
 * relationship's element list from the rows. The _Refreshing flag makes the change handler ignore
 * cell writes made by the code itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class RelationshipKeyConflictControl : BaseUserControl
	{
		/// <summary>
		/// Sentinel first dropdown entry meaning the child name comes from the third column instead
		/// of a layout field.
		/// </summary>
		private const string NEW_CHILD = "<NEW>";

		private DataGridViewComboBoxColumn comboColumn;
		private List<string> childNames;
		private List<DbLayoutField> dbFields;
		/// <summary>
		/// Set while code writes cells so CellValueChanged returns early instead of reacting to its
		/// own changes.
		/// </summary>
		private bool _Refreshing;

		public RelationshipKeyConflictControl()
		{
			InitializeComponent();
		}

        protected override void OnLoad(EventArgs e)
        {
	        base.OnLoad(e);

	        pictureBox1.Image = WinFormsIconManager.GetImage(Localizable.Images.Warning16);
        }

        public RelationshipAdd Relationship { get; private set; }

		public void Init(RelationshipAdd relationship, IFlowNode node)
		{
			Relationship = relationship;

			// BuildGrid must run first because RefreshElements reads childNames, which BuildGrid
			// creates.
			BuildGrid(node);

			RefreshView();
		}

		private void BuildGrid(IFlowNode node)
		{
			//Init column and fill in lists for the dropdown
			_Refreshing = true;

			// Direct casts: node must be a DataModel2Node whose item data is a
			// DataModelItemDataEntityTable, or an InvalidCastException is thrown.
			var targetNode = (DataModel2Node)(object)node;
			childNames = new List<string> { NEW_CHILD };
			var layoutFieldList = ((DataModelItemDataEntityTable)(object)targetNode.Item.ItemData).Layout.Fields;

			dbFields = ((DataModelItemDataEntityTable)(object)targetNode.Item.ItemData).DbFields.ToList();
			
			foreach (BaseField field in layoutFieldList)
			{
				childNames.Add(field.Name);
			}

			// Clearing lets a repeated call rebuild the same three columns: parent name
			// (read-only), child dropdown, child name.
			selmerelDataGridViewElements.Columns.Clear();

			var itemTypeColumn = new DataGridViewTextBoxColumn
				{ HeaderText = Localizable.Strings.ParentElement, Width = 185, ReadOnly = true};
			selmerelDataGridViewElements.Columns.Add(itemTypeColumn);

			comboColumn = new DataGridViewComboBoxColumn
			{
				HeaderText = Localizable.Strings.ChildElementOverwrite, Width = 185, DataSource = childNames
			};
			selmerelDataGridViewElements.Columns.Add(comboColumn);

			itemTypeColumn = new DataGridViewTextBoxColumn
			{ HeaderText = Localizable.Strings.ChildElementName, Width = 185 };
			selmerelDataGridViewElements.Columns.Add(itemTypeColumn);

			selmerelDataGridViewElements.CellValueChanged += SelmerelDataGridViewElements_CellValueChanged;

			_Refreshing = false;
		}

		private void SelmerelDataGridViewElements_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (_Refreshing)
				return;

			_Refreshing = true;

			// Picking NEW_CHILD in the dropdown puts a default name in column 2 and opens it for
			// editing; picking a layout field blanks column 2.
			if (e.ColumnIndex == 1)
			{
				if (selmerelDataGridViewElements[1, e.RowIndex].Value.ToString() == NEW_CHILD)
				{
					selmerelDataGridViewElements[2, e.RowIndex].Value = Localizable.Strings.New1;
					var cell = selmerelDataGridViewElements[2, e.RowIndex];
					selmerelDataGridViewElements.CurrentCell = cell;
					selmerelDataGridViewElements.BeginEdit(true);
				}
				else
				{
					selmerelDataGridViewElements[2, e.RowIndex].Value = "";
				}
			}
			else if (e.ColumnIndex == 2)
			{
				// A typed name that matches a dropdown entry selects that entry; any other name
				// sets the dropdown to NEW_CHILD.
				selmerelDataGridViewElements[1, e.RowIndex].Value = childNames.Cast<object>().Contains(selmerelDataGridViewElements[2, e.RowIndex].Value) ? selmerelDataGridViewElements[2, e.RowIndex].Value : NEW_CHILD;
			}

			// Cleared before UpdateData, which only reads the grid and writes to the relationship.
			_Refreshing = false;

			UpdateData();
		}

		private void UpdateData()
		{
			// The element list is rebuilt from every row after each edit, so rows are the single
			// source of truth.
			Relationship.Result.Relationship.Elements.Clear();
			
			for (var i = 0; i < selmerelDataGridViewElements.RowCount; i++)
			{
				if (selmerelDataGridViewElements[0, i].Value != null && selmerelDataGridViewElements[2, i].Value != null)
				{
					var parent = selmerelDataGridViewElements[0, i].Value.ToString();
					// An empty third cell means the child is the dropdown choice, else the typed
					// name wins: ("Id", "CustId", "") gives "CustId", while ("Id", NEW_CHILD,
					// "CustKey") gives "CustKey".
					var child = (selmerelDataGridViewElements[2, i].Value.ToString() == "" ? selmerelDataGridViewElements[1, i].Value : selmerelDataGridViewElements[2, i].Value).ToString();

					// A name with no matching database field leaves its column name null.
					var parentColumn = dbFields.FirstOrDefault(o => o.Name == parent);
					var childColumn = dbFields.FirstOrDefault(o => o.Name == child);
					
					Relationship.Result.Relationship.Elements.Add(new FlowDocumentRelationshipElement
					{ 
						ParentElement = parent, 
						ChildElement = child,
						ParentDbColumnName = parentColumn?.ColumnName,
						ChildDbColumnName = childColumn?.ColumnName
					});
				}
			}
		}
		
		#region Refresh Methods

		private void RefreshView()
		{
			//After rebuild, refresh view.
			_Refreshing = true;
			RefreshElements();
			_Refreshing = false;
		}

		private void RefreshElements()
		{
			selmerelDataGridViewElements.Rows.Clear();
			string lastValue = NEW_CHILD;

			foreach (FlowDocumentRelationshipElement element in Relationship.Result.Relationship.Elements)
			{
				// Child names that are layout fields appear in the dropdown with a blank third
				// cell; other names appear in the third column.
				if (childNames.Contains(element.ChildElement))
				{
					lastValue = element.ChildElement;
					selmerelDataGridViewElements.Rows.Add(element.ParentElement, lastValue, "");
				}
				else
				{
					selmerelDataGridViewElements.Rows.Add(element.ParentElement, lastValue, element.ChildElement);
				}
			}
		}

		#endregion

		/// <summary>
		/// Localize strings explicitly.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label2.Text = Localizable.Strings.CheckboxRelationshipKeyConflictControl;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
			pictureBox1 = new PictureBox();
			label2 = new Label();
			selmerelDataGridViewElements = new SelmerelDataGridView();
			panel1 = new Panel();
			((ISupportInitialize)pictureBox1).BeginInit();
			((ISupportInitialize)selmerelDataGridViewElements).BeginInit();
			panel1.SuspendLayout();
			SuspendLayout();
			// 
			// pictureBox1
			// 
			pictureBox1.BackColor = SystemColors.Window;
			pictureBox1.Location = new Point(15, 4);
			pictureBox1.Margin = new Padding(4, 4, 4, 4);
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size(21, 20);
			pictureBox1.TabIndex = 2;
			pictureBox1.TabStop = false;
			// 
			// label2
			// 
			label2.AutoEllipsis = true;
			label2.AutoSize = true;
			label2.BackColor = SystemColors.Window;
			label2.Location = new Point(44, 7);
			label2.Margin = new Padding(4, 0, 4, 0);
			label2.Name = "label2";
			label2.Size = new Size(743, 17);
			label2.TabIndex = 0;
			label2.Text = "One or more foreign foreign key elements already exist in the child entity. Please select the appropriate action below:";
			// 
			// selmerelDataGridViewElements
			// 
			selmerelDataGridViewElements.AllowUserToAddRows = false;
			selmerelDataGridViewElements.AllowUserToDeleteRows = false;
			selmerelDataGridViewElements.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
			selmerelDataGridViewElements.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			selmerelDataGridViewElements.BackgroundColor = SystemColors.Window;
			selmerelDataGridViewElements.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle2.BackColor = SystemColors.Control;
			dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
			selmerelDataGridViewElements.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
			selmerelDataGridViewElements.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = SystemColors.Window;
			dataGridViewCellStyle3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle3.ForeColor = SystemColors.ControlText;
			dataGridViewCellStyle3.NullValue = null;
			dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = Color.White;
			dataGridViewCellStyle3.WrapMode = DataGridViewTriState.False;
			selmerelDataGridViewElements.DefaultCellStyle = dataGridViewCellStyle3;
			selmerelDataGridViewElements.DisplayDeleteCommand = true;
			selmerelDataGridViewElements.DisplayNullValues = false;
			selmerelDataGridViewElements.DisplayRowNumbers = false;
			selmerelDataGridViewElements.Dock = DockStyle.Fill;
			selmerelDataGridViewElements.GridColor = Color.LightGray;
			selmerelDataGridViewElements.Location = new Point(0, 28);
			selmerelDataGridViewElements.Margin = new Padding(7, 6, 7, 6);
			selmerelDataGridViewElements.MRUTag = null;
			selmerelDataGridViewElements.Name = "selmerelDataGridViewElements";
			selmerelDataGridViewElements.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle4.BackColor = SystemColors.Control;
			dataGridViewCellStyle4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
			dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
			dataGridViewCellStyle4.SelectionForeColor = Color.White;
			dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
			selmerelDataGridViewElements.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
			selmerelDataGridViewElements.RowHeadersWidth = 38;
			selmerelDataGridViewElements.ShowCellToolTips = false;
			selmerelDataGridViewElements.Size = new Size(533, 218);
			selmerelDataGridViewElements.TabIndex = 3;
			// 
			// panel1
			// 
			panel1.BackColor = SystemColors.Window;
			panel1.Controls.Add(pictureBox1);
			panel1.Controls.Add(label2);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new Point(0, 0);
			panel1.Margin = new Padding(4, 4, 4, 4);
			panel1.Name = "panel1";
			panel1.Padding = new Padding(7, 0, 0, 0);
			panel1.Size = new Size(533, 28);
			panel1.TabIndex = 4;
			// 
			// RelationshipKeyConflictControl
			// 
			AutoScaleDimensions = new SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(selmerelDataGridViewElements);
			Controls.Add(panel1);
			Margin = new Padding(7, 6, 7, 6);
			Name = "RelationshipKeyConflictControl";
			Size = new Size(533, 246);
			((ISupportInitialize)pictureBox1).EndInit();
			((ISupportInitialize)selmerelDataGridViewElements).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			ResumeLayout(false);
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		private IContainer components;
		private PictureBox pictureBox1;
		private Label label2;
		private SelmerelDataGridView selmerelDataGridViewElements;
		private Panel panel1;
	}
}
