/*
 * Lets the user configure a file source for the data model in an editor dialog, then imports it.
 * Perform first checks the model's database connection, then takes a file action from the subclass
 * and adds it to the document so the editor can work on it. A cancelled dialog ends the command.
 * Otherwise a bulk Excel result is split into one source per file and worksheet, and any other
 * result becomes a single source; both are passed to the dataflow view's ImportFileSource. Any
 * exception along the way is shown in an error box.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataModel;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Subclasses supply CreateFileAction, which gives the action the editor starts from, and
    /// CreateSourceAction, which turns edited item data into a dataflow file source.
    /// </summary>
    public abstract class DataModel2CommandImportSource : DataModelGeneralCommandBase
    {
        private const int EditorFormWidth = 600;
        private const int EditorFormHeight = 650;

        protected DatabaseInfo DbInfo => DataModel.DbInfo;

        protected abstract FlowDocumentItemAction CreateFileAction();

        /// <summary>
        /// The connection check runs before the editor opens, so a model without a usable database
        /// throws and shows the message without the dialog ever appearing.
        /// </summary>
        protected override void Perform()
        {
            try
            {
                VerifyDatabaseConnection();

                var action = ConfigureSourceAction();

                // A null action means the editor dialog was not accepted.
                if (action == null)
                {
                    return;
                }

                if (action.ItemData is DataModelItemDataBulkExcelSource excelSource)
                {
                    ImportExcelBulkSource(excelSource);
                }

                else
                {
                    ImportDataModelFileSourceAction(action);
                }
            }
            catch (Exception exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Sources and entities are built in two passes over the same Items collection, once over
        /// its entries and once over its Values. Pairing a source with an entity therefore relies
        /// on both passes using the same order. For example, two (file, worksheet) entries produce
        /// two sources and two entities.
        /// </summary>
        private void ImportExcelBulkSource(DataModelItemDataBulkExcelSource excelSource)
        {
            var items = excelSource.Items;
            var sources = items.Select(item =>
            {
                // Each entry gets its own serialized copy, so setting FilePath and Worksheet never
                // changes the shared excelSource or the other copies.
                var fileSource = XmlConverter.CloneWithXmlSerialization(excelSource, false);
                fileSource.FilePath = item.Key.Item1;
                fileSource.Worksheet = item.Key.Item2;
                return fileSource;
            }).Select(CreateSourceAction).ToList();

            var entities = items.Values.ToList();

            var args = new DataModelImportFileBulkOptions
            {
                DataModelDocument = DataModel,
                DataModelEntities = entities,
                DataflowSources = sources,
                CreateDataflow = excelSource.CreateDataFlow
            };

            DataFlowView.ImportFileSource(args);
        }

        /// <summary>
        /// The two casts require the item data to implement IContainsDataModelItemData and derive
        /// from DataflowItemDataBase. Otherwise an InvalidCastException reaches the catch block in
        /// Perform.
        /// </summary>
        private void ImportDataModelFileSourceAction(FlowDocumentItemAction dataModelFileSrcAction)
        {
            var item = ((IContainsDataModelItemData)dataModelFileSrcAction.ItemData).DataModelItemData;

            // An entity without a name or schema is dropped silently, with no message.
            if (!ValidatFileAction(item))
            {
                return;
            }

            var datasource = CreateSourceAction((DataflowItemDataBase)dataModelFileSrcAction.ItemData);

            var args = new DataModelImportFileOptions
            {
                DataModelDocument = DataModel,
                DataModelItemData = item,
                DataflowSource = datasource,
                CreateDataflow = true
            };

            DataFlowView.ImportFileSource(args);
        }

        protected abstract DataflowItemDataSourceFile CreateSourceAction(DataflowItemDataBase flowItemData);

        /// <summary>
        /// The new action is added to the document before the editor opens and removed again
        /// whether the dialog is accepted or cancelled. The caller gets the editor's TaskItem, or
        /// null on cancel.
        /// </summary>
        private FlowDocumentItemAction ConfigureSourceAction()
        {
            var action = CreateFileAction();

            DataModelDocument.Actions.Add(action);

            var editorForm = CreateEditorForm();

            // Fixed-length sources get an 800-pixel-wide editor instead of the default 600.
            if (action.ItemData is DataModelItemDataSourceFixedLength)
            {
                editorForm.Width = 800;
            }

            editorForm.TaskItem = action;

            // ShowDialog returns a nullable bool, so both null and false count as a cancel.
            if (editorForm.ShowDialog() != true)
            {
                DataModel.Actions.Remove(action);
                return null;
            }

            DataModel.Actions.Remove(action);

            return editorForm.TaskItem;
        }

        /// <summary>
        /// The form is centred on the primary screen. For example, on a 1920×1080 screen Left =
        /// (1920−600)/2 = 660 and Top = (1080−650)/2 = 215. The minimum size equals the default
        /// size, so the form can grow but not shrink.
        /// </summary>
        private ActionEditorFormWPF CreateEditorForm()
        {
            var editorForm = new ActionEditorFormWPF((DiagramViewFlowBaseWpf)DiagramView);

            editorForm.Icon = IconManager.MakeIcon((ImageSource)ToolbarImage, 16, true);

            editorForm.Height = EditorFormHeight;
            editorForm.Width = EditorFormWidth;

            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;

            editorForm.Left = (int)(screenWidth - editorForm.Width) / 2;
            editorForm.Top = (int)(screenHeight - editorForm.Height) / 2;
            editorForm.MinHeight = EditorFormHeight;
            editorForm.MinWidth = EditorFormWidth;

            return editorForm;
        }

        private bool ValidatFileAction(DataModelItemDataEntityTable item)
        {
            if (string.IsNullOrEmpty(item.Name) || string.IsNullOrEmpty(item.DbInfo.Schema))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two cases give the same message: no DbInfo at all, or verification that reports any
        /// message of type Error. Messages of other types do not stop the import.
        /// </summary>
        private void VerifyDatabaseConnection()
        {
            if (DataModel.DbInfo == null)
            {
                throw new Exception(Messages.PleaseSelectASourceDataModelWithValidDatabaseConnection.Text);
            }

            var context = new VerificationContext();
            DataModel.DbInfo.Verify(context, true);

            if (context.AllMessages.Any(msg => msg.MessageType == MessageType.Error))
            {
                throw new Exception(Messages.PleaseSelectASourceDataModelWithValidDatabaseConnection.Text);
            }
        }
    }
}
