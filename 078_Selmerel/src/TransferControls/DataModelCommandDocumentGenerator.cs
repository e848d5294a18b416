using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Shares the technical documentation descriptor through its base class, but Perform is empty,
    /// so invoking it does nothing.
    /// </summary>
    class DataModelCommandDocumentGenerator : DataModelCommandGenerateDocumentation
    {
        public DataModelCommandDocumentGenerator()
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Images.ProjectDocumentation);
        }

        public override bool Enabled => Controller.Project != null;

        protected override void Perform()
        {
        }
    }
}
