/*
 * Registers the database lookup map template, named "DBLookup". Its editor runs through connection
 * info, the lookup mapping, cache settings and lookup options, and it offers a mark-detached
 * context command.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataflowTemplateDatabaseLookupMap : DataflowTemplateMap
{
    public DataflowTemplateDatabaseLookupMap()
    {
        Name = "DBLookup";
        Descriptor = Localizable.FlowTemplates.DBLookup;
        Image = IconManager.GetImage("DatabaseLookup");
        // Explicitly false, unlike the list lookup template, which sets this to true.
        IsDefaultExpanded = false;
        // Adds only the detach command; the list lookup template also adds a fill command.
        ContextCommandTypes.Add(new FlowCommandMarkDetached());
    }

    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
            typeof(WizardPageMapDbLookupWPF),
            typeof(WizardPageLookupCacheWPF),
            typeof(WizardPageLookupOptionsWPF)
        };
    }
}
