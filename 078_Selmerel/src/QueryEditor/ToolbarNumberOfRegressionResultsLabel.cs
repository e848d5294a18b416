using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Label that shows how many regression results the window lists.
    /// </summary>
    public class ToolbarNumberOfRegressionResultsLabel : ToolBarLabelCommand, IAllowsSettingText
    {
        public ToolbarNumberOfRegressionResultsLabel()
            : base("Regression", "NumberOfRegressionResults", string.Format(Localizable.Menu.NumberOfRegressionResultsP0, 0), -1)
        {
        }

        public int NumberOfResults { get; set; }

        public void SetText()
        {
            Text = string.Format(Localizable.Menu.NumberOfRegressionResultsP0, NumberOfResults);
        }
    }
}
