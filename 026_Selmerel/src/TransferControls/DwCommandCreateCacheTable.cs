/*
 * Creates cache tables directly in a chosen database for the selected browser actions. The popup
 * entry needs every selected action to pass CanGenerateCacheScript. Perform asks the user to
 * confirm that existing table data will be deleted, copies the actions into a list and hands them
 * to GenerateAndRunTableScript, then reports success, failure or any exception in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DwCommandCreateCacheTable : VirtualModelCommandBase
{
    public DwCommandCreateCacheTable()
    {
        Descriptor = Commands.CreateCacheTable;
    }
    
    public override bool PopupEnabled => base.PopupEnabled && Actions.All(CanGenerateCacheScript);

    protected override void Perform()
    {
        try
        {
            if (Actions == null || Actions.Length < 1)
                return;

            var actions = new List<FlowDocumentItemAction>();

            // Answering No stops here, before any connection dialog is shown.
            if (InfoBoxWPF.ShowYesNo(Localizable.Messages.AnyExisitngDataWillBeDeletedFromTheTableIfItExists.Text)
                == System.Windows.MessageBoxResult.No) return;

            foreach (var action in Actions)
            {
                actions.Add(action);
            }

            // A false result also covers a cancelled connection dialog, which then shows the
            // creation error message.
            if (GenerateAndRunTableScript(actions))
            {
                InfoBoxWPF.Show(Localizable.Messages.TableHasBeenCreatedSuccessfully.Text);
            }
            else
            {
                InfoBoxWPF.Show(Localizable.Messages.ErrorCreatingCacheDatabaseTable.Text);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
