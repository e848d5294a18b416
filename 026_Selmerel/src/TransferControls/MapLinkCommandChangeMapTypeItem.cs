/*
 * A checkable menu command that gives the selected map link one value type. It is disabled when no
 * map is selected or the map is Dynamic. It shows as checked when the map's value type matches its
 * own. Perform replaces the map with a new Data map that has the same ends and the chosen value
 * type, then refreshes the link. Any exception is shown in an error box.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using TransferMapType = Selmerel.Transfer.MapType;

namespace Selmerel.TransferControls
{
    class MapLinkCommandChangeMapTypeItem : LinkCommandBase
    {
		public MapLinkCommandChangeMapTypeItem()
            : base()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = ""
            };
            IsCheckable = true;
        }

        public MapLinkCommandChangeMapTypeItem(MapValueType mapType)
        {
            MapType = mapType;
            IsCheckable = true;
            Descriptor = new LocalizableCommand
            {
                MenuItemText = EnumProcessor.GetDescription(typeof(MapValueType), mapType)
            }; 
        }

        private MapValueType MapType { get; }

        /// <summary>
        /// The new modifier hides the base SelectedLink, which returns null for links that are not
        /// IMapLink. The base SelectedConnector still uses the base version.
        /// </summary>
        protected new IMapLink SelectedLink => base.SelectedLink as IMapLink;
        protected FlowDocumentItemMap SelectedMap => SelectedLink?.Map;

        /// <summary>
        /// Does not call base.Enabled; only the map's presence and its type decide.
        /// </summary>
        public override bool Enabled => SelectedMap != null && SelectedMap.MapLinkType != TransferMapType.Dynamic;
        public override bool PopupEnabled => base.PopupEnabled && Enabled;

        public override bool Checked => SelectedMap != null && SelectedMap.MapValueType == MapType;

        protected override void Perform()
        {
            try
            {
                // The new map is always of type Data, so applying an item also replaces any other
                // map type that is not Dynamic.
                var map = new FlowDocumentItemMap(
                    SelectedMap.Start,
                    SelectedMap.End,
                    TransferMapType.Data)
                {
                    MapValueType = MapType
                };                
                SelectedLink.Map = map;
                SelectedLink.Refresh();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
