/*
 * Builds a staging data model from selected tables of a source model. Depending on the job type,
 * it also creates the project folders, dataflows, workflow and schedule that load that model.
 * StartTask runs the steps in a fixed order. The folders come first, because every later save
 * builds on their path. The model comes next, and its action loop fills the source-to-staged name
 * map; the dataflows are built from that map, the workflow from the dataflow files on disk, and
 * the schedule from the workflow file. The options object is shared state: the built model is
 * written back into DestinationModel, and the selected relationships are renamed in place.
 */
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Transfer.Workflow;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using static Selmerel.Transfer.DataModel.Schema.ForwardEngineerBackgroundTaskProcessor;
using Selmerel.Transfer.Server;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Settings for one staging build. SaJobType and SaJobConfig decide which of the builder's
    /// optional steps run, and CreateNewStagingArea chooses between a fresh model and one opened by
    /// StagingAreaName.
    /// </summary>
    public class DataModelStagingModelBuilderOptions
    {
        public bool CreateNewStagingArea { get; set; }
        public bool UseVPK { get; set; }
        public bool ForwardIndexes { get; set; }
        public bool OverwriteSchema { get; set; }
        public bool AllowNull { get; set; }
        public bool RemoveSysGenCheck { get; set; }
        public string StagingAreaName { get; set; }
        public string? StagingAreaSchema { get; set; }
        public SAJobType SaJobType { get; set; }
        public SAJobConfig SaJobConfig { get; set; }
        public PrefexOptions PrefexOptions { get; set; }
        public DatabaseInfo DbInfo { get; set; }
        /// <summary>
        /// Source action keys that are copied into the staging model, in this order.
        /// </summary>
        public List<string> SelectedActionNames { get; set; }
        public string ProjectPath { get; set; }
        /// <summary>
        /// Overwritten by the builder with the staging model it creates or opens, so the caller can
        /// read the result here after StartTask.
        /// </summary>
        public DataModelDocument DestinationModel { get; set; }
        /// <summary>
        /// Relationships between source actions; the builder rewrites their parent and child names
        /// in place to the staged action names.
        /// </summary>
        public List<FlowDocumentItemRelationship> SelectedRelationships { get; set; }
        public DataModelDocument SourceDataModel { get; set; }
    }

    public class DataModelStagingModelBuilder : DataModelOperation
    {
        /// <summary>
        /// Reads and writes through Options, so assigning here also replaces DestinationModel for
        /// the caller.
        /// </summary>
        private DataModelDocument stagingModel { get => Options.DestinationModel; set => Options.DestinationModel = value; }
        private DataModelDocument srcModel => Options.SourceDataModel;

        private List<FlowDocumentItemRelationship> SelectedRelationships => Options.SelectedRelationships;
        private List<string> SelectedActions => Options.SelectedActionNames;
        /// <summary>
        /// Source model file name without folder or extension, used as the name of the view that
        /// the staged tables go into.
        /// </summary>
        private string sourceModelName => Path.GetFileNameWithoutExtension(Options.SourceDataModel.Name);

        /// <summary>
        /// Set only by InitializeFolderStructure. The flow and schedule steps run only for
        /// FEAndCreateFlows, and in that case InitializeFolderStructure never returns early.
        /// </summary>
        private string stagingAreaName;
        private string stagingAreaPath;

        /// <summary>
        /// Maps each selected source action name to the name it got in the staging model;
        /// BuildDataFlows creates one dataflow per entry, and Add throws on a repeated source name.
        /// </summary>
        private readonly Dictionary<string, string> srcToDestActionMapping = new();
        private readonly string STAGING_AREA = DwaFolders.ProjectFolderStagingArea.GetDescription();
        private const string DATAFLOW = "Dataflows";
        private const string WORKFLOW = "Workflow";
        private const string SCHEDULE = "Schedule";
        private const string DATAMODEL = "Data Model";
        private readonly IProjectController ProjectController;
        private readonly DataModelStagingModelBuilderOptions Options;

        public DataModelStagingModelBuilder(DataModelStagingModelBuilderOptions options, IProjectController projectController)
        {
            Options = options;
            ProjectController = projectController;
        }

        /// <summary>
        /// Completed is reported only when every step returns; an exception from any step ends the
        /// task before it.
        /// </summary>
        public override void StartTask()
        {
            InitializeFolderStructure();
            BuildDataModel();
            ForwardEngineerModel();
            BuildFlows();
            CreateScheduledJobTransfer();
            RaiseProgressEvent("Completed", true);
        }

        private void InitializeFolderStructure()
        {
            // A staging folder tree is needed for a new area, and also whenever flows are to be
            // created, because dataflows, workflow and schedule are saved under it.
            if (!Options.CreateNewStagingArea && Options.SaJobType != SAJobType.FEAndCreateFlows)
            {
                return;
            }

            if (!ProjectController.FolderExists(STAGING_AREA))
            {
                ProjectController.AddFolder(STAGING_AREA);
            }

            // Yields a full path under the project's Staging Area folder whose folder does not
            // exist yet; the area name kept is the path's last segment.
            stagingAreaPath = GetUniqueFilePath(Options.StagingAreaName);
            stagingAreaName = Path.GetFileNameWithoutExtension(stagingAreaPath);

            // Creates the area folder and its four fixed subfolders; later save steps build their
            // paths from stagingAreaPath plus these names.
            ProjectController.AddFolder(stagingAreaName, STAGING_AREA, true);
            ProjectController.AddFolder(DATAFLOW, stagingAreaPath, true);
            ProjectController.AddFolder(WORKFLOW, stagingAreaPath, true);
            ProjectController.AddFolder(SCHEDULE, stagingAreaPath, true);
            ProjectController.AddFolder(DATAMODEL, stagingAreaPath, true);
        }

        private string GetUniqueFilePath(string stagingArea)
        {
            var folderLocation = Path.Combine(ProjectController.GetFolderLocation("Staging Area"), stagingArea);
            // The predicate handed to GetUniqueName reports a candidate as free when the project
            // has no folder of that name.
            var folderName = folderLocation.GetUniqueName(FolderNotExists);

            return folderName;
        }

        bool FolderNotExists(string folderName)
        {
            return !ProjectController.FolderExists(folderName);
        }

        private void BuildDataModel()
        {
            RaiseProgressEvent(Localizable.Messages.CreatingStagingModel.Text);
            stagingModel = GetStagingModel();

            if (Options.DbInfo is not null)
            {
                // An opened model keeps its existing DbInfo; only a model without one gets a copy
                // built from the options.
                stagingModel.DbInfo ??= new(Options.DbInfo);
            }
            // The view is added before any action, so AddAction can place each table in the last
            // view.
            stagingModel.AddView(sourceModelName);

            // Actions go first because each one rewrites relationship endpoints to its staged
            // name, so the relationships added afterwards connect staged tables.
            SelectedActions.ForEach(srcAction => AddAction(srcAction));
            SelectedRelationships.ForEach(AddRelationship);

            SaveDataModel();
        }

        private void SaveDataModel()
        {
            stagingModel.AutoLayoutOnNextLoad = true;
            // A new area's model is saved through the project controller as StagingAreaName plus
            // .mdl in the area's Data Model folder; an opened model is saved back to its own file
            // name.
            if (Options.CreateNewStagingArea)
            {
                var stagingFileName = Options.StagingAreaName + ".mdl";
                var location = stagingAreaPath + $"\\{DATAMODEL}";

                stagingModel.Name = Path.Combine(location, stagingFileName);
                ProjectController.SaveFileToProject(stagingModel, location, FileType.DataModelFile);
                return;
            }

            stagingModel.Save(stagingModel.Name);
        }

        private DataModelDocument GetStagingModel()
        {
            return Options.CreateNewStagingArea ? new() : OpenExistingModel();
        }

        private DataModelDocument OpenExistingModel()
        {
            // The search root is the folder that contains the project file path.
            var projectDir = Directory.GetParent(ProjectController.CurrentProjectPath)?.FullName;
            if(projectDir is null)
            {
                throw new InvalidOperationException(Localizable.Messages.ProjectPathNotFound.Text);
            }

            // Searches every subfolder and takes the first .mdl file whose base name equals
            // StagingAreaName under ordinal, case-sensitive comparison.
            var model = Directory.GetFiles(projectDir, "*.mdl", SearchOption.AllDirectories)
                .FirstOrDefault(file => Path.GetFileNameWithoutExtension(file) == Options.StagingAreaName);

            if (model is null)
            {
                throw new InvalidOperationException(string.Format(Localizable.Messages.CouldNotOpenFile_P0.Text, (Options.StagingAreaName)));
            }

            return (DataModelDocument)Core.XmlConverter.XmlToClassObject(Core.XmlConverter.LoadXmlFromFile(model), typeof(DataModelDocument));
        }

        private void AddRelationship(FlowDocumentItemRelationship rel)
        {
            // The copy keeps the options' list entry apart from the relationship stored in the
            // model, and it is added without the modifier's checks and repairs.
            var relationship = new FlowDocumentItemRelationship(rel);

            var modifier = new DataModelModifier(stagingModel, string.Empty);
            modifier.AddRelationshipWithoutChecksAndRepairs(relationship);
            modifier.NotifyObservers();
        }

        private void AddAction(string srcAction)
        {
            RaiseProgressEvent($"Adding {srcAction}...");

            // Works on an XML clone, so the renaming and edits below leave the source model's
            // action untouched.
            var action = Core.XmlConverter.CloneWithXmlSerialization(srcModel.Actions[srcAction], false);
            var itemData = (DataModelItemDataEntityTable)action.ItemData;

            if (Options.DbInfo is not null)
            {
                itemData.ChangeDbProvider(Options.DbInfo.DataProvider);
            }

            // Prefixing runs first, while the clone still has the source name, because
            // AddPrefixToAction looks the table up in the source model by that name.
            AddPrefixToAction(action);
            OverWriteSchema(itemData);
            EnableAllowNull(itemData);
            RemoveSystemGenCheck(itemData);
            UpdateConstraintName(itemData);
            ForwardIndex(itemData);
            AddAction(srcAction, action);
        }

        private void ForwardIndex(DataModelItemDataEntityTable? item)
        {
            if (!Options.ForwardIndexes)
            {
                // Without index forwarding, only primary-key constraints are kept.
                item.Indexes.RemoveAll(i => !i.IsPrimaryKeyConstraint);
            }
        }

        private void UpdateConstraintName(DataModelItemDataEntityTable? item)
        {
            // Collects the index names of every table already in the staging model, so any index
            // of the new table that clashes with them is renamed by GetUniqueName, with '_' passed
            // as separator.
            var constraints = stagingModel.Actions.Select(a => a.ItemData).Cast<DataModelItemDataEntityTable>()
                .SelectMany(it => it.Indexes.Select(i => i.Name)).ToList();

            item.Indexes.ForEach(x =>
            {
                x.Name = x.Name.GetUniqueName(name => !constraints.Contains(name), '_');
            });
        }

        private void AddAction(string srcAction, FlowDocumentItemAction action)
        {
            // HandleRename runs after the model adds the action and reads action.Name from then
            // on, so the table name, relationships and mapping all use the name the action ends up
            // with.
            stagingModel.AddAction(action, true);
            HandleRename(srcAction, action);
            // Expects the view that BuildDataModel added for the source model to be the last one.
            stagingModel.AddToView(action, stagingModel.Views.Last().Name);
            srcToDestActionMapping.Add(srcAction, action.Name);
        }

        private void OverWriteSchema(DataModelItemDataEntityTable? itemData)
        {
            if (!Options.OverwriteSchema) return;
            // Both schema fields get the configured staging schema, which may be null.
            itemData.DbInfo.Schema = Options.StagingAreaSchema;
            itemData.TableInfo.Schema = Options.StagingAreaSchema;
        }

        private void HandleRename(string beforeName, FlowDocumentItemAction actionAfter)
        {
            var itemData = (DataModelItemDataEntityTable)actionAfter.ItemData;
            // Keeps the table name equal to the staged action name.
            itemData.TableInfo.Name = actionAfter.Name;

            // Only endpoints that still hold the source name change; this mutates the list held by
            // the options.
            SelectedRelationships.ForEach(rel =>
            {
                if (rel.ParentActionName == beforeName)
                {
                    rel.ParentActionName = actionAfter.Name;
                }

                if (rel.ChildActionName == beforeName)
                {
                    rel.ChildActionName = actionAfter.Name;
                }
            });
        }

        private void RemoveSystemGenCheck(DataModelItemDataEntityTable? itemData)
        {
            if (!Options.RemoveSysGenCheck)
            {
                return;
            }

            // Every field, keys included, loses the system-generated flag.
            itemData.DbFields.ForEach(field => field.IsSystemGenerated = false);
        }

        private void EnableAllowNull(DataModelItemDataEntityTable? itemData)
        {
            if (!Options.AllowNull)
            {
                return;
            }

            // Primary-key fields keep their nullability; every other field is set to allow nulls.
            itemData.DbFields.Where(field => !field.IsPrimaryKey)
                .ForEach(field => field.AllowsNull = true);
        }

        private void AddPrefixToAction(FlowDocumentItemAction action)
        {
            if (Options.PrefexOptions == PrefexOptions.None) return;

            // The prefix is either the source database name or the source table's schema. For
            // example, schema Sales and action Orders give Sales_Orders, which is applied to the
            // action, the table name and the table's action name alike.
            var suffix = Options.PrefexOptions == PrefexOptions.Database
                ? srcModel.DbInfo.Database
                : ((DataModelItemDataEntityTable)srcModel.Actions[action.Name].ItemData).TableInfo.Schema;

            action.Name = suffix + "_" + action.Name;

            var dataEntityTable = (DataModelItemDataEntityTable)action.ItemData;
            dataEntityTable.TableInfo.Name = action.Name;
            dataEntityTable.TableInfo.ActionName = action.Name;
        }

        private void ForwardEngineerModel()
        {
            try
            {
                // Nothing runs when no job type is selected; otherwise progress is raised and
                // options are built that compare the staging model against the target database
                // from the options.
                if (Options.SaJobType == SAJobType.None) return;
                RaiseProgressEvent(Localizable.Messages.ForwardEngineeringStagingModel.Text);

                ForwardEngineeringOptions options = new()
                {
                    SourceModelDocument = stagingModel,
                    TargetCompareType = CompareItemType.Database,
                    TargetDbInfo = Options.DbInfo,
                    CommandType = StartCommandType.ApplySyncSql
                };
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a prefix that GetErrorMessage picks by job type,
                // followed by the original message text only.
                throw new Exception($"{GetErrorMessage()}: {ex.Message}");
            }
        }

        private string GetErrorMessage()
        {
            // CreateDataModelAndFE and FEAndCreateFlows each get their own failure text; every
            // other job type gets an empty prefix.
            return Options.SaJobType switch
            {
                SAJobType.CreateDataModelAndFE => Localizable.Strings.ForwardEngineeringFailedDueToTheFollowingError,
                SAJobType.FEAndCreateFlows => Options.SaJobConfig switch
                {
                    _ => Localizable.Strings.FailedToCreateDataflowsAsForwardEngineeringFailedDueToFollowingError,
                },
                _ => string.Empty
            };
        }

        private void BuildFlows()
        {
            if (Options.SaJobType != SAJobType.FEAndCreateFlows)
            {
                return;
            }

            try
            {
                // Dataflows must exist on disk first, because BuildWorkflow lists the .Df files in
                // the Dataflows folder.
                BuildDataFlows();
                BuildWorkflow();
            }
            catch (Exception ex)
            {
                // The message depends on whether schedules were also requested.
                var message = Options.SaJobConfig == SAJobConfig.CreateWfsAndSchd
                    ? Localizable.Strings.FailedToCreateFlowsDueToTheFollowingReason
                    : Localizable.Strings.FailedToCreateDataFlowsAndSchedulesDueToTheFollwoingReason;

                throw new Exception($"{message}: {ex.Message}");
            }
        }

        private void BuildDataFlows()
        {
            var dfPath = stagingAreaPath + $"\\{DATAFLOW}";
            // One dataflow per staged table, reading from the source table's database and writing
            // to the staged table.
            foreach (var (srcName, dstName) in srcToDestActionMapping)
            {
                RaiseProgressEvent($"Creating {srcName} data flow");

                var srcData = (DataModelItemDataEntityTable)srcModel.Actions[srcName].ItemData;
                var dstData = (DataModelItemDataEntityTable)stagingModel.Actions[dstName].ItemData;

                FlowDocumentItemAction dbSource = DynamicActionBuilder.CreateDbSource(srcData.DbInfo, srcData.TableInfo);
                FlowDocumentItemAction dbDestination = DynamicActionBuilder.CreateDbDestination(dstData.DbInfo, dstData.TableInfo);

                var dfd = BuildDataFlow(dbSource, dbDestination);

                ProjectController.SaveFileToProject(dfd, dfPath, FileType.Df);
            }
        }

        private DataflowDocument BuildDataFlow(FlowDocumentItemAction source, FlowDocumentItemAction destination)
        {
            DataflowDocument df = new()
            {
                Name = $"{stagingAreaPath}\\{DATAFLOW}\\{source.Name}_{destination.Name}.Df",
                AutoLayoutOnNextLoad = true
            };

            df.AddAction(source, true);
            df.AddAction(destination, true);

            // Maps source columns onto the destination's Input_Upsert input by case-insensitive
            // name match.
            df.AutoMap(source.Name, destination.Name + ".Input_Upsert", false, true, AutoMapperMatchType.CaseInsensitiveMatch);

            return df;
        }

        private void BuildWorkflow()
        {
            RaiseProgressEvent(Localizable.Messages.CreateStagingWorkFlow.Text);

            // Takes every .Df file in the folder, including any not written by this run, and makes
            // one workflow action per file.
            var filePaths = Directory.GetFiles(stagingAreaPath + $"\\{DATAFLOW}", "*.Df");

            var location = stagingAreaPath + $"\\{WORKFLOW}";

            WorkflowDocument2 workflow = new()
            {
                Name = $"{location}\\{Options.StagingAreaName}.{FileType.WorkflowFile.ToString()}"
            };

            workflow.AddActions(filePaths.Select(CreateWorkFlowAction).ToList());

            ProjectController.SaveFileToProject(workflow, location, FileType.WorkflowFile);
        }

        private void CreateScheduledJobTransfer()
        {
            // A schedule is made only when flows are built and the config asks for both workflows
            // and schedules.
            if (Options.SaJobType != SAJobType.FEAndCreateFlows || Options.SaJobConfig != SAJobConfig.CreateWfsAndSchd)
            {
                return;
            }

            var workflowPath = Path.Combine(stagingAreaPath, WORKFLOW);

            // Uses the first file found in the Workflow folder, which BuildWorkflow has just
            // written.
            string workflow = Directory.EnumerateFiles(workflowPath).FirstOrDefault()!;

            // The schedule is created inactive, as a daily schedule with a zero hour range, and
            // points at that workflow file.
            var scheduleTransfer = new ScheduledJobTransfer
            {
                Name = Options.StagingAreaName,
                Schedule = new DailySchedule
                {
                    Name = SCHEDULE,
                    RangeEndHour = 0,
                    RangeStartHour = 0,
                    TypeName = typeof(DailySchedule).ToString(),
                },
                IsActive = false,
                CreatedBy = "System",
                CreateDtTm = DateTime.Now,
                DeploymentConfigId = 0,
                DeploymentId = 0,
                FilePath = workflow,
                FilePathResolved = new FilePath(workflow, true)
            };

            SaveSchedule(scheduleTransfer);
        }

        private void SaveSchedule(ScheduledJobTransfer scheduleFile)
        {
            if (scheduleFile is null)
            {
                return;
            }

            // Writes the schedule XML to a temp file named after the schedule and file type, then
            // adds that file to the area's Schedule folder through the project controller.
            string scheduleFilePath = Path.Combine(TempFileManager.GetTempPath(),
                scheduleFile.Name + "." + FileType.ScheduledJobTransferFile.ToString());

            var location = stagingAreaPath + $"\\{SCHEDULE}";

            Server.ScheduledJobTransferPersister persister = new()
            {
                ArchivePath = ProjectController.CurrentProjectPath
            };

            persister.SaveXmlToFile(scheduleFile, scheduleFilePath);

            ProjectController.AddFile(scheduleFilePath, location, true, location, true, true);
        }

        private FlowDocumentItemAction CreateWorkFlowAction(string dataflowPath)
        {
            // Each workflow action is named after its dataflow's file name and starts that
            // dataflow by its path.
            var dataflowName = Path.GetFileNameWithoutExtension(dataflowPath);

            var startJob = new WorkflowItemDataStartDataflowJob2()
            {
                JobFilePath = new SharedResourceFilePath(dataflowPath),
                Name = "RunDataflow",
            };

            var action = new FlowDocumentItemAction("RunDataflow2", dataflowName)
            {
                ItemData = startJob,
                NodeBounds = new(new NodeBounds())
            };

            return action;
        }
    }
}
