/*
 * Base for commands that act on a browser document window. A window assigned directly takes
 * precedence; otherwise the IDE's selected document is used if it is a browser window, and with
 * neither the command is disabled.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
	public abstract class BrowserCommandBase : CommandBaseWPF
	{
		private DocumentWindowBrowserBaseWPF _DocumentWindowBrowserBase;
		public BrowserCommandBase()
		{
			Category = "Browser";
		}

		public DocumentWindowBrowserBaseWPF DocumentWindowBrowserBase
		{
			get { return _DocumentWindowBrowserBase ?? IdeManager.Instance.SelectedDocument as DocumentWindowBrowserBaseWPF; }
			set { _DocumentWindowBrowserBase = value; }
		}

		public override bool Enabled => base.Enabled && DocumentWindowBrowserBase != null;
	}
}
