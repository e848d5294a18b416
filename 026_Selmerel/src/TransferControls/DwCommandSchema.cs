/*
 * Generates create scripts prefixed with the localized create string after a minimal model
 * verification passes. A failed verification shows the data model verification results instead.
 * Menu and toolbar both use the database generation icon.
 */
using System.Threading.Tasks;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class DwCommandSchema : DwCommandModelGeneratorBase
    {
        public DwCommandSchema()
        {
            Descriptor = Localizable.Commands.DatamodelCommandScripts;
            var img = IconManager.GetImage(Localizable.Images.GenerateDatabase16);
            object toolbarImage = img;


            // Menu and toolbar share one icon instance.
            MenuImage = img;
            ToolbarImage = toolbarImage;
            IsAsync = true;
        }

        /// <summary>
        /// The popup needs a single or a multi-selection.
        /// </summary>
        public override bool PopupEnabled => SelectedAction != null || SelectedActions != null;

        protected override async Task PerformAsync()
        {
            if (!await VerifyModel(DataModelVerifictionMode.Minimal))
            {
                await ShowVerifications(ContextType.DataModels);
                return;
            }

            PerformCreateScripts(Localizable.Strings.Create);
        }
    }
}
