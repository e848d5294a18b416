/*
 * Repopulates cache tables for the selected actions only, offered when each of them passes
 * CanGenerateCacheScript. It passes their names to RunPopulateFlow with verification turned off,
 * unlike the whole-model repopulate command, and shows any exception in an error box.
 */
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DwCommandRepopulateEntityCacheTable : VirtualModelCommandBase
{
    public override bool PopupEnabled => base.PopupEnabled && Actions.All(CanGenerateCacheScript);
    public DwCommandRepopulateEntityCacheTable() 
    {
        Descriptor = Commands.RepopulateEntityCacheTable;
    }

    protected override void Perform()
    {
        if (Actions == null || Actions.Length < 1)
            return;
                
        var actionNames = new List<string>();

        foreach (var action in Actions)
        {
            actionNames.Add(action.Name);
        }

        try
        {
            RunPopulateFlow(actionNames, false);
        }
        catch(Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
