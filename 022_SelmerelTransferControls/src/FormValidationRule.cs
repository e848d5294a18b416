/*
 * Edits one EDI validation rule: a drop-down sets its validation type, and two list boxes move
 * names from the full Elements list into the rule's ordered ElementNames. Assigning Rule copies
 * its state into the controls through RefreshView, so Elements has to be set before Rule for the
 * left list to show anything. Edits made in the form go straight into the assigned Rule object. A
 * timer that runs only while the form is visible refreshes the toolbar built by EdiMenuBuilder.
 * The public CanMove and Move methods reorder the selected name for outside callers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.WindowsControls;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.TransferControls
{
	public class FormValidationRule : OKCancelDialogForm
	{
		/// <summary>
		/// The rule under edit; the setter keeps the caller's reference, so adds, removes, moves
		/// and type changes change that object directly.
		/// </summary>
		private EdiValidationRule _Rule;
		private Timer timer1;
		private IContainer components;
		/// <summary>
		/// True while RefreshView loads the controls, so the combo handler does not write the value
		/// being shown back into the rule.
		/// </summary>
		private bool _ModifiedByRefresh;
		private BitmapButton bitmapButtonRemove;
		private BitmapButton bitmapButtonAdd;
		private GroupBox groupBox2;
		private ListBox listBoxSelected;
		private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar;
		private GroupBox groupBox1;
		private ListBox listBoxAll;
		private EnumComboBox enumComboBoxRuleType;
		private Label labelName;

		public FormValidationRule()
		{
			InitializeComponent();
			this.BuildToolbar();

			// Subscribed after InitializeComponent, so designer setup and the first RefreshView
			// can fill the combo before this handler is attached.
			enumComboBoxRuleType.SelectedIndexChanged += enumComboBoxRuleType_SelectedIndexChanged;
			timer1.Tick += timer1_Tick;
			timer1.Start();
		}

		void timer1_Tick(object sender, EventArgs e)
		{
			// Each tick passes the toolbar's command links to IdeManager.RefreshEnabledDisabled,
			// so their state is checked again about once per timer interval.
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Stops the polling while the dialog is hidden and restarts it when the dialog is
			// shown again.
			timer1.Enabled = Visible;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void BuildToolbar()
		{
			EdiMenuBuilder menuBuilder = new EdiMenuBuilder(this);
			menuBuilder.BuildValidationRulesEditorToolbar(selmerelToolbar);
		}

		public List<string> Elements { get; set; }

		public EdiValidationRule Rule
		{
			get { return _Rule; }
			set
			{
				_Rule = value;
				RefreshView();
			}
		}

		private void RefreshView()
		{
			// The flag must be cleared at the end; if it stayed true, later combo changes would
			// never reach the rule.
			_ModifiedByRefresh = true;
			enumComboBoxRuleType.EnumType = typeof(EdiValidationType);
			enumComboBoxRuleType.CurrentEnumValue = Rule.ValidationType;
			listBoxAll.DataSource = Elements;
			FillSelectedListBox();
			_ModifiedByRefresh = false;
		}

		private void FillSelectedListBox()
		{
			// Clearing first forces a rebind, because assigning the same list instance again would
			// not redraw the items after the list changes.
			listBoxSelected.DataSource = null;
			listBoxSelected.DataSource = Rule.ElementNames;
		}

		private void bitmapButtonAdd_Click(object sender, EventArgs e)
		{
			// Skips an empty selection and names already present, so each name appears at most
			// once in ElementNames.
			if (listBoxAll.SelectedItem != null && !Rule.ElementNames.Contains(listBoxAll.SelectedItem.ToString()))
			{
				Rule.ElementNames.Add(listBoxAll.SelectedItem.ToString());
				FillSelectedListBox();
			}
		}

		private void bitmapButtonRemove_Click(object sender, EventArgs e)
		{
			if (listBoxSelected.SelectedItem != null)
			{
				Rule.ElementNames.Remove(listBoxSelected.SelectedItem.ToString());
				FillSelectedListBox();
			}
		}

		private void enumComboBoxRuleType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			Rule.ValidationType = (EdiValidationType) enumComboBoxRuleType.CurrentEnumValue;
		}


		public bool CanMoveUp()
		{
			// True only when the selected name is not first; for ["A","B"], selecting "A" gives
			// index 0, which returns false.
			return (listBoxSelected.SelectedItem != null && Rule.ElementNames.IndexOf(listBoxSelected.SelectedItem.ToString()) > 0);
		}

		public bool CanMoveDown()
		{
			// For ["A","B","C"], selecting "C" gives index 2, which is not less than 3 - 1, so the
			// result is false.
			return (listBoxSelected.SelectedItem != null && Rule.ElementNames.IndexOf(listBoxSelected.SelectedItem.ToString()) < Rule.ElementNames.Count - 1);
		}

		public void MoveDown()
		{
			// The index is read before the rebind because FillSelectedListBox resets the
			// selection; the selection is then placed on the moved name.
			int index = listBoxSelected.SelectedIndex;
			MoveEx(1);
			FillSelectedListBox();
			listBoxSelected.SelectedIndex = index + 1;
		}

		public void MoveUp()
		{
			int index = listBoxSelected.SelectedIndex;
			MoveEx(-1);
			FillSelectedListBox();
			listBoxSelected.SelectedIndex = index - 1;
		}

		private void MoveEx(int delta)
		{
			// Example: for ["A","B","C"] with "B" selected and delta 1, RemoveAt(1) leaves
			// ["A","C"] and Insert(2) gives ["A","C","B"].
			string itemName = listBoxSelected.SelectedItem.ToString();
			int i = Rule.ElementNames.IndexOf(itemName);

			Rule.ElementNames.RemoveAt(i);
			Rule.ElementNames.Insert(i + delta, itemName);
		}

		#region Windows Form Designer generated code

		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.labelName = new System.Windows.Forms.Label();
			this.enumComboBoxRuleType = new Selmerel.WindowsControls.EnumComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.listBoxAll = new System.Windows.Forms.ListBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.listBoxSelected = new System.Windows.Forms.ListBox();
			this.selmerelToolbar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
			this.bitmapButtonAdd = new Selmerel.WindowsControls.BitmapButton();
			this.bitmapButtonRemove = new Selmerel.WindowsControls.BitmapButton();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panelBody.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.bitmapButtonRemove);
			this.panelBody.Controls.Add(this.bitmapButtonAdd);
			this.panelBody.Controls.Add(this.groupBox2);
			this.panelBody.Controls.Add(this.groupBox1);
			this.panelBody.Controls.Add(this.enumComboBoxRuleType);
			this.panelBody.Controls.Add(this.labelName);
			this.panelBody.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelBody.Size = new System.Drawing.Size(581, 472);
			// 
			// labelName
			// 
			this.labelName.AutoEllipsis = true;
			this.labelName.BackColor = System.Drawing.SystemColors.Window;
			this.labelName.Location = new System.Drawing.Point(16, 15);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(87, 17);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Rule Type:";
			// 
			// enumComboBoxRuleType
			// 
			this.enumComboBoxRuleType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxRuleType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxRuleType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxRuleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxRuleType.FormattingEnabled = true;
			this.enumComboBoxRuleType.Location = new System.Drawing.Point(109, 12);
			this.enumComboBoxRuleType.Name = "enumComboBoxRuleType";
			this.enumComboBoxRuleType.Size = new System.Drawing.Size(186, 21);
			this.enumComboBoxRuleType.TabIndex = 2;
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.listBoxAll);
			this.groupBox1.Location = new System.Drawing.Point(15, 52);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(264, 405);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Elements List";
			// 
			// listBoxAll
			// 
			this.listBoxAll.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxAll.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxAll.FormattingEnabled = true;
			this.listBoxAll.Location = new System.Drawing.Point(3, 16);
			this.listBoxAll.Name = "listBoxAll";
			this.listBoxAll.Size = new System.Drawing.Size(258, 386);
			this.listBoxAll.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox2.Controls.Add(this.listBoxSelected);
			this.groupBox2.Controls.Add(this.selmerelToolbar);
			this.groupBox2.Location = new System.Drawing.Point(312, 52);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(250, 405);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Selected Elements";
			// 
			// listBoxSelected
			// 
			this.listBoxSelected.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxSelected.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxSelected.FormattingEnabled = true;
			this.listBoxSelected.Location = new System.Drawing.Point(3, 39);
			this.listBoxSelected.Name = "listBoxSelected";
			this.listBoxSelected.Size = new System.Drawing.Size(244, 363);
			this.listBoxSelected.TabIndex = 0;
			// 
			// selmerelToolbar
			// 
			this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
			this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.selmerelToolbar.Location = new System.Drawing.Point(3, 16);
			this.selmerelToolbar.Name = "selmerelToolbar";
			this.selmerelToolbar.Size = new System.Drawing.Size(244, 23);
			this.selmerelToolbar.TabIndex = 1;
			this.selmerelToolbar.Text = "selmerelToolbar1";
			// 
			// bitmapButtonAdd
			// 
			this.bitmapButtonAdd.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonAdd.DisabledImage = null;
			this.bitmapButtonAdd.Image = null;
			this.bitmapButtonAdd.Location = new System.Drawing.Point(280, 212);
			this.bitmapButtonAdd.Name = "bitmapButtonAdd";
			this.bitmapButtonAdd.Size = new System.Drawing.Size(32, 23);
			this.bitmapButtonAdd.TabIndex = 5;
			this.bitmapButtonAdd.Text = ">";
			this.bitmapButtonAdd.UseVisualStyleBackColor = false;
			this.bitmapButtonAdd.Click += new System.EventHandler(this.bitmapButtonAdd_Click);
			// 
			// bitmapButtonRemove
			// 
			this.bitmapButtonRemove.BackColor = System.Drawing.SystemColors.Window;
			this.bitmapButtonRemove.DisabledImage = null;
			this.bitmapButtonRemove.Image = null;
			this.bitmapButtonRemove.Location = new System.Drawing.Point(280, 241);
			this.bitmapButtonRemove.Name = "bitmapButtonRemove";
			this.bitmapButtonRemove.Size = new System.Drawing.Size(32, 23);
			this.bitmapButtonRemove.TabIndex = 6;
			this.bitmapButtonRemove.Text = "<";
			this.bitmapButtonRemove.UseVisualStyleBackColor = false;
			this.bitmapButtonRemove.Click += new System.EventHandler(this.bitmapButtonRemove_Click);
			// 
			// FormValidationRule
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(581, 495);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.Name = "FormValidationRule";
			this.ShowCancel = true;
			this.helpProvider.SetShowHelp(this, true);
			this.Text = "Validation Rule";
			this.panelBody.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Replaces the designer's fixed texts with localized strings, including the window title.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_labelName_Text;			
			groupBox1.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_groupBox1_Text;			
			groupBox2.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_groupBox2_Text;			
			selmerelToolbar.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_selmerelToolbar_Text;			
			bitmapButtonAdd.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_bitmapButtonAdd_Text;			
			bitmapButtonRemove.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_bitmapButtonRemove_Text;			
			this.Text = Selmerel.Localization.Localizable.Controls.FormValidationRule_Text;			
		}
	}
}
