/*
 * Grey tree node that shows loading text and a loading tooltip, with the server-group image and a
 * fixed Name that differs from the real nodes' names.
 */
using System.Drawing;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class PlaceHolderNode : BaseNode
	{
		public PlaceHolderNode() : base(Strings.PlaceHolderForLoading)
		{
			ImageKey = SelectedImageKey = Strings.ServerGroup;
			BackColor = Color.LightGray;
			ToolTipText = Strings.PlaceHolderForLoading;
			Name = Strings.SurrogateNode;
		}
	}
}
