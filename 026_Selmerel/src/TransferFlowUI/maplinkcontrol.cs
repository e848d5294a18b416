/*
 * Link control for map links. It builds context commands from the map's type and exposes the link
 * data's map, telling the document when the map is replaced. It also locates an existing control
 * inside a GoXam Link's visual tree and binds it to that link. A right-button press is forwarded
 * to the right-button-up handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using static Selmerel.Localization.Localizable;
using Northwoods.GoXam;
using Selmerel;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferFlowUI
{
	public class MapLinkControl : BaseLinkControl, IMapLink
	{
		public MapLinkControl()
		{
		}

		public override List<ICommand> GetContextSpecificCommands()
		{
			List<ICommand> cs = new List<ICommand>();
			{
				// Many-to-one and one-to-many maps get only the find command; a null Map falls
				// through to the full list.
				if (this.Map?.MapLinkType == Selmerel.Transfer.MapType.ManyToOne ||
				    this.Map?.MapLinkType == Selmerel.Transfer.MapType.OneToMany)
				{
					cs.Add(new MapLinkCommandFindMapFromAndTo());
					return cs;
				}
			}

			cs.Add(new FlowLinkCommandShowDynamicMapProperties());
			var changeType = new MapLinkCommandChangeMapType();

			// Adds one change-type sub-item for each MapValueType value, so new enum values appear
			// automatically.
			foreach (var t in Enum.GetValues(typeof(MapValueType)))
			{
				MapLinkCommandChangeMapTypeItem mapLinkCommandChangeMapTypeItem = new MapLinkCommandChangeMapTypeItem((MapValueType)t);
				changeType.SubCommands.Add(mapLinkCommandChangeMapTypeItem);
			}

			cs.Add(changeType);

			return cs;
		}

		/// <summary>
		/// Get the map associated with this link.
		/// </summary>
		public FlowDocumentItemMap Map
		{
			// Link must already be set, as CreateDiagramMapLink does, and its Data must be a
			// BaseLinkData; the setter rewires ends and ports before the document update.
			get { return ((BaseLinkData)this.Link.Data).Map; }
			set
			{
				((BaseLinkData)this.Link.Data).Map = value;
				((DiagramDocumentFlowModel)this.Document).UpdateLinkMap(this);
			}
		}

		/// <summary>
		/// Find the "MapLinkControl" of the given link.
		/// </summary>
		/// <param name="link">link</param>
		public static MapLinkControl CreateDiagramMapLink(Link link)
		{
			if (link == null)
				return null;
			// Finds an existing control rather than creating one; it returns null when the link is
			// null or contains no MapLinkControl.
			var lki = CustomPartManager.FindVisualChild<MapLinkControl>(link);
			if (lki == null)
				return null;

			lki.Link = link;
			lki.FromPortId = link.FromPortId;
			return lki;
		}

		private void Path_OnMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Forwards the press to the release handler, so the right-click response fires on
			// button down.
			OnMouseRightButtonUp(e);
		}
	}
}
