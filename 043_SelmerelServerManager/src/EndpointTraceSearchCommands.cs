/*
 * Declares the endpoint trace toolbar's two text labels, "Search Trace:" and "Severity:", both in
 * the "EndpointTrace" group with -1 as the last base argument. It also declares a severity combo
 * command that only keeps the bar combo box it is given.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.ServerManager
{
    public class ToolbarSearchTraceLabel : ToolBarLabelCommand
    {
        public ToolbarSearchTraceLabel()
            : base("EndpointTrace", "Search Trace:", Localizable.Menu.SearchTrace, -1)
        {
        }
    }

    public class ToolbarTraceSeverityLabel : ToolBarLabelCommand
    {
        public ToolbarTraceSeverityLabel()
            : base("EndpointTrace", "Severity:", Localizable.Menu.Severity, -1)
        {
        }
    }

    internal class ToolbarSeverityComboBox : WorkflowMonitorCommandBase
    {
        private readonly ISelmerelBarComboBoxCommand _barComboBoxCommand;

        public ToolbarSeverityComboBox(ISelmerelBarComboBoxCommand barComboBox)
        {
            _barComboBoxCommand = barComboBox;
        }
    }
}
