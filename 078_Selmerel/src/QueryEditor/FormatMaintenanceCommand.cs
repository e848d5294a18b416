/*
 * A command that opens the data formats maintenance window. If a DocumentWindowDataFormatsWPF is
 * already docked, it is activated. Otherwise the IDE creates one under a key that matches that
 * class name, so repeated use never opens a second copy through this command.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class FormatMaintenanceCommand : QueryEditorCommandBase
    {
        private const string _DocumentKey = "DocumentWindowDataFormatsWPF";

        public FormatMaintenanceCommand()
        {
            Category = "Formats";
			Name = "FormatsMaintenance";
			Descriptor = Localizable.Commands.FormatMaintenanceCommand;
            var image = IconManager.GetImage(Localizable.Images.DataFormatNew);
            ToolbarImage = image;
            MenuImage = image;
        }
		
		public override bool Enabled
        {
            get { return true; }
		}

		protected override void Perform()
		{
            var doc = GetOpenFormatsWindow();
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
        /// Scans the docked windows in order and returns the first formats window, or null when
        /// none is open.
        /// </summary>
        private DocumentWindowDataFormatsWPF GetOpenFormatsWindow()
        {
            foreach (var window in IdeManager.Instance.DockManagerDocumentWindows)
            {
                var doc = window as DocumentWindowDataFormatsWPF;

                if (doc != null)
                {
                    return doc;
                }
            }

            return null;
        }
	}
}
