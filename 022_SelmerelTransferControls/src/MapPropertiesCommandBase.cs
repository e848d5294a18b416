using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base class for commands that work with the mapping properties window
    /// </summary>
    public abstract class MapPropertiesCommandBase : CommandBase
    {        
        /// <summary>
        /// Constructor
        /// </summary>
        public MapPropertiesCommandBase()
        {
            Category = "MapProperties";
            Name = GetType().Name;
            MenuImage = ToolbarImage = GetImage(Localizable.Images.TransferNew16);
        }

        /// <summary>
        /// Returns the current setting in context
        /// </summary>
        protected TransferSetting Setting 
        {
            get
            {
                // Null when the active document is not a transfer window; callers must check for
                // it.
                if (!(IdeManager.SelectedDocument is ITransferWindow))
                    return null;

                return ((ITransferWindow)IdeManager.SelectedDocument).Setting;
            }
        }

        /// <summary>
        /// Returns the current record mapping set in context
        /// </summary>
        protected RecordMappingSet SelectedMappingSet
        {
            get 
            {
                // Null when no setting is in context.
                if (Setting != null)
                    return Setting.Mapper.SelectedMappingSet;

                return null;
            }
        }

        /// <summary>
        /// Activates the mapping properties window
        /// </summary>
        protected void ActivatePivotProperties()
        {
            ((MapperProperties)IdeManager.GetDockableWindowInnerControl("MappingProperties")).RecordMapper
                = Setting.Mapper;

            IdeManager.ActivateDockableWindow("MappingProperties", true);
        }
    }
}
