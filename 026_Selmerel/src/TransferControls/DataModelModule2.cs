/*
 * Registers the data model module with the IDE: its command type, license code, MRU entry, two
 * dockable windows, two document window types and their templates. The constructor puts the
 * new-data-model commands under the File.NewObjectExpander. AddCommandsToMenuItems later inserts
 * the mapping command at the front of that same expander. The mapping template creates and loads
 * documents through MappingDocumentPersister.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    public class DataModelModule2 : DiagramModuleBase, ILicensedModule
    {
        public DataModelModule2()
        {
            AddCommandsToNewMenuItem();
        }

        /// <summary>
        /// Commands derived from DataModel2CommandBase are treated as belonging to this module.
        /// </summary>
        protected override Type CommandType => typeof(DataModel2CommandBase);

        protected override string NewCommandName => "Datamodel.NewDatamodel2";

        protected override FileMruInfo ModuleMruInfo => new(
            Localizable.Mru.DataModel,
            Localizable.Images.DataModel16,
            Localizable.Mru.DataModel
        );

        public string LicenseCode => "ModuleDatamodel";

        private void AddCommandsToNewMenuItem()
        {
            ISelmerelBarExpanderButtonCommand fileMenu = (ISelmerelBarExpanderButtonCommand)IdeManager.Instance.BarManager.Commands["File.NewObjectExpander"];

            DataModelToolbarBuilder builder = new DataModelToolbarBuilder();
            // The builder supplies the new-data-model commands, which are added to the File menu
            // expander as one command link.
            ISelmerelBarCommandLink newDataModelMappingCommandLink = builder.GetDataModelNewCommands().CreateCommandLink();

            fileMenu.CommandLinks.Add(newDataModelMappingCommandLink);
        }

        protected override void AddCommandsToMenuItems()
        {
            base.AddCommandsToMenuItems();

            var ide = IdeManager.Instance;
            ISelmerelBarExpanderButtonCommand commandNewExpander = (ISelmerelBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"];

            // Inserting at index 0 puts the mapping command ahead of everything already in the
            // expander.
            commandNewExpander.CommandLinks.Insert(0, ide.MakeLink("Datamodel.NewDatamodelMapping"));
        }

        protected override void AddDockableWindows()
        {
            // The browser docks on the left and opens with Ctrl+Alt+M. The properties panel docks
            // on the right and opens with Ctrl+Alt+D2. Both are grouped under the data model
            // submenu.
            DockableWindows.Add(new DockableWindowProperties(
                    "DatamodelBrowser",
                    Localizable.DockWin.DatamodelBrowser,
                    DockPosition.Left,
                    typeof(DataModelBrowserControl),
                    AKeys.Control | AKeys.Alt | AKeys.M)
                { GroupName = "Transfer", SubMenuName = Localizable.DockWin.DataModelGroup });

            DockableWindows.Add(new DockableWindowProperties(
                    "DataModelProperties",
                    Localizable.DockWin.DataModelProperties,
                    DockPosition.Right,
                    typeof(DataModelSideViewControl),
                    AKeys.Control | AKeys.Alt | AKeys.D2)
                { GroupName = "Transfer", SubMenuName = Localizable.DockWin.DataModelGroup });
        }

        protected override void AddDocumentWindowTypes()
        {
            // The general data model window handles .Mdl files and also generic big files. The
            // mapping window is linked only to the data model mapping file type.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDataModelGeneralWpf), FileType.Mdl, Localizable.DocDesc.DataModel.NewFilePrefix, "DatamodelDocument")
            { AssociatedFileTypes = new[] {FileType.Mdl, FileType.GenericBigFile}});
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowMapping), FileType.DataModelMapping, Localizable.DocDesc.DataModelMapping.NewFilePrefix, "MappingDocument")
            { AssociatedFileTypes = new[] {FileType.DataModelMapping}});
            DocumentTemplates.Add(new DocumentTemplateDatamodel());
            DocumentTemplates.Add(new DocumentTemplateDatamodelMapping());
        }
    }

    internal class DocumentTemplateDimDatamodel : DocumentTemplateDatamodel
    {
        public DocumentTemplateDimDatamodel()
        {
            Name = "DimDatamodel";
            DocumentWindowClass = typeof(DocumentWindowDimDataModelWpf);
            // Marks the dimension data model template as a default template, reusing everything
            // else from the data model template.
            TemplateFlags = DocumentTemplateFlags.DefaultTemplate;
        }
    }

    internal class DocumentTemplateDatamodelMapping : DocumentTemplateFlowBase
    {
        public DocumentTemplateDatamodelMapping()
        {
            Name = "Data Model Mapping";
            Description = Localizable.DocDesc.DataModelMapping.Description;
            ImageName = "DataModelMappings16";
            FileType = FileType.DataModelMapping;
            DocumentWindowClass = typeof(DocumentWindowMapping);
            NewFileNamePrefix = Localizable.DocDesc.DataModelMapping.NewFilePrefix;

            // The mapping template is listed only in the new-file tool.
            TemplateFlags = DocumentTemplateFlags.ShowInNewFileToolOnly;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // A fresh persister is created for each call. CreateAndSaveInstance writes an empty
            // mapping document straight to the given path.
            var persister = new MappingDocumentPersister(null, false);
            persister.CreateAndSaveInstance(filePath, null);
        }

        private static DataModelMappingDocument LoadDocument(string filePath)
        {
            var persister = new MappingDocumentPersister(null, false);
            return persister.LoadXmlFromFile(filePath);
        }

        /// <summary>
        /// Loading returns the mapping document read from the XML file, typed as object for the
        /// template base class.
        /// </summary>
        public override object Load(string filePath)
        {
            var persister = new MappingDocumentPersister(null, false);
            return persister.LoadXmlFromFile(filePath);
        }
    }
}
