/*
 * Draws a map link as an arrowless line that cannot be relinked, labels its start with the map's
 * value type or dynamic map type, and makes the pen wider for object and collection maps.
 */
using System;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
	public class MapLinkData : BaseLinkData
	{
		private Brush DynamicMapLinkColor;
		private Brush MapLinkColor;
		private double MapLinkWidth;

		public MapLinkData()
		{
		}

		protected override void Init()
		{
			base.Init();
			MapLinkColor = NormalColor;
			DynamicMapLinkColor = Brushes.DarkMagenta;
			// MapLinkWidth is never assigned here, so the pen is 1.5 wide, or 3.0 after Refresh
			// for object and collection maps.
			PenWidth = MapLinkWidth + 1.5;
			ToArrow = false;
			Relinkable = false;
		}

		public override void Refresh()
		{
			base.Refresh();
			// A value type other than Value on a map that is not an Object map takes precedence
			// over the dynamic map label; with neither, the label is cleared.
			if (Map != null && Map.MapValueType != MapValueType.Value && Map.MapLinkType != MapType.Object)
			{
				FromLabel = EnumProcessor.GetDescription(typeof(MapValueType), Map.MapValueType);
			}
			else if (Map?.HasDynamicMap ?? false)
			{
				FromLabel = EnumProcessor.GetDescription(typeof(DynamicMapType), Map.DynamicMapProperties.DynamicMapType);
			}
			else
			{
				FromLabel = string.Empty;
			}
			if (Map?.MapLinkType == MapType.Object || Map?.MapLinkType == MapType.Collection)
			{
				PenWidth = MapLinkWidth + 3.0;
			}
		}
	}
}
