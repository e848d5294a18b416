/*
 * Imports one file-derived entity table into a data model and applies the model to its database.
 * StartTask adds the entity as a table action whose table name is unique within the model. It then
 * verifies the model in forward-engineering mode and runs a forward-engineering processor against
 * the model's database, reporting progress before each step. The protected steps are shared with
 * the bulk importer, which supplies its own options. Both read the model from the Options property
 * that their constructors set.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Workflow;
using System.Linq;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Transfer.Dataflow;
using System.Text.Json;

namespace Selmerel.Transfer;

public class DataModelFileSourceImporter : DataModelBackgroundTask
{
    private IFlowRuntimeContext _context;

    public DataModelFileSourceImporter(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask itemData) : base(context, nameof(DataModelFileSourceImporter))
    {
        _context = context;
        // Only the exact type reads single-file options here; a subclass must assign Options
        // itself, as the bulk importer does in its constructor.
        if (GetType() == typeof(DataModelFileSourceImporter))
        {
            Options = XmlConverter.XmlToClassObject<DataModelImportFileOptions>(itemData.TaskInfo);
        }
    }

    protected DataModelImportFileOptionsBase Options { get; set; }

    public override string GetTaskResultXml()
    {
        var xml = XmlConverter.ClassObjectToXml(Options);

        return xml;
    }

    private DataModelDocument DataModel => Options.DataModelDocument;
    /// <summary>
    /// Casts to the single-file options, so this is only usable when Options holds
    /// DataModelImportFileOptions.
    /// </summary>
    private DataModelItemDataEntityTable DataModelItemData => ((DataModelImportFileOptions)Options).DataModelItemData;
    private DatabaseInfo DbInfo => DataModel.DbInfo;

    public override void StartTask()
    {
        RaiseProgressEvent(Localizable.Messages.ImportingFileSourceToDataModel.Text, false);

        ImportFileToDataModel(DataModelItemData);

        RaiseProgressEvent(Localizable.Messages.VerifyingDataModelForForwardEngineering.Text, false);
        VerifyForFE();

        RaiseProgressEvent(Localizable.Messages.ForwardEngineeringDataModel.Text, false);

        ForwardEngineerDataModel(new string[] { DataModelItemData.Name });
    }

    protected void ImportFileToDataModel(DataModelItemDataEntityTable entity)
    {
        // Define Entity ActionItem
        var action = new FlowDocumentItemAction("DmTable", entity.Name)
        {
            ItemData = entity,
            NodeBounds = new NodeBoundsInfo(new NodeBounds()
            {
                X = 100,
                Y = 100
            }),
            IsHidden = false,
            DisplayName = entity.Name,
            ActionTemplateName = "DmTable",
        };

        // This is the same object as entity, cast back from the action.
        var itemData = (DataModelItemDataEntityTable)action.ItemData;

        // Get a Unique Name from the database
        var uniqueTableName = GetUniqueTableName(itemData);

        var modifier = new DataModelModifier(DataModel, Description);
        modifier.AddAction(action);
        modifier.NotifyObservers();

        // With the action in the model, the entity is switched to the model's data provider. The
        // unique name becomes both its table names, and the action's name is copied to all its
        // name properties.
        entity.ChangeDbProvider(DbInfo.DataProvider);
        itemData.DbInfo.TableName = itemData.TableInfo.Name = uniqueTableName;
        entity.Name = entity.EntityName = entity.DisplayName = action.DisplayName = action.Name;
    }

    private string GetUniqueTableName(DataModelItemDataEntityTable entity)
    {
        var nameToCheck = entity.TableInfo.Name;

        return nameToCheck.GetUniqueName(name =>
        {
            // The list of table names is rebuilt from the model's current actions for every
            // candidate name the predicate checks.
            var dmEntities = DataModel.Actions.Select(a => a.ItemData).OfType<DataModelItemDataEntityTable>().Select(item => item.TableInfo.Name).ToList();
            return !dmEntities.Contains(name);
        });
    }

    protected void VerifyForFE()
    {
        var context = new VerificationContext();
        DataModel.Verify(context, -1, VerificationModeExtensionMethods.GetVerificationContext(DataModelVerifictionMode.ForwardEngineering));

        // Only messages of Error type stop the task; warnings do not.
        if (context.AllMessages.Any(msg => msg.MessageType == MessageType.Error))
        {
            throw new Exception(Localizable.Messages.VerificationFailedForDeployment.Text);
        }
    }

    protected void ForwardEngineerDataModel(string[] names = null)
    {
        try
        {
            var context = new ForwardEngineerContext
            {
                DataModel = DataModel,
                TargetDbInfo = DataModel.DbInfo,
                DataModelFilePath = new FilePath(DataModel.Name, true),
                ComparisonType = ForwardEngineeringComparisonType.DataModelToDatabase,
                ForwardEngineerTargetOptions = new ForwardEngineerTargetOptions()
                {
                    Action = ForwardEngineerAction.ApplyToDatabase,
                    TargetConnectionName = DataModel?.DbInfo?.Database
                }
            };


            var backgroundTask = new ForwardEngineeringBackgroundTask(context);
            var workflowDocument = new BackgroundTaskWorkflowBuilder(backgroundTask).Build();
            // The processor receives the item data of the built workflow's first action.
            var processor = new ForwardEngineerBackgroundTaskProcessor(_context, (WorkflowItemDataRunBackgroundTask)workflowDocument?.Actions?.FirstOrDefault()?.ItemData);

            processor.StartTask();
        }
        catch (Exception)
        {
            throw new Exception(Localizable.Messages.ForwardEngineeringFailed.Text);
        }
    }
}
