/*
 * Pairs a free-text API name box with a shared REST connection combo box and a base-URL label, and
 * reports the chosen pair as an ApiProvider. The constructor fills the combo from the project's
 * shared connections and subscribes to its two events. The label refresh reads the selected
 * connection's base URL from the designer document, and the selection change fires
 * OnApiConnectionChanged. Setting FileContextProvider refills the combo from that document
 * instead. _ApiName and _baseUrl hold the state that ApiProvider snapshots.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.DataTransfer.REST;
using static Selmerel.WindowsControls.RestApi.ComboBoxRestConnectionsWPF;

namespace Selmerel.WindowsControls.RestApi
{
	public partial class ApiSharedConnectionListControlWPF : BaseUserControlWPF
	{
		public ApiSharedConnectionListControlWPF()
		{
			InitializeComponent();
			RestConnections.FillApiConnectionsList();
			RestConnections.OnRefreshLabelUrl += ComboBoxSharedApiConnection_OnRefreshLabelUrl;
			RestConnections.OnApiSelectedConnectionChanged += RestConnections_OnApiSelectedConnectionChanged;
		}

		public delegate void ApiConnectionChanged(ApiProvider apiProvider);
		/// <summary>
		/// A plain delegate field rather than an event, so assigning it replaces any earlier
		/// handler.
		/// </summary>
		public ApiConnectionChanged OnApiConnectionChanged;

		private string _ApiName = string.Empty;
		private string _baseUrl = string.Empty;

		public ApiProvider ApiProvider { get
			{
				// A new instance on every read, so a returned provider does not follow later
				// edits.
				return new ApiProvider()
				{
					Name = _ApiName,
					BaseUrl = _baseUrl
				};
			}
		}

		public string ApiName
		{
			get
			{
				return _ApiName;
			}
			set
			{
				_ApiName = value;
				// A blank name is stored but leaves the text box and its label as they were.
				if (!string.IsNullOrWhiteSpace(_ApiName))
				{
					SetApiName();
				}
			}
		}

		public IProvidesFileContext FileContextProvider
		{
			get => RestConnections.FileContextProvider;
			set
			{
				RestConnections.FileContextProvider = value;
				RestConnections.FillApiConnectionsListFromContext();
			}
		}

		public DesignerContext DesignerContext => FileContextProvider as DesignerContext;
		
		public string ApiSharedConnection
		{
			get => RestConnections.ApiSharedConnection;
			set
			{
				// The name must be stored first, because the combo selects by it, or clears it
				// when it is not listed.
				RestConnections.ApiSharedConnection = value;
				RestConnections.SetSharedConnectionValue();
			}
		}

		private void RefreshUrlLabel()
		{
			if (string.IsNullOrEmpty(ApiSharedConnection) || FileContextProvider == null)
			{
				LabelBaseUrl.Content = string.Empty;
				LabelBaseUrl.ToolTip = null;
				_baseUrl = string.Empty;
				return;
			}
				
			DataflowItemDataSharedRestApiConnection sharedConnection = DesignerContext?.DocumentContext?.RestApiConnections[ApiSharedConnection];

			// An 80-character URL shows its first 65 characters plus "..."; the tooltip and
			// _baseUrl keep the full text.
			if (sharedConnection?.ApiConnectInfo?.BaseUrl?.Length > 65)
			{
				LabelBaseUrl.Content = sharedConnection?.ApiConnectInfo?.BaseUrl.Substring(0, 65) + "...";
			}
			else
			{
				LabelBaseUrl.Content = sharedConnection?.ApiConnectInfo?.BaseUrl ?? string.Empty;
			}
			LabelBaseUrl.ToolTip = sharedConnection?.ApiConnectInfo?.BaseUrl;
			_baseUrl = sharedConnection?.ApiConnectInfo?.BaseUrl ?? string.Empty;
		}

		private void SetApiName()
		{
			TextBoxApiName.Text = _ApiName;
			TextBoxApiName.Visibility = Visibility.Visible;
			LabelApiName.Visibility = Visibility.Visible;
		}

		void RestConnections_OnApiSelectedConnectionChanged(string apiName)
		{
			// The combo raises the label refresh before this event, so _baseUrl already matches
			// the new selection.
			OnApiConnectionChanged?.Invoke(this.ApiProvider);
			ErrorHandlerWPF.SetError(RestConnections, string.Empty, false, false);
		}

		private void ComboBoxSharedApiConnection_OnRefreshLabelUrl()
		{
			RefreshUrlLabel();
		}

		public void SetApiNameError(string message)
		{
			ErrorHandlerWPF.SetError(TextBoxApiName, message, false, true);
		}

		public void SetConnectionError(string message)
		{
			ErrorHandlerWPF.SetError(RestConnections, message, false, true);
		}

		private void TextBoxApiName_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Typing updates only the backing field; the error is cleared once the text is no
			// longer blank.
			_ApiName = TextBoxApiName.Text;
			if (!string.IsNullOrWhiteSpace(_ApiName))
			{
				ErrorHandlerWPF.ResetError(TextBoxApiName);
			}
		}
	}
}
