/*
 * Repopulates cache tables for the actions of the current virtual data model by starting cache
 * population dataflows. The command is enabled only when the selected IDE document is a virtual
 * data model window with an action passing CanGenerateCacheScript. Perform collects every action
 * name, including actions that fail that check, and calls RunPopulateFlow with verification on.
 * Exceptions from that call are shown in an error box; collecting the names runs outside the try.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DwCommandRepopulateDatabaseCacheTable : VirtualModelCommandBase
{
    public DwCommandRepopulateDatabaseCacheTable()
    {
        Descriptor = Commands.RepopulateDatabaseCacheTable;
        ToolbarImage = IconManager.GetImage(PopulateCacheImage);
    }

    public override bool PopupEnabled =>
        base.PopupEnabled && DataModelDocumentVirtual.Actions.Any(CanGenerateCacheScript);
    
    public override bool Enabled
    {
        get
        {
            if (!base.Enabled) return false;
            
            var doc = IdeManager.Instance.SelectedDocument as DocumentWindowDataModelVirtualWpf;
            return doc?.DataModelDocument.Actions.Any(CanGenerateCacheScript) == true;
        }
    }

    protected override void Perform()
    {
        if (DataModelDocumentVirtual.Actions == null || DataModelDocumentVirtual.Actions.Count < 1)
            return;
                
        var actionNames = new List<string>();

        foreach (var action in DataModelDocumentVirtual.Actions)
        {
            actionNames.Add(action.Name);
        }

        try
        {
            RunPopulateFlow(actionNames);
        }
        catch(Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
