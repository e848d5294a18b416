/*
 * A WinForms user control edits the sync settings of one DataModelEntitySync: source sync type,
 * destination type, trigger actions, CDC audit field and key fields. SetEntity stores the entity
 * and its primary-key and field lists, then RefreshControls copies entity values into the
 * controls. Change handlers write control values back to the entity. RefreshAuditFieldVisible
 * shows or hides rows based on the current sync and destination types. The handlers read Entity,
 * so they rely on SetEntity having been called first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using WinForms = System.Windows.Forms;
using WindowsControls = Selmerel.WindowsControls;
using Dataflow = Selmerel.Transfer.Dataflow;
using Localization = Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class SyncMapEntitySettingsControl : WindowsControls.BaseUserControl
	{
		#region Class Members

		protected DataModelEntitySync Entity;
		private IDbMetaElementList _PrimaryKeys;
		private IDbMetaElementList _Fields;
		/// <summary>
		/// True while RefreshControls pushes entity values into the controls, so that handlers
		/// raised by those changes return early instead of writing back or clearing KeyFields.
		/// </summary>
		protected bool _Refresh = false;

		private IContainer components;
		private WinForms.TableLayoutPanel tableLayoutPanel1;
		private WindowsControls.EnumComboBox enumComboBoxDestinationType;
		protected WinForms.CheckedListBox checkedListBoxKeyFields;
		private WinForms.Label label4;
		protected WinForms.Label labelKeyFields;
		protected WinForms.Label label2;
		protected WindowsControls.FlagEnumListBox flagEnumListBoxTriggerActions;
		protected WinForms.ComboBox comboBoxCdcAuditFieldName;
		protected WinForms.Label labelTriggerActions;
		protected WindowsControls.EnumComboBox enumComboBoxSyncType;
		protected WinForms.Label labelCdcAuditFieldName;

		#endregion

		#region Constructors

		public SyncMapEntitySettingsControl()
		{
			InitializeComponent();
						
			// Runs before the handlers are attached, so any selection change caused by filling the
			// enum lists reaches no handler while Entity is still null.
			FillComboBoxes();

			enumComboBoxSyncType.SelectedIndexChanged += enumComboBoxSyncType_SelectedIndexChanged;
			flagEnumListBoxTriggerActions.ItemCheck += flagEnumListBoxTriggerActions_ItemCheck;
			checkedListBoxKeyFields.ItemCheck += checkedListBoxKeyFields_ItemCheck;
			comboBoxCdcAuditFieldName.SelectedIndexChanged += comboBoxCdcAuditFieldName_SelectedIndexChanged;
			// TextChanged is routed here too, so typed text is stored and not only picks from the
			// list.
			comboBoxCdcAuditFieldName.TextChanged += comboBoxCdcAuditFieldName_SelectedIndexChanged;
			enumComboBoxDestinationType.SelectedIndexChanged += enumComboBoxDestinationType_SelectedIndexChanged;

			// Overrides the designer's DropDownList style so these boxes accept typed text.
			enumComboBoxSyncType.DropDownStyle = WinForms.ComboBoxStyle.DropDown;
			comboBoxCdcAuditFieldName.DropDownStyle = WinForms.ComboBoxStyle.DropDown;
			enumComboBoxDestinationType.DropDownStyle = WinForms.ComboBoxStyle.DropDown;
		}

		#endregion

		#region Custom Functions

		private void FillComboBoxes()
		{
			enumComboBoxSyncType.EnumType = typeof(DataModelEntitySyncSourceType);
			enumComboBoxDestinationType.EnumType = typeof(DataModelEntitySyncDestType);
		}

		public void SetEntity(DataModelEntitySync entity, IDbMetaElementList primaryKeys, IDbMetaElementList fields)
		{
			Entity = entity;
			_PrimaryKeys = primaryKeys;
			_Fields = fields;

			tableLayoutPanel1.Visible = true;
			RefreshControls();
		}

		public void NotIncluded(string name)
		{
			tableLayoutPanel1.Visible = false;
		}

		public void NoneSelected()
		{
			tableLayoutPanel1.Visible = false;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// ItemCheck fires before the item's state changes, so the clicked index uses e.NewValue
		/// and the others use GetItemChecked. Example: items A, B, C with A checked; checking C
		/// clears KeyFields and then adds A and C in list order.
		/// </summary>
		private void checkedListBoxKeyFields_ItemCheck(object sender, WinForms.ItemCheckEventArgs e)
		{
			if (_Refresh) return;
			Entity.KeyFields.Clear();

			for (int i = 0; i <= checkedListBoxKeyFields.Items.Count - 1; i++)
			{
				if (e.Index == i)
				{
					if (e.NewValue == WinForms.CheckState.Checked)
						Entity.KeyFields.Add(checkedListBoxKeyFields.Items[i].ToString());
				}
				else
				{
					if (checkedListBoxKeyFields.GetItemChecked(i))
					{
						Entity.KeyFields.Add(checkedListBoxKeyFields.Items[i].ToString());
					}
				}
			}
		}

		private void flagEnumListBoxTriggerActions_ItemCheck(object sender, WinForms.ItemCheckEventArgs e)
		{
			if (_Refresh) return;
			Entity.TriggerActions = (Dataflow.ChangeTypes)flagEnumListBoxTriggerActions.EnumValue;
		}

		private void enumComboBoxSyncType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refresh) return;
			// Sync type decides which rows are shown, so visibility is recomputed after storing
			// it.
			Entity.SyncType = (DataModelEntitySyncSourceType)this.enumComboBoxSyncType.CurrentEnumValue;
			RefreshAuditFieldVisible();
		}

		private void comboBoxCdcAuditFieldName_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refresh) return;
			Entity.CdcAuditFieldName = this.comboBoxCdcAuditFieldName.Text;
		}

		private void enumComboBoxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refresh) return;
			Entity.DestinationType = (DataModelEntitySyncDestType)this.enumComboBoxDestinationType.CurrentEnumValue;
			RefreshAuditFieldVisible();
		}

		/// <summary>
		/// Lists only primary-key names and checks those already in Entity.KeyFields; a key name
		/// not among them is not shown and is dropped the next time the user checks an item.
		/// </summary>
		private void FillEntityKeyFieldsList()
		{
			this.checkedListBoxKeyFields.Items.Clear();

			foreach (IDbMetaElement field in _PrimaryKeys)
			{
				bool selected = Entity.KeyFields.Contains(field.Name);
				this.checkedListBoxKeyFields.Items.Add(field.Name, selected);
			}
		}

		private void FillAudit()
		{
			comboBoxCdcAuditFieldName.Items.Clear();
			foreach (IMetaElement field in _Fields)
				comboBoxCdcAuditFieldName.Items.Add(field.Name);
			// With no stored name, the first item is chosen; because the list is sorted, that is
			// the alphabetically first field. An empty _Fields makes SelectedIndex = 0 throw
			// ArgumentOutOfRangeException.
			if (String.IsNullOrEmpty(Entity.CdcAuditFieldName))
			{
				comboBoxCdcAuditFieldName.SelectedIndex = 0;
				// Written directly because _Refresh suppresses the handler during a refresh, so a
				// refresh can change the entity.
				Entity.CdcAuditFieldName = comboBoxCdcAuditFieldName.Text;
			}
			else
				comboBoxCdcAuditFieldName.Text = Entity.CdcAuditFieldName;
		}

		/// <summary>
		/// Overrides should keep the _Refresh bracketing, or each control assignment will write
		/// back into Entity.
		/// </summary>
		protected virtual void RefreshControls()
		{
			_Refresh = true;

			this.enumComboBoxSyncType.CurrentEnumValue = Entity.SyncType;
			flagEnumListBoxTriggerActions.EnumValue = (Enum)Enum.ToObject(typeof(Dataflow.ChangeTypes), Entity.TriggerActions);
			this.enumComboBoxDestinationType.CurrentEnumValue = Entity.DestinationType;
			FillEntityKeyFieldsList();
			FillAudit();
			RefreshAuditFieldVisible();

			_Refresh = false;
		}

		/// <summary>
		/// Example: TriggerTable with Database_BulkInsert shows the audit field and trigger rows
		/// but hides key fields. FullCopy, Elasticsearch or BulkInsert each hide the key fields.
		/// </summary>
		private void RefreshAuditFieldVisible()
		{
			if (Entity.SyncType == DataModelEntitySyncSourceType.TriggerTable)
			{
				labelCdcAuditFieldName.Visible = true;
				comboBoxCdcAuditFieldName.Visible = true;
				labelTriggerActions.Visible = true;
				flagEnumListBoxTriggerActions.Visible = true;
			}
			else
			{
				labelCdcAuditFieldName.Visible = false;
				comboBoxCdcAuditFieldName.Visible = false;
				labelTriggerActions.Visible = false;
				flagEnumListBoxTriggerActions.Visible = false;
			}

			if (Entity.SyncType == DataModelEntitySyncSourceType.FullCopy
				|| Entity.DestinationType == DataModelEntitySyncDestType.Elasticsearch
				|| Entity.DestinationType == DataModelEntitySyncDestType.Database_BulkInsert)
			{
				labelKeyFields.Visible = false;
				checkedListBoxKeyFields.Visible = false;
			}
			else
			{
				labelKeyFields.Visible = true;
				checkedListBoxKeyFields.Visible = true;
			}
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed on an explicit Dispose, not from a finalizer.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Two fixed columns of 128 and 192 pixels; the rows hold sync type, audit field,
		/// destination, trigger actions and key fields, in that order.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new WinForms.TableLayoutPanel();
			this.enumComboBoxDestinationType = new WindowsControls.EnumComboBox();
			this.checkedListBoxKeyFields = new WinForms.CheckedListBox();
			this.label4 = new WinForms.Label();
			this.labelKeyFields = new WinForms.Label();
			this.label2 = new WinForms.Label();
			this.flagEnumListBoxTriggerActions = new WindowsControls.FlagEnumListBox();
			this.comboBoxCdcAuditFieldName = new WinForms.ComboBox();
			this.labelTriggerActions = new WinForms.Label();
			this.enumComboBoxSyncType = new WindowsControls.EnumComboBox();
			this.labelCdcAuditFieldName = new WinForms.Label();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel1.BackColor = SystemColors.Window;
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new WinForms.ColumnStyle(WinForms.SizeType.Absolute, 128F));
			this.tableLayoutPanel1.ColumnStyles.Add(new WinForms.ColumnStyle(WinForms.SizeType.Absolute, 192F));
			this.tableLayoutPanel1.Controls.Add(this.enumComboBoxDestinationType, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.checkedListBoxKeyFields, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.label4, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelKeyFields, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.flagEnumListBoxTriggerActions, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.comboBoxCdcAuditFieldName, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.labelTriggerActions, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.enumComboBoxSyncType, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelCdcAuditFieldName, 0, 1);
			this.tableLayoutPanel1.Location = new Point(3, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new WinForms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new WinForms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new WinForms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new WinForms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new WinForms.RowStyle());
			this.tableLayoutPanel1.Size = new Size(320, 191);
			this.tableLayoutPanel1.TabIndex = 31;
			// 
			// enumComboBoxDestinationType
			// 
			this.enumComboBoxDestinationType.Anchor = WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left | WinForms.AnchorStyles.Right;
			this.enumComboBoxDestinationType.AutoCompleteMode = WinForms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxDestinationType.AutoCompleteSource = WinForms.AutoCompleteSource.ListItems;
			this.enumComboBoxDestinationType.BackColor = SystemColors.Window;
			this.enumComboBoxDestinationType.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
			this.enumComboBoxDestinationType.FormattingEnabled = true;
			this.enumComboBoxDestinationType.Location = new Point(131, 57);
			this.enumComboBoxDestinationType.Name = "enumComboBoxDestinationType";
			this.enumComboBoxDestinationType.Size = new Size(186, 21);
			this.enumComboBoxDestinationType.Sorted = true;
			this.enumComboBoxDestinationType.TabIndex = 31;
			// 
			// checkedListBoxKeyFields
			// 
			this.checkedListBoxKeyFields.Anchor = WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left | WinForms.AnchorStyles.Right;
			this.checkedListBoxKeyFields.BackColor = SystemColors.Window;
			this.checkedListBoxKeyFields.CheckOnClick = true;
			this.checkedListBoxKeyFields.FormattingEnabled = true;
			this.checkedListBoxKeyFields.Location = new Point(131, 139);
			this.checkedListBoxKeyFields.Name = "checkedListBoxKeyFields";
			this.checkedListBoxKeyFields.Size = new Size(186, 49);
			this.checkedListBoxKeyFields.TabIndex = 28;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			this.label4.AutoSize = true;
			this.label4.BackColor = SystemColors.Window;
			this.label4.Location = new Point(3, 54);
			this.label4.Name = "label4";
			this.label4.Padding = new WinForms.Padding(0, 6, 0, 0);
			this.label4.Size = new Size(96, 19);
			this.label4.TabIndex = 32;
			this.label4.Text = "Destination Writes:";
			// 
			// labelKeyFields
			// 
			this.labelKeyFields.AutoEllipsis = true;
			this.labelKeyFields.AutoSize = true;
			this.labelKeyFields.BackColor = SystemColors.Window;
			this.labelKeyFields.Location = new Point(3, 136);
			this.labelKeyFields.Name = "labelKeyFields";
			this.labelKeyFields.Padding = new WinForms.Padding(0, 6, 0, 0);
			this.labelKeyFields.Size = new Size(58, 19);
			this.labelKeyFields.TabIndex = 26;
			this.labelKeyFields.Text = "Key Fields:";
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.AutoSize = true;
			this.label2.BackColor = SystemColors.Window;
			this.label2.Location = new Point(3, 0);
			this.label2.Name = "label2";
			this.label2.Padding = new WinForms.Padding(0, 6, 0, 0);
			this.label2.Size = new Size(61, 19);
			this.label2.TabIndex = 21;
			this.label2.Text = "Sync Type:";
			// 
			// flagEnumListBoxTriggerActions
			// 
			this.flagEnumListBoxTriggerActions.Anchor = WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left | WinForms.AnchorStyles.Right;
			this.flagEnumListBoxTriggerActions.BackColor = SystemColors.Window;
			this.flagEnumListBoxTriggerActions.CheckOnClick = true;
			this.flagEnumListBoxTriggerActions.FormattingEnabled = true;
			this.flagEnumListBoxTriggerActions.Location = new Point(131, 84);
			this.flagEnumListBoxTriggerActions.Name = "flagEnumListBoxTriggerActions";
			this.flagEnumListBoxTriggerActions.Size = new Size(186, 49);
			this.flagEnumListBoxTriggerActions.TabIndex = 26;
			// 
			// comboBoxCdcAuditFieldName
			// 
			this.comboBoxCdcAuditFieldName.Anchor = WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left | WinForms.AnchorStyles.Right;
			this.comboBoxCdcAuditFieldName.AutoCompleteMode = WinForms.AutoCompleteMode.SuggestAppend;
			this.comboBoxCdcAuditFieldName.AutoCompleteSource = WinForms.AutoCompleteSource.ListItems;
			this.comboBoxCdcAuditFieldName.BackColor = SystemColors.Window;
			this.comboBoxCdcAuditFieldName.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
			this.comboBoxCdcAuditFieldName.FormattingEnabled = true;
			this.comboBoxCdcAuditFieldName.Location = new Point(131, 30);
			this.comboBoxCdcAuditFieldName.Name = "comboBoxCdcAuditFieldName";
			this.comboBoxCdcAuditFieldName.Size = new Size(186, 21);
			this.comboBoxCdcAuditFieldName.Sorted = true;
			this.comboBoxCdcAuditFieldName.TabIndex = 22;
			// 
			// labelTriggerActions
			// 
			this.labelTriggerActions.AutoEllipsis = true;
			this.labelTriggerActions.AutoSize = true;
			this.labelTriggerActions.BackColor = SystemColors.Window;
			this.labelTriggerActions.Location = new Point(3, 81);
			this.labelTriggerActions.Name = "labelTriggerActions";
			this.labelTriggerActions.Padding = new WinForms.Padding(0, 6, 0, 0);
			this.labelTriggerActions.Size = new Size(81, 19);
			this.labelTriggerActions.TabIndex = 23;
			this.labelTriggerActions.Text = "Trigger Actions:";
			// 
			// enumComboBoxSyncType
			// 
			this.enumComboBoxSyncType.Anchor = WinForms.AnchorStyles.Top | WinForms.AnchorStyles.Left | WinForms.AnchorStyles.Right;
			this.enumComboBoxSyncType.AutoCompleteMode = WinForms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxSyncType.AutoCompleteSource = WinForms.AutoCompleteSource.ListItems;
			this.enumComboBoxSyncType.BackColor = SystemColors.Window;
			this.enumComboBoxSyncType.DropDownStyle = WinForms.ComboBoxStyle.DropDownList;
			this.enumComboBoxSyncType.FormattingEnabled = true;
			this.enumComboBoxSyncType.Location = new Point(131, 3);
			this.enumComboBoxSyncType.Name = "enumComboBoxSyncType";
			this.enumComboBoxSyncType.Size = new Size(186, 21);
			this.enumComboBoxSyncType.Sorted = true;
			this.enumComboBoxSyncType.TabIndex = 20;
			// 
			// labelCdcAuditFieldName
			// 
			this.labelCdcAuditFieldName.AutoEllipsis = true;
			this.labelCdcAuditFieldName.AutoSize = true;
			this.labelCdcAuditFieldName.BackColor = SystemColors.Window;
			this.labelCdcAuditFieldName.Location = new Point(3, 27);
			this.labelCdcAuditFieldName.Name = "labelCdcAuditFieldName";
			this.labelCdcAuditFieldName.Padding = new WinForms.Padding(0, 6, 0, 0);
			this.labelCdcAuditFieldName.Size = new Size(84, 19);
			this.labelCdcAuditFieldName.TabIndex = 29;
			this.labelCdcAuditFieldName.Text = "CDC Audit Field:";
			// 
			// SyncMapEntitySettingsControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = WinForms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = WinForms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SyncMapEntitySettingsControl";
			this.Size = new Size(326, 197);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Localization

        /// <summary>
        /// Replaces the designer's fixed label texts with localized resources after the base class
        /// has applied its own.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label4.Text = Localization.Localizable.Controls.labelDestinationType;
            labelKeyFields.Text = Localization.Localizable.Controls.labelKeyFieds;
            label2.Text = Localization.Localizable.Controls.labelSyncType;
            labelTriggerActions.Text = Localization.Localizable.Controls.labelTrigerAction;
            labelCdcAuditFieldName.Text = Localization.Localizable.Controls.labelCDCAuditField;
        }
		#endregion
	}
}
