/*
 * Browses a remote server's folders in a grid, keeping the location as an absolute Uri in
 * CurrentDirectory. Loading lists the directory and enables the up button only when ConnectionInfo
 * has a Url, and unloading disconnects. A listing that passes the ConnectionInfo check runs
 * Connect on a worker thread through Task.Run, which puts a new wrapper in _ftp; LoadContent then
 * returns to the dispatcher to fill Files. Double-clicking a folder or pressing up rewrites
 * CurrentDirectory and lists again, while RelativePath reads the selection against that directory
 * or parses a path into it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;

namespace Selmerel.DataTransfer.Wizards
{
	public partial class FtpFileControlWPF : BaseUserControlWPF
	{

	    /// <summary>
	    /// Replaced by every Connect call after Disconnect has released the previous wrapper, and
	    /// set back to null by Disconnect.
	    /// </summary>
	    private IRemoteFileWrapper _ftp;
	    /// <summary>
	    /// Cleared and refilled only by LoadContent, which runs on the dispatcher thread.
	    /// </summary>
	    public ObservableCollection<FileItem> Files { get; } = new ObservableCollection<FileItem>();

        public FtpFileControlWPF()
        {
	        InitializeComponent();

	        Loaded += FtpFileControlWPF_Loaded;
	        Unloaded += FtpFileControlWPF_Unloaded;

	        // The icon lookup is skipped when DesignMode is set.
	        if(!DesignMode)
		        UpDirectoryImage.Source = IconManager.GetIcon("UpFolder16");
	        ShowFiles     = true;
	        // With no directory, the first listing takes one from ConnectionInfo.Url and then
	        // moves to the server's home directory.
	        CurrentDirectory = null;
        }

        private void FtpFileControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            ListDirectoryContents();
            SetControlVisibility();
        }

        private void FtpFileControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            Disconnect();
        }

	    /// <summary>
	    /// Always absolute once set, because each relative value is resolved against an absolute
	    /// base; null until RelativePath or the first listing sets it.
	    /// </summary>
	    private Uri CurrentDirectory { get; set; }

	    /// <summary>
	    /// When false, LoadContent keeps only the directories from a listing.
	    /// </summary>
	    public bool ShowFiles { get; set; }

	    /// <summary>
	    /// Gets or sets the relative path of the selected or current remote FTP file.
	    /// </summary>
	    public string RelativePath
	    {
		    get
		    {
				if (selmerelDataGridView.SelectedItems.Count == 0)
				{
					return CurrentDirectory != null ?
							CurrentDirectory.LocalPath :
							string.Empty;
				}

				var selectedFileItem = (FileItem)selmerelDataGridView.SelectedItems[0];

				// Only the first selected item is used, and its name is joined to the directory's
				// LocalPath with a forward slash.
				return CloudPath.Join(CloudConstants.ForwardSlashString, false, CurrentDirectory.LocalPath, selectedFileItem.Name);
			}

		    set
		    {
				try
				{
					if(string.IsNullOrEmpty(value)) 
						return;

					// An absolute value replaces the directory outright; a relative one is
					// resolved against the current directory or, when there is none, against a
					// root built from ConnectionInfo.
					var currentDirectory = new Uri(value, UriKind.RelativeOrAbsolute);

					if (currentDirectory.IsAbsoluteUri)
					{
						CurrentDirectory = currentDirectory;
					}
					else if (CurrentDirectory != null)
					{
						CurrentDirectory = new Uri(CurrentDirectory, currentDirectory);
					}
					else if (ConnectionInfo?.Url != null)
					{
						// A Url with no "://" gets the lower-cased WebProtocol as its scheme, so
						// WebProtocol "FTP" yields ftp; only host and scheme are kept, and the
						// port comes from ConnectionInfo.Port.
						var connectionUri = new Uri(ConnectionInfo.Url.Contains("://") ? ConnectionInfo.Url : ConnectionInfo.WebProtocol.ToLower() + "://" + ConnectionInfo.Url);

						var uriBuilder = new UriBuilder
						{
							Host = connectionUri.Host,
							Scheme = connectionUri.Scheme,
							Port = ConnectionInfo.Port
						};

						CurrentDirectory = new Uri(uriBuilder.Uri, currentDirectory);
					}

					// drop the last segment if it contains "." so that the path points to its containing directory
					if (CurrentDirectory != null && 
						CurrentDirectory.Segments.Length > 0 && 
						CurrentDirectory.Segments[CurrentDirectory.Segments.Length - 1].Contains("."))
						CurrentDirectory = new Uri(CurrentDirectory, "./");

				}
				catch (UriFormatException fex)
				{
                    // Only UriFormatException is caught and shown here; other exception types
                    // reach the caller.
                    InfoBoxWPF.ShowError(fex);
			    }
		    }
	    }

	    public FtpConnectInfo ConnectionInfo { get; set; }
        
        private void FtpFileControl_Disposed(object sender, EventArgs e)
        {
            Disconnect();
        }

	    private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
	    {
		    var header = e.OriginalSource as GridViewColumnHeader;

		    // The padding header is the filler past the last column, so clicks on it are ignored.
		    if (header == null || header.Role == GridViewColumnHeaderRole.Padding)
			    return;

		    // The header text itself is passed to Sort as the property name.
		    var headerText = header.Column.Header as string;

		    if (headerText == null) 
			    return;

		    Sort(headerText);
	    }

	    private void Sort(string sortBy)
	    {
		    var view = CollectionViewSource.GetDefaultView(selmerelDataGridView.ItemsSource);

		    // With no sort yet, FirstOrDefault returns a default SortDescription whose
		    // PropertyName is null, so the first click sorts ascending.
		    var sortDescription = view.SortDescriptions.FirstOrDefault();

		    var direction = ListSortDirection.Ascending;

		    // Clicking the same column again flips the direction; any other column starts
		    // ascending.
		    if (sortDescription.PropertyName == sortBy)
			    direction = sortDescription.Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;

		    // Clearing first leaves exactly one sort key.
		    view.SortDescriptions.Clear();
		    view.SortDescriptions.Add(new SortDescription(sortBy, direction));
	    }

		private void listViewFiles_MouseDoubleClick(object sender, MouseEventArgs e)
	    {
		    // Walks up from the clicked element to the nearest TextBlock; a click with no
		    // TextBlock ancestor finds no FileItem and does nothing.
		    var item = e.OriginalSource as DependencyObject;

			while (item != null && !(item is TextBlock))
		    {
			    item = VisualTreeHelper.GetParent(item);
		    }

		    if (item == null) 
			    return;

		    if (((TextBlock)item).DataContext is FileItem selectedItem && selectedItem.IsDirectory)
		    {
				// The trailing slash matters because relative resolution replaces the last
				// segment: base /pub with docs/ gives /docs/, but /pub/ with docs/ gives
				// /pub/docs/.
				if (!CurrentDirectory.AbsoluteUri.EndsWith("/"))
					CurrentDirectory = new Uri(CurrentDirectory.AbsoluteUri + "/");

				CurrentDirectory = new Uri(CurrentDirectory, new Uri(selectedItem.Name + "/", UriKind.Relative));

			    ListDirectoryContents();
		    }
	    }

	    private void buttonUpDirectory_Click(object sender, RoutedEventArgs e)
	    {
		    if (CurrentDirectory == null)
			    return;

		    // Rebuilds the path from the segments, skipping the root at index 0 and the last one;
		    // segments "/", "pub/", "docs/" give Path "pub/". At the root the loop does not run
		    // and the path stays empty.
		    var builder = new UriBuilder(){
			    Scheme = CurrentDirectory.Scheme,
			    Port = CurrentDirectory.Port,
			    Host = CurrentDirectory.Host,
			    Path = ""
		    };

		    for (int i = 1; i < CurrentDirectory.Segments.Length - 1; i++)
		    {
			    builder.Path += CurrentDirectory.Segments[i];
		    }

		    CurrentDirectory = builder.Uri;

		    ListDirectoryContents();
	    }

	    private void SetControlVisibility()
	    {
		    var isVisible = ConnectionInfo != null && !string.IsNullOrWhiteSpace(ConnectionInfo.Url);

		    buttonUpDirectory.IsEnabled = isVisible;
	    }

	    private void ListDirectoryContents()
	    {
		    // Tells LoadContent to switch to the home directory once it is connected.
		    var directoryWasNotSet = false;

			try
		    {
				// The DataContext is set before the early return, so the grid is bound to this
				// control even without a connection.
				selmerelDataGridView.DataContext = this;

				if (ConnectionInfo == null || string.IsNullOrEmpty(ConnectionInfo.Url))
					return;
				
				if (CurrentDirectory == null)
			    {
				    directoryWasNotSet = true;

					// A provisional directory, which is replaced by the home directory after
					// login.
					CurrentDirectory = new UriBuilder(ConnectionInfo.Url).Uri;
			    }

				// keep UI thread responsive while fetching FTP listing off the UI thread
			    Task.Run(() => ConnectAsync(directoryWasNotSet));
		    }
		    catch (Exception ex)
		    {
			    InfoBoxWPF.ShowError(ex);
		    }
	    }

		/// <summary>
		/// Runs synchronously on the worker thread started by ListDirectoryContents; the connect
		/// result decides whether LoadContent goes on.
		/// </summary>
		public void ConnectAsync(bool directoryWasNotSet)
		{
			var connected = Connect();

			LoadContent(directoryWasNotSet, connected);
		}

		private void LoadContent(bool directoryWasNotSet, bool connected)
		{
			// Re-entering through Dispatcher.Invoke keeps Files and the label on the UI thread,
			// and the worker waits until it finishes.
			if(!Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() => LoadContent(directoryWasNotSet, connected));
				return;
			}

			try
			{
				// Goes on only when the wrapper reports Ready or Connect has just succeeded.
				if(_ftp == null || _ftp.State != RemoteFileState.Ready)
				{
					if(!connected)
						return;
				}

				if (directoryWasNotSet)
				{
					var homeDirectory = _ftp.GetHomeDir();

					// The trailing slash makes the setter treat the home path as a directory, so
					// /home/u becomes /home/u/.
					if (!string.IsNullOrEmpty(homeDirectory))
						RelativePath = homeDirectory + (homeDirectory.EndsWith("/") ? string.Empty : "/");

				}

				labelDirectory.Text = CurrentDirectory.LocalPath;

				var files = _ftp.GetList(CurrentDirectory.LocalPath);

				Files.Clear();


				foreach (var file in files)
				{
					// Directories are always kept; files are kept only when ShowFiles is set.
					if(file.IsDirectory || ShowFiles)
					{
						var item = new FileItem
						{
							Name        = file.Name,
							IsDirectory = file.IsDirectory,
							Size        = file.Size > 0 ? file.Size : null,
							Date        = file.ModifiedTime
						};

						Files.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		
		private bool Connect()
		{
			try
			{
				// Connect runs off the UI thread, so every change to the cursor and label goes
				// through Dispatcher.Invoke.
				Dispatcher.Invoke(() =>
				{
					Cursor = Cursors.Wait;

					labelDirectory.Text = Selmerel.Localization.Localizable.Strings.Connecting;
				});

				// Each call closes any previous wrapper before creating a new one.
				Disconnect();
				_ftp = new RemoteFileWrapperFactory(null).GetWrapper(ConnectionInfo);
				_ftp.Connect(ConnectionInfo);
				_ftp.Login(ConnectionInfo);

				return true;
			}
			catch (Exception ex)
			{
				// A failure in GetWrapper, Connect or Login is shown in the label instead of a
				// dialog and makes the call return false.
				Dispatcher.Invoke(() =>
				{
					labelDirectory.Text = ex.Message;
				});

				return false;
			}
			finally
			{
				// The finally block resets the cursor on both the success and the failure path.
				Dispatcher.Invoke(() =>
				{
					Cursor = Cursors.Arrow;
				});
			}
		}

	    public void Disconnect()
	    {
		    // Further calls do nothing once _ftp is null; Unloaded and the dialog's Closing
		    // handler both call this.
		    if (_ftp == null) return;

			_ftp.Disconnect();
		    _ftp.Dispose();
		    _ftp = null;
	    }

	    protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            
			buttonUpDirectory.ToolTip                = Selmerel.Localization.Localizable.Controls.FtpFileControl_toolStripButtonUpDirectory_Text;
			// Headers are set by index, so columns 0 to 2 must stay name, size and date.
			selmerelDataGridView.Columns[0].Header     = Selmerel.Localization.Localizable.Controls.FtpFileControl_FileName_Text;
			selmerelDataGridView.Columns[1].Header     = Selmerel.Localization.Localizable.Controls.FtpFileControl_FileSize_Text;
			selmerelDataGridView.Columns[2].Header     = Selmerel.Localization.Localizable.Controls.FtpFileControl_FileDate_Text;
        }

	    private void selmerelDataGridView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
	    {
			var scrollViewer = selmerelDataGridView.FindParent<ScrollViewer>();

		    if (scrollViewer != null)
		    {
				// Integer division gives a third of the delta, so one notch of 120 scrolls 40
				// units; marking the event handled stops the grid from scrolling as well.
				scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta / 3);
				e.Handled = true;
			}
	    }
	}
}
