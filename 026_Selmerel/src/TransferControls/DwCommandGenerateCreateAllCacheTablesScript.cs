/*
 * Generates one SQL script that creates cache tables for the actions of the current virtual data
 * model and lets the user save it to a file. The command is enabled only when the selected IDE
 * document is a virtual data model window with at least one action passing CanGenerateCacheScript.
 * Perform first verifies cache information, then passes all of the document's actions to
 * GenerateAndAddTableScript. A false result shows no message; exceptions appear in an error box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.Core.Common;

namespace Selmerel.TransferControls;

public class DwCommandGenerateCreateAllCacheTablesScript : VirtualModelCommandBase
{
    public DwCommandGenerateCreateAllCacheTablesScript()
    {
        Descriptor = Commands.CreateGenerateScriptForAllTables;
        ToolbarImage = IconManager.GetImage(CreateCacheScriptImage);
    }

    public override bool PopupEnabled => base.PopupEnabled && DataModelDocumentVirtual.Actions.Any(CanGenerateCacheScript);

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
        try
        {
            if (DataModelDocumentVirtual.Actions == null || DataModelDocumentVirtual.Actions.Count < 0)
                return;

            // Called without actions; any verification error throws here and is shown by the catch
            // below, so nothing is generated.
            VerifyCacheInfos();

            var actions = new List<FlowDocumentItemAction>();

            foreach (var action in DataModelDocumentVirtual.Actions)
            {
                actions.Add(action);
            }

            if (GenerateAndAddTableScript(actions))
            {
                InfoBoxWPF.Show(Localizable.Messages.ScriptHasBeenGeneratedSuccessfully.Text);
            }
        }
        catch (System.Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
