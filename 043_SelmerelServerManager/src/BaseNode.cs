/*
 * Abstract tree node whose public AssignImages calls an overridable hook, so each subclass sets
 * its own image keys.
 */
using System.Windows.Forms;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager
{
	public abstract class BaseNode : TreeNode
	{
		protected BaseNode(string text) : base(text)
		{
		}

		public void AssignImages()
		{
			AssignImagesImp();
		}

		protected virtual void AssignImagesImp()
		{
		}
	}
}
