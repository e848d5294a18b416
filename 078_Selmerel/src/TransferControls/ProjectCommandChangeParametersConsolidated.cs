using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Same as the distinct command, except that directory parameters are merged by
    /// ConsolidateDirectories.
    /// </summary>
    class ProjectCommandChangeParametersConsolidated : ProjectCommandChangeParametersDistinct
    {
        public ProjectCommandChangeParametersConsolidated()
        {
            Descriptor = Commands.ProjectCommandChangeParametersConsolidated;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.ProjectExplorerReplaceParameterInfo);
        }

        protected override ActionParameterInfo GetParameterList(DistinctParameterInfoReplace documentReplaceInfo)
        {
            return base.GetParameterList(documentReplaceInfo).ConsolidateDirectories();
        }
    }
}
