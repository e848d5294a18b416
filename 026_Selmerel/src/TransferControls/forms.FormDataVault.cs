/*
 * Derives a Data Vault model from the current data model. It asks the user to save first, then
 * offers the entities in scope in a selection dialog. Everything outside that scope is added to
 * the user's exclusions. It then calls CreateDataModelDocument with "_DV", builds the vault model
 * on DiagramViewDataModel and auto-lays out the selected document. Any exception is shown as a
 * message.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using DataVaultModelBuilderOptions = Selmerel.Transfer.DataVault.DataVaultModelBuilderOptions;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.TransferControls
{
    internal class DataModel2CommandBuildDataVaultModel : DataModelGeneralCommandBase
    {
        public DataModel2CommandBuildDataVaultModel()
        {
            Descriptor = Localizable.Commands.DataModelCommandBuildDataVaultModel;
            var image = IconManager.GetImage(Localizable.Images.DataVault);
            MenuImage = image;
            ToolbarImage = image;
            IsAsync = false;
        }

        protected override void Perform()
        {
            try
            {
                // A false result from the save prompt aborts the command before any dialog opens.
                if (!CheckAndSave(Document.Name, string.Format(Localizable.Messages.PleaseSaveVirtualModelBeforeCreatingP0ModelDoYouWishToSave.Text, Localizable.Strings.DataVault)))
                    return;

                var options = new DataVaultModelBuilderOptions();

                var sel = Document.Actions.ToList();

                if (!DataModelDocument.IsDefaultSubjectArea)
                {
                    // Outside the default subject area, the scope narrows to the current view's
                    // actions, each resolved by name in the document.
                    sel = DataModelDocument.Views[DiagramViewDataModel.Name].Actions
                        .Select(actionInfo => Document.Actions[actionInfo.Name]).ToList();
                }

                var form = new FormDataVaultEntitySelectWPF(sel);
                if (form.ShowDialog() == false)
                    return;

                // Actions outside the offered scope are always excluded. With 10 actions of which
                // 4 are on the view, the other 6 are appended to the user's exclusions.
                var actions = form.ActionsToExclude;
                actions.AddRange(Document.Actions
                    .Except(sel)
                    .Select(action => action.Name));

                options.ActionsToExclude = actions;

                // The exclusion list is complete before CreateDataModelDocument is called.
                CreateDataModelDocument("_DV");

                DiagramViewDataModel.BuildDataVaultModel(options);
                (IdeManager.Instance.SelectedDocument as DocumentWindowDataModelGeneralWpf)?
                    .RefreshDiagramWithAutoLayout();
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, so the stack trace is lost.
                InfoBoxWPF.Show(ex.Message);
            }
        }
    }
}
