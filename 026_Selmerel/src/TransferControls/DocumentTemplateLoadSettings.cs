/*
 * Describes the Load Settings document type (.Dls) to the IDE: its name, localized description,
 * image, window class and new-file prefix. Its flags switch on verification, including automatic
 * verification on save. Every operation below makes its own LoadSettingsDocumentPersister. Verify
 * and both Load overloads read a DataModelSyncSetting from the XML file at the given path.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Document template to create a new Load Settings
    /// </summary>
    class DocumentTemplateLoadSettings : DocumentTemplateFlowBase
    {
        public DocumentTemplateLoadSettings()
        {
            Name = "Load Setting";
            Description = Selmerel.Localization.Localizable.DocDesc.LoadSettings.Description;
            ImageName = Selmerel.Localization.Localizable.Strings.Load_Settings;
            FileType = FileType.Dls;
            DocumentWindowClass = typeof(DocumentWindowLoadSettings);
            NewFileNamePrefix = Selmerel.Localization.Localizable.DocDesc.LoadSettings.NewFilePrefix;
            TemplateFlags = DocumentTemplateFlags.CanVerify | DocumentTemplateFlags.ProduceVerboseMessages |
                            DocumentTemplateFlags.ProducesMessagesWithDocumentReferences  | DocumentTemplateFlags.FlowDocument |
                            DocumentTemplateFlags.AutoVerifyOnSave ;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            LoadSettingsDocumentPersister persister = new LoadSettingsDocumentPersister();
            persister.CreateAndSaveInstance(filePath);
        }

        public override VerificationMessageList Verify(string filePath)
        {
            LoadSettingsDocumentPersister persister = new LoadSettingsDocumentPersister();
            // The loaded settings write their findings into a fresh VerificationContext, and that
            // context's Messages list is returned, so messages never carry over between calls.
            DataModelSyncSetting ctrlSync = persister.LoadXmlFromFile(filePath);

            VerificationContext verificationContext = new VerificationContext();
            ctrlSync.Verify(verificationContext);

            return verificationContext.Messages;
        }

        public override object Load(string filePath)
        {
            LoadSettingsDocumentPersister persister = new LoadSettingsDocumentPersister();
            return persister.LoadXmlFromFile(filePath);
        }

        public override  object Load(string filePath, bool isVeriying)
        {
            // IsVerifying is switched on for this persister before the file is read.
            ObjectPersister<DataModelSyncSetting> obj = new LoadSettingsDocumentPersister();
            obj.IsVerifying = true;
            return  obj.LoadXmlFromFile(filePath);
        }
    }
}
