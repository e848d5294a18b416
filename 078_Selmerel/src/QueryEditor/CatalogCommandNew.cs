/*
 * Command that opens a new, empty catalog document in the IDE. It needs an open project first;
 * without one it shows an error and stops. The constructor fills in the name, the descriptor and
 * the images for the toolbar and menu. Perform reports any exception in an error box instead of
 * letting it escape.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class CatalogCommandNew : CatalogCommandBase
    {
        public CatalogCommandNew()
        {
            Name = nameof(CatalogCommandNew);
            Descriptor = Commands.ResourceCatalogCommandNew;

            // One image object serves both the toolbar and the menu.
            var image = IconManager.GetImage(Images.Catalog, ImageMode.DontCare);
            ToolbarImage = image;
            MenuImage = image;
        }

        public override bool Enabled => true;

        protected override void Perform()
        {
            try
            {
                // This also stops when there is no project controller at all, since the
                // null-conditional makes the whole test null.
                if (JaldaLinContext.ProjectController?.CurrentProjectPath is null)
                {
                    InfoBoxWPF.ShowError(Messages.AOpenAProjectToContinue.Text);
                    return;
                }

                // The document type is passed by name and must match the DocumentWindowCatalog
                // type that CatalogModule registers.
                IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowCatalog));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
