/*
 * Checkable command that flips the assigned Container between visual and grid mapping display by
 * toggling ShowVisualMapping.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;

using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class CommandShowGridMapping : MapEditorCommandBase
    {
        public CommandShowGridMapping()
        {
			Descriptor = Localizable.Commands.CommandShowGridMapping;
			MenuImage = ToolbarImage = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.Grid16);
            CheckGroupName = "ShowMappingGrid";
            IsCheckable = true;
        }

        public MapEditorContainer Container { get; set; }
		
        public override bool Enabled
        {
            get
            {
                // Needs a Container to be assigned, and is disabled whenever the destination
                // layout is an XmlLayout.
                return Container != null && !(this.MapViewManager.Mapper.DestinationLayout is XmlLayout);
            }
        }

        public override bool Checked
        {
            get
            {
                // Reads as checked while ShowVisualMapping is false, and an unset Container reads
                // as unchecked.
                return Container != null && !Container.ShowVisualMapping;
            }
        }

        protected override void Perform()
        {
            Container.ShowVisualMapping = !Container.ShowVisualMapping;
			if (Container.ShowVisualMapping)
			{
				Descriptor = Localizable.Commands.CommandShowGridMapping;
			}
        }
    }
}
