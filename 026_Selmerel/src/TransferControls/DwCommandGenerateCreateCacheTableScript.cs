using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// Generates a cache-table creation script for just the selected actions and offers to save it as a
/// SQL file. The popup entry needs every selected action to pass CanGenerateCacheScript. Perform
/// verifies only those actions' cache information before generating. It then reports success, a
/// could-not-generate message for a false result (which includes a cancelled connection or save
/// dialog), or any exception.
/// </summary>
public class DwCommandGenerateCreateCacheTableScript : VirtualModelCommandBase
{
    public DwCommandGenerateCreateCacheTableScript()
    {
        Descriptor = Commands.GenerateCacheTableScript;
    }
    
    public override bool PopupEnabled => base.PopupEnabled && Actions.All(CanGenerateCacheScript);

    protected override void Perform()
    {
        try
        {
            if (Actions == null || Actions.Length < 1)
                return;

            VerifyCacheInfos(Actions);

            var actions = new List<FlowDocumentItemAction>();

            foreach (var action in Actions)
            {
                actions.Add(action);
            }

            if (GenerateAndAddTableScript(actions))
            {
                InfoBoxWPF.Show(Localizable.Messages.ScriptHasBeenGeneratedSuccessfully.Text);
            }
            else
            {
                InfoBoxWPF.Show(Localizable.Messages.CouldNotGenerateScript.Text);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
