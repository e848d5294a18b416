/*
 * Pairs a toolbar item of any type with a flag saying whether its link starts a new group; the
 * one-argument constructor leaves that flag false.
 */
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;

namespace Selmerel.TransferFlowUI.Atl.Toolbar
{
    public class AtlToolbarCommand
    {
        public object ToolBarCommand { get;  }
        public bool BeginAGroup { get; }

        public AtlToolbarCommand(object toolBarCommand)
        {
            ToolBarCommand = toolBarCommand;
        }

        public AtlToolbarCommand(object toolBarCommand, bool beginAGroup)
        {
            ToolBarCommand = toolBarCommand;
            BeginAGroup = beginAGroup;
        }
    }
}
