/*
 * Hosts the file browser tree and fills it each time the assigned FileBrowserHandler reports a
 * refreshed connection list, then opens the tree at InitialDirectory. Assigning FileBrowserHandler
 * is what subscribes to that refresh. Path strings are split on backslashes before they are passed
 * to the tree.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;

namespace Selmerel.WindowsControls;

public partial class FileBrowserTreeControlWPF : BaseUserControlWPF
{
	static readonly int TreeViewNodeFontSize = 10;
	static readonly string TreeViewFontFamily = "Segoe UI";

	public FileBrowserTreeControlWPF()
	{
		InitializeComponent();
		TreeView1.FontSize = TreeViewNodeFontSize;
		TreeView1.FontFamily = new FontFamily(TreeViewFontFamily);
	}

	public string InitialDirectory { get; set; }

	FileBrowserHandlerWPF _fileBrowserHandler;
	internal FileBrowserHandlerWPF FileBrowserHandler
	{
		get => _fileBrowserHandler;
		set
		{
			_fileBrowserHandler = value;
			SetEvents();
			TreeView1.FileBrowserHandler = value;
		}
	}

	public void DeselectAll() => TreeView1.SelectedNode = null;

	void SetEvents()
	{
		if (FileBrowserHandler == null) return;
		FileBrowserHandler.OnConnectionListRefreshed += OnConnectionListRefreshed;
	}

	public void RefreshNode(string fullPath)
	{
		TreeView1.RefreshNode(fullPath);
	}

	/// <summary>
	/// async void because it is an event handler; exceptions, those of the queued initial browse
	/// included, reach the catch below.
	/// </summary>
	protected virtual async void OnConnectionListRefreshed(IDictionary<string, FtpConnectInfo> infoList)
	{
		try
		{
			TreeView1.FillTree(infoList);
			// InvokeAsync with an async lambda yields an operation whose result is the lambda's
			// Task. The outer await gets that Task and the inner await waits for the browse.
			// InitialDirectory is then cleared so later refreshes do not browse there again.
			await await Dispatcher.InvokeAsync(async () => {
				LoadingTextBlock.Visibility = System.Windows.Visibility.Hidden;
				TreeView1.Visibility = System.Windows.Visibility.Visible;
				await BrowseToAsync(InitialDirectory);
				InitialDirectory = string.Empty;
			});
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	public void CollapseAll()
	{
		foreach (var item in TreeView1.Items)
		{
			if (item is TreeViewItem treeViewItem)
			{
				treeViewItem.IsExpanded = false;
			}
		}
	}

	public void BrowseTo(string? filePath)
	{
		// A null path becomes an empty array, which the tree ignores. "\Conn\Dir" becomes "",
		// "Conn", "Dir", with the connection name at index 1.
		TreeView1.BrowseTo(filePath?.Split('\\') ?? Array.Empty<string>());
	}

	public async Task BrowseToAsync(string? filePath)
	{
		await TreeView1.BrowseToAsync(filePath?.Split('\\') ?? Array.Empty<string>());
	}
}
