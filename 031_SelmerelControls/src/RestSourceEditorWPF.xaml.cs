/*
 * Code-behind for the editor of a REST source step. RefreshView copies the fields of
 * DataflowItemDataRest (Action cast to that type) into the controls while _ModifiedByRefresh is
 * set. Each change handler writes its control's value back to the step only when that flag is
 * clear, so the refresh's own updates are not echoed back. Choosing an authentication method swaps
 * in the matching credential editor, and choosing a method shows or hides the paging group.
 * CanMoveNext checks the resource parameters and base URL before the user can proceed.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.RulesEngine;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Windows;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WrapperContainers.BarControls;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for RestSourceEditorWPF.xaml
	/// </summary>
	public partial class RestSourceEditorWPF : Selmerel.BaseControls.BaseDataFlowItemEditorControlWPF
	{
		public RestSourceEditorWPF()
		{
			InitializeComponent();
			// A minimum of zero keeps the first and last page or item numbers from going negative.
			numericUpDownFirstPageOrItem.Minimum = 0;
			numericUpDownLastPageOrItem.Minimum = 0;
			comboBoxRepeatingNode.ShowElementNode = false;
			// The paging and repeating-node handlers are attached on Loaded and removed on
			// Unloaded.
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			SubscribeEvents();
		}

		private void SubscribeEvents()
		{
			enumComboBoxPagingPattern.SelectionChanged += enumComboBoxPagingPattern_SelectedIndexChanged;
			numericUpDownFirstPageOrItem.ValueChanged += numericUpDownFirstPageOrItem_ValueChanged;
			numericUpDownLastPageOrItem.ValueChanged += numericUpDownLastPageOrItem_ValueChanged;
			comboBoxRepeatingNode.PropertyChanged += comboBoxRepeatingNode_ValueChanged;
			// Unloaded is attached together with the other handlers, and UnsubscribeEvents removes
			// it along with them.
			Unloaded += OnUnloaded;
		}

		private void UnsubscribeEvents()
		{
			enumComboBoxPagingPattern.SelectionChanged -= enumComboBoxPagingPattern_SelectedIndexChanged;
			numericUpDownFirstPageOrItem.ValueChanged -= numericUpDownFirstPageOrItem_ValueChanged;
			numericUpDownLastPageOrItem.ValueChanged -= numericUpDownLastPageOrItem_ValueChanged;
			comboBoxRepeatingNode.PropertyChanged -= comboBoxRepeatingNode_ValueChanged;
			Unloaded -= OnUnloaded;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			UnsubscribeEvents();
		}

		/// <summary>
		/// This is a hard cast, so it throws InvalidCastException if Action is of any other type.
		/// </summary>
		DataflowItemDataRest DataflowItemDataRest => (DataflowItemDataRest)Action;

		protected override void RefreshView()
		{
			// While this flag is set, every change handler returns at once, so filling the
			// controls does not write their values back to the step.
			_ModifiedByRefresh = true;

			enumComboBoxRestMethod.EnumType = typeof(RestMethod);
			var filter = new List<object>();
			// Every REST method except Delete is offered.
			foreach (RestMethod val in EnumProcessor.GetAllValues(typeof(RestMethod)))
			{
				if (val != RestMethod.Delete)
				{
					filter.Add(val);
				}
			}
			enumComboBoxRestMethod.EnumFilter = filter;
			enumAuthMethod.EnumType = typeof(AuthenticationMethod);
			enumComboBoxPagingPattern.EnumType = typeof(RestPagingPattern);
			var pagingPatternFilter = new List<object>();
			// Every paging pattern except Custom is offered.
			foreach (RestPagingPattern val in EnumProcessor.GetAllValues(typeof(RestPagingPattern)))
			{
				if (val != RestPagingPattern.Custom)
				{
					pagingPatternFilter.Add(val);
				}
			}
			enumComboBoxPagingPattern.EnumFilter = pagingPatternFilter;

			textBoxBaseUrl.Text = DataflowItemDataRest.BaseUrl;
			textBoxResource.Text = DataflowItemDataRest.Resource;
			// The credential editor is rebuilt from the stored authentication method before the
			// combo shows that method.
			SetCredentialControl();
			enumComboBoxRestMethod.CurrentEnumValue = DataflowItemDataRest.RestMethod;
			enumComboBoxPagingPattern.CurrentEnumValue = DataflowItemDataRest.PagingPattern;
			enumAuthMethod.CurrentEnumValue = DataflowItemDataRest.AuthenticationMethod;
			numericUpDownFirstPageOrItem.Value = DataflowItemDataRest.StartPageOrItemNumber;
			numericUpDownLastPageOrItem.Value = DataflowItemDataRest.EndPageOrItemNumber;
			SetPagingVisible();
			SetCombo();

			_ModifiedByRefresh = false;
		}

		private void SetCombo()
		{
			// Without an output layout, the repeating-node combo is left unpopulated.
			if (DataflowItemDataRest.OutputLayout == null)
				return;

			// Declares the output layout's meta under the name "Record", with child paths allowed,
			// so the repeating-node combo can browse its fields.
			var interpreter = new NetInterpreter(false) { Options = { AllowChildrenInPaths = true } };
			interpreter.Declare("Record", DataflowItemDataRest.OutputLayout.Meta, false);
			PopulateFieldNames(interpreter);
		}

		/// <summary>
		/// Gives the combo the interpreter's context, shows data types and expands the top node. It
		/// always returns true.
		/// </summary>
		private bool PopulateFieldNames(NetInterpreter interpreter)
		{
			comboBoxRepeatingNode.NetContext = interpreter.Context;
			comboBoxRepeatingNode.ShowDataTypes = true;

			if (comboBoxRepeatingNode?.TopNode != null)
			{
				comboBoxRepeatingNode.TopNode.IsExpanded = true;
			}
			return true;
		}

		private void SetCredentialControl()
		{
			// The panel is cleared first so that at most one credential editor is shown. Methods
			// that have no editor leave the panel empty.
			panelAuth.Children.Clear();
			var editor = GetCredentialEditor();
			if (editor == null) return;

			editor.DataflowItemDataRestInstance = DataflowItemDataRest;
			panelAuth.Children.Add((System.Windows.Controls.Control)editor);
		}

		/// <summary>
		/// Returns null for any authentication method not listed.
		/// </summary>
		private ICredentialEditor GetCredentialEditor()
		{
			switch (DataflowItemDataRest.AuthenticationMethod)
			{
				case AuthenticationMethod.Basic:
					return new BasicCredentialEditorWPF();
				case AuthenticationMethod.BearerToken:
					return new BearerCredentialEditorWPF();
				case AuthenticationMethod.APIKey:
					return new ApiKeyCredentialEditorWPF();
				case AuthenticationMethod.OAuth:
					return new OauthV1CredentialEditorWPF();
				case AuthenticationMethod.OauthV2:
					return new OauthV2CredentialEditorWPF();
			}
			return null;
		}

		private void textBoxBaseUrl_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.BaseUrl = textBoxBaseUrl.Text;
			SetDefaultAuthentication();
		}

		private void SetDefaultAuthentication()
		{
			// When an OAuth token property is stored for exactly this base URL, the step switches
			// to OAuth and the combo is updated to match.
			if (Selmerel.TransferControls.OauthRequestTokenPropertyManager.Instance.TokenPropertyCollection.Find(p => p.BaseUrl == DataflowItemDataRest.BaseUrl) != null)
			{
				DataflowItemDataRest.AuthenticationMethod = AuthenticationMethod.OAuth;
				enumAuthMethod.CurrentEnumValue = DataflowItemDataRest.AuthenticationMethod;
			}
		}

		private void textBoxResource_TextChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.Resource = textBoxResource.Text;
		}

		private void SetPagingVisible()
		{
			// Paging is shown only for GET. Hidden keeps the group's layout space while it is
			// invisible.
			groupBox3.Visibility = DataflowItemDataRest.RestMethod == RestMethod.Get ? Visibility.Visible
				: Visibility.Hidden;
		}

		private void enumComboBoxRestMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.RestMethod = (RestMethod)enumComboBoxRestMethod.CurrentEnumValue;
			SetPagingVisible();
		}

		private void enumComboBoxPagingPattern_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.PagingPattern = (RestPagingPattern)enumComboBoxPagingPattern.CurrentEnumValue;
		}

		private void enumAuthMethod_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.AuthenticationMethod = (AuthenticationMethod)enumAuthMethod.CurrentEnumValue;
			SetCredentialControl();
		}

		private void numericUpDownFirstPageOrItem_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Unwraps the nullable value, which throws if it is empty, and casts it to int.
			DataflowItemDataRest.StartPageOrItemNumber
				= (int)numericUpDownFirstPageOrItem.Value.Value;
		}

		private void numericUpDownLastPageOrItem_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			DataflowItemDataRest.EndPageOrItemNumber
				= (int)numericUpDownLastPageOrItem.Value.Value;
		}

		private void comboBoxRepeatingNode_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// The selected item's text is stored as the repeating node path.
			DataflowItemDataRest.RepeatingNodePath = comboBoxRepeatingNode.SelectedItemText;
		}

		/// <summary>
		/// ParseResourceParameters runs first, and any exception it throws is shown and gives
		/// false. After that, an empty or null BaseUrl shows an error with the Path11 placeholder
		/// replaced by the base URL label, and also gives false.
		/// </summary>
		public bool CanMoveNext
		{
			get
			{
				try
				{
					DataflowItemDataRest.ParseResourceParameters();
					if (string.IsNullOrEmpty(DataflowItemDataRest.BaseUrl))
					{
						InfoBoxWPF.ShowError(Messages.PathCannotBeEmpty.Text.Replace(Strings.Path11, Messages.BaseUrl.Text));
						return false;
					}

					return true;
				}
				catch (Exception ex)
				{
					InfoBoxWPF.ShowError(this, ex);
					return false;
				}
			}
		}

		protected override void LocalizeStrings()
		{
			// The header and label texts are set after the base strings have been localized.
			base.LocalizeStrings();

			groupBox1.Header = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox1_Text;
			label6.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label6_Text;
			label8.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label8_Text;
			label7.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label7_Text;
			groupBox2.Header = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox2_Text;
			label1.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label1_Text;
			groupBox3.Header = Selmerel.Localization.Localizable.Controls.RestSourceEditor_groupBox3_Text;
			label12.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label12_Text;
			label11.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label11_Text;
			label10.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label10_Text;
			label9.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label9_Text;
			label2.Content = Selmerel.Localization.Localizable.Controls.RestSourceEditor_label2_Text;
		}
	}
}
