using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Perform is empty; Enabled turns false while a lineage run is in progress, so lineage cannot
    /// start twice.
    /// </summary>
    class ProjectCommandBuildLineage : ProjectCommandBase
    {
        public ProjectCommandBuildLineage()
        {
            Descriptor = Commands.ProjectCommandBuildLineage;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.Lineage16);
        }

        public override bool Enabled => Controller.Project != null && !LineageImpactGenerator.LineageRunning;

        protected override void Perform()
        {
        }
    }
}
