/*
 * A docked side panel that shows and edits the properties of the region selected in a UdDocument.
 * Setting Report registers the panel as a document observer and subscribes it to selection
 * changes. A region selection calls SetAndShow, which builds an AllRegionProperties snapshot, and
 * the snapshot's setter fills the controls through RefreshView. User edits go back to the document
 * through AllPropertiesRefresh, RenameRegion or RaiseRegionPropertiesChanged, and DocumentModified
 * reloads the view for region-related transactions. Report must be set before SetAndShow or any
 * edit handler runs.
 */
using System;
using Selmerel.IDE;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;
namespace Selmerel.TransferControls.TextReport
{ 
	/// <summary>
	/// Registered with the document through AddObserver in the Report setter; IsObserving reports
	/// whether it is currently inside DocumentModified.
	/// </summary>
	public class RegionPropertiesEditor : BaseUserControl, IDocumentObserver, ISideViewControl
	{
		#region Fields

		/// <summary>
		/// Starts true, is false only while DocumentModified runs, and is restored in its finally
		/// block.
		/// </summary>
		bool _IsObserving = true;
		/// <summary>
		/// Set while controls are filled from the snapshot or while an edit is pushed to the
		/// document. Every edit handler returns early while it is set, so filling the controls in
		/// code is not taken as a user edit and pushes do not re-enter.
		/// </summary>
		bool _ModifiedByRefresh;
		/// <summary>
		/// Null until SetAndShow or the property setter assigns it. Only the line-count handler
		/// checks for null.
		/// </summary>
		AllRegionProperties _ReportMiningProperties;
		UdDocument _Report;
		/// <summary>
		/// Used by the resize handler: a width of 400 gives group boxes 370 wide (400 - 30), and a
		/// width of 200 gives them 260.
		/// </summary>
		private const int MinimumWidth = 260;
		private const int MinimumMargin = 30;
		DocumentWindowReportMining _CurrentDocumentWindow;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxTop;
		private System.Windows.Forms.NumericUpDown numericUpDownLineCount;
		private System.Windows.Forms.Label labelLineCount;
		private System.Windows.Forms.TextBox textBoxRegionName;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.GroupBox groupBoxRegion;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label6;
		private Selmerel.WindowsControls.EnumComboBox enumComboBoxRegionEndType;
		private System.Windows.Forms.CheckBox checkBoxOverlapContainer;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label labelRegionType;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.CheckBox checkBoxContainer;
		private System.Windows.Forms.CheckBox checkBoxAppendPreceding;
		private System.Windows.Forms.CheckBox checkBoxCollection;
		private Selmerel.IDE.SelmerelToolbar toolBarRegionEditor;
		#endregion

		#region Contructors
		public RegionPropertiesEditor()
		{
			InitializeComponent();
			Dock = DockStyle.Fill;
			
			// Focus loss runs the same handler as ValueChanged. The handler's unchanged-value
			// check stops a second push when ValueChanged has already handled the value.
			numericUpDownLineCount.LostFocus += numericUpDownLineCount_TextChanged;

			Text = Strings.RegionProperties;
			SizeChanged += RegionPropertiesEditor_SizeChanged;
		}

		/// <summary>
		/// Each call creates a new BarManager and replaces all command links with the region
		/// commands for the current window's layout viewer. Hiding and then showing the toolbar
		/// makes it display the new links.
		/// </summary>
		private void BuildToolbar()
		{
			BarManager manager = toolBarRegionEditor.BarManager = new BarManager();

			var builder = new ReportMiningToolbarBuilder(null);
			// Passes a null viewer when no window is assigned.
			var commands = builder.GetRegionRelatedCommands(CurrentDocumentWindow?.udLayoutViewer, manager);
			
			toolBarRegionEditor.CommandLinks.Clear();
			toolBarRegionEditor.CommandLinks.AddRange(commands);

			toolBarRegionEditor.Hide();
			toolBarRegionEditor.Show();
		}

		void RegionPropertiesEditor_SizeChanged(object sender, EventArgs e)
		{
			if (Width > MinimumWidth)
			{
				setLayoutForDockableWindow(Width - MinimumMargin);
			}
			else
			{
				setLayoutForDockableWindow(MinimumWidth);
			}
		}

		private void setLayoutForDockableWindow(int width)
		{
			groupBoxTop.Width = width;			
			groupBoxRegion.Width = width;
		}
		#endregion

		#region Methods + Properties
		public bool IsObserving
		{
			get
			{
				return _IsObserving;
			}
		}
		public DocumentWindowReportMining CurrentDocumentWindow
		{
			get => _CurrentDocumentWindow;
			// Every assignment rebuilds the toolbar, including an assignment of null.
			set
			{
				_CurrentDocumentWindow = value;

				BuildToolbar();
			}
		}

		public UdDocument Report
		{
			get
			{
				return _Report;
			}

			// The old document is unsubscribed first so it stops notifying this panel. The new
			// value must be non-null, because the observer and event are attached to it
			// unconditionally.
			set
			{
				if (Report != null)
				{
					Report.CurrentItemSelectionChanged -= Report_CurrentItemSelectionChanged;
					Report.RemoveObserver(this);
				}
				_Report = value;
				Report.AddObserver(this);
				Report.CurrentItemSelectionChanged += Report_CurrentItemSelectionChanged;
			}
		}

		void Report_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
		{
			// Field selections belong to another side view, and the panel reloads only while a
			// window is assigned and shows the region view.
			if (e.Field != null) 
				return;

			if (CurrentDocumentWindow?.CurrentSideControlViewType == SideControlViewType.Region) 
				SetAndShow();
		}

		/// <summary>
		/// The snapshot is rebuilt only when the current layout is not the root ReportLayout. When
		/// the root is current, the previous snapshot and view stay as they are.
		/// </summary>
		public void SetAndShow()
		{
			toolBarRegionEditor.Hide();
			toolBarRegionEditor.Show();

			if (Report.CurrentLayout != Report.ReportLayout)
			{
				ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
			}
		}

		public AllRegionProperties ReportMiningProperties
		{
			get
			{
				return _ReportMiningProperties;
			}
			set
			{
				_ReportMiningProperties = value;
				RefreshView();
			}
		}

		/// <summary>
		/// Changes are applied to an XML-serialized clone, and EditRegion then receives both the
		/// clone and the live layout, so the live layout is left untouched until the document takes
		/// the edit. If anything fails, the message is shown and the view is reloaded from the
		/// current layout, which discards the user's change.
		/// </summary>
		void AllPropertiesRefresh()
		{
			if (_ModifiedByRefresh)
				return;
			try
			{
				_ModifiedByRefresh = true;
				ReportLayout regionClone = Core.XmlConverter.CloneWithXmlSerialization(Report.CurrentLayout);
				_ReportMiningProperties.SetAllProperties(regionClone);
				Report.EditRegion(regionClone, Report.CurrentLayout);
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception.Message);
				_ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
				_ModifiedByRefresh = false;
				RefreshView();
			}
			finally
			{
				_ModifiedByRefresh = false;
			}
		}

		/// <summary>
		/// Sets the guard flag so that assigning control values does not fire the edit handlers.
		/// The snapshot must be non-null. The layout-dependent checkboxes are skipped when no
		/// layout is current.
		/// </summary>
		private void RefreshView()
		{
			_ModifiedByRefresh = true;
			textBoxRegionName.Text = ReportMiningProperties.Name;
			numericUpDownLineCount.Value = ReportMiningProperties.LineCount;
			labelRegionType.Text = ReportMiningProperties.RegionType.ToString();
			enumComboBoxRegionEndType.EnumType = typeof(RegionEndType);
			enumComboBoxRegionEndType.CurrentEnumValue = ReportMiningProperties.EndType;
			checkBoxOverlapContainer.Checked = ReportMiningProperties.IsOverlappedContainer;
			checkBoxContainer.Checked = ReportMiningProperties.IsContainer;

			if (Report.CurrentLayout != null)
			{
				HandleAppendVisibility();
				checkBoxAppendPreceding.Checked = Report.CurrentLayout.RegionType == RegionType.AppendPreceding;

				// The collection box is hidden for the header, for the footer and for direct
				// children of the root layout. It is disabled when the layout has no parent.
				checkBoxCollection.Visible = Report.CurrentLayout != Report.HeaderLayout &&
				                             Report.CurrentLayout != Report.FooterLayout &&
				                             Report.CurrentLayout.Parent != Report.ReportLayout;
				checkBoxCollection.Checked = Report.CurrentLayout.IsCollection();

				checkBoxCollection.Enabled = Report.CurrentLayout.Parent != null;
			}
			HandleEndTypeChange();
			_ModifiedByRefresh = false;
		}

		private void HandleAppendVisibility()
		{
			checkBoxAppendPreceding.Visible = Report.CurrentLayout.RegionType == RegionType.Append ||
			                                  Report.CurrentLayout.RegionType == RegionType.AppendPreceding;
		}
		/// <summary>
		/// Reads the key properties fresh from the layout and inverts IsCollection, instead of
		/// reading the checkbox state.
		/// </summary>
		private void checkBoxCollection_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			var properties = Report.CurrentLayout.GetKeyProperties();
			properties.IsCollection = !properties.IsCollection;
			RaiseRegionPropertiesChanged(properties);
		}
		#region UI Interaction
		/// <summary>
		/// The path runs from the root layout's Meta to the current layout's Meta and is passed as
		/// a string.
		/// </summary>
		private void RaiseRegionPropertiesChanged(KeyRegionProperties prop)
		{
			var currentPath =
				ObjectPath.GetPathForObject(Report.ReportLayout.Meta, Report.CurrentLayout.Meta);
			Report.ChangeRegionKeyProperties(prop, currentPath.ToString());
		}

		/// <summary>
		/// Writes the region type straight onto the current layout and leaves the snapshot
		/// unchanged.
		/// </summary>
		private void checkBoxAppendPreceding_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			// Checked means AppendPreceding and unchecked means Append. The box is shown only for
			// those two types.
			if (checkBoxAppendPreceding.Checked)
				Report.CurrentLayout.RegionType = RegionType.AppendPreceding;
			else
			{
				Report.CurrentLayout.RegionType = RegionType.Append;
			}
		}

		private void HandleEndTypeChange()
		{
			// A line count is meaningful only when the region ends by LineCount.
			labelLineCount.Visible = numericUpDownLineCount.Visible =
				                         ReportMiningProperties.EndType == RegionEndType.LineCount;
		}

		/// <summary>
		/// Wired to LostFocus, so a rename happens when the box is left and not on each keystroke.
		/// An unchanged name returns early. A null old name always goes on to rename.
		/// </summary>
		private void textBoxRegionName_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			var oldValue = ReportMiningProperties.Name;
			var newValue = textBoxRegionName.Text;
			if (oldValue != null && oldValue.Equals(newValue))
				return;
			RenameRegion(newValue, oldValue);
		}

		/// <summary>
		/// The path here is built from the layout objects themselves, not from their Meta. On
		/// failure the view is reloaded, which puts the old name back in the text box.
		/// </summary>
		private void RenameRegion(string newName, string oldName)
		{
			try
			{
				_ModifiedByRefresh = true;
				var oldPath = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);
				Report.RenameItem(oldPath, newName);
			}
			catch (Exception exception)
			{
				InfoBox.ShowError(exception.Message);
				ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
				_ModifiedByRefresh = false;
				RefreshView();
			}
			finally
			{
				_ModifiedByRefresh = false;
			}
		}

		/// <summary>
		/// The snapshot is written before the comparison. For example, if the user types 5,
		/// ValueChanged pushes it, then the LostFocus call finds the old value 5 equal to 5 and
		/// returns. The value is a decimal held to 1..10000 by the designer settings.
		/// </summary>
		private void numericUpDownLineCount_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh || ReportMiningProperties == null)
				return;
			var oldValue = ReportMiningProperties.LineCount;
			ReportMiningProperties.LineCount = (int)numericUpDownLineCount.Value;

			if (oldValue == (int)numericUpDownLineCount.Value)
				return;
			
			AllPropertiesRefresh();
		}

		/// <summary>
		/// Line-count visibility changes at once, before the document edit, so the field appears
		/// even if the push fails.
		/// </summary>
		private void enumComboBoxRegionEndType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			ReportMiningProperties.EndType = (RegionEndType)enumComboBoxRegionEndType.CurrentEnumValue;
			HandleEndTypeChange();
			AllPropertiesRefresh();
		}

		private void checkBoxOverlapContainer_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			ReportMiningProperties.IsOverlappedContainer = checkBoxOverlapContainer.Checked;
			AllPropertiesRefresh();
		}

		private void checkBoxContainer_CheckedChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			ReportMiningProperties.IsContainer = checkBoxContainer.Checked;
			AllPropertiesRefresh();
		}

		/// <summary>
		/// The LostFocus route into the value handler.
		/// </summary>
		private void numericUpDownLineCount_TextChanged(object sender, EventArgs e)
		{
			numericUpDownLineCount_ValueChanged(sender, e);
		}
		#endregion

		/// <summary>
		/// label7, checkBoxContainer and checkBoxAppendPreceding keep their designer text.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBoxRegion.Text = Controls.RegionPropertiesEditor_groupBoxRegion_Text;
			label10.Text = Controls.RegionPropertiesEditor_label10_Text;
			labelLineCount.Text = Controls.RegionPropertiesEditor_labelLineCount_Text;
			checkBoxOverlapContainer.Text = Controls.RegionPropertiesEditor_checkBoxOverlapContainer_Text;
			checkBoxCollection.Text = Controls.TopControlRegion_checkBoxCollection_Text;
			label8.Text = Controls.RegionPropertiesEditor_label8_Text;
			label6.Text = Controls.RegionPropertiesEditor_label6_Text;
			labelName.Text = Controls.RegionPropertiesEditor_labelName_Text;
			Text = Controls.RegionPropertiesEditor_Text;
		}
		/// <summary>
		/// The transaction must be a UdDocumentTransaction, because the direct cast throws
		/// otherwise. Only RegionPropChange and ReportLayoutPropertiesEdit reload the view.
		/// TransferException is shown as a validation message, and other exceptions propagate after
		/// IsObserving is restored.
		/// </summary>
		public void DocumentModified(DocumentTransactionBase transaction)
		{
			try
			{
				_IsObserving = false;
				var actionTransaction = (UdDocumentTransaction)transaction;
				try
				{
					if (actionTransaction.ActionType == UdActionType.RegionPropChange ||
						actionTransaction.ActionType == UdActionType.ReportLayoutPropertiesEdit)
					{
						RefreshView();
					}
				}
				catch (TransferException exception)
				{
					InfoBox.ShowValidation(this, exception.Message);
				}
			}
			finally
			{
				_IsObserving = true;
			}
		}
		#region Component Designer Methodss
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

		/// <summary>
		/// Designer layout. The name box's handler is attached to LostFocus, and the line count
		/// ranges from 1 to 10000 with a starting value of 1.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxRegion = new System.Windows.Forms.GroupBox();
			this.checkBoxAppendPreceding = new System.Windows.Forms.CheckBox();
			this.checkBoxCollection = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.checkBoxContainer = new System.Windows.Forms.CheckBox();
			this.label10 = new System.Windows.Forms.Label();
			this.numericUpDownLineCount = new System.Windows.Forms.NumericUpDown();
			this.labelLineCount = new System.Windows.Forms.Label();
			this.enumComboBoxRegionEndType = new Selmerel.WindowsControls.EnumComboBox();
			this.checkBoxOverlapContainer = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBoxTop = new System.Windows.Forms.GroupBox();
			this.labelRegionType = new System.Windows.Forms.Label();
			this.textBoxRegionName = new System.Windows.Forms.TextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.toolBarRegionEditor = new Selmerel.IDE.SelmerelToolbar();
			this.groupBoxRegion.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineCount)).BeginInit();
			this.groupBoxTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxRegion
			// 
			this.groupBoxRegion.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxRegion.Controls.Add(this.checkBoxAppendPreceding);
			this.groupBoxRegion.Controls.Add(this.checkBoxCollection);
			this.groupBoxRegion.Controls.Add(this.label7);
			this.groupBoxRegion.Controls.Add(this.checkBoxContainer);
			this.groupBoxRegion.Controls.Add(this.label10);
			this.groupBoxRegion.Controls.Add(this.numericUpDownLineCount);
			this.groupBoxRegion.Controls.Add(this.labelLineCount);
			this.groupBoxRegion.Controls.Add(this.enumComboBoxRegionEndType);
			this.groupBoxRegion.Controls.Add(this.checkBoxOverlapContainer);
			this.groupBoxRegion.Controls.Add(this.label8);
			this.groupBoxRegion.Location = new System.Drawing.Point(10, 124);
			this.groupBoxRegion.Name = "groupBoxRegion";
			this.groupBoxRegion.Size = new System.Drawing.Size(300, 264);
			this.groupBoxRegion.TabIndex = 1;
			this.groupBoxRegion.TabStop = false;
			this.groupBoxRegion.Text = "Region Details";
			// 
			// checkBoxAppendPreceding
			// 
			this.checkBoxAppendPreceding.AutoEllipsis = true;
			this.checkBoxAppendPreceding.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxAppendPreceding.Location = new System.Drawing.Point(13, 228);
			this.checkBoxAppendPreceding.Name = "checkBoxAppendPreceding";
			this.checkBoxAppendPreceding.Size = new System.Drawing.Size(199, 21);
			this.checkBoxAppendPreceding.TabIndex = 14;
			this.checkBoxAppendPreceding.Text = "Apply to Preceding Records";
			this.checkBoxAppendPreceding.UseVisualStyleBackColor = false;
			this.checkBoxAppendPreceding.CheckedChanged += new System.EventHandler(this.checkBoxAppendPreceding_CheckedChanged);
			// 
			// checkBoxCollection
			// 
			this.checkBoxCollection.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxCollection.Location = new System.Drawing.Point(13, 228);
			this.checkBoxCollection.Name = "checkBoxCollection";
			this.checkBoxCollection.Size = new System.Drawing.Size(204, 21);
			this.checkBoxCollection.TabIndex = 13;
			this.checkBoxCollection.Text = "Collection Region";
			this.checkBoxCollection.UseVisualStyleBackColor = false;
			this.checkBoxCollection.CheckedChanged += new System.EventHandler(this.checkBoxCollection_CheckedChanged);
			// 
			// label7
			// 
			this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label7.AutoEllipsis = true;
			this.label7.BackColor = System.Drawing.SystemColors.Window;
			this.label7.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label7.Location = new System.Drawing.Point(12, 185);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(275, 27);
			this.label7.TabIndex = 11;
			this.label7.Text = "(A region that completely contains immediately next level of regions.)";
			// 
			// checkBoxContainer
			// 
			this.checkBoxContainer.AutoSize = true;
			this.checkBoxContainer.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxContainer.Location = new System.Drawing.Point(13, 165);
			this.checkBoxContainer.Name = "checkBoxContainer";
			this.checkBoxContainer.Size = new System.Drawing.Size(108, 17);
			this.checkBoxContainer.TabIndex = 10;
			this.checkBoxContainer.Text = "Container Region";
			this.checkBoxContainer.UseVisualStyleBackColor = false;
			this.checkBoxContainer.CheckedChanged += new System.EventHandler(this.checkBoxContainer_CheckedChanged);
			// 
			// label10
			// 
			this.label10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label10.BackColor = System.Drawing.SystemColors.Window;
			this.label10.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.label10.Location = new System.Drawing.Point(12, 107);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(275, 55);
			this.label10.TabIndex = 9;
			this.label10.Text = "(Indicates whether this region is an overlapped container region. Use this when y" +
    "ou want to define a container object which does not consume the lines.)";
			// 
			// numericUpDownLineCount
			// 
			this.numericUpDownLineCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDownLineCount.BackColor = System.Drawing.SystemColors.Window;
			this.numericUpDownLineCount.Location = new System.Drawing.Point(109, 57);
			this.numericUpDownLineCount.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.numericUpDownLineCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownLineCount.Name = "numericUpDownLineCount";
			this.numericUpDownLineCount.Size = new System.Drawing.Size(178, 20);
			this.numericUpDownLineCount.TabIndex = 3;
			this.numericUpDownLineCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownLineCount.ValueChanged += new System.EventHandler(this.numericUpDownLineCount_ValueChanged);
			// 
			// labelLineCount
			// 
			this.labelLineCount.AutoSize = true;
			this.labelLineCount.BackColor = System.Drawing.SystemColors.Window;
			this.labelLineCount.Location = new System.Drawing.Point(10, 60);
			this.labelLineCount.Name = "labelLineCount";
			this.labelLineCount.Size = new System.Drawing.Size(61, 13);
			this.labelLineCount.TabIndex = 2;
			this.labelLineCount.Text = "Line Count:";
			// 
			// enumComboBoxRegionEndType
			// 
			this.enumComboBoxRegionEndType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.enumComboBoxRegionEndType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxRegionEndType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxRegionEndType.BackColor = System.Drawing.SystemColors.Window;
			this.enumComboBoxRegionEndType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxRegionEndType.FormattingEnabled = true;
			this.enumComboBoxRegionEndType.Location = new System.Drawing.Point(109, 30);
			this.enumComboBoxRegionEndType.Name = "enumComboBoxRegionEndType";
			this.enumComboBoxRegionEndType.Size = new System.Drawing.Size(178, 21);
			this.enumComboBoxRegionEndType.TabIndex = 7;
			this.enumComboBoxRegionEndType.SelectedIndexChanged += new System.EventHandler(this.enumComboBoxRegionEndType_SelectedIndexChanged);
			// 
			// checkBoxOverlapContainer
			// 
			this.checkBoxOverlapContainer.AutoSize = true;
			this.checkBoxOverlapContainer.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxOverlapContainer.Location = new System.Drawing.Point(13, 87);
			this.checkBoxOverlapContainer.Name = "checkBoxOverlapContainer";
			this.checkBoxOverlapContainer.Size = new System.Drawing.Size(120, 17);
			this.checkBoxOverlapContainer.TabIndex = 5;
			this.checkBoxOverlapContainer.Text = "Overlapping Region";
			this.checkBoxOverlapContainer.UseVisualStyleBackColor = false;
			this.checkBoxOverlapContainer.CheckedChanged += new System.EventHandler(this.checkBoxOverlapContainer_CheckedChanged);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.BackColor = System.Drawing.SystemColors.Window;
			this.label8.Location = new System.Drawing.Point(10, 33);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(93, 13);
			this.label8.TabIndex = 4;
			this.label8.Text = "Region End Type:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.BackColor = System.Drawing.SystemColors.Window;
			this.label6.Location = new System.Drawing.Point(7, 43);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(71, 13);
			this.label6.TabIndex = 3;
			this.label6.Text = "Region Type:";
			// 
			// groupBoxTop
			// 
			this.groupBoxTop.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxTop.Controls.Add(this.labelRegionType);
			this.groupBoxTop.Controls.Add(this.textBoxRegionName);
			this.groupBoxTop.Controls.Add(this.labelName);
			this.groupBoxTop.Controls.Add(this.label6);
			this.groupBoxTop.Location = new System.Drawing.Point(10, 49);
			this.groupBoxTop.Name = "groupBoxTop";
			this.groupBoxTop.Size = new System.Drawing.Size(300, 73);
			this.groupBoxTop.TabIndex = 2;
			this.groupBoxTop.TabStop = false;
			// 
			// labelRegionType
			// 
			this.labelRegionType.AutoSize = true;
			this.labelRegionType.BackColor = System.Drawing.SystemColors.Window;
			this.labelRegionType.Location = new System.Drawing.Point(108, 43);
			this.labelRegionType.Name = "labelRegionType";
			this.labelRegionType.Size = new System.Drawing.Size(16, 13);
			this.labelRegionType.TabIndex = 4;
			this.labelRegionType.Text = "...";
			// 
			// textBoxRegionName
			// 
			this.textBoxRegionName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxRegionName.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxRegionName.Location = new System.Drawing.Point(109, 17);
			this.textBoxRegionName.Name = "textBoxRegionName";
			this.textBoxRegionName.Size = new System.Drawing.Size(178, 20);
			this.textBoxRegionName.TabIndex = 1;
			this.textBoxRegionName.LostFocus += new System.EventHandler(this.textBoxRegionName_TextChanged);
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.BackColor = System.Drawing.SystemColors.Window;
			this.labelName.Location = new System.Drawing.Point(7, 20);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(75, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Region Name:";
			// 
			// toolBarRegionEditor
			// 
			this.toolBarRegionEditor.BackColor = System.Drawing.SystemColors.Window;
			this.toolBarRegionEditor.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolBarRegionEditor.Location = new System.Drawing.Point(0, 0);
			this.toolBarRegionEditor.Name = "toolBarRegionEditor";
			Selmerel.IDE.NewMetroLightBarRenderer renderer2 = new Selmerel.IDE.NewMetroLightBarRenderer();
			renderer2.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
			renderer2.DecorationDarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223)))));
			renderer2.DecorationLightColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249)))));
			renderer2.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
			renderer2.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
			renderer2.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5, 5, 5, 5);
			renderer2.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(240)))));
			renderer2.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Raised, System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(218)))), ((int)(((byte)(223))))));
			renderer2.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
			renderer2.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(247)))), ((int)(((byte)(249))))));
			renderer2.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(236)))), ((int)(((byte)(250))))));
			renderer2.ToolBarImageMargin = 5;
			this.toolBarRegionEditor.Renderer = renderer2;
			this.toolBarRegionEditor.Size = new System.Drawing.Size(320, 30);
			this.toolBarRegionEditor.TabIndex = 3;
			this.toolBarRegionEditor.Text = "toolBar1";
			// 
			// RegionPropertiesEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolBarRegionEditor);
			this.Controls.Add(this.groupBoxRegion);
			this.Controls.Add(this.groupBoxTop);
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "RegionPropertiesEditor";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new System.Drawing.Size(320, 412);
			this.groupBoxRegion.ResumeLayout(false);
			this.groupBoxRegion.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownLineCount)).EndInit();
			this.groupBoxTop.ResumeLayout(false);
			this.groupBoxTop.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
