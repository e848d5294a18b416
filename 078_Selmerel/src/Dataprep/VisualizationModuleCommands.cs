/*
 * Registers the data-prep editor with the IDE. Property overrides supply the new-document command
 * name, the toolbar command type, the recent-files entry and the license code. The overridden
 * hooks then add two right-docked windows, a document window type for Dp files with its template,
 * and a popup menu. The template creates and loads Dp files through a new DataprepPersister on
 * each call.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.TransferControls.Data_Preview;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepMainPanel;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls;


namespace Selmerel.Dataprep
{
    public class DataPrepModule : DiagramModuleBase, ILicensedModule
    {
        protected override string NewCommandName => "AtlEditor.NewDataprep";

        protected override Type CommandType => typeof(AtlToolbarCommandBase);

        /// <summary>
        /// A new FileMruInfo is built on every read. It uses the data-prep text for both the title
        /// and the third argument, and the data-prep image.
        /// </summary>
        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.Dataprep,
            Localizable.Images.DataPrep, Localizable.Mru.Dataprep);

        public string LicenseCode => "DataPrep";

        /// <summary>
        /// Both local builders read subMenuName, so the two windows are grouped under the same
        /// data-prep submenu within the "All" group.
        /// </summary>
        protected override void AddDockableWindows()
        {
            string subMenuName = Localizable.DockWin.DataPrepGroup;

            DockableWindowProperties BuildDataPrepPropertiesPanel()
            {
                Type type = typeof(DataPrepMainPanelWPF);
                DockableWindowProperties properties = new DockableWindowProperties("DataPrepProperties","Dataprep Recipe",
                    DockPosition.Right, type, AKeys.ALT_F7)
                {
                    GroupName = "All",
                    SubMenuName = subMenuName
                };
                return properties;
            }

            DockableWindowProperties BuildVisualizationProperties()
            {
                string name = Localizable.DockWin.VisualizationBrowser;
                Type type = typeof(DataPrepVisualizationControlWPF);
                // Unlike the recipe panel, this window sets CreateAtStart to false. Its shortcut
                // is ALT_F10, and the recipe panel's is ALT_F7.
                DockableWindowProperties properties = new DockableWindowProperties("DataPrepVisualization", name,
                    DockPosition.Right, type, AKeys.ALT_F10)
                {
                    GroupName = "All",
                    SubMenuName = subMenuName,
                    CreateAtStart = false
                };

                return properties;
            }

            // The visualization window is added to DockableWindows before the recipe panel, so it
            // comes first in that list.
            var visualizationProperties = BuildVisualizationProperties();
            DockableWindows.Add(visualizationProperties);

            var dataPrepPropertiesPanel = BuildDataPrepPropertiesPanel();
            DockableWindows.Add(dataPrepPropertiesPanel);
        }

        protected override void AddDocumentWindowTypes()
        {
            // The window type is bound to Dp in two places: as its main file type and as its only
            // associated file type.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowDataprepWPF),
                FileType.Dp, Localizable.DocDesc.Dataprep.NewFilePrefix, "DataprepDocument")
            {AssociatedFileTypes = [FileType.Dp]});
            DocumentTemplates.Add(new DocumentTemplateDataprep());
        }

        protected override void AddPopupMenus()
        {
            AtlEditorPopupMenu queryEditorPopupMenu = new AtlEditorPopupMenu();
            PopupMenus.Add(queryEditorPopupMenu.GetAtlEditorPopUpMenu());
        }
    }

    public class DocumentTemplateDataprep : DocumentTemplateBase
    {
        public DocumentTemplateDataprep()
        {
            Name = Localizable.Strings.Dataprep1;
            Description = Localizable.DocDesc.Dataprep.Description;
            ImageName = Localizable.Images.DataPrep;
            FileType = FileType.Dp;
            NewFileNamePrefix = Localizable.DocDesc.Dataprep.NewFilePrefix;
            // Combines two flags: one to create a data file, and one to mark that the template has
            // a data-file name.
            TemplateFlags = DocumentTemplateFlags.CreateDataFile | DocumentTemplateFlags.HasDataFileName;
        }

        /// <summary>
        /// Writes a new empty data-prep instance to filePath through a fresh persister.
        /// </summary>
        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            new DataprepPersister().CreateAndSaveInstance(filePath);
        }

        public override object Load(string filePath)
        {
            // Returns whatever the persister parses from the XML file, typed only as object.
            return new DataprepPersister().LoadXmlFromFile(filePath);
        }
    }
}
