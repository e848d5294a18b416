/*
 * A WPF editor for one EDI node-meta structure. RefreshView fills the root name, description and
 * comment boxes from CurrentInstance and binds the tree to that root. Selecting a tree node runs
 * SetCurrent, which records the node as an element ref or a node meta, and then ShowNodeDetails,
 * which fills the details panel. The change handlers write control values back into the selected
 * item or the root, but they do nothing while _modifiedByRefresh is set. Handlers are attached on
 * Loaded and detached on Unloaded, and a timer re-evaluates the enabled state of the toolbar
 * commands.
 */
using Selmerel.IDE;
using Selmerel.Edi;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.RulesEngine;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Windows.Controls.Ribbon.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls
{
	public partial class EdiNodeMetaEditorWpf : BaseControl_WPF, IControlHasEdiPersister
	{
		/// <summary>
		/// In design mode only the XAML is built. Event wiring waits for Loaded, so the timer runs
		/// from here but has no Tick handler until the control is loaded.
		/// </summary>
		public EdiNodeMetaEditorWpf()
		{
			InitializeComponent();
			if (DesignMode)
				return;
			BuildToolbar();
			// WPF can raise Loaded again each time the control re-enters the visual tree, so
			// AddEventHandlers guards itself with _eventInitialized.
			Loaded += (_, _) =>
			{
				AddEventHandlers();
			};
			Timer.Start();
		}
		/// <summary>
		/// True between AddEventHandlers and OnUnloaded. It stops a second Loaded from subscribing
		/// every handler twice, which would make each edit be applied twice.
		/// </summary>
		private bool _eventInitialized;

		private void AddEventHandlers()
		{
			if(_eventInitialized)
				return;

			NodeMetaTree.SelectedItemChanged += nodeMetaTree_AfterSelect;
			TextBoxRefName.TextChanged += textBoxRefName_TextChanged;
			NewItemPickerControl1.EdiItemChanged += newItemPickerControl1_EdiItemChanged;
			TextBoxNameRoot.TextChanged += textBoxNameRoot_TextChanged;
			TextBoxDescriptionRoot.TextChanged += textBoxDescriptionRoot_TextChanged;
			TextBoxCommentsRoot.TextChanged += textBoxCommentsRoot_TextChanged;
			TextBoxDescription.TextChanged += textBoxDescription_TextChanged;
			TextBoxComments.TextChanged += textBoxComments_TextChanged;
			CheckBoxRequired.Click += checkBoxRequired_CheckedChanged;
			CheckBoxNotUsed.Click += checkBoxNotUsed_CheckedChanged;
			NumericUpDownMaxOccurs.ValueChanged += numericUpDownMaxOccurs_ValueChanged;
			NumericUpDownMinOccurs.ValueChanged += numericUpDownMinOccurs_ValueChanged;
			BitmapButtonEdit.Click += bitmapButtonEdit_Click;
			ComboBoxDisambiguationField.SelectionChanged += comboBoxDisambiguationField_SelectedIndexChanged;
			TextBoxDisambiguationValue.TextChanged += textBoxDisambiguationValue_TextChanged;
			Timer.Tick += Timer_Tick;
			Unloaded += OnUnloaded;
			_eventInitialized = true;
			// Restores the saved divider width before the resize handler is attached, each time
			// the handlers are wired.
			SetWidth();
			panelLeft.SizeChanged += splitContainer_SplitterMoved;
		}

		/// <summary>
		/// Mirrors AddEventHandlers so that a later Loaded can wire everything again. Resetting the
		/// flag is what allows that re-wiring.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if(!_eventInitialized)
				return;
			
			TextBoxNameRoot.TextChanged -= textBoxNameRoot_TextChanged;
			TextBoxDescriptionRoot.TextChanged -= textBoxDescriptionRoot_TextChanged;
			TextBoxCommentsRoot.TextChanged -= textBoxCommentsRoot_TextChanged;
			TextBoxDescription.TextChanged -= textBoxDescription_TextChanged;
			TextBoxComments.TextChanged -= textBoxComments_TextChanged;
			CheckBoxRequired.Click -= checkBoxRequired_CheckedChanged;
			CheckBoxNotUsed.Click -= checkBoxNotUsed_CheckedChanged;
			NumericUpDownMaxOccurs.ValueChanged -= numericUpDownMaxOccurs_ValueChanged;
			NumericUpDownMinOccurs.ValueChanged -= numericUpDownMinOccurs_ValueChanged;
			BitmapButtonEdit.Click -= bitmapButtonEdit_Click;
			ComboBoxDisambiguationField.SelectionChanged -= comboBoxDisambiguationField_SelectedIndexChanged;
			TextBoxDisambiguationValue.TextChanged -= textBoxDisambiguationValue_TextChanged;
			NodeMetaTree.SelectedItemChanged -= nodeMetaTree_AfterSelect;
			TextBoxRefName.TextChanged -= textBoxRefName_TextChanged;
			NewItemPickerControl1.EdiItemChanged -= newItemPickerControl1_EdiItemChanged;
			Timer.Tick -= Timer_Tick;
			_eventInitialized = false;
		}

		private void BuildToolbar()
		{
			// The menu builder is bound to the tree, and its commands are placed in the tree
			// toolbar.
			var ediMenu = new EdiMenuBuilder(NodeMetaTree);
			ediMenu.BuildTreeToolbar(SelmerelToolbarTree);
		}

		/// <summary>
		/// Category string passed to the item picker's Init. GetItemType recomputes it on every
		/// selection, so "Messages" only stands until the first node is shown.
		/// </summary>
		private string _itemType = "Messages";
		public bool ExcludeCustom;

		/// <summary>
		/// Returns either the selected element ref or the selected node.
		/// </summary>
		private EdiBase CurrentItem => _currentElementRef as EdiBase ?? _currentObjectRef;

		/// <summary>
		/// SetCurrent sets at most one of these two fields. Both stay null when nothing is selected
		/// or the "Null" node is selected, and then CurrentItem is null too.
		/// </summary>
		private EdiElementRef _currentElementRef;
		private EdiNodeMeta _currentObjectRef;
		/// <summary>
		/// A direct cast, so an instance that is not an EdiNodeMeta throws InvalidCastException on
		/// first use.
		/// </summary>
		private EdiNodeMeta EdiNodeMetaRoot => (EdiNodeMeta)CurrentInstance;

		public EdiPersister EdiPersister { get; set; }

		public event EventHandler ElementCreated;
		
		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(SelmerelToolbarTree.CommandLinks);
		}

		/// <summary>
		/// Key under which DefaultManager stores the divider width as a string.
		/// </summary>
		private const string DefaultEdiDividerWidth = "_DefaultEdiDividerWidthTag";

		private void nodeMetaTree_AfterSelect(object sender, RoutedPropertyChangedEventArgs<object> routedPropertyChangedEventArgs)
		{
			SetCurrent();
		}

		/// <summary>
		/// Clears both refs first so that a previous selection never lingers. On an empty or "Null"
		/// selection it returns before ShowNodeDetails, which leaves the panel as it was.
		/// </summary>
		private void SetCurrent()
		{
			_currentObjectRef = null;
			_currentElementRef = null;
			if (NodeMetaTree.SelectedItem == null || NodeMetaTree.SelectedItem is TreeViewNode { Text: "Null" })
				return;
			var item = NodeMetaTree.SelectedNode as ObjectNode;
			if (item != null)
			{
				_currentObjectRef = (EdiNodeMeta)item.Meta;
			}
			else
			{
				// A node that is neither an ObjectNode nor an ElementNode makes ?. yield null, so
				// both refs stay null.
				_currentElementRef = (EdiElementRef)(NodeMetaTree.SelectedNode as BaseControls.ElementNode)?.Meta;
			}
			ShowNodeDetails();
		}

		private bool _modifiedByRefresh;
		public bool RefreshCombo;

		/// <summary>
		/// Selecting the first tree item (the root) collapses the panel, because the root is edited
		/// through the separate root text boxes.
		/// </summary>
		private void ShowNodeDetails()
		{
			if (NodeMetaTree.SelectedNode == NodeMetaTree.TreeItems[0])
			{
				PanelDetails.Visibility = Visibility.Collapsed;
				return;
			}

			// Writing into the controls below raises their change events. The flag makes every
			// handler return, so this display pass does not write the same values back into the
			// model.
			_modifiedByRefresh = true;
			GetItemType();
			PanelDetails.Visibility = Visibility.Visible;

			CheckBoxRequired.Visibility = LabelSelectedItemName.Visibility = TextBoxRefName.Visibility = CheckBoxNotUsed.Visibility
				= NumericUpDownMaxOccurs.Visibility = Label2.Visibility = NumericUpDownMinOccurs.Visibility = LabelMinOccurs.Visibility = Visibility.Visible;

			BitmapButtonEdit.Visibility 
				= GroupBoxDisambiguation.Visibility 
				= Visibility.Collapsed;

			if (RefreshCombo)
			{
				// Both branches re-initialise the picker with the item type just computed;
				// RefreshCombo is only cleared.
				NewItemPickerControl1.Init(EdiPersister, ExcludeCustom, _itemType, false, false);
				RefreshCombo = false;
			}
			else
			{
				NewItemPickerControl1.Init(EdiPersister, ExcludeCustom, _itemType, false, false);
			}
			// Must run before SetCUrrentPickerObject, which only sets the picker when it is
			// visible, so groups never get a picker item.
			NewItemPickerControl1.Visibility = _itemType != "Group" ? Visibility.Visible : Visibility.Collapsed;

			TextBoxRefName.Text = CurrentItem.Name;

			CheckBoxNotUsed.IsChecked = CurrentItem.NotUsed;
			NumericUpDownMaxOccurs.Value = CurrentItem.MaxOccurs;
			NumericUpDownMinOccurs.Value = CurrentItem.MinOccurs;

			TextBoxDescription.Text = CurrentItem.Description;
			TextBoxComments.Text = CurrentItem.Comments;

			// Element refs show their element's properties and the edit button; the Required state
			// comes from the ref itself.
			if (_currentElementRef != null)
			{
				CheckBoxRequired.IsChecked = _currentElementRef.IsRequired;
				if (_currentElementRef.Element != null)
				{
					NewItemPickerControl1.SetCurrentItem(_currentElementRef.Element);
				}

				GroupBoxElementRefProps.Visibility = Visibility.Visible;
				BitmapButtonEdit.Visibility = Visibility.Visible;

				SetElementDetails();
			}

			if (_currentObjectRef != null)
			{
				CheckBoxRequired.IsChecked = _currentObjectRef.IsRequired;
				SetCUrrentPickerObject();
				GroupBoxElementRefProps.Visibility = Visibility.Collapsed;
				// Only segment refs get loop disambiguation. The combo is filled before its
				// selection is set, so SelectedItem can match one of the added items.
				if (_currentObjectRef is EdiSegmentRef)
				{
					GroupBoxDisambiguation.Visibility = Visibility.Visible;
					FillElementCombo();
					if (((EdiSegmentRef) _currentObjectRef).HasLoopDisambiguation)
					{
						TextBoxDisambiguationValue.Text = ((EdiSegmentRef) _currentObjectRef).LoopElementValue;
						if (ComboBoxDisambiguationField.Items.Count > 0)
						{
							// LoopElementIndex is used as a position in Elements. For example, an
							// index of 2 selects the third element ref of the segment.
							ComboBoxDisambiguationField.SelectedItem = ((EdiSegmentRef)_currentObjectRef)
								.Elements[((EdiSegmentRef)_currentObjectRef).LoopElementIndex];
						}
					}
				}
			}
			_modifiedByRefresh = false;
		}

		/// <summary>
		/// Clearing first stops elements of a previously shown segment from piling up. The items
		/// are the EdiElementRef objects themselves, so the combo displays their ToString text.
		/// </summary>
		private void FillElementCombo()
		{
			ComboBoxDisambiguationField.Items.Clear();
			foreach (EdiElementRef e in ((EdiSegmentRef) _currentObjectRef).Elements)
			{
				ComboBoxDisambiguationField.Items.Add(e);
			}
		}

		/// <summary>
		/// An element ref with no element blanks all four labels instead of showing stale values.
		/// </summary>
		private void SetElementDetails()
		{
			if (_currentElementRef.Element == null)
			{
				LabelIdValue.Content = string.Empty;
				LabelMinLengthValue.Content = string.Empty;
				LabelMaxLengthValue.Content = string.Empty;
				LabelDataTypeValue.Content = string.Empty;
			}
			else
			{
				LabelIdValue.Content = _currentElementRef.Element.ID;
				LabelMinLengthValue.Content = _currentElementRef.Element.MinLength.ToString();
				LabelMaxLengthValue.Content = _currentElementRef.Element.MaxLength.ToString();
				LabelDataTypeValue.Content = _currentElementRef.DataType.ToString();
			}
		}

		/// <summary>
		/// The picker gets a new EdiBase that carries only the dictionary item name and the
		/// repository of the selected ref.
		/// </summary>
		private void SetCUrrentPickerObject()
		{
			if (NewItemPickerControl1.Visibility == Visibility.Visible)
			{
				if (_currentObjectRef is EdiSegmentRef)
				{
					NewItemPickerControl1.SetCurrentItem(new EdiBase() { Name = ((EdiSegmentRef) _currentObjectRef).DictionaryItemName, Repository = _currentObjectRef.Repository });
				}
				else if (_currentObjectRef is EdiCompositeElementRef)
				{
					NewItemPickerControl1.SetCurrentItem(new EdiBase() { Name = ((EdiCompositeElementRef) _currentObjectRef).DictionaryItemName, Repository = _currentObjectRef.Repository });
				}
			}
		}

		/// <summary>
		/// Element refs win over node meta. Among node meta, segment is tested before composite,
		/// and anything else becomes "Group". For example, a selected EdiSegmentRef gives
		/// "Segment".
		/// </summary>
		private void GetItemType()
		{
			if (_currentElementRef != null)
			{
				_itemType = "Element";
				return;
			}

			if (_currentObjectRef is EdiSegmentRef)
			{
				_itemType = "Segment";
				return;
			}

			if (_currentObjectRef is EdiCompositeElementRef)
			{
				_itemType = "Composite Element";
				return;
			}

			_itemType = "Group";
		}


		#region Property change events

		/// <summary>
		/// Assigns the picked dictionary item to whichever kind of ref is selected and records its
		/// name. The item is cast to the type that kind expects.
		/// </summary>
		private void newItemPickerControl1_EdiItemChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			if (_currentElementRef != null)
			{
				_currentElementRef.Element = (EdiElement)NewItemPickerControl1.EdiItem;
				_currentElementRef.DictionaryItemName = NewItemPickerControl1.EdiItem.Name;
				SetElementDetails();
			}
			if (_currentObjectRef is EdiSegmentRef)
			{
				((EdiSegmentRef) _currentObjectRef).Segment = (EdiSegment)NewItemPickerControl1.EdiItem;
				((EdiSegmentRef)_currentObjectRef).DictionaryItemName = NewItemPickerControl1.EdiItem.Name;
			}
			if (_currentObjectRef is EdiCompositeElementRef)
			{
				((EdiCompositeElementRef) _currentObjectRef).CompositeElement = (EdiCompositeElement)NewItemPickerControl1.EdiItem;
				((EdiCompositeElementRef)_currentObjectRef).DictionaryItemName = NewItemPickerControl1.EdiItem.Name;
			}
			// Runs for every selection kind, groups included. It copies the repository from the
			// picker's current item info.
			CurrentItem.Repository = NewItemPickerControl1.CurrentItemInfo.RepositoryType;
		}

		/// <summary>
		/// Opens the element editor modally. A false or null dialog result leaves everything
		/// unchanged.
		/// </summary>
		private void bitmapButtonEdit_Click(object sender, EventArgs e)
		{
			FormElementEditorWPF ediElementEditor = new FormElementEditorWPF { EdiPersister = EdiPersister, EdiElement = _currentElementRef.Element, WindowStartupLocation = WindowStartupLocation.CenterScreen};
			if (!ediElementEditor.ShowDialog().GetValueOrDefault(false))
				return;

			// The picker is re-initialised before the reload so that the edited custom element
			// appears among its choices.
			NewItemPickerControl1.Init(EdiPersister, ExcludeCustom, _itemType, false, false);
			// Loads the element by the name the editor reports, from the Custom repository, and
			// marks the ref as Custom. ElementCreated is then raised with null event args.
			_currentElementRef.Element = EdiPersister.LoadElement(ediElementEditor.EdiItemInfo.Name, EdiRepositoryType.Custom);
			_currentElementRef.DictionaryItemName = _currentElementRef.Element.Name;
			_currentElementRef.Repository = EdiRepositoryType.Custom;
			NewItemPickerControl1.SetCurrentItem(_currentElementRef.Element);
			SetElementDetails();
			ElementCreated?.Invoke(this, null);
		}

		private void checkBoxNotUsed_CheckedChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			// A null (indeterminate) check state is stored as false.
			CurrentItem.NotUsed = CheckBoxNotUsed.IsChecked.GetValueOrDefault();
		}

		private void textBoxRefName_TextChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			CurrentItem.Name = TextBoxRefName.Text;
		}

		private void numericUpDownMaxOccurs_ValueChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			// A cleared box leaves MaxOccurs unchanged. The int cast truncates, so a value of 2.7
			// would store 2.
			if (NumericUpDownMaxOccurs.Value.HasValue)
				CurrentItem.MaxOccurs = (int)NumericUpDownMaxOccurs.Value.Value;
		}

		private void numericUpDownMinOccurs_ValueChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			// Same rule as MaxOccurs: a cleared box keeps the old value, and a fractional value is
			// truncated.
			if (NumericUpDownMinOccurs.Value.HasValue)
				CurrentItem.MinOccurs = (int)NumericUpDownMinOccurs.Value.Value;
		}

		/// <summary>
		/// Required is applied to whichever ref is selected, element ref or node meta.
		/// </summary>
		private void checkBoxRequired_CheckedChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			if (_currentElementRef != null)
			{
				_currentElementRef.IsRequired = CheckBoxRequired.IsChecked.GetValueOrDefault();
			}
			if (_currentObjectRef != null)
			{
				_currentObjectRef.IsRequired = CheckBoxRequired.IsChecked.GetValueOrDefault();
			}
		}

		private void textBoxComments_TextChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			CurrentItem.Comments = TextBoxComments.Text;
		}

		private void textBoxDescription_TextChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			CurrentItem.Description = TextBoxDescription.Text;
		}

		/// <summary>
		/// Fills the root fields under the refresh flag, then rebuilds the tree's interpreter
		/// context with the root declared under its own name.
		/// </summary>
		protected override void RefreshView()
		{
			_modifiedByRefresh = true;
			LabelIsCustom.Visibility = EdiNodeMetaRoot.Repository == EdiRepositoryType.Custom ? Visibility.Visible : Visibility.Collapsed;
			TextBoxNameRoot.Text = EdiNodeMetaRoot.Name;
			TextBoxCommentsRoot.Text = EdiNodeMetaRoot.Comments;
			TextBoxDescriptionRoot.Text = EdiNodeMetaRoot.Description;

			var netContext = new NetInterpreter(false);
			netContext.Declare(EdiNodeMetaRoot.Name, EdiNodeMetaRoot, true);
			// The tree is hidden while its context, persister and custom flag are replaced, then
			// shown again.
			NodeMetaTree.Visibility = Visibility.Collapsed;
			NodeMetaTree.NetContext = netContext.Context;
			NodeMetaTree.EdiPersister = EdiPersister;
			NodeMetaTree.ExcludeCustom = ExcludeCustom;
			NodeMetaTree.Visibility = Visibility.Visible;

			// The flag is cleared before the first child is selected. ShowNodeDetails sets and
			// clears it again on its own.
			_modifiedByRefresh = false;
			// Expands the root and, if it has children, selects the first one and shows its
			// details through an explicit SetCurrent.
			if (NodeMetaTree.TreeItems.Count > 0)
			{
				NodeMetaTree.TreeItems[0].IsExpanded = true;
				if (NodeMetaTree.TreeItems[0].TreeItems.Count > 0)
				{
					NodeMetaTree.TreeItems[0].TreeItems[0].IsSelected = true;
					SetCurrent();
				}
			}
		}

		#endregion

		/// <summary>
		/// Only segment refs store a disambiguation value; for other selections the text is
		/// ignored.
		/// </summary>
		private void textBoxDisambiguationValue_TextChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;
			var sr = _currentObjectRef as EdiSegmentRef;
			if (sr != null)
				sr.LoopElementValue = TextBoxDisambiguationValue.Text;
		}

		private void comboBoxDisambiguationField_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_modifiedByRefresh)
				return;

			var sr = _currentObjectRef as EdiSegmentRef;
			if (sr != null && ComboBoxDisambiguationField.SelectedItem != null)
			{
				if (ComboBoxDisambiguationField.SelectedItem.ToString() == string.Empty)
				{
					sr.LoopElementIndex = -1;
				}
				// The selected element ref's Index becomes LoopElementIndex, which ShowNodeDetails
				// later uses to reselect that element.
				sr.LoopElementIndex = ((EdiElementRef) ComboBoxDisambiguationField.SelectedItem).Index;
			}
		}

		/// <summary>
		/// The three root handlers write straight into the root meta, whatever tree node is
		/// selected.
		/// </summary>
		private void textBoxNameRoot_TextChanged(object sender, EventArgs e)
		{
			if(_modifiedByRefresh)
				return;
			EdiNodeMetaRoot.Name = TextBoxNameRoot.Text;
		}

		private void textBoxDescriptionRoot_TextChanged(object sender, EventArgs e)
		{
			if(_modifiedByRefresh)
				return;
			EdiNodeMetaRoot.Description = TextBoxDescriptionRoot.Text;
		}

		private void textBoxCommentsRoot_TextChanged(object sender, EventArgs e)
		{
			if(_modifiedByRefresh)
				return;
			EdiNodeMetaRoot.Comments = TextBoxCommentsRoot.Text;
		}

		/// <summary>
		/// The stored width is applied only when it is non-empty, parses as a double and is not
		/// NaN. For example, "250" gives a 250-pixel left column; otherwise the XAML width is kept.
		/// </summary>
		private void SetWidth()
		{
			var ediWidth = DefaultManager.GetDefault(DefaultEdiDividerWidth);
			if (!string.IsNullOrEmpty(ediWidth) && double.TryParse(ediWidth, out var width) && !double.IsNaN(width))
				leftColumn.Width = new GridLength(width);
		}

		/// <summary>
		/// Height-only resizes are ignored. The width is written with ToString and read back with
		/// TryParse, and both use the current culture.
		/// </summary>
		private void splitContainer_SplitterMoved(object sender, SizeChangedEventArgs e)
		{
			if (!e.WidthChanged)
				return;
			DefaultManager.SetDefault(DefaultEdiDividerWidth, panelLeft.ActualWidth.ToString());
		}
		/// <summary>
		/// Calls the base first, then assigns the localized resource strings to labels, check
		/// boxes, the tree path separator and the toolbar.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// loc-target( Label2.Content )
			Label2.Content = Localizable.Controls.EdiNodeMetaEditor_label2_Text;

			// loc-target( LabelComments.Content )
			LabelComments.Content = Localizable.Controls.EdiNodeMetaEditor_labelComments_Text;

			// loc-target( NodeMetaTree.PathSeparator )
			NodeMetaTree.PathSeparator = Localizable.Controls.EdiNodeMetaEditor_nodeMetaTree_PathSeparator;

			// loc-target( NavigationBarPanelDetails.Header )
			NavigationBarPanelDetails.Header = Localizable.Controls.EdiNodeMetaEditor_navigationBarPanelDetails_Text;

			// loc-target( Label5.Content )
			Label5.Content = Localizable.Controls.EdiNodeMetaEditor_label5_Text;

			// loc-target( Label4.Content )
			Label4.Content = Localizable.Controls.EdiNodeMetaEditor_label4_Text;

			// loc-target( LabelMaxLength.Content )
			LabelMaxLength.Content = Localizable.Controls.EdiNodeMetaEditor_labelMaxLength_Text;

			// loc-target( LabelMinLength.Content )
			LabelMinLength.Content = Localizable.Controls.EdiNodeMetaEditor_labelMinLength_Text;

			// loc-target( LabelDataType.Content )
			LabelDataType.Content = Localizable.Controls.EdiNodeMetaEditor_labelDataType_Text;

			// loc-target( LabelId.Content )
			LabelId.Content = Localizable.Controls.EdiNodeMetaEditor_labelId_Text;

			// loc-target( LabelMinOccurs.Content )
			LabelMinOccurs.Content = Localizable.Controls.EdiNodeMetaEditor_labelMinOccurs_Text;

			// loc-target( CheckBoxNotUsed.Content )
			CheckBoxNotUsed.Content = Localizable.Controls.EdiNodeMetaEditor_checkBoxNotUsed_Text;

			// loc-target( LabelSelectedItemName.Content )
			LabelSelectedItemName.Content = Localizable.Controls.EdiNodeMetaEditor_labelSelectedItemName_Text;

			// loc-target( CheckBoxRequired.Content )
			CheckBoxRequired.Content = Localizable.Controls.EdiNodeMetaEditor_checkBoxRequired_Text;

			// loc-target( SelmerelToolbarTree.Text )
			SelmerelToolbarTree.Text = Localizable.Controls.EdiNodeMetaEditor_selmerelToolbarTree_Text;

			// loc-target( Label3.Content )
			Label3.Content = Localizable.Controls.EdiNodeMetaEditor_label3_Text;

			// loc-target( Label1.Content )
			Label1.Content = Localizable.Controls.EdiNodeMetaEditor_label1_Text;

			// loc-target( LabelIsCustom.Content )
			LabelIsCustom.Content = Localizable.Controls.EdiNodeMetaEditor_labelIsCustom_Text;

			// loc-target( LabelDisambiguationValue.Content )
			LabelDisambiguationValue.Content = Localizable.Controls.EdiNodeMetaEditor_labelDisambiguationValue_Text;

			// loc-target( LabelDisambiguationField.Content )
			LabelDisambiguationField.Content = Localizable.Controls.EdiNodeMetaEditor_labelDisambiguationField_Text;
		}
	}
}
