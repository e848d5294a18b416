/*
 * Builds a staging-area model from the open data model. It first verifies the model's database
 * connection, then lets the user pick tables and settings in a modal form. It then hands the
 * chosen options, plus the relationships among the chosen tables, to the data flow view's staging
 * builder. Any exception along the way, including the verification failure raised here, is shown
 * as an error box instead of propagating.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using static Selmerel.IDE.IdeManager;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandBuildStagingAreaModel : DataModelGeneralCommandBase
    {
        public DataModel2CommandBuildStagingAreaModel()
        {
            Descriptor = Localizable.Commands.DataModelCommandBuildStagingArea;
            var icon = IconManager.GetImage(Localizable.Images.DataModelDimension);
            ToolbarImage = MenuImage = icon;
            IsAsync = false;
        }

        protected override void Perform()
        {
            try
            {
                var options = new DataModelStagingModelBuilderOptions
                {
                    ProjectPath = Instance.ProjectController.CurrentProjectPath,
                    SourceDataModel = (DataModelDocument)Document
                };

                var context = new VerificationContext();
                // Any verification message at all, not only errors, aborts with a
                // StagingAreaException, which the catch below shows to the user.
                options.SourceDataModel.DbInfo.Verify(context, true);

                if (context.Messages.Any())
                {
                    throw new StagingAreaException(Localizable.Messages.PleaseSelectDataModelWithValidDatabaseConnectionStaging.Text);
                }

                var formConfigureBuildStagingModel = new FormConfigureBuildStagingModelWPF(DataFlowView, options)
                {
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                };
                
                // ShowDialog returns a nullable bool, so both false and null count as a cancel.
                var formResult = formConfigureBuildStagingModel.ShowDialog();
                if (formResult != true)
                {
                    return;
                }
                
                // Set the options from the form and get selected tables
                options = formConfigureBuildStagingModel.Options;

                if (options.SelectedActionNames == null)
                {
                    return;
                }

                // A relationship is kept only if both its parent and its child are selected. With
                // A and B selected, A→B is kept and A→C is dropped. The list goes through
                // CloneWithXmlSerialization before it is stored in the options.
                options.SelectedRelationships = Document.Relationships
                    .Where(relationship => options.SelectedActionNames.Contains(relationship.ParentActionName) && options.SelectedActionNames.Contains(relationship.ChildActionName))
                    .ToList()
                    .CloneWithXmlSerialization();
                
                DataFlowView.BuildStagingModel(options, Instance.ProjectController);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
