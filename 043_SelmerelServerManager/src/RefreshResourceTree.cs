/*
 * Reloads the resource tree, then refreshes its toolbar and applies the existing filter again, so
 * the reloaded tree shows the same filtered view.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class RefreshResourceTree
	{
		private readonly EditRoleResourceControlWPF _View;

		public RefreshResourceTree(EditRoleResourceControlWPF resourceControl)
		{
			_View = resourceControl;
		}

		internal void RefreshTree()
		{
			_View.RefreshTree();
			_View.RefreshTreeToolbar();
			_View.ApplyExistingFilter();
		}
	}
}
