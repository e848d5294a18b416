/*
 * After a file source has been imported into a data model, this optionally generates a dataflow
 * that reads the file and writes into the matching database table, then saves it in the project's
 * "Dataflows" folder. OnCompleted reloads the options from the task's result XML and calls
 * BuildDataFlow, which creates a source action and a database destination action, auto-maps them
 * by exact name and saves the document under a unique name. Progress messages, errors and
 * completion are mirrored to an optional progress form.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class FileSourceImporterBackgroundTask : BackgroundTask
    {
        protected FileSourceImporterBackgroundTask(string taskName, string description, object? taskInfo = null)
            : base(taskName, description, taskInfo)
        {
        }

        public FileSourceImporterBackgroundTask(DataModelImportFileOptionsBase taskInfo)
            : base("DataModelFileSourceImporter", "File Source Importer", taskInfo)
        {
            Options = taskInfo;
        }
        public IShowProgressForm? ProgressForm { get; init; }

        protected DataModelImportFileOptionsBase? Options { get; set; }

        private bool CreateDataFlow => Options is { CreateDataflow: true };
        /// <summary>
        /// These explicit casts require Options to be null or a DataModelImportFileOptions, and
        /// they yield null when Options is null.
        /// </summary>
        private FlowItemDataBase DataflowItemSource => ((DataModelImportFileOptions?)Options)?.DataflowSource;
        private DataModelItemDataEntityTable DataModelItemData => ((DataModelImportFileOptions?)Options)?.DataModelItemData;

        private const string DataflowsFolderPath = "Dataflows";

        protected override void OnProgress()
        {
            base.OnProgress();

            // Blank or whitespace messages are not shown, so the form keeps its previous text.
            if (!string.IsNullOrWhiteSpace(ProgressMessage))
            {
                ProgressForm?.SetLoadingText(ProgressMessage);
            }
        }
        protected override void OnError(UnhandledErrorEventArgs args)
        {
            base.OnError(args);

            ProgressForm?.SetDone();
        }
        protected override void OnCompleted()
        {
            // Without result XML the method returns before SetDone, so the progress form is not
            // marked done here.
            if (ResultXml == null)
                return;

            // From here on, CreateDataflow, the source and the table item data all come from the
            // task's result rather than from the constructor's options.
            Options = XmlConverter.XmlToClassObject<DataModelImportFileOptions>(ResultXml);

            RaiseProgressEvent(Localizable.Messages.BuildingDataFlow.Text);
            // If either part is missing, no dataflow is built, but the completion message is still
            // raised and the form is marked done.
            if (DataModelItemData != null && DataflowItemSource != null)
            {
                BuildDataFlow(DataModelItemData, DataflowItemSource);
            }

            RaiseProgressEvent(Localizable.Messages.ImportingFileSourceToDataModelCompleted.Text, true);
            ProgressForm?.SetDone();
        }

        protected void BuildDataFlow(DataModelItemDataEntityTable entity, FlowItemDataBase dataflowSource)
        {
            try
            {
                if (!CreateDataFlow)
                    return;

                // Because && binds tighter than ||, this is true when a field is both a primary
                // key and virtual, or when any field is system-generated whatever its key flags.
                var hasVirtualKeys = entity.DbFields.Any(f => f.IsPrimaryKey && f.IsVirtual || f.IsSystemGenerated);

                var doc = new DataflowDocument();

                var sourceAction = CreateSourceAction(dataflowSource);
                var destinationAction = CreateDbDestinationAction(entity, hasVirtualKeys);

                doc.AutoLayoutOnNextLoad = true;
                doc.AddAction(sourceAction, false);
                doc.AddAction(destinationAction, false);
                // Exact-name mapping runs from the source action to the insert port when
                // hasVirtualKeys is true, and to the upsert port otherwise.
                doc.AutoMap(sourceAction.Name, GetDestinationPath(destinationAction.Name, hasVirtualKeys), autoMapperMatchType: AutoMapperMatchType.ExactName);

                //Check if "Dataflows" exists under Project so the builder can save dataflow
                if (!JaldaLinContext.ProjectController.FolderExists(DataflowsFolderPath))
                {
                    JaldaLinContext.ProjectController.AddFolder(DataflowsFolderPath);
                }

                // The base name joins the action names, for example "src" and "dst" give
                // "src_dst", and GetDataFlowName makes it unique and turns it into a full path.
                doc.Name = GetDataFlowName($"{sourceAction.Name}_{destinationAction.Name}");
                JaldaLinContext.ProjectController.SaveFileToProject(doc, DataflowsFolderPath, FileType.Df);
            }
            catch (Exception)
            {
                // Any failure, including an unsupported source type, is replaced by a new
                // exception that carries only the localized build-failed message.
                throw new Exception(Localizable.Messages.DataflowBuildFailed.Text);
            }
        }

        private string GetDestinationPath(string name, bool performInsert)
        {
            if(performInsert)
                return $"{name}.Input_Insert";
            
            return $"{name}.Input_Upsert";
        }

        private FlowDocumentItemAction CreateSourceAction(FlowItemDataBase flowItemData)
        {
            // Only Excel, delimited and fixed-length sources are handled; any other item data type
            // throws.
            FlowDocumentItemAction action = flowItemData switch
            {
                DataflowItemDataSourceExcel excelItem => DynamicActionBuilder.CreateExcelSource(excelItem.FilePath),
                DataflowItemDataSourceDelimited delimitedSource => DynamicActionBuilder.CreateCsvSource(delimitedSource.FilePath),
                DataflowItemDataSourceFixed fixedSource => DynamicActionBuilder.CreateFixedLengthSource(fixedSource.FilePath),
                _ => throw new Exception(Localizable.Messages.UnsupportedSourceType.Text)
            };

            // The caller's item data takes the generated action's name and replaces the action's
            // own item data, so the file settings travel with the action.
            flowItemData.Name = action.Name;
            action.ItemData = flowItemData;
            
            return action;
        }

        private string GetDataFlowName(string fileName)
        {
            var dataflowsFolderLocation = JaldaLinContext.ProjectController.GetFolderLocation(DataflowsFolderPath);

            // Select is deferred, so the predicate below enumerates the folder again each time it
            // checks a candidate, comparing names without extensions.
            var fileNames = Directory
                .EnumerateFiles(dataflowsFolderLocation)
                .Select(Path.GetFileNameWithoutExtension);

            var uniqueName = fileName.GetUniqueName(n =>
            {
                return !fileNames.Contains(n);
            }) + "." + FileType.Df;

            return Path.Combine(dataflowsFolderLocation, uniqueName);
        }

        private void AddKeyFields(FlowDocumentItemAction destAction, DataModelItemDataEntityTable dataModelItem)
        {
            var dest = (DataflowItemDataDestinationDatabase)destAction.ItemData;
            if (dataModelItem.HasVirtualPrimaryKey)
            {
                // Key fields are added only for virtual primary keys, one writer key field per
                // primary-key name of the entity.
                dataModelItem.PrimaryKeys.ForEach(pk => dest.DbWriterOptions.KeyFields.Add(pk.Name));
            }
        }

        private FlowDocumentItemAction CreateDbDestinationAction(DataModelItemDataEntityTable entity, bool performInsert = false)
        {
            var destinationAction = DynamicActionBuilder.CreateDbDestination(entity.DbInfo, entity.TableInfo);
            var itemData = (DataflowItemDataDestinationDatabase)destinationAction.ItemData;
            // The layout comes from the options' item data and not from the entity argument, and
            // it is null when that item data is null.
            itemData.Layout = DataModelItemData?.DbLayout.CloneWithXmlSerialization();
            // This must follow the layout assignment, since SetDbWriterOptions casts Layout to
            // DbLayout.
            SetDbWriterOptions(itemData);
            AddKeyFields(destinationAction, entity);
            // For an entity with a virtual primary key, the key flags are cleared on the
            // destination layout fields, while the keys still reach the writer through KeyFields.
            MarkVirtualPk(itemData, entity);
            if (performInsert)
            {
                // Insert mode replaces the default ports with a single insert port for each
                // action, which matches the Input_Insert mapping path.
                itemData.PortType = WritePortType.OneForEachAction;
                itemData.WritePorts = WritePorts.Insert;
            }
            return destinationAction;
        }

        private void MarkVirtualPk(DataflowItemDataDestinationDatabase itemData, DataModelItemDataEntityTable dataModelItemData)
        {
            if (!dataModelItemData.HasVirtualPrimaryKey)
                return;

            // The fields are copied with ToArray before their flags are changed.
            itemData.DbLayout.Fields
                .ToArray()
                .Where(f => f.IsPrimaryKey)
                .ForEach(f => f.IsPrimaryKey = false);
        }

        private static void SetDbWriterOptions(DataflowItemDataDestinationDatabase destItem)
        {
            ((DbLayout)destItem.Layout).WriterOptions.CreateNewTable = false;
        }
    }
}
