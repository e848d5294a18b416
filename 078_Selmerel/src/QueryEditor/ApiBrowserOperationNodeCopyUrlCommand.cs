/*
 * Defines the operation-node menu command that copies the node's URL. It overrides no enabled
 * state, keeping the base class rules, and passes the click to the browser control's CopyPath.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserOperationNodeCopyUrlCommand : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserOperationNodeCopyUrlCommand()
		{
			Name = "CopyResourcePathOperationNode";

			Descriptor = Localizable.Commands.ApiBrowserCommandCopyOperationUrl;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.Copy16);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			apiBrowserControl.CopyPath();
		}

		#endregion
	}
}
