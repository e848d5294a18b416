/*
 * Lets the user pick one existing EDI segment, composite element or element from an EdiPersister
 * and type a custom name for it. Init must run first: it stores the persister and item type and
 * fills the sorted combo with EdiItemInfo entries. Picking an entry loads the full item through
 * the persister into EdiItem, copies its name into the text box and raises EdiItemChanged.
 * SetCurrentItem works the other way: it selects the matching entry without loading anything or
 * raising the event, because _ModifiedByRefresh is set. UserProvidedName tracks the text box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Edi;
using System.Windows.Forms;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class NewItemPickerControl : BaseUserControl
	{
		private bool ExcludeCustom;
		private EdiPersister EdiPersister;
		
		private EdiItemInfo _CurrentItem;
		private Panel panel1;
		private EdiBase _EdiItem;
		private bool _ModifiedByRefresh;
		/// <summary>
		/// Follows every text change, including the one made when a selection writes the loaded
		/// item's name into the box.
		/// </summary>
		public string UserProvidedName;
		private ComboBox comboBoxEdiItem;
		private Label labelName;
		private TextBox textBoxName;
		private Label label1;
		public EdiItemInfo CurrentItemInfo
		{
			get { return _CurrentItem;}
		}

		public EdiBase EdiItem
		{
			get { return _EdiItem;}
			set { _EdiItem = value;}
		}

		/// <summary>
		/// Raised with null event args after a user selection has replaced EdiItem.
		/// </summary>
		public event EventHandler EdiItemChanged;

		public void SetCurrentItem(EdiBase EdiItem)
		{
			this.EdiItem = EdiItem;
			RefreshView();
		}

		private void RefreshView()
		{
			// With no item the current combo selection stays as it is.
			if (_EdiItem == null) return;
			_ModifiedByRefresh = true;
			comboBoxEdiItem.DisplayMember = "DisplayName";
			// Cleared first, so an item with no matching entry leaves nothing selected.
			comboBoxEdiItem.SelectedItem = null;
			
			foreach (EdiItemInfo ieii in comboBoxEdiItem.Items)
			{
				// A match needs both the name and the repository type, so items that share a name
				// in different repositories stay distinct.
				if (_EdiItem.Name == ieii.Name && _EdiItem.Repository == ieii.RepositoryType )
				{
					comboBoxEdiItem.SelectedItem = ieii;
					break;
				}
			}
			_ModifiedByRefresh = false;
		}

		/// <summary>
		/// The starting value matches none of the LoadList cases, so the first Init with one of
		/// those types always counts as a type change.
		/// </summary>
		private string ItemType = "Messages";

		public NewItemPickerControl()
		{
			InitializeComponent();
		}

		public void Init(EdiPersister persister, bool excludeCustom, string itemType, bool showName=true, bool loadOnlyIfNeeded=false)
		{
			bool itemTypeChanged = ItemType != itemType;

			EdiPersister = persister;
			ExcludeCustom = excludeCustom;
			ItemType = itemType;

			label1.Visible = textBoxName.Visible = showName;
			labelName.Text = itemType + ":";
			
			// Example: calling Init twice with "Segment" and loadOnlyIfNeeded true makes the
			// second call return early while the combo still holds items.
			if (!itemTypeChanged && loadOnlyIfNeeded && comboBoxEdiItem.Items.Count > 0)
				return;
			
			LoadList();
		}

		private void LoadList()
		{
			// Any other type string leaves the combo items as they are.
			switch (ItemType)
			{
				case "Segment":
					LoadSegments();
					return;
				case "Composite Element":
					LoadComposites();
					return;
				case "Element":
					LoadElements();
					return;
			}
		}

		private void LoadElements()
		{
			// Cleared so that repeated loads do not add the same entries twice.
			comboBoxEdiItem.Items.Clear();
			foreach (EdiItemInfo ediItemInfo in EdiPersister.GetElements(ExcludeCustom))
			{
				comboBoxEdiItem.Items.Add(ediItemInfo);
			}
		}

		private void LoadComposites()
		{
			comboBoxEdiItem.Items.Clear();
			foreach (EdiItemInfo ediItemInfo in EdiPersister.GetCompositeElementInfos(ExcludeCustom))
			{
				comboBoxEdiItem.Items.Add(ediItemInfo);
			}
		}

		private void LoadSegments()
		{
			comboBoxEdiItem.Items.Clear();
			foreach (EdiItemInfo ediItemInfo in EdiPersister.GetSegmentInfos(ExcludeCustom))
			{
				comboBoxEdiItem.Items.Add(ediItemInfo);
			}
		}

		private void textBoxName_TextChanged(object sender, EventArgs e)
		{
			UserProvidedName = textBoxName.Text;
		}

		private void comboBoxEdiItem_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			// The cast holds because every combo item is added as an EdiItemInfo.
			_CurrentItem = (EdiItemInfo) comboBoxEdiItem.SelectedItem;
			switch (ItemType)
			{
				case "Segment":
					LoadCurrentSegment();
					break;
				case "Composite Element":
					LoadCurrentCompositeElement();
					break;
				case "Element":
					LoadCurrentElement();
					break;
			}

			// Setting the text triggers textBoxName_TextChanged, which resets UserProvidedName to
			// the loaded item's name.
			this.textBoxName.Text = EdiItem.Name;

			if (EdiItemChanged != null) EdiItemChanged(this, null);
		}

		private void LoadCurrentElement()
		{
			EdiItem = EdiPersister.LoadElement(_CurrentItem.Name, _CurrentItem.RepositoryType);
		}
		
		private void LoadCurrentCompositeElement()
		{
			EdiItem = EdiPersister.LoadCompositeElement(_CurrentItem.Name, _CurrentItem.RepositoryType, false);
		}

		private void LoadCurrentSegment()
		{
			// Segments are loaded for the persister's current Version.
			EdiItem = EdiPersister.LoadSegment(_CurrentItem.Name, EdiPersister.Version,_CurrentItem.RepositoryType, false);
		}
		
		private void LoadCurrentMessage()
		{
			EdiItem = EdiPersister.LoadMessage(_CurrentItem.Name, EdiPersister.Version,_CurrentItem.RepositoryType, false);
		}

		#region Windows Form Designer generated code

		void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.comboBoxEdiItem = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.BackColor = System.Drawing.SystemColors.Window;
			this.labelName.Location = new System.Drawing.Point(5, 18);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(101, 21);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Composite Element:";
			this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBoxEdiItem
			// 
			this.comboBoxEdiItem.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxEdiItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxEdiItem.FormattingEnabled = true;
			this.comboBoxEdiItem.Location = new System.Drawing.Point(109, 19);
			this.comboBoxEdiItem.Name = "comboBoxEdiItem";
			this.comboBoxEdiItem.Size = new System.Drawing.Size(181, 21);
			this.comboBoxEdiItem.Sorted = true;
			this.comboBoxEdiItem.TabIndex = 4;
			this.comboBoxEdiItem.SelectedIndexChanged += new System.EventHandler(this.comboBoxEdiItem_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(5, 59);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(101, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Custom Name:";
			// 
			// textBoxName
			// 
			this.textBoxName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxName.Location = new System.Drawing.Point(109, 56);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(181, 20);
			this.textBoxName.TabIndex = 6;
			this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.textBoxName);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.comboBoxEdiItem);
			this.panel1.Controls.Add(this.labelName);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(295, 134);
			this.panel1.TabIndex = 7;
			// 
			// NewItemPickerControl
			// 
			this.Controls.Add(this.panel1);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "NewItemPickerControl";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new System.Drawing.Size(295, 134);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Replaces the designer's label texts with localized ones; the combo label is set again by
		/// the next Init.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Text = Selmerel.Localization.Localizable.Controls.NewItemPickerControl_labelName_Text;			
			label1.Text = Selmerel.Localization.Localizable.Controls.NewItemPickerControl_label1_Text;			
		}
	}
}
