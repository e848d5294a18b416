/*
 * Wizard page that hosts the regression options editor, where the level of regression for the
 * selected layout fields is chosen. Navigation follows the base flow page.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Map_Editors;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "LinearRegression1", Title = "Regression Options", Tooltip = "Select the level of regression to be performed on the selected fields in the layout builder.")]
    public class WizardPageRegressionOptions : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        => typeof(RegressionOptionsControlWPF);

    }
}
