/*
 * Menu and toolbar commands for EDI work. The base command brings an already open EDI repository
 * window to the front, or else asks the IDE to create one by its key, so repeated use does not
 * stack up windows. The derived command skips that search and always opens a new repository
 * document, but only after checking that at least one EDI dialect exists.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    class EdiMaintenanceCommand : QueryEditorCommandBase
    {
        /// <summary>
        /// The key the IDE uses to create the window; it matches the DocumentWindowEdiWpf class
        /// name.
        /// </summary>
        private const string _DocumentKey = "DocumentWindowEdiWpf";

        public EdiMaintenanceCommand()
        {
            Category = "Edi";
			Name = "EdiRepository";
			Descriptor = Localizable.Commands.EdiMaintenanceCommand;
            var image = GetImage(Localizable.Images.IconMissing16);
            ToolbarImage = image;
            MenuImage = image;
		}
		
		public override bool Enabled
        {
            get { return true; }
		}

        protected override void Perform()
        {
            var doc = GetOpenEdiWindow();

            if (doc != null)
            {
                doc.Activate(true);
            }
            else
            {
                IdeManager.Instance.CreateDocument(_DocumentKey, true);
            }
        }

        /// <summary>
        /// Returns the first docked document window that is a DocumentWindowEdiWpf, or null when
        /// none is open.
        /// </summary>
        private DocumentWindowEdiWpf GetOpenEdiWindow()
        {
            foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
            {
                var doc = window as DocumentWindowEdiWpf;

                if (doc != null)
                {
                    return doc;
                }
            }

            return null;
        }
    }

    class EdiMaintenanceCommandNewCustomRepository : EdiMaintenanceCommand
    {
        /// <summary>
        /// The base constructor runs first and sets Category to "Edi". Only the name, text, icons
        /// and the Ctrl+Shift+E shortcut are replaced here.
        /// </summary>
        public EdiMaintenanceCommandNewCustomRepository()
        {
            Name = "NewCustomRepository";
            Descriptor = Localizable.Commands.EdiMaintenanceCommandNewCustomRepository;

            var image = IconManager.GetImage(Localizable.Images.Repository16);
            ToolbarImage = image;
            MenuImage = image;

            ShortcutKeys.Add(AKeys.Control | AKeys.Shift | AKeys.E);
        }

        public override bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// With no dialects found, the user gets a message and no document is created. Otherwise
        /// the hard cast expects the IDE to return a DocumentWindowEdiWpf for that key.
        /// </summary>
        protected override void Perform()
        {
            if (Selmerel.Edi.EdiPersister.GetDialectList().Length == 0)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.EDIRepositoriesNotFound.Text);
                return;
            }
            var doc = (DocumentWindowEdiWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowEdiWpf", true);

            doc.CreateNewRepository();
        }
    }
}
