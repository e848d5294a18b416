/*
 * Toolbar control that builds an AtlSort command with one sort key per node in Nodes, in the order
 * of Nodes. It turns on default-column and preview support.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlSortCommandControl : AtlCommandControlBase
{
    public AtlSortCommandControl()
    {
        Descriptor = Localizable.Commands.AtlSortDataset;
        var img = GetImage(Localizable.Images.Sort36x36);
        ToolbarImage = img;
        MenuImage = img;
    }

    protected override bool SupportsDefaultColumn => true;

    protected override bool SupportsPreview => true;

    protected override AtlCommand Command
    {
        get
        {
            var sortKeys = new List<AtlSortKey>();

            Nodes.ForEach(node =>
            {
                // Every key starts with SortOrder.None. When Nodes is empty, the sort gets an
                // empty key list.
                sortKeys.Add(new AtlSortKey(node, SortOrder.None));
            });

            return new AtlSort(sortKeys);
        }
    }
}
