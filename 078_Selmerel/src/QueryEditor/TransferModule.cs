/*
 * Registers the transfer features with the IDE when the module is constructed: a dockable
 * navigation window, a document window type and template for transfer files, two MRU tags, and a
 * wizard link in the new-object menu. All registration runs once, in the constructor's order,
 * through collections and managers inherited from IdeModuleBase or reached through
 * IdeManager.Instance.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using QuaneniaSoftware.UIStudio;
using Selmerel.Transfer.UiSupport;
using WinFormsKeys = System.Windows.Forms.Keys;

namespace Selmerel.QueryEditor
{
    public class TransferModule : IdeModuleBase
    {
        public TransferModule()
        {
            AddDockableWindows();
            AddDocumentWindowTypes();
            AddFileMruTags();
            AddCommandsToMenuItems();
        }

        private void AddFileMruTags()
        {
            // Each tag pairs a localized label with an image key and a plain-text name, one for
            // transfers and one for transfer profiles.
            AddMruTag(new FileMruInfo(Localizable.Mru.Transfers, "Transfer16", "Transfers"));
            AddMruTag(new FileMruInfo(Localizable.Mru.TransferProfiles, "Watch16", "Transfer Profiles"));
        }

        private void AddCommandsToMenuItems()
        {
            // The command is looked up by its string key and cast directly, so it must already be
            // registered as a ToolBarExpanderButtonCommand or the cast throws.
            var ideManager = IdeManager.Instance;

            ((ToolBarExpanderButtonCommand) ideManager.BarManager.Commands["File.NewObjectExpander"]).CommandLinks.Add(ideManager.MakeLink("Wizard.NewTransfer"));
        }

        public void AddDockableWindows()
        {
            // The window docks on the left, opens with Ctrl+Alt+N, and is grouped under
            // "Transfer".
            var transferNavigation = new DockableWindowProperties("TransferNavigation",
                                                                  Localizable.DockWin.TransferNavigation,
                                                                  DockPosition.Left, typeof (TransferNavigation),
                                                                  AKeys.N | AKeys.Control | AKeys.Alt)
            {
                GroupName = "Transfer"
            };
            this.DockableWindows.Add(transferNavigation);
        }

        public void AddDocumentWindowTypes()
        {
            DocumentWindowProperties dataflow;

            // Transfer files open in DocumentWindowSimpleDataflow, and their new names start with
            // the localized prefix.
            dataflow = new DocumentWindowProperties(typeof(DocumentWindowSimpleDataflow), FileTypes.Transfer,
                                                    Localizable.DocDesc.Transfer.NewFilePrefix, "TransferSetting");

            this.DocumentWindowTypes.Add(dataflow);
            DocumentTemplates.Add(new DocumentTemplateTransfer());
        }

        private class DocumentTemplateTransfer : DocumentTemplateBase
        {
            public DocumentTemplateTransfer()
            {
                this.Description = this.Name = Localizable.DocDesc.Transfer.Description;
                this.FileType = FileTypes.Transfer;
                this.NewFileNamePrefix = Localizable.DocDesc.Transfer.NewFilePrefix;
                this.ImageName = "Transfer16";
                this.DocumentWindowClass = typeof(DocumentWindowTransfer);
                // The flags are OR-ed, so the template is both hidden from sound and listed in the
                // new-file window.
                this.TemplateFlags = DocumentTemplateFlags.HideFromSound |  DocumentTemplateFlags.ShowInNewFileWindow;
            }

            /// <summary>
            /// Loads the XML file and runs the transfer's own verification into a fresh context,
            /// returning the messages that context collected.
            /// </summary>
            public override VerificationMessageList Verify(string filePath)
            {
                var persister = new TransferPersister();
                var transfer = persister.LoadXmlFromFile(filePath);
                var context = new SettingVerificationContext(transfer);
                transfer.Verify(context, -1, null);
                return context.Messages;
            }

            /// <summary>
            /// Loads the transfer without verifying it, unlike Verify above.
            /// </summary>
            public override object Load(string filePath)
            {
                return new TransferPersister().LoadXmlFromFile(filePath);
            }
        }
    }
}
