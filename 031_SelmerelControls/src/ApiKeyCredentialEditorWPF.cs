/*
 * Edits the API-key credential of a REST dataflow item: a key text, a value text and a location
 * chosen from every ApiKeyLocationType value. Assigning DataflowItemDataRestInstance copies the
 * item's AuthInfo into the controls through RefreshView. The change handlers are attached only
 * while the control is loaded, and they write each edit back into that same AuthInfo.
 */
using Selmerel.DataTransfer.REST;
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.UserInterface;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for ApiKeyCredentialEditorWPF.xaml
	/// </summary>
	public partial class ApiKeyCredentialEditorWPF : ICredentialEditor
	{
		private DataflowItemDataRest _dataflowItemDataRestInstance;
		public ApiKeyCredentialEditorWPF()
		{
			InitializeComponent();
			// The combo is filled and set to its first entry here, before OnLoaded attaches the
			// selection handler, so this default selection never reaches a data item.
			FillCombo();
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			TextBoxKey.TextChanged += TextBoxKey_TextChanged;
			TextBoxValue.TextChanged += TextBoxValue_TextChanged;
			ComboBoxApiKeyLocation.SelectionChanged += ComboBoxApiKeyLocation_SelectedIndexChanged;
			// OnUnloaded removes every handler added here, itself included, so a later Loaded
			// attaches each handler once rather than twice.
			Unloaded += OnUnloaded;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			TextBoxKey.TextChanged -= TextBoxKey_TextChanged;
			TextBoxValue.TextChanged -= TextBoxValue_TextChanged;
			ComboBoxApiKeyLocation.SelectionChanged -= ComboBoxApiKeyLocation_SelectedIndexChanged;
			Unloaded -= OnUnloaded;
		}

		public DataflowItemDataRest DataflowItemDataRestInstance
		{
			get { return _dataflowItemDataRestInstance; }
			set
			{
				_dataflowItemDataRestInstance = value;
				// A missing AuthInfo is replaced with a new OAuthTokenParam, so RefreshView and
				// the text handlers can read and write its members without checking AuthInfo for
				// null.
				if (_dataflowItemDataRestInstance is not null && _dataflowItemDataRestInstance.AuthInfo is null)
				{
					_dataflowItemDataRestInstance.AuthInfo = new OAuthTokenParam();
				}

				RefreshView();
			}
		}

		protected override void RefreshView()
		{
			if (DataflowItemDataRestInstance is null)
				return;

			TextBoxKey.Text = DataflowItemDataRestInstance.AuthInfo.Key;
			TextBoxValue.Text = DataflowItemDataRestInstance.AuthInfo.ApiKeyValue?.Value ?? string.Empty;
			// IndexOf gives -1 when the stored location is not among the combo's items, and an
			// index of -1 leaves nothing selected.
			ComboBoxApiKeyLocation.SelectedIndex = ComboBoxApiKeyLocation.Items.IndexOf(DataflowItemDataRestInstance.AuthInfo.ApiKeyLocation);
		}

		private void TextBoxValue_TextChanged(object sender, EventArgs e)
		{
			if (DataflowItemDataRestInstance is null)
				return;

			DataflowItemDataRestInstance.AuthInfo.ApiKeyValue.Value = TextBoxValue.Text;

			if (!string.IsNullOrEmpty(TextBoxValue.Text))
				ErrorHandlerWPF.ResetError(TextBoxValue);
		}

		public void FillCombo()
		{
			foreach (var apiKeyLocationType in Enum.GetValues(typeof(ApiKeyLocationType)))
				ComboBoxApiKeyLocation.Items.Add(apiKeyLocationType);

			ComboBoxApiKeyLocation.SelectedIndex = 0;
		}

		private void ComboBoxApiKeyLocation_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (DataflowItemDataRestInstance?.AuthInfo is not null)
				DataflowItemDataRestInstance.AuthInfo.ApiKeyLocation = (ApiKeyLocationType)ComboBoxApiKeyLocation.SelectedItem;
		}

		private void TextBoxKey_TextChanged(object sender, EventArgs e)
		{
			if (DataflowItemDataRestInstance is null)
				return;

			DataflowItemDataRestInstance.AuthInfo.Key = TextBoxKey.Text;

			if (!string.IsNullOrEmpty(TextBoxKey.Text))
				ErrorHandlerWPF.ResetError(TextBoxKey);
		}
	}
}
