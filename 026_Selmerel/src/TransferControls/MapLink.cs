/*
 * Draws a field map as a data-flow link that cannot be relinked and shows an arrowhead only when
 * its target is collapsed. A small label beside the source port names the map value type or the
 * dynamic map type, and takes the link's color. Composite-reference maps are drawn wider and offer
 * no map commands. Refresh and LayoutChildren share the Initializing flag, so label changes during
 * Refresh do not trigger a nested layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Northwoods.Go;

namespace Selmerel.TransferControls
{
    public class MapLink : DataflowLink
    {
        Color MapLinkColor;
        float MapLinkWidth;
        Color DynamicMapLinkColor;

        protected GoText FromLabel => MidLabel as GoText;


        public MapLink(FlowDocumentItemMap map)
        {
            GoText fromLabel = new FlowText();
            fromLabel.Selectable = false;
            fromLabel.FontSize = 8;
            fromLabel.TextColor = Color.DarkCyan;
            MidLabel = fromLabel;
            MidLabelCentered = true;
            Map = map;
            Refresh();
        }

        public FlowDocumentItemMap Map { get; set; }

        protected override void Init()
        {
            base.Init();
            MapLinkColor = ControlPaint.Dark(NormalColor, 0.25f);
            DynamicMapLinkColor = Color.DarkMagenta;
            // Two units wider than the pen width at the moment Init runs.
            MapLinkWidth = PenWidth + 2;
            ToArrow = false;
            Relinkable = false;  // absolutely no link changing of either end

        }


        public override void Refresh()
        {
            base.Refresh();
            string toolTipStr = Map != null ? EnumProcessor.GetDescription(typeof(MapValueType), Map.MapValueType) : string.Empty;
            Initializing = true;
            // A non-Value type shows its own description unless the map is a composite reference;
            // failing that, a dynamic map shows its dynamic type, and any other case clears the
            // label.
            if (Map != null && Map.MapValueType != MapValueType.Value
                && Map.MapLinkType != MapType.CompositeReference)
            {
                FromLabel.Text = toolTipStr;
            }
            else if(Map != null && Map.HasDynamicMap)
            {
                FromLabel.Text =
                    EnumProcessor.GetDescription(typeof(DynamicMapType), Map.DynamicMapProperties.DynamicMapType);
            }
            else
            {
                FromLabel.Text = string.Empty;
            }

            if (Map != null && Map.MapLinkType == MapType.CompositeReference)
            {
                // Composite references use the wider width computed in Init.
                PenWidth = MapLinkWidth;
            }
            Initializing = false;
        }

        protected override void SetColor(Color color)
        {
            base.SetColor(color);
            // SetColor also runs from Init inside the base constructor, before this class's
            // constructor assigns the label, so the label may be absent.
            if (FromLabel != null)
            {
                FromLabel.TextColor = color;
            }

        }

        /// <summary>
        /// Acts only when the target's top-level object is collapsible: expanded means no arrowhead
        /// and selectable, collapsed means an arrowhead and not selectable.
        /// </summary>
        private void ResetCollapseAppearence()
        {
            if (ToNode != null && ToNode.GoObject.TopLevelObject is IGoCollapsible)
            {
                var toCollapisableObject = (IGoCollapsible) ToNode.GoObject.TopLevelObject;
                if (toCollapisableObject.IsExpanded == true)
                {
                    ToArrow = false;
                    Selectable = true;
                }
                else
                {
                    ToArrow = true;
                    Selectable = false;
                }
            }
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            try
            {
                // Skips re-entrant calls, including those triggered while Refresh edits the label;
                // finally clears the flag even if the layout throws.
                if (Initializing == true) return;
                Initializing = true;
                base.LayoutChildren(childchanged);

                // position the text location next to the fromport
                if (FromPort != null && FromLabel != null)
                {
                    // The label's middle-left sits 5 units right of and 5 units above the source
                    // port's middle-right.
                    FromLabel.SetSpotLocation(GoObject.MiddleLeft, FromPort.GoObject, GoObject.MiddleRight, 5f, -5f);
                }
                ResetCollapseAppearence();
            }
            finally
            {
                Initializing = false;
            }
        }

        public override List<ICommand> GetContextSpecificCommands()
        {
            var commands = base.GetContextSpecificCommands();

            // No map options on composite map
            if (Map != null && Map.MapLinkType == MapType.CompositeReference) return commands;

            commands.Add(new FlowLinkCommandShowDynamicMapProperties());
            commands.Add(new MapLinkCommandFindMapFromAndTo());
            var mapTypeCommand = new MapLinkCommandChangeMapType();
            // Adds one sub-command per MapValueType value, grouped under a single change-type
            // command.
            foreach (var mapType in Enum.GetValues(typeof(MapValueType)))
            {
                var subcommand = new MapLinkCommandChangeMapTypeItem((MapValueType)mapType);
                mapTypeCommand.SubCommands.Add(subcommand);
            }
            commands.Add(mapTypeCommand);

            return commands;
        }
    }
}
