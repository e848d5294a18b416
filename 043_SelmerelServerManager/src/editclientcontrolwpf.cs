/*
 * Resource tree editor that filters to deployed resources and shows a toolbar built for REST
 * resources; BuildTree resets that filter before the base build runs.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
	public class EditClientControlWPF : EditRoleResourceControlWPF
	{
		public EditClientControlWPF()
		{
			InitializeComponent();
		}

		protected override void RestoreView()
		{
			ViewFilter = RoleResourceContants.ResourceTypes.DeployedResource;
		}

		protected override void BuildTreeToolbar()
		{
			var builder = new ResourceTreeToolbarBuilder();
			builder.BuildRestToolBar(TreeToolbar, this);
			TreeToolbar.Visible = true;
		}

		public override void BuildTree()
		{
			RestoreView();
			base.BuildTree();
		}

	}
}
