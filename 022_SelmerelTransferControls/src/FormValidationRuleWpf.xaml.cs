/*
 * Dialog that edits one EdiValidationRule: its validation type via an enum combo box, and an
 * ordered list of element names picked from Elements. Setting Rule redraws the controls, so
 * Elements must already be set by then. All edits go straight into the Rule object, with no
 * working copy. While the dialog is loaded, a DispatcherTimer refreshes the enabled state of the
 * toolbar's commands, whose handlers reach CanMoveUp, CanMoveDown, MoveUp and MoveDown through
 * EdiMenuBuilder.
 */
using Selmerel.Edi;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System.Windows.Threading;
using Selmerel.Localization;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Summary description for FormValidationRule.
	/// </summary>
	public partial class FormValidationRuleWPF : OKCancelDialogFormWPF
	{
		private DispatcherTimer timer1;
		/// <summary>
		/// True only while RefreshView writes to the controls, so the combo box handler does not
		/// write those values back into the rule.
		/// </summary>
		private bool _ModifiedByRefresh;
		private WPFToolbar selmerelToolbar;
		private EdiValidationRule _rule;

        #region ■■■■■■■■■■■■■■■■■■■■ Construction ■■■■■■■■■■■■■■■■■■■■
			public FormValidationRuleWPF()
			{
				InitializeComponent();
				Loaded += OnLoaded;
				Unloaded += OnUnloaded;
			}

			private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
			{
				// Stopping the timer and removing the handler ends the periodic toolbar refresh
				// once the dialog is unloaded.
				timer1.Stop();
				timer1.Tick -= timer1_Tick;
			}

			private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
			{
				timer1 = new DispatcherTimer();
				selmerelToolbar = SelmerelToolbar.CreateInstance() as WPFToolbar;
				selmerelToolbar.Text = Localizable.Controls.FormValidationRule_selmerelToolbar_Text;
				BuildToolbar();
				enumComboBoxRuleType.SelectionChanged += enumComboBoxRuleType_SelectedIndexChanged;
				timer1.Tick += timer1_Tick;
				timer1.Start();
				// Gives the dialog an empty rule when the caller set none, so the other handlers
				// always have a rule to edit.
				if (Rule == null)
				{
					Rule = new EdiValidationRule();
				}
			}

			#endregion

			#region ■■■■■■■■■■■■■■■■■■■■ Properties ■■■■■■■■■■■■■■■■■■■■

			public List<string> Elements { get; set; }
		public EdiValidationRule Rule
		{
			get => _rule;
			// Each assignment redraws the combo box and both list boxes from the new rule.
			set { _rule = value; RefreshView(); }
		}
		#endregion

		#region ■■■■■■■■■■■■■■■■■■■■ Methods ■■■■■■■■■■■■■■■■■■■■

			private void timer1_Tick(object sender, EventArgs e)
			{
				// Lets IdeManager recompute which toolbar commands are enabled, such as the move
				// commands gated by CanMoveUp and CanMoveDown.
				IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
			}

			private void BuildToolbar()
			{
				selmerelToolbar = SelmerelToolbar.CreateInstance() as WPFToolbar;
				var ediMenuBuilder = new EdiMenuBuilder(this);
				selmerelToolbarControl.Content = selmerelToolbar;

				// EdiMenuBuilder adds the commands of the validation rule editor to the new
				// toolbar, which is then redrawn.
				ediMenuBuilder.BuildValidationRulesEditorToolbar(selmerelToolbar);
				selmerelToolbar.Refresh();
			}

		private void RefreshView()
		{
			_ModifiedByRefresh = true;
			enumComboBoxRuleType.EnumType = typeof(EdiValidationType);
			// Setting the value may raise SelectionChanged; the flag above makes the handler
			// ignore it.
			enumComboBoxRuleType.CurrentEnumValue = Rule.ValidationType;
			listBoxAll.ItemsSource = Elements;
			FillSelectedListBox();
			_ModifiedByRefresh = false;
		}

		private void FillSelectedListBox()
		{
			// Clearing first makes the list box rebind, because assigning the same ElementNames
			// list again would not show in-place changes.
			listBoxSelected.ItemsSource = null;
			listBoxSelected.ItemsSource = Rule.ElementNames;
		}

		private void bitmapButtonAdd_Click(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			// Adds the chosen name only when it is not already in the rule, so no element name
			// appears twice.
			if (listBoxAll.SelectedItem != null && !Rule.ElementNames.Contains(listBoxAll.SelectedItem.ToString()))
			{
				Rule.ElementNames.Add(listBoxAll.SelectedItem.ToString());
				FillSelectedListBox();
			}
		}

		private void bitmapButtonRemove_Click(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			if (listBoxSelected.SelectedItem != null)
			{
				Rule.ElementNames.Remove(listBoxSelected.SelectedItem.ToString());
				FillSelectedListBox();
			}
		}

		private void enumComboBoxRuleType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;
			Rule.ValidationType = (EdiValidationType)enumComboBoxRuleType.CurrentEnumValue;
		}

		public bool CanMoveUp()
		{
			// True only when the selected name is not first: for [A, B, C] with A selected the
			// index is 0, so A cannot move up.
			return listBoxSelected.SelectedItem != null && (Rule.ElementNames.IndexOf(listBoxSelected.SelectedItem.ToString()) > 0);
		}

		public bool CanMoveDown()
		{
			// True only when the selected name is not last: for [A, B, C] with C selected the
			// index is 2, equal to Count - 1.
			return listBoxSelected.SelectedItem != null && (Rule.ElementNames.IndexOf(listBoxSelected.SelectedItem.ToString()) < Rule.ElementNames.Count - 1);
		}

		public void MoveDown()
		{
			var holdSelected = listBoxSelected.SelectedIndex;
			MoveEx(1);
			FillSelectedListBox();
			// The selection follows the moved item: with B selected in [A, B, C], MoveEx(1) gives
			// [A, C, B] and the selection goes from index 1 to 2.
			listBoxSelected.SelectedIndex = holdSelected + 1;
		}

		public void MoveUp()
		{
			int holdSelected = listBoxSelected.SelectedIndex;
			MoveEx(-1);
			FillSelectedListBox();
			// Mirrors MoveDown: with B selected in [A, B, C], MoveEx(-1) gives [B, A, C] and the
			// selection goes from index 1 to 0.
			listBoxSelected.SelectedIndex = holdSelected - 1;
		}

		private void MoveEx(int delta)
		{
			// Finds the name by text, so the first match in ElementNames is the one moved.
			var text = listBoxSelected.SelectedItem.ToString();
			var index = Rule.ElementNames.IndexOf(text);
			Rule.ElementNames.RemoveAt(index);
			// The name is removed and then inserted at its old index plus delta, so it swaps
			// places with its neighbor.
			Rule.ElementNames.Insert(index + delta, text);
		}



		#endregion

		#region ■■■■■■■■■■■■■■■■■■■■ Localizable Strings ■■■■■■■■■■■■■■■■■■■■
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelName.Content = Localizable.Controls.FormValidationRule_labelName_Text;
			groupBoxElementList.Header = Localizable.Controls.FormValidationRule_groupBox1_Text;
			groupBoxSelectedElements.Header = Localizable.Controls.FormValidationRule_groupBox2_Text;
			bitmapButtonAdd.Content = Localizable.Controls.FormValidationRule_bitmapButtonAdd_Text;
			bitmapButtonRemove.Content = Localizable.Controls.FormValidationRule_bitmapButtonRemove_Text;
			Title = Localizable.Controls.FormValidationRule_Text;
		}
        #endregion
    }
}
