/*
 * Shows and edits the properties of the report's current region layout in a WPF side panel. The
 * values live in an AllRegionProperties snapshot: RefreshView copies it into the controls, and
 * control handlers write back into it and commit through AllPropertiesRefresh. Renames and
 * collection toggles bypass the snapshot and go straight to the document. A shared
 * _ModifiedByRefresh flag stops handlers from echoing back values the code itself is setting. The
 * control observes the document assigned to Report and redraws after rename or primary-key
 * transactions, while header-span changes are passed to the current window's layout viewer.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using QuaneniaSoftware.Windows.Controls.Editors.Primitives;
using Selmerel.BaseControls;
using Selmerel.BaseControls.InfoIconWPF;
using Selmerel.Localization;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferControls.TextReport;

public partial class RegionPropertiesEditorWPF : BaseUserControlWPF, IDocumentObserver, ISideViewControl
{
	/// <summary>
	/// True while code is writing into controls or committing an edit. Every handler returns early
	/// while it is set, so programmatic value changes are not sent back to the document and
	/// AllPropertiesRefresh cannot re-enter itself.
	/// </summary>
	private bool _ModifiedByRefresh;

	/// <summary>
	/// Editable copy of the current region's properties. Handlers change it and
	/// AllPropertiesRefresh applies it to a cloned layout; after a failed edit it is rebuilt from
	/// the current layout.
	/// </summary>
	private AllRegionProperties _ReportMiningProperties;

	/// <summary>
	/// Cleared only while DocumentModified runs and exposed through IsObserving.
	/// </summary>
	private bool _IsObserving = true;

	private UdDocument _Report;

	private const int MinimumWidth = 260;

	private const int MinimumMargin = 30;

	private DocumentWindowReportMiningWPF _CurrentDocumentWindow;

	public RegionPropertiesEditorWPF()
	{
		InitializeComponent();
		// The line count and the end text commit on LostFocus rather than per keystroke, so a
		// half-typed value is not pushed. Each check box sends both Checked and Unchecked to one
		// handler, which reads IsChecked.
		numericUpDownLineCount.LostFocus += NumericUpDownLineCount_TextChanged;
		// The enum type is set before SelectionChanged is subscribed, so no selection change
		// raised while filling the combo box reaches the handler.
		enumComboBoxRegionEndType.EnumType = typeof(RegionEndType);
		textBoxRegionName.LostFocus += TextBoxRegionName_TextChanged;
		enumComboBoxRegionEndType.SelectionChanged += EnumComboBoxRegionEndType_SelectedIndexChanged;
		textBoxInputText.LostFocus += TextBoxInputText_TextChanged;
		checkBoxOverlapContainer.Checked += CheckBoxOverlapContainer_CheckedChanged;
		checkBoxOverlapContainer.Unchecked += CheckBoxOverlapContainer_CheckedChanged;
		checkBoxContainer.Checked += CheckBoxContainer_CheckedChanged;
		checkBoxContainer.Unchecked += CheckBoxContainer_CheckedChanged;
		checkBoxCollection.Checked += CheckBoxCollection_CheckedChanged;
		checkBoxCollection.Unchecked += CheckBoxCollection_CheckedChanged;
		checkBoxAppendPreceding.Checked += CheckBoxAppendPreceding_CheckedChanged;
		checkBoxAppendPreceding.Unchecked += CheckBoxAppendPreceding_CheckedChanged;
		CheckBoxContainsHeader.Checked += CheckBoxContainsHeader_CheckedChanged;
		CheckBoxContainsHeader.Unchecked += CheckBoxContainsHeader_CheckedChanged;
		numericUpDownHeaderSpan.ValueChanged += NumericUpDownHeaderSpanOver_ValueChanged;
		numericUpDownLineCount.ValueChanged += NumericUpDownLineCount_ValueChanged;
	}

	private void BuildToolbar()
	{
		// Command links are built against the current window's layout viewer, or against null when
		// there is no window.
		var barManager = _toolBarRegionEditor.BarManager = IdeManager.Instance.BarManager;
		var reportMiningToolbarBuilder = new ReportMiningToolbarBuilder(null);
		ISelmerelBarCommandLink[] regionRelatedCommands = reportMiningToolbarBuilder.GetRegionRelatedCommands((ReportLayoutViewerWPF)(object)CurrentDocumentWindow?.udLayoutViewer, barManager);
		// Clearing first keeps repeated rebuilds from stacking duplicate links.
		_toolBarRegionEditor.CommandLinks.Clear();
		_toolBarRegionEditor.CommandLinks.AddRange(regionRelatedCommands);
		_toolBarRegionEditor.Hide();
		_toolBarRegionEditor.Show();
	}

	public bool IsObserving => _IsObserving;

	public DocumentWindowReportMiningWPF CurrentDocumentWindow
	{
		get
		{
			return _CurrentDocumentWindow;
		}
		set
		{
			// Each assignment rebuilds the toolbar so its commands target the new window.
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
		set
		{
			// The old document stops notifying this control before the new one is attached. The
			// new value must not be null, because AddObserver is called on it unconditionally.
			Report?.RemoveObserver(this);
			_Report = value;
			Report.AddObserver(this);
		}
	}

	public void SetAndShow()
	{
		// Re-runs itself on the toolbar's thread when called from another thread.
		if (_toolBarRegionEditor.InvokeRequired)
		{
			_toolBarRegionEditor.Invoke(() => SetAndShow());
			return;
		}

		_toolBarRegionEditor.Show();

		// A fresh snapshot is built only when the current layout is not the root layout, so
		// selecting the root leaves the previous snapshot and view in place. Assigning the
		// property also redraws.
		if (Report.CurrentLayout != Report.ReportLayout)
		{
			ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
		}
	}

	public AllRegionProperties ReportMiningProperties
	{
		get => _ReportMiningProperties;
		set
		{
			_ReportMiningProperties = value;
			RefreshView();
		}
	}

	/// <summary>
	/// Commits the snapshot by cloning the current layout through XML serialization, applying every
	/// snapshot property to the clone, and handing clone and original to EditRegion. The live
	/// layout is therefore not changed here directly.
	/// </summary>
	private void AllPropertiesRefresh(bool suppressTreeRefresh, object sender = null)
	{
		// Guards against re-entry while a refresh or commit is already in progress.
		if (_ModifiedByRefresh)
		{
			return;
		}
		try
		{
			_ModifiedByRefresh = true;
			var layout = Report.CurrentLayout.CloneWithXmlSerialization();
			_ReportMiningProperties.SetAllProperties(layout);
			Report.EditRegion(layout, Report.CurrentLayout, suppressTreeRefresh);
		}
		catch (Exception exc)
		{
			InfoBoxWPF.ShowError(exc.Message);
			// On failure the snapshot is rebuilt from the unchanged layout and the controls are
			// redrawn to match it.
			_ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
			_ModifiedByRefresh = false;
			RefreshView();
		}
		finally
		{
			(sender as Control)?.Focus();
			// Only the text box handler passes a sender, so focus returns to it after the commit.
			_ModifiedByRefresh = false;
		}
	}

	protected override void RefreshView()
	{
		if (ReportMiningProperties == null)
		{
			return;
		}
		// Keeps the control events raised by the assignments below from being treated as user
		// edits.
		_ModifiedByRefresh = true;
		if (ReportMiningProperties == null)
		{
			_ModifiedByRefresh = false;
			return;
		}
		textBoxRegionName.Text = ReportMiningProperties.Name;
		numericUpDownLineCount.Value = ReportMiningProperties.LineCount;
		labelRegionType.Content = ReportMiningProperties.RegionType.ToString();
		textBoxInputText.Text = ReportMiningProperties.patternRegionEnd;
		enumComboBoxRegionEndType.CurrentEnumValue = ReportMiningProperties.EndType;
		checkBoxOverlapContainer.IsChecked = ReportMiningProperties.IsOverlappedContainer;
		checkBoxContainer.IsChecked = ReportMiningProperties.IsContainer;
		CheckBoxContainsHeader.IsChecked = ReportMiningProperties.RegionContainsHeader;
		numericUpDownHeaderSpan.IsEnabled = CheckBoxContainsHeader.IsChecked ?? false;

		// A zero span leaves the spinner's previous value in place.
		if (ReportMiningProperties.HeaderSpanOver > 0)
		{
			numericUpDownHeaderSpan.Value = ReportMiningProperties.HeaderSpanOver;
		}

		if (Report.CurrentLayout != null)
		{
			HandleAppendVisibility();
			checkBoxAppendPreceding.IsChecked = Report.CurrentLayout.RegionType == RegionType.AppendPreceding;
			// The collection box is shown only for regions that are not the header, the footer, or
			// a direct child of the root. It is disabled below when the layout has no parent.
			checkBoxCollection.Visibility = Report.CurrentLayout != Report.HeaderLayout && Report.CurrentLayout != Report.FooterLayout && Report.CurrentLayout.Parent != Report.ReportLayout ? Visibility.Visible : Visibility.Collapsed;
			checkBoxCollection.IsChecked = Report.CurrentLayout.IsCollection();
			if (Report.CurrentLayout.Parent == null)
			{
				checkBoxCollection.IsEnabled = false;
			}
			else
			{
				checkBoxCollection.IsEnabled = true;
			}
		}
		HandleEndTypeChange();
		HandleTableVisiblility();
		_ModifiedByRefresh = false;
	}

	private void HandleAppendVisibility()
	{
		// Offered only for Append and AppendPreceding regions, which the check box switches
		// between.
		checkBoxAppendPreceding.Visibility = Report.CurrentLayout.RegionType == RegionType.Append || Report.CurrentLayout.RegionType == RegionType.AppendPreceding ? Visibility.Visible : Visibility.Collapsed;
	}

	private void HandleTableVisiblility()
	{
		// The auto-determine command must already be among the links from BuildToolbar, since the
		// returned index is used directly.
		var indexOfToolbarLink = _toolBarRegionEditor.CommandLinks.IndexOf("ReportMining.TextReportCommandAutoDetermineFieldNames");
		var checkFiledCommand = _toolBarRegionEditor.CommandLinks[indexOfToolbarLink];

		if (Report.CurrentLayout.autoLayoutFields.IsAutoGenerated)
		{
			checkFiledCommand.Visible = false;
			panelOverlapAndContainerRegion.Visibility = checkBoxCollection.Visibility = Visibility.Collapsed;

			if (Report.CurrentLayout.IsCollection())
			{
				labelRegionType.Content = "Table";
				panelHeaderOptions.Visibility = Visibility.Visible;

				CheckBoxContainsHeader.IsChecked = ReportMiningProperties.RegionContainsHeader;
				if (ReportMiningProperties.HeaderSpanOver > 0)
				{
					numericUpDownHeaderSpan.Value = ReportMiningProperties.HeaderSpanOver;
				}
			}
			else
			{
				panelHeaderOptions.Visibility = Visibility.Collapsed;
				labelRegionType.Content = "Name Entity";
			}
		}
		else
		{
			HandleOverlappingAndContainerBoxesVisibility();
			panelHeaderOptions.Visibility = Visibility.Collapsed;
			checkFiledCommand.Visible = true;
		}
	}

	private void HandleOverlappingAndContainerBoxesVisibility()
	{
		// The overlap and container options apply only to a PreviousLine region that is not a
		// collection.
		var showOverlapLayout = Report.CurrentLayout.RegionType == RegionType.PreviousLine && !Report.CurrentLayout.IsCollection();
		var visibilityChanged = panelOverlapAndContainerRegion.IsVisible != showOverlapLayout;

		// When the panel's visibility is about to change, the surrounding group box is collapsed
		// and shown again around the change.
		if (visibilityChanged)
		{
			groupBoxRegion.Visibility = Visibility.Collapsed;
		}

		panelOverlapAndContainerRegion.Visibility = showOverlapLayout ? Visibility.Visible : Visibility.Collapsed;

		if (visibilityChanged)
		{
			groupBoxRegion.Visibility = Visibility.Visible;
		}
	}

	private void CheckBoxCollection_CheckedChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		// Flips IsCollection relative to the layout's own key properties rather than the check box
		// state, then sends the change to the document.
		var prop = Report.CurrentLayout.GetKeyProperties();
		prop.IsCollection = !prop.IsCollection;
		RaiseRegionPropertiesChanged(prop);
	}

	private void RaiseRegionPropertiesChanged(KeyRegionProperties prop)
	{
		// The path runs from the root's Meta to the current layout's Meta and is sent as a string.
		var objectPath = ObjectPath.GetPathForObject(Report.ReportLayout.Meta, Report.CurrentLayout.Meta);
		Report.ChangeRegionKeyProperties(prop, objectPath.ToString());
	}

	private void CheckBoxAppendPreceding_CheckedChanged(object sender, EventArgs e)
	{
		// Sets RegionType directly on the current layout without calling AllPropertiesRefresh.
		if(_ModifiedByRefresh) { return; }

		if (checkBoxAppendPreceding.IsChecked == true)
		{
			Report.CurrentLayout.RegionType = RegionType.AppendPreceding;
		}
		else
		{
			Report.CurrentLayout.RegionType = RegionType.Append;
		}
	}

	private void HandleEndTypeChange()
	{
		// End text is shown only for RegularExpression and SpecificText. BelowLastHeaderLine
		// and LineCount show a line count. Any other end type hides the count.
		labelText.Visibility = textBoxInputText.Visibility = ((ReportMiningProperties.EndType == RegionEndType.RegularExpression || ReportMiningProperties.EndType == RegionEndType.SpecificText) ? Visibility.Visible : Visibility.Collapsed);
		// For example, SpecificText shows the text box, a tooltip and a "Max Line Count" spinner,
		// while LineCount shows only the spinner labelled "Line Count".
		switch (ReportMiningProperties.EndType)
		{
			case RegionEndType.BelowLastHeaderLine:
			case RegionEndType.LineCount:
				SetLineCountLayout();
				break;
			case RegionEndType.RegularExpression:
			case RegionEndType.SpecificText:
				SetRegularExpressionLayout();
				break;
			default:
				SetRegionEndTypeLayout();
				break;
		}
	}

	private void TextBoxRegionName_TextChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		var propsName = ReportMiningProperties.Name;
		var textBoxName = textBoxRegionName.Text;

		// A null name in the snapshot always leads to a rename, and an unchanged name does
		// nothing.
		if (propsName != null && propsName.Equals(textBoxName))
		{
			return;
		}

		RenameRegion(textBoxName);

		(sender as Control)?.Focus();
	}

	private void RenameRegion(string newName)
	{
		try
		{
			_ModifiedByRefresh = true;
			// Unlike RaiseRegionPropertiesChanged, this path is built from the layout objects
			// themselves rather than from their Meta.
			var path = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);
			Report.RenameItem(path, newName);
		}
		catch (Exception exc)
		{
			InfoBoxWPF.ShowError(exc.Message);
			ReportMiningProperties = new AllRegionProperties(Report.CurrentLayout);
			_ModifiedByRefresh = false;
			RefreshView();
		}
		finally
		{
			_ModifiedByRefresh = false;
		}
	}

	private void NumericUpDownLineCount_ValueChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh || ReportMiningProperties == null)
		{
			return;
		}

		var lineCount = ReportMiningProperties.LineCount;

		// An emptied spinner is reset to 1 with the flag raised, so that assignment does not
		// re-enter this handler.
		if (!numericUpDownLineCount.Value.HasValue)
		{
			_ModifiedByRefresh = true;
			numericUpDownLineCount.Value = 1;
			_ModifiedByRefresh = false;
		}

		// Keeps ApplyPatternToLine below the line count: with 3 lines and ApplyPatternToLine 5, it
		// becomes 2.
		if (ReportMiningProperties.ApplyPatternToLine >= (int)numericUpDownLineCount.Value.Value)
		{
			ReportMiningProperties.ApplyPatternToLine = (int)numericUpDownLineCount.Value.Value - 1;
		}

		ReportMiningProperties.LineCount = (int)numericUpDownLineCount.Value.Value;

		// The snapshot is updated first, but a commit happens only when the count really changed.
		// The LostFocus path reaching here with the same value therefore does not commit twice.
		if (lineCount == (int)numericUpDownLineCount.Value.Value)
		{
			return;
		}

		AllPropertiesRefresh(true);
	}

	private void TextBoxInputText_TextChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh || ReportMiningProperties == null)
		{
			return;
		}

		// The snapshot takes the new text before comparing, and a commit happens only when the
		// text differs.
		var text = ReportMiningProperties.patternRegionEnd;
		ReportMiningProperties.patternRegionEnd = textBoxInputText.Text;

		if (text == textBoxInputText.Text)
		{
			return;
		}

		AllPropertiesRefresh(true, sender);
	}

	private void EnumComboBoxRegionEndType_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		// Each new end type is committed at once; RefreshView later adjusts which inputs are
		// visible.
		ReportMiningProperties.EndType = (RegionEndType)enumComboBoxRegionEndType.CurrentEnumValue;
		AllPropertiesRefresh(true);
	}

	private void CheckBoxOverlapContainer_CheckedChanged(object sender, EventArgs e)
	{
		if(_ModifiedByRefresh) { return; }

		// An indeterminate check box counts as false.
		ReportMiningProperties.IsOverlappedContainer = checkBoxOverlapContainer.IsChecked ?? false;

		AllPropertiesRefresh(true);
	}

	private void CheckBoxContainer_CheckedChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		ReportMiningProperties.IsContainer = checkBoxContainer.IsChecked ?? false;

		AllPropertiesRefresh(true);
	}

	private void NumericUpDownLineCount_TextChanged(object sender, EventArgs e)
	{
		// LostFocus reuses the value handler, whose unchanged check stops a repeat commit.
		NumericUpDownLineCount_ValueChanged(sender, e);
	}

	protected override void LocalizeStrings()
	{
		base.LocalizeStrings();
		// SetRegularExpressionLayout and SetLineCountLayout overwrite labelText and labelLineCount
		// with fixed English text whenever the view refreshes.
		groupBoxRegion.Header = Localizable.Controls.RegionPropertiesEditor_groupBoxRegion_Text;
		OverlapTooltip.SetToolTipText(Localizable.Controls.RegionPropertiesEditor_label10_Text, 350);
		labelLineCount.Content = Localizable.Controls.RegionPropertiesEditor_labelLineCount_Text;
		checkBoxOverlapContainer.Content = Localizable.Controls.RegionPropertiesEditor_checkBoxOverlapContainer_Text;
		checkBoxCollection.Content = Localizable.Controls.TopControlRegion_checkBoxCollection_Text;
		label8.Content = Localizable.Controls.RegionPropertiesEditor_label8_Text;
		labelText.Content = Localizable.Controls.RegionPropertiesEditor_TextToFind_Text;
		label6.Content = Localizable.Controls.RegionPropertiesEditor_label6_Text;
		labelName.Content = Localizable.Controls.RegionPropertiesEditor_labelName_Text;
	}

	private void SetRegionEndTypeLayout()
	{
		InitializeArea();
		labelLineCount.Visibility = numericUpDownLineCount.Visibility = Visibility.Collapsed;
	}

	private void InitializeArea()
	{
		// Each end-type layout starts with the specific-text tooltip hidden, and only
		// SetRegularExpressionLayout shows it again.
		toolTipRegionEndTypeSpecificText.Visibility = Visibility.Collapsed;
	}

	private void SetRegularExpressionLayout()
	{
		InitializeArea();
		labelLineCount.Visibility = numericUpDownLineCount.Visibility = Visibility.Visible;

		if (ReportMiningProperties.EndType == RegionEndType.SpecificText)
		{
			toolTipRegionEndTypeSpecificText.Visibility = Visibility.Visible;
			toolTipRegionEndTypeSpecificText.SetToolTipText(Localizable.Controls.SpecifiedCharactersToolTip);
			labelText.Content = "Specific Text";
		}
		else
		{
			labelText.Content = "Pattern";
		}

		labelLineCount.Content = "Max Line Count";
	}

	private void SetLineCountLayout()
	{
		InitializeArea();
		labelLineCount.Content = "Line Count";
		labelLineCount.Visibility = numericUpDownLineCount.Visibility = Visibility.Visible;
	}

	/// <inheritdoc />
	public void DocumentModified(DocumentTransactionBase transaction)
	{
		try
		{
			_IsObserving = false;
			// The transaction must be a UdDocumentTransaction, or the cast throws.
			var udTransaction = (UdDocumentTransaction)transaction;
			// Every transaction stamps the report's update time, whatever its action type.
			Report.UpdateDtTm = DateTime.Now;

			try
			{
				switch (udTransaction.ActionType)
				{
					// Only primary-key changes and renames redraw; other actions leave the
					// controls as they are.
					case UdActionType.PrimaryKeyChanged or UdActionType.Rename:
						RefreshView();
						break;
				}
			}
			catch (TransferException exc)
			{
				// Only TransferException is shown as a validation message. Other exceptions
				// propagate after observing is switched back on.
				InfoBoxWPF.ShowValidation(this, exc.Message);
			}
		}
		finally
		{
			_IsObserving = true;
		}
	}

	private void CheckBoxContainsHeader_CheckedChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		numericUpDownHeaderSpan.IsEnabled = CheckBoxContainsHeader.IsChecked ?? false;
		var containsHeader = Report.CurrentLayout.autoLayoutFields.RegionContainsHeader;
		ReportMiningProperties.RegionContainsHeader = CheckBoxContainsHeader.IsChecked ?? false;
		// The clone is taken before the snapshot is written onto the live layout, so it holds the
		// state before the change. It goes to the viewer with the spinner's span, which must have
		// a value.
		var layout = Report.CurrentLayout.CloneWithXmlSerialization();

		if (containsHeader != (CheckBoxContainsHeader.IsChecked ?? false))
		{
			_ReportMiningProperties.SetAllProperties(Report.CurrentLayout);
		}

		((ReportLayoutViewerWPF)(object)CurrentDocumentWindow.udLayoutViewer).StartAglUpdateHeaderSpan(layout, (int)numericUpDownHeaderSpan.Value.Value);
	}

	private void NumericUpDownHeaderSpanOver_ValueChanged(object sender, EventArgs e)
	{
		if (_ModifiedByRefresh)
		{
			return;
		}

		// Runs only when the spinner differs from the layout's stored span. The layout is cloned
		// before the snapshot is applied, and the new span reaches the viewer as an argument
		// rather than through the snapshot.
		if (Report.CurrentLayout.autoLayoutFields.HeaderSpanOver != (int)numericUpDownHeaderSpan.Value.Value)
		{
			var clonedLayout = Report.CurrentLayout.CloneWithXmlSerialization();
			_ReportMiningProperties.SetAllProperties(Report.CurrentLayout);

			((ReportLayoutViewerWPF)(object)CurrentDocumentWindow.udLayoutViewer).StartAglUpdateHeaderSpan(clonedLayout, (int)numericUpDownHeaderSpan.Value.Value);
		}
	}
}
