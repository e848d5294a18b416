/*
 * Adds source and destination layout-tree toolbars for the line map editor. Each is built on the
 * shared layout-tree toolbar, plus a preview command in its own group.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class VisualMappingToolbarBuilder : MappingToolbarBuilder
	{
		public VisualMappingToolbarBuilder(MapViewManager manager) : base(manager)
		{
		}

		public void BuildSourceLayoutToolbar(ToolBar toolBar)
		{
			// Does nothing when the current map editor view is not a LineMapEditorControl, so the
			// toolbar is left unchanged.
			var lineMapViewManager = MapViewManager.CurrentMapEditorView as LineMapEditorControl;

			if (lineMapViewManager == null)
			{
				return;
			}

            BuildLayoutTreeToolbar(toolBar, lineMapViewManager.SourceTree);
			AddLink(toolBar.CommandLinks, typeof(PreviewCommandShowSource),true);
		}

		public void BuildDestinationLayoutToolbar(ToolBar toolBar)
		{
			var lineMapViewManager = MapViewManager.CurrentMapEditorView as LineMapEditorControl;

			if (lineMapViewManager == null)
			{
				return;
			}

            // Same as the source toolbar, but bound to the destination tree and its preview
            // command.
            BuildLayoutTreeToolbar(toolBar, lineMapViewManager.DestinationTree);
			AddLink(toolBar.CommandLinks, typeof(PreviewCommandShowDestination),true);
        }
	}
}
