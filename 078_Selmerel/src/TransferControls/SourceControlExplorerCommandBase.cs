/*
 * Base for commands on the source control explorer. On each access it finds the first
 * source-control explorer document window among the dock manager's document windows, and reads the
 * explorer control and its current item from that window.
 */
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.QueryEditor;

namespace Selmerel.TransferControls
{
	internal abstract class SourceControlExplorerCommandBase : ProjectCommandBase
	{
		public SourceControlExplorer ExplorerControl
		{
			get
			{
				return GetDocumentWindow().SourceControlExplorer;
			}
		}

		public override bool Enabled
		{
			get
			{
				return PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				return true;
			}
		}

		public VcItem CurrentItem
		{
			get
			{
				return ExplorerControl.CurrentItem;
			}
		}

		private DocumentWindowSourceControlExplorer GetDocumentWindow()
		{
			foreach (DocumentWindowBase documentWindow in IdeManager.DockManager.DocumentWindows)
			{
				if (documentWindow is DocumentWindowSourceControlExplorer window)
					return window;
			}

			// Returns null when no explorer window is open. ExplorerControl dereferences this
			// result, so an explorer window must be open before ExplorerControl or CurrentItem is
			// read.
			return null;
		}
	}
}
