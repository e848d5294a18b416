/*
 * Load settings commands. The base class puts every subclass in the "LoadSettings" category. The
 * New command is always enabled; it opens a new DocumentWindowLoadSettings document on an empty
 * DataModelSyncSetting, then activates the "DatamodelBrowser" dockable window.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public abstract class LoadSettingsCommandBase : FlowCommandBase
    {
        protected LoadSettingsCommandBase()
        {
            Category = "LoadSettings";
        }
    }

    public class LoadSettingsCommandNew : LoadSettingsCommandBase
    {
        public LoadSettingsCommandNew()
        {
            Name = "NewLoadSettings";
            Descriptor = Localizable.Commands.LoadSettingsCommandNew;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.LoadSettings);
        }

        public override bool Enabled
        {
            get
            {
                return true;
            }
        }

        protected override void Perform()
        {
            // The window type is passed as its class name string, not as the Type itself.
            IdeManager.Instance.CreateNewFileDocument(typeof(DocumentWindowLoadSettings).Name, new DataModelSyncSetting());
            IdeManager.Instance.ActivateDockableWindow("DatamodelBrowser", false);
        }
    }
}
