/*
 * Licensed module with license code "Regression". It registers three regression result document
 * window types, each also under a display-name document template, and a trace comparison window
 * docked at the bottom in the "Regression" group.
 */
using Selmerel.ServerManager;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    public class RegressionModule : IdeModuleBase, Selmerel.Packaging.ILicensedModule
    {
        public string LicenseCode => "Regression";
        public RegressionModule()
        {
            AddDocumentWindowTypes();
            AddDockableWindows();
        }

        private void AddDocumentWindowTypes()
        {
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowRegressionResultsWpf)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowFlowRegressionResultsWpf)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowUiRegressionResultsWpf)));

            // Template display names map to the same three types registered above, in the same
            // order.
            DocumentTemplates.Add("Regression Result", typeof(DocumentWindowRegressionResultsWpf));
            DocumentTemplates.Add("Flow Regression Result", typeof(DocumentWindowFlowRegressionResultsWpf));
            DocumentTemplates.Add("UI Regression Result", typeof(DocumentWindowUiRegressionResultsWpf));
        }

        private void AddDockableWindows()
        {
            DockableWindows.Add(new DockableWindowProperties("TraceComparison", Localizable.DockWin.TraceComparison, DockPosition.Bottom, typeof(RegressionTraceComparisonMonitoringGridControlWPF)) { GroupName = "Regression", SubMenuName = Localizable.DockWin.QAGroup });
        }
    }
}
