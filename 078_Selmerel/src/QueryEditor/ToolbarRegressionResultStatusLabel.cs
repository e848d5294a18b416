using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Label for the regression result status filter.
    /// </summary>
    public class ToolbarRegressionResultStatusLabel : ToolBarLabelCommand
    {
        public ToolbarRegressionResultStatusLabel()
            : base("Regression", "RegressionResultStatusLabel", Localizable.Menu.Status, -1)
        {
        }
    }
}
