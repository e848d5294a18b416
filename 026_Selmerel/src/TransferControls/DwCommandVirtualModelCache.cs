/*
 * Defines the CacheScripts command, enabled only while the current view holds a virtual data
 * model; running it performs no action.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DwCommandVirtualModelCache : VirtualModelCommandBase
{
    public DwCommandVirtualModelCache() 
    {
        Descriptor = Commands.CacheScripts;
    }
    
    public override bool Enabled => base.Enabled && DataModelDocumentVirtual != null;

    protected override void Perform()
    {
    }
}
