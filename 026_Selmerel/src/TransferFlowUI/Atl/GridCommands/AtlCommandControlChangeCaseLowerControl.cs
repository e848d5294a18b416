/*
 * Adds a grid command that lowercases columns. Command builds a new AtlChangeCase on every read,
 * so it always carries the columns selected at that moment.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.GridCommands;
public class AtlCommandControlChangeCaseLowerControl : AtlCommandChangeCaseControl
    {
        public AtlCommandControlChangeCaseLowerControl()
        {
            Descriptor = Localizable.Commands.AtlChangeCaseLower;
            var image = GetImage(Localizable.Images.DataPrepLower);
            ToolbarImage = MenuImage = image;
        }

        protected override AtlCommand Command => new AtlChangeCase
        {
            AlphaCase = AlphaCase.Lower,
            Columns = AtlSelectedColumns
        };
    }
