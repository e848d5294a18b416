/*
 * Adds a grid command that title-cases columns. Command builds a new AtlChangeCase on every read,
 * so it always carries the columns selected at that moment.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.GridCommands;
public class AtlCommandControlChangeCaseTitleControl : AtlCommandChangeCaseControl
    {
        public AtlCommandControlChangeCaseTitleControl()
        {
            Descriptor = Localizable.Commands.AtlChangeCaseTitle;
            var image = GetImage(Localizable.Images.DataPrepTitle);
            ToolbarImage = MenuImage = image;
        }
       
        protected override AtlCommand Command => new AtlChangeCase
        {
            AlphaCase = AlphaCase.Title,
            Columns = AtlSelectedColumns
        };
    }
