/*
 * Shows client users who hold at least one named API product, in a grid bound to an observable
 * collection of display rows, and keeps the toolbar state current. Loading starts a five-second
 * timer, makes the control its own data context, builds the toolbar and fetches users; unloading
 * stops the timer. LoadList fetches users into RestUserList, and PopulateList turns them into
 * RestUser rows. The selection is held as a RestUser and is mapped back to the fetched User by
 * comparing ids as strings. RefreshList drops the selection and fetches again, while RefreshView
 * rebuilds rows from the last fetch and restores the selection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	/// <summary>
	/// Interaction logic for ClientUserListControlWPF.xaml
	/// </summary>
	public partial class ClientUserListControlWPF 
	{
		/// <summary>
		/// Focus state seen at the previous tick, used to detect the moment the grid gains focus.
		/// </summary>
		private bool _previousFocus = false;

		private User[] RestUserList { get; set; }

		public System.Collections.ObjectModel.ObservableCollection<RestUser> ObservableRestUsers { get; set; }
		private DispatcherTimer _timer;
		public RestUser SelectedRestUser { get; set; }
		public User SelectedUser => GetSelectedUser();

		public ClientUserListControlWPF()
		{
 			InitializeComponent();
			Loaded += OnLoaded;
			Unloaded += OnUnloaded;
		}

		private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			InitializeTimer();
			// An existing collection is kept, so bindings to it survive a second load.
			ObservableRestUsers ??= new System.Collections.ObjectModel.ObservableCollection<RestUser>();
			DataContext = this;
			BuildToolbar();
			RefreshList();
		}

		private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			UninitializeTimer();
		}

		private void InitializeTimer()
		{
			_timer = new DispatcherTimer();
			_timer.Interval = TimeSpan.FromMilliseconds(5000);
			_timer.Tick += Timer_Tick;
			_timer.Start();
		}

		private void UninitializeTimer()
			{
			_timer.Tick -= Timer_Tick;
			_timer.Stop();
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			// Rows are rebuilt only on the tick where focus changes from unfocused to focused, not
			// on every tick while the grid stays focused.
			if (gridView.IsFocused && _previousFocus != gridView.IsFocused)
			{
				RefreshView();
			}

			// The toolbar's enabled state is recomputed on every tick, whatever the focus.
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbarControl.CommandLinks);
			selmerelToolbarControl.Refresh();
			_previousFocus = gridView.IsFocused;
		}

		public void DeleteCurrentUser()
		{
			try
			{
				if (SelectedUser == null) return;
				Server.DeleteUser(SelectedUser.Id);
				RefreshList();
			}
			catch (Exception ex) { InfoBoxWPF.ShowError(ex); }

		}

		protected override void RefreshView()
		{
			var previouslySelected = SelectedRestUser;
			ObservableRestUsers.Clear();
			PopulateList();
			// Selection is matched by Id because the rebuilt rows are new objects.
			if (previouslySelected == null) return;
			var current = ObservableRestUsers.FirstOrDefault(x => x.Id == previouslySelected.Id);
			if (current == null) return;
			SelectedRestUser = current;
		}

		private User GetSelectedUser()
		{
			if (SelectedRestUser == null)
				return null;
			// RestUser.Id holds the id as a string, so the comparison goes through ToString; the
			// result is null if the user is not in the last fetched list.
			return RestUserList.FirstOrDefault(x => x.Id.ToString() == SelectedRestUser.Id);
		}

		public void RefreshList()
		{
			SelectedRestUser = null;
			LoadList();
			PopulateList();
		}

		private void LoadList()
		{
			try
			{
				// With no server, the previous list is kept as it was.
				if (Server == null) return;
				RestUserList = Server.LoadUsers(new UserQueryFilter());
			}
			catch (Exception ex) { InfoBoxWPF.ShowError(ex); }
		}


		private void PopulateList()
		{
			if (Server == null || RestUserList == null) return;

			ObservableRestUsers.Clear();
			foreach (var item in RestUserList)
			{
				var apiListString = GetRoleString(item);


				// Users with no named API product are left out of the grid entirely.
				if (string.IsNullOrEmpty(apiListString)) continue;
				var accountActive = GetAccountActiveString(item);

				ObservableRestUsers.Add(new RestUser()
				{
					Id = item.Id.ToString(),
					UserName = item.UserName,
					Name = $"{item.FirstName} {item.MiddleName} {item.LastName}",
					Email = item.EmailAddress,
					APIProducts = apiListString,
					AccountActive = accountActive
				});
			}
		}

		/// <summary>
		/// Returns null rather than an empty string when no product has a name; products named A
		/// and B give "A, B".
		/// </summary>
		private static string GetRoleString(User user)
		{
			//Get the names of each API Product into an array
			string[] roles = user.GetAPIProducts().Select(c => c.Rolename).Where(c => c != null).ToArray();

			if (roles.Length == 0)
				return null;

			//Join the array into a string.
			return string.Join(", ", roles);
		}

		private string GetAccountActiveString(User user)
		{
			// A locked-out user shows No, any other user Yes.
			return user.IsLockedOut ? Localization.Localizable.Strings.No1 : Localization.Localizable.Strings.Yes12;
		}

		private void BuildToolbar()
		{
			var builder = new ClientGridToolBarBuilder(this);
			builder.BuildClientUserListToolbar(selmerelToolbarControl);
		}
	}

	public class RestUser : INotifyPropertyChanged
	{
		private string _id;
		private string _userName;
		private string _name;
		private string _email;
		private string _apiProducts;
		private string _accountActive;

		/// <summary>
		/// Each setter returns early on an equal value, so PropertyChanged fires only on real
		/// changes.
		/// </summary>
		public string Id { get => _id; set { if (_id == value) return; _id = value; OnPropertyChanged(); } }
		public string UserName { get => _userName; set { if (_userName == value) return; _userName = value; OnPropertyChanged(); } }
		public string Name { get => _name; set { if (_name == value) return; _name = value; OnPropertyChanged(); } }
		public string Email { get => _email; set { if (_email == value) return; _email = value; OnPropertyChanged(); } }
		public string APIProducts { get => _apiProducts; set { if (_apiProducts == value) return; _apiProducts = value; OnPropertyChanged(); } }
		public string AccountActive { get => _accountActive; set { if (_accountActive == value) return; _accountActive = value; OnPropertyChanged(); } }

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
