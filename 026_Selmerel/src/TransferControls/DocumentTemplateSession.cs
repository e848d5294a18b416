/*
 * Describes the session document type to the IDE: its name, file type, icon, new-file naming and
 * flags, and that DocumentWindowSession is the window that edits it. Creating, verifying and
 * loading each use a fresh SessionPersister, so no persister state is kept between calls.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.IDE;

namespace Selmerel.TransferControls
{
    internal class DocumentTemplateSession : DocumentTemplateBase
    {
        public DocumentTemplateSession()
        {
            this.Name = "Session";
            this.Description = Localizable.DocDesc.Session.Description;
            this.ImageName = IconManager.STR_IconMissing16;
            this.FileType = FileTypes.Session;
            this.DocumentWindowClass = typeof(DocumentWindowSession);
            this.NewFileNamePrefix = Localizable.DocDesc.Session.NewFilePrefix;
            this.TemplateFlags = DocumentTemplateFlags.NewFileName | DocumentTemplateFlags.FileNameRequired | DocumentTemplateFlags.OpenOnFileName | DocumentTemplateFlags.PromptToOverwriteExistingFile;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            var persister = new SessionPersister();
            persister.CreateAndSaveInstance(filePath);
        }

        /// <summary>
        /// Verification here consists only of loading the file; no messages are ever gathered, so a
        /// normal return always yields null.
        /// </summary>
        public override VerificationMessageList Verify(string filePath)
        {
            var persister = new SessionPersister();
            persister.LoadXmlFromFile(filePath);
            return null;
        }

        public override object Load(string filePath)
        {
            return new SessionPersister().LoadXmlFromFile(filePath);
        }
    }
}
