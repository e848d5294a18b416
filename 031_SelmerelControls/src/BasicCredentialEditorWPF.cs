/*
 * Edits the user id and password of a REST dataflow item in a text box and a password box. Setting
 * DataflowItemDataRestInstance fills both boxes through RefreshView. The change handlers are
 * attached only while the control is loaded, and they copy edits back into the item's UserId and
 * Password values.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using System;
using System.Windows;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for BasicCredentialEditorWPF.xaml
	/// </summary>
	public partial class BasicCredentialEditorWPF : ICredentialEditor
	{
		private DataflowItemDataRest _dataflowItemDataRestInstance;
		/// <summary>
		/// Set while RefreshView writes the boxes, so the change events this raises are not copied
		/// back into the item.
		/// </summary>
		private bool _suspended;

		public BasicCredentialEditorWPF()
		{
			InitializeComponent();

			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			TextBoxUserId.TextChanged += textBoxUserId_TextChanged;
			MaskedTextBoxPassword.PasswordChanged += maskedTextBoxPassword_TextChanged;
			Unloaded += OnUnloaded;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			TextBoxUserId.TextChanged -= textBoxUserId_TextChanged;
			MaskedTextBoxPassword.PasswordChanged -= maskedTextBoxPassword_TextChanged;
			Unloaded -= OnUnloaded;
		}

		public DataflowItemDataRest DataflowItemDataRestInstance
		{
			get { return _dataflowItemDataRestInstance; }
			set
			{
				_dataflowItemDataRestInstance = value;
				RefreshView();
			}
		}

		protected override void RefreshView()
		{
			try
			{
				// The flag is set before the null check so that the finally block clears it on
				// every path, including the early return.
				_suspended = true;
				if (DataflowItemDataRestInstance is null)
					return;

				TextBoxUserId.Text = DataflowItemDataRestInstance.UserId?.Value ?? string.Empty;
				MaskedTextBoxPassword.Password = DataflowItemDataRestInstance.Password?.Value ?? string.Empty;
			}
			finally
			{
				_suspended = false;
			}
		}

		private void textBoxUserId_TextChanged(object sender, EventArgs e)
		{
			// When UserId is null there is no object to hold the text, so edits in the box are not
			// stored.
			if (_suspended || DataflowItemDataRestInstance?.UserId is null)
				return;

			DataflowItemDataRestInstance.UserId.Value = TextBoxUserId.Text;
		}

		private void maskedTextBoxPassword_TextChanged(object sender, RoutedEventArgs e)
		{
			if (_suspended || DataflowItemDataRestInstance?.Password is null)
				return;

			DataflowItemDataRestInstance.Password.Value = MaskedTextBoxPassword.Password;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			Label2.Content = Localizable.Controls.BasicCredentialEditor_label2_Text;
			Label1.Content = Localizable.Controls.BasicCredentialEditor_label1_Text;
		}
	}
}
