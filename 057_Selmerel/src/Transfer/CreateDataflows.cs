/*
 * Task that generates one dataflow per user dimension and fact entity of a data model. StartTask
 * first loads an optional OLTP-to-dimension map from an XML file beside the document. It then
 * walks the document's actions and builds, for each qualifying entity, a dataflow with a query
 * source over the entity's table and a loader destination, auto-mapped by case-insensitive name.
 * Each dataflow's temporary path is handed to the project controller for the Dataflows folder,
 * which is created first if missing.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class CreateDataflows : DataModelOperation
    {
        private readonly DatabaseInfo DestinationDatabaseInfo;

        private readonly DataModelDocument Document;

        private readonly DatabaseInfo SourceDatabaseInfo;
        /// <summary>
        /// Set by LoadOltpToDimensionMaps and stays null when no map file exists.
        /// </summary>
        private NamedObjectList<OltpToDimensionMap> OltpToDimensionMaps;

        /// <summary>
        /// Id of the first transaction made through CreateTransaction. Guid.Empty means none yet,
        /// and MergeTransactionsInUndoStack then does nothing.
        /// </summary>
        private Guid FirstTransaction { get; set; } = Guid.Empty;

        public CreateDataflows(DataModelDocument document, DatabaseInfo sourceDatabaseInfo,
            DatabaseInfo destinationDatabaseInfo)
        {
            Document = document;
            SourceDatabaseInfo = sourceDatabaseInfo;
            DestinationDatabaseInfo = destinationDatabaseInfo;
        }

        public override string Description => "Create Dataflows";

        private IProjectController ProjectController => JaldaLinContext.ProjectController;

        public override void StartTask()
        {
            // The maps are loaded before any dataflow is created.
            LoadOltpToDimensionMaps();
            CretaeDataflows();

            RaiseProgressEvent(Localizable.Strings.DataflowsCreatedSuccessfully, completed: true);
        }

        private void MergeTransactionsInUndoStack()
        {
            if (FirstTransaction == Guid.Empty)
                return;

            Document.UndoManager.MergeTopTransactions(FirstTransaction);
        }

        private FlowDocumentTransaction CreateTransaction()
        {
            var txn = new FlowDocumentTransaction(Localizable.Strings.BuildDimensionModel);

            // Only the first transaction created records its id, so later ones merge back to it.
            if (FirstTransaction == Guid.Empty)
            {
                FirstTransaction = txn.UniqueId;
            }

            return txn;
        }

        private void MoveFileToProject(string tempFilePath, string parentFolder, IFileContext context)
        {
            // The file is added to the project, and any copy left at the temporary path is
            // removed afterwards.
            ProjectController.AddFile(tempFilePath, parentFolder, true, "");
            if (FilePath.IsFileExists(tempFilePath, context, false))
            {
                FilePath.DeleteFile(tempFilePath);
            }
        }

        private void LoadOltpToDimensionMaps()
        {
            RaiseProgressEvent(Localizable.Strings.LoadingTrackOfEveryEntity);


            // The map file sits beside the document with its extension replaced, so Sales.dm gives
            // Sales.xml.
            var mapFile = Path.ChangeExtension(Document.Name, ".xml");

            // A missing file is not an error; the maps simply stay null.
            if (File.Exists(mapFile))
            {
                var serializer = new XmlSerializer(typeof(NamedObjectList<OltpToDimensionMap>));
                TextReader reader = new StreamReader(mapFile);
                OltpToDimensionMaps = (NamedObjectList<OltpToDimensionMap>)serializer.Deserialize(reader);
                reader.Close();
            }
        }


        private void CretaeDataflows()
        {
            // The folder must exist before GetFolderLocation can resolve where files go.
            if (!ProjectController.FolderExists("Dataflows"))
            {
                ProjectController.AddFolder("Dataflows");
            }

            var dataflowFolder = ProjectController.GetFolderLocation("Dataflows");

            foreach (FlowDocumentItemAction item in Document.Actions)
            {
                var filePath = string.Empty;

                // Dimension takes precedence, so an action that is both a user dimension and a
                // fact gets only a dimension dataflow. Other actions get no file.
                if (item.IsUserDimension())
                {
                    filePath = CreateDimensionDataflows(item);
                }
                else if (item.IsFactEntity())
                {
                    filePath = CreateFactDataflows(item);
                }

                // An empty path means no dataflow was built for this action.
                if (!string.IsNullOrEmpty(filePath))
                {
                    MoveFileToProject(filePath, dataflowFolder,
                        new ResourceCatalogContext(UserInfo.CurrentUser.UserName, JaldaLinContext.Client.Servers.Current));
                }
            }
        }

        private string CreateDimensionDataflows(FlowDocumentItemAction dimension)
        {
            FlowDocumentItemAction BuildDestinationAction()
            {
                // The dimension loader gets the entity's table info unchanged, unlike the fact
                // loader below.
                var originalTable = ((DataModelItemDataEntityTable)dimension.ItemData).TableInfo;
                FlowDocumentItemAction item = DynamicActionBuilder.CreateDimensionLoader(DestinationDatabaseInfo,
                    originalTable);

                return item;
            }

            // The file name joins the document name without extension and the entity name. For
            // example, Sales.dm and Customer give Sales_Customer.df.
            var filename = Path.GetFileNameWithoutExtension
                (Document.Name) + "_" + dimension.Name + ".df";
            var dataflow = new DataflowDocument { Name = filename };

            RaiseProgressEvent(string.Format(Localizable.Strings.CreatingDimensionDataflowP0, filename));

            FlowDocumentItemAction sourceAction = BuildSourceAction(dimension);

            dataflow.AddAction(sourceAction, false);

            FlowDocumentItemAction destinationAction = BuildDestinationAction();

            dataflow.AddAction(destinationAction, false);

            // Source fields are mapped onto destination fields by case-insensitive name.
            dataflow.AutoMap(sourceAction.Name, destinationAction.Name, false, true, AutoMapperMatchType.CaseInsensitiveMatch);

            var tempFilePath = Path.Combine(TempFileManager.TempDirectory, dataflow.Name);

            // The file is written to the temp path only in QA, debug or instrumentation mode, but
            // the path is returned either way.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                dataflow.Save(tempFilePath, null);
            }

            return tempFilePath;
        }

        private string CreateFactDataflows(FlowDocumentItemAction fact)
        {
            FlowDocumentItemAction BuildDestinationAction()
            {
                var originalTable = ((DataModelItemDataEntityTable)fact.ItemData).TableInfo;
                // The fact loader's table is renamed to the fact and has its schema and database
                // set to empty strings.
                var table = new TableInfo(originalTable)
                {
                    Name = fact.Name,
                    ActionName = fact.Name,
                    Schema = "",
                    Database = ""
                };
                FlowDocumentItemAction item = DynamicActionBuilder.CreateFactLoader(DestinationDatabaseInfo, table);

                return item;
            }

            var filename = Path.GetFileNameWithoutExtension
                (Document.Name) + "_" + fact.Name + ".df";
            var dataflow = new DataflowDocument { Name = filename };

            RaiseProgressEvent(string.Format(Localizable.Strings.CreatingFactDataflowP0, filename));

            FlowDocumentItemAction sourceAction = BuildSourceAction(fact);

            dataflow.AddAction(sourceAction, false);

            FlowDocumentItemAction destinationAction = BuildDestinationAction();

            dataflow.AddAction(destinationAction, false);

            dataflow.AutoMap(sourceAction.Name, destinationAction.Name, false, true, AutoMapperMatchType.CaseInsensitiveMatch);

            var tempFilePath = Path.Combine(TempFileManager.TempDirectory, dataflow.Name);

            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                dataflow.Save(tempFilePath, null);
            }

            return tempFilePath;
        }

        private FlowDocumentItemAction BuildSourceAction(FlowDocumentItemAction action)
        {
            var originalTable = ((DataModelItemDataEntityTable)action.ItemData).TableInfo;
            // The query source uses a new TableInfo built from the entity's table and named after
            // the action; schema and database aren't reset here.
            var table = new TableInfo(originalTable)
            {
                Name = action.Name,
            };

            // The parameter is reassigned, so the caller gets the new query action, not the entity
            // it passed in.
            action = DynamicActionBuilder.CreateDataModelQuery(SourceDatabaseInfo, table);

            return action;
        }
    }
}
