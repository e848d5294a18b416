/*
 * Wizard page for choosing a source Avro file that adds an extension check once the base
 * validation passes.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.WizardControls.Source_and_Destination.Avro;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining Avro Source
/// </summary>
[PageProperties(Title = "Source Avro File", Tooltip = "Pick your source file. Click on the Open button to locate the Avro file you want to use as your source file.")]
public class WizardPageFileAvroSourceWPF : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(PageFileAvroSourceControlWPF);

    public override bool CanMoveNext
    {
        get
        {
            var itemData = (DataflowItemDataSourceAvro)ItemData;
            var editor = (editorControl as PageFileAvroSourceControlWPF);

            // Base validation runs first, so its messages take precedence over the extension
            // error.
            if (!base.CanMoveNext)
                return false;

            // The file's extension without its dot must equal the editor's default extension
            // exactly, with case counting. If that default were "avro", a file named data.AVRO
            // would be rejected.
            if (!FilePath.GetExtensionWithoutDot(itemData.FilePath.ToString())
                .Equals(editor.DefaultExtension))
            {
                InfoBoxWPF.ShowError(Messages.ErrorNotAvroFile.Text);
                return false;
            }

            return true;
        }
    }
}
