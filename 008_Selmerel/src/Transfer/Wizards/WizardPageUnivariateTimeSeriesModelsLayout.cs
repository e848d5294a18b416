/*
 * Layout builder wizard page for univariate time series models that declares only page metadata.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
        Title = "Layout Builder",
        Tooltip = "Layout Builder")]
    public class WizardPageUnivariateTimeSeriesModelsLayout : WizardPageFlowBaseWPF
    {
    }
}
