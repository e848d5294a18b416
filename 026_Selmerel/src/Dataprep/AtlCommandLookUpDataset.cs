/*
 * Toolbar command that creates a lookup ATL command reading from a source with an empty
 * identifier. It has no selected columns and a default-constructed third argument.
 */
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.TransferFlowUI.Atl.Toolbar;

namespace Selmerel.Dataprep;

public class AtlCommandLookUpDataset : AtlCommandControlBase
{
    public AtlCommandLookUpDataset()
    {
        Descriptor = Localizable.Commands.AtlLookUp;
        var icon = GetImage(Localizable.Images.DataprepLookupDataset);
        ToolbarImage = icon;
        MenuImage = icon;
    }

    protected override AtlCommand Command
    {
        get
        {
            // Each read of Command returns a new lookup instance.
            return new AtlLookup(new AtlReadFromSource(new AeIdentifier(string.Empty)),
                new AtlSelectedColumns(), new());
        }
    }
}
