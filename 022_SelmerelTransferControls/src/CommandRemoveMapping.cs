using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Removes the mapping between a source and destination field
    /// </summary>
    public class CommandRemoveMapping : MapEditorCommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CommandRemoveMapping()
        {
            Descriptor = Localizable.Commands.CommandRemoveMapping;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Remove);
        }

        /// <summary>
        /// Determines command availability
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // A null mapper marks an unmapped slot, so there is nothing to remove.
                return MapViewManager.CurrentMapper != null
                    && !(MapViewManager.CurrentMapper is NullMapper);
            }
        }

        /// <summary>
        /// Determines popup visibility
        /// </summary>
        public override bool PopupEnabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// Performs the command
        /// </summary>
        protected override void Perform()
        {
            // Keeps a reference to the mapper so the removal event still gets it after the
            // collection has dropped it.
            FieldMapperBase oldMap = MapViewManager.CurrentMapper;
            MapViewManager.CurrentMappingSet.FieldMappers.Remove(oldMap);            
            // Raised after the removal so listeners see the updated set.
            MapViewManager.RaiseCurrentMapRemoved(oldMap);
        }
    }
}
