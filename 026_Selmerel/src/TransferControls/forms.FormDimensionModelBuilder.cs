/*
 * Builds a dimensional model from the current data model. After the save prompt, it shows a
 * configuration dialog over the entities in scope: all actions, or the current view's actions
 * outside the default subject area. It then calls CreateDataModelDocument with "_DW". On Document
 * it resets DbInfo, removes unused actions in one modifier batch, builds the dimensional model and
 * auto-lays it out. Any exception goes to an error box.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferControls
{
    public class DataModel2CommandBuildDimensionalModel : DataModelGeneralCommandBase
    {
        public DataModel2CommandBuildDimensionalModel()
        {
            Descriptor = Localizable.Commands.DataModelCommandBuildDimensionalModel;
            var image = IconManager.GetImage(Localizable.Images.DataModelDimension);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = false;
        }

        protected override void Perform()
        {
            try
            {
                if (!CheckAndSave(
                        Document.Name,
                        string.Format(Localizable.Messages.PleaseSaveVirtualModelBeforeCreatingP0ModelDoYouWishToSave.Text, Localizable.Strings.Dimensional)))
                    return;

                var actions = Document.Actions.ToList();

                if (!DataModelDocument.IsDefaultSubjectArea)
                {
                    actions = DataModelDocument.Views[DiagramViewDataModel.Name].Actions.Select(actionInfo => Document.Actions[actionInfo.Name])
                        .ToList();
                }

                var form = new FormConfigureDimensionModelBuilderWpf
                {
                    Entities = actions,
                    Model = DataModel
                };

                if (form.ShowDialog() == false)
                    return;

                // Everything from here acts on Document after CreateDataModelDocument has run.
                CreateDataModelDocument("_DW");

                // The options come from the dialog after it is accepted, and their EntitiesToUse
                // decides which actions survive.
                var options = form.dimensionalModelBuilderOptions;

                // remove all actions that were not figured into the dimensional model solution
                List<string> actionsToRemove = Document.Actions.Select(action => action.Name).Except(options.EntitiesToUse).ToList();

                // preserve the database provider that existed for entities before solution was built
                var dataProvider = ((DataModelDocument)Document).DbInfo.DataProvider;

                ((DataModelDocument)Document).DbInfo = new DatabaseInfo
                {
                    DataProvider = dataProvider
                };

                // One modifier collects all removals, and observers are notified once after the
                // loop. With 12 actions and 5 entities to use, that is 7 removals and one
                // notification.
                var modifier = new DataModelModifier((DataModelDocument)Document, "Removing actions");

                actionsToRemove.ForEach(actionName =>
                    modifier.Remove(Document.Actions[actionName]));

                modifier.NotifyObservers();

                DataFlowViewBase.BuildDimensionalModel(options);
                DataFlowViewBase.AutoLayout();
                // Merging the two topmost undo transactions makes them a single undo step.
                DataModel.UndoManager.MergeTopTransactions(2);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
