/*
 * Runs the base command's apply-schema-diff step once a minimal model verification passes. A
 * failed check shows the data model verification results instead. It also sets the forward
 * engineering icon for both toolbar and menu.
 */
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Threading.Tasks;

namespace Selmerel.TransferControls
{
    internal class DwCommandForwardEngineer : DwCommandModelGeneratorBase
    {
        public DwCommandForwardEngineer()
        {
            Descriptor = Localizable.Commands.DatamodelCommandForwardEngineer;
            // One icon instance serves as both toolbar and menu image.
            var img = IconManager.GetImage(Localizable.Images.ForwardEngineer);
            object menuImage = img;


            ToolbarImage = img;
            MenuImage = menuImage;
            IsAsync = true;
        }

        /// <summary>
        /// The popup needs either a single or a multi-selection.
        /// </summary>
        public override bool PopupEnabled => SelectedAction != null || SelectedActions != null;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            PerformApplySchemaDiff();
        }
    }
}
