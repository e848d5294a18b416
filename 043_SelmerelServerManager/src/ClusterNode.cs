/*
 * Tree node for one cluster: its text and Name come from the display name, it keeps the
 * ClusterInfo, and it shows the server-group image.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class ClusterNode : BaseNode
	{	
		public ClusterNode(ClusterInfo info) : base(info.DisplayName)
		{
			Name = info.DisplayName;	
			ClusterInfo = info;
			AssignImages();
		}	
		
		public ClusterInfo ClusterInfo { get; }

		protected override void AssignImagesImp()
		{
			ImageKey = SelectedImageKey = Strings.ServerGroup;
		}
	}
}
