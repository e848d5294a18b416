/*
 * Combo box listing shared REST connection names, optionally headed by a new-connection entry that
 * opens a dialog. Without a file context it is filled from the project's shared items; with one,
 * from the designer document's connection dictionary. Both paths rebuild ComboBoxItems and
 * reselect ApiSharedConnection. Selecting an item stores its full name and raises
 * OnRefreshLabelUrl before OnApiSelectedConnectionChanged. ApiSharedConnection has to be set
 * before SetSharedConnectionValue or a refill, since both select by it.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.WindowsControls.RestApi;
using Selmerel.DataTransfer.REST;

namespace Selmerel.WindowsControls.RestApi
{
	public partial class ComboBoxRestConnectionsWPF : SelmerelComboBoxWPF
	{
		public delegate void ApiSelectedConnectionChanged(string apiName);
		public event ApiSelectedConnectionChanged OnApiSelectedConnectionChanged;

		public delegate void TriggerRefreshUrl();
		public event TriggerRefreshUrl OnRefreshLabelUrl;
		
		public ObservableCollection<ComboBoxItemModel> ComboBoxItems;
		public const string STR_NEWCONNECTION = "<New Connection>";

		public ComboBoxRestConnectionsWPF()
		{
			InitializeComponent();
			
			ComboBoxItems = new ObservableCollection<ComboBoxItemModel>();
			
			// Items show the trimmed DisplayValue while selection works on the full SelectedValue
			// name.
			DisplayMemberPath = "DisplayValue";
			SelectedValuePath = "SelectedValue";
		}
	
		public IProvidesFileContext FileContextProvider { get; set; }
		public DesignerContext DesignerContext => FileContextProvider as DesignerContext;
		public string ApiSharedConnection { get; set; }

		/// <summary>
		/// True only when there is no file context but a project path is open.
		/// </summary>
		private bool SharedConnPropCommand
		{
			get
			{
				if (FileContextProvider == null)
				{
					if (!string.IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath))
						return true;
				}

				return false;
			}
		}
		
		/// <summary>
		/// True only with a file context, an open project and the designer document's name present
		/// in that project.
		/// </summary>
		private bool SharedConnRestClient
		{
			get
			{
				if (FileContextProvider == null)
				{
					return false;
				}

				if (string.IsNullOrEmpty(JaldaLinContext.ProjectController?.CurrentProjectPath))
				{
					return false;
				}
				var currentFile = DesignerContext.Document.Name;
				if (!JaldaLinContext.ProjectController.FileExists(currentFile))
				{
					return false;
				}
				
				return true;
			}	
		}
		
		public void FillApiConnectionsListFromContext()
		{
			try
			{
				if (FileContextProvider != null)
				{
					// GetRESTConnections empties the list first; a null dictionary then leaves it
					// empty, because the fill returns early.
					var connections = GetRESTConnections();
					FillApiConnectionsList(connections?.Select(c => c.Key));
				}
				SetSharedConnectionValue();
			}
			catch (Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}

		public void SetSharedConnectionValue()
		{
			// An empty name leaves the selection untouched; a name missing from the list is
			// cleared and both events report the reset.
			if (!string.IsNullOrEmpty(ApiSharedConnection))
			{
				var selectedIndex = IndexOf(ApiSharedConnection);
				if (selectedIndex > -1)
				{
					SelectedIndex = selectedIndex;
				}
				else
				{
					ApiSharedConnection = string.Empty;
					OnRefreshLabelUrl?.Invoke();
					OnApiSelectedConnectionChanged?.Invoke(ApiSharedConnection);
				}
			}
		}

		public void FillApiConnectionsList(IEnumerable<string> connections)
		{
			if (DesignerProperties.GetIsInDesignMode(this) || connections == null) return;

			// A first fill runs now; the dispatcher repeats it at Render priority, when
			// ActualWidth may be nonzero so names can be trimmed.
			PopulateConnextions(connections);

			Dispatcher.BeginInvoke(() =>
			{
				PopulateConnextions(connections);
			}, System.Windows.Threading.DispatcherPriority.Render);

		}

		private void PopulateConnextions(IEnumerable<string> connections)
		{
			ComboBoxItems.Clear();
			AddNewConnectionItem();
			foreach (var connection in connections)
			{
				ComboBoxItems.Add(new ComboBoxItemModel(TrimTextToFitWidth(connection), connection));
			}
			// Items cannot be cleared while ItemsSource is set, so the source is detached first
			// and reattached afterwards.
			ItemsSource = null;
			Items.Clear();
			ItemsSource = ComboBoxItems;

			var selectedIndex = IndexOf(ApiSharedConnection);
			// An unknown or empty name selects index 0, the new-connection entry when it was
			// added, else the first connection. With a file context that entry would open the
			// dialog, so nothing is selected instead.
			var openingEntryFirst = FileContextProvider != null && ComboBoxItems.FirstOrDefault()?.SelectedValue == STR_NEWCONNECTION;
			SelectedIndex = selectedIndex > -1 ? selectedIndex : (openingEntryFirst ? -1 : 0);
			
		}

		private int IndexOf(string apiSharedConnection)
		{
			// Compares the full names exactly and returns the first match, or -1.
			return ComboBoxItems.ToList().FindIndex(item => item.SelectedValue == apiSharedConnection);
		}

		public string TrimTextToFitWidth(string itemName)
		{
			if (ActualWidth > 0)
			{
				// At a width of 300 the name is shortened with a count of 300 / 6 = 50 characters.
				int characterCount = (int)(ActualWidth / 6) ;
				return Common.GetShortDisplayFileName(itemName, characterCount);
			}
			return itemName;
		}

		private void AddNewConnectionItem()
		{
			// The entry is added only in one of the two project setups above.
			if (SharedConnPropCommand || SharedConnRestClient)
				ComboBoxItems.Add(new ComboBoxItemModel(STR_NEWCONNECTION, STR_NEWCONNECTION));
		}
		
		public void FillApiConnectionsList()
		{
			if (DesignerProperties.GetIsInDesignMode(this)) return;
			
			var archive = JaldaLinContext.ProjectController?.GetArchive();

			// Without a project context the list keeps whatever it held.
			if (archive is not IProjectContext projectContext)
				return;
			
			var sharedItemsManager = (SharedItemsManager)projectContext.GetSharedItemsProvider();
			
			var sharedConnections = sharedItemsManager
				.GetSharedConnections<DataflowItemDataSharedRestApiConnection>(JaldaLinContext.Client.UserContext.ToUserInfo());

			var conList = sharedConnections.Select(c => c.Value.Name);
			
			FillApiConnectionsList(conList);
		}
		
		private IDictionary<string, DataflowItemDataSharedRestApiConnection> GetRESTConnections()
		{
			ComboBoxItems.Clear();
			return DesignerContext?.DocumentContext?.RestApiConnections;
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);

			// Detaching ItemsSource during a refill clears the selection and lands here with no
			// item, leaving ApiSharedConnection and listeners untouched.
			if (SelectedItem == null)
			{
				return;
			}

			var stringValue = (SelectedItem as ComboBoxItemModel)?.SelectedValue;
			// Without a file context the entry text itself becomes the selected value.
			if (stringValue == STR_NEWCONNECTION && FileContextProvider != null)
			{
				ApiSharedConnection = string.Empty;
				OnRefreshLabelUrl?.Invoke();

				// A cancelled dialog yields null, which is then stored and reported.
				stringValue = AddNewConnection();
			}
	
			ApiSharedConnection = stringValue;
			OnRefreshLabelUrl?.Invoke();
			OnApiSelectedConnectionChanged?.Invoke(ApiSharedConnection);
		}

		private string AddNewConnection()
		{
			var newConnectionWindow = new FormAddNewRestApiConnectionWPF();
			newConnectionWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			if (newConnectionWindow.ShowDialog() == true)
			{
				ApiSharedConnection = newConnectionWindow.ConnectionName;
				DesignerContext?.DocumentContext.ReloadConnections();
				// The refill calls SetSharedConnectionValue, which selects the newly added name.
				FillApiConnectionsListFromContext();
					
				return newConnectionWindow.ConnectionName;
			}
			return null;
		}
	}
}
