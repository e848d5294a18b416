using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Registers the list lookup map template, named "ListLookup". It is expanded by default, has its
/// own collapsed size and two context commands, and is edited through the code lookup and lookup
/// options pages.
/// </summary>
public class DataflowTemplateCodeLookupMap : DataflowTemplateMap
{
    public DataflowTemplateCodeLookupMap()
    {
        Name = "ListLookup";
        Descriptor = Localizable.FlowTemplates.ListLookup;
        Image = IconManager.GetImage("ListLookup");
        IsDefaultExpanded = true;
        // Sets the default collapsed node size from the two values passed to ItemSize.
        NodeSizeInfo.DefaultCollapsedSize = new ItemSize(25f, 140f);
        // Each template instance adds its own new command objects; the fill command is added
        // before the detach command.
        ContextCommandTypes.Add(new FlowCommandFillCodeLookup());
        ContextCommandTypes.Add(new FlowCommandMarkDetached());
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageMapCodeLookupWPF),
            typeof(WizardPageLookupOptionsWPF)
        };
    }
}
