using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DataModel2CommandImportErwinModel : DataModelGeneralCommandBase
{
    public DataModel2CommandImportErwinModel()
    {
        Descriptor = Localizable.Commands.DataModelCommandImportErwinModel;

        var image = IconManager.GetImage(Localizable.Images.ReverseEngineer);
        MenuImage = image;
        ToolbarImage = image;
        // Runs in step with the caller, so auto layout sees the imported entities.
        IsAsync = false;
    }

    protected override void Perform()
    {
        var file = GetFileToRead("ERWin Model File", FileType.ERwinModelFile, "ERwinModelFile");
        // A cancelled or blank file choice ends the command quietly.
        if (string.IsNullOrWhiteSpace(file))
            return;
        try
        {
            DataFlowViewBase.ImportErwinModel(file);
            // Auto layout runs only after a successful import.
            DataFlowViewBase.AutoLayout();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
}
