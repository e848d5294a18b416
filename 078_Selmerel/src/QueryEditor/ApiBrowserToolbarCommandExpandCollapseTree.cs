/*
 * Defines the toolbar button that expands or collapses the API browser tree through a
 * TreeViewExpandCollapse helper built around the control passed to the constructor. Whenever
 * ResetIconDescriptionOnDemand runs, the button's image and description are taken from the helper.
 * Perform calls the helper's ExpandTree.
 */
using System;
using System.Windows.Media;
using Selmerel.ServerManager;
using Selmerel.Localization;
using Selmerel.WindowsControls;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandExpandCollapseTree : ApiBrowserCommandBase
	{
		#region Private Properties

		/// <summary>
		/// Created once in the constructor and never replaced.
		/// </summary>
		private TreeViewExpandCollapse _TreeViewExpandCollapse;

		#endregion

		#region Constructors

		public ApiBrowserToolbarCommandExpandCollapseTree(ApiBrowsersControlWPF apiBrowsersControl)
		{
			Name = "ExpandCollapseTree";

			Descriptor = Localizable.Commands.DeploymentBrowserCommandExpandTree;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.ExpandNode);
			MenuImage = btnImage;
			ToolbarImage = btnImage;

			_TreeViewExpandCollapse = new TreeViewExpandCollapse(apiBrowsersControl);
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				// Enabled needs a selected tree and at least one node. A null AllNodes counts as
				// disabled because the lifted comparison null > 0 is false.
				return apiBrowserControl?.SelectedControlTree != null && apiBrowserControl.AllNodes?.Count > 0;
			}
		}

		public override void ResetIconDescriptionOnDemand()
		{
			ToolbarImage = IconManager.GetImage(_TreeViewExpandCollapse.GetExpandCollapseImageKey());
			Descriptor = _TreeViewExpandCollapse.GetExpandCollapseDescription();
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			try
			{
				_TreeViewExpandCollapse.ExpandTree();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion
	}
}
