/*
 * Exposes data model editing, checking, profiling and deployment as tool methods that each return
 * an McpToolResponse built with BuildSuccessResponse or BuildErrorResponse. Most methods start
 * from the document returned by DataModelOperationHelper.GetCurrentDataModelDocument and, when
 * they need the designer surface, from DataModelOperationHelper.GetDiagramView, so results follow
 * whatever document and diagram are active at the moment of the call. Edits usually pair a
 * FlowDocumentTransaction with a modifier or builder, call NotifyObservers, refresh and auto-lay
 * out the diagram if one exists, then save the document to the path held in its Name. Each public
 * method catches exceptions and reports them as error responses instead of throwing. The private
 * helpers at the end format profiling results and walk relationships to build field descriptions.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.DataModel.Schema;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;
using DataModelDesigner.Interfaces;
using System.Windows;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using RequiredAttribute = System.ComponentModel.DataAnnotations.RequiredAttribute;
using DataVaultModelBuilderOptions = Selmerel.Transfer.DataVault.DataVaultModelBuilderOptions;

namespace DataModelDesigner.Implementation
{
    /// <summary>
    /// Keeps no fields of its own. Every call reads the active document and diagram again through
    /// DataModelOperationHelper, so no state carries over between tool calls except what those
    /// helpers and the documents themselves hold.
    /// </summary>
    public class ModelOperation : AiClientContext, IModelOperations
    {
        /// <summary>
        /// Both values are fixed strings given through the AiClientContext overrides, identifying
        /// this group of tools and the category it belongs to.
        /// </summary>
        public override string ServiceName => "Data Model Service";
        public override string Category => "Data Models";

        /// <summary>
        /// Replaces the active model's Description with the given text; any earlier description is
        /// overwritten, not appended to. The modifier is created before the property is set and
        /// NotifyObservers runs after it, so the change is published once it is in place. With no
        /// active document, the null reference fails inside the try and comes back as an error
        /// response.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> AddModelDescription([Required] string description)
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                var transaction = new FlowDocumentTransaction
                {
                    Description = "Add model description"
                };
                var modifier = new DataModelModifier(dataModel, transaction);

                dataModel.Description = description;

                modifier.NotifyObservers();

                return Task.FromResult(BuildSuccessResponse(
                    "Model description added successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Returns the active model's description as the success text. A null, empty or
        /// whitespace-only description is not treated as an error: it gives a success response with
        /// a fixed "No description found" message, so a caller tells the two cases apart only by
        /// the text.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> GetModelDescription()
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                if (dataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                var description = dataModel.Description;

                if (string.IsNullOrWhiteSpace(description))
                {
                    return Task.FromResult(BuildSuccessResponse(
                    "No description found for the current model"));
                }
                return Task.FromResult(BuildSuccessResponse(
                    description));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Reports the database name and data provider, either of a model loaded from dataModelPath
        /// or, when that path is null, empty or whitespace, of the active document. A missing file,
        /// a null load result and a load exception each give their own error naming the path. The
        /// success payload is a DataModelDatabaseInfo object, not text.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> GetDataModelDatabaseInfo(string dataModelPath = null)
        {
            try
            {
                Selmerel.Transfer.DataModelDocumentBase dataModel;
                
                // If a path is provided, load the specified data model
                if (!string.IsNullOrWhiteSpace(dataModelPath))
                {
                    if (!File.Exists(dataModelPath))
                    {
                        return Task.FromResult(BuildErrorResponse($"Data model file not found at path: {dataModelPath}"));
                    }
                    
                    // This inner try lets a load failure report the path together with the
                    // exception message, instead of reaching the general catch at the end, which
                    // only wraps the exception.
                    try
                    {
                        dataModel = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
                        if (dataModel == null)
                        {
                            return Task.FromResult(BuildErrorResponse($"Failed to load data model from path: {dataModelPath}"));
                        }
                    }
                    catch (Exception ex)
                    {
                        return Task.FromResult(BuildErrorResponse($"Failed to load data model from path '{dataModelPath}': {ex.Message}"));
                    }
                }
                else
                {
                    // Use the current document if no path is provided
                    dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                    if (dataModel == null)
                    {
                        return Task.FromResult(BuildErrorResponse("No active data model document found"));
                    }
                }

                // With no DbInfo both values fall back to empty strings, so a model without a
                // connection still succeeds with blank fields. A null Database also becomes empty;
                // when DbInfo exists, the provider is reported through its ToString text.
                var datbase = dataModel.DbInfo?.Database ?? string.Empty;
                var dataprovider = dataModel.DbInfo?.DataProvider.ToString() ?? string.Empty;
                
                var  datamodelDatabaseInfo = new DataModelDatabaseInfo {
                    DatabaseName = datbase,
                    DataProvider = dataprovider
                };

                return Task.FromResult(BuildSuccessResponse(datamodelDatabaseInfo));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Turns the active model into a dimensional model. It keeps only the named dimension and
        /// fact entities, resets the connection to a new DatabaseInfo carrying just the old
        /// provider, runs DimensionalModelBuilder with fixed options, refreshes the diagram and
        /// saves to the document's own path. Both arrays must be non-null but either may be empty;
        /// names are not checked against the model here. The active document is cast directly, so a
        /// null or different document ends in an exception that the catch reports.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> CreateDimensionalModel(string[] dimensionTables, string[] factTables)
        {
            try
            {
                // Null arrays are thrown rather than returned so they reach the shared catch and
                // become error responses that name the parameter.
                if (dimensionTables is null)
                {
                    throw new ArgumentNullException(nameof(dimensionTables));
                }

                if (factTables is null)
                {
                    throw new ArgumentNullException(nameof(factTables));
                }

                var model = (DataModelDocument)DataModelOperationHelper.GetCurrentDataModelDocument();

                // The combined list is both the keep-list for the removal step and EntitiesToUse
                // for the builder. For example dimensions {Customer, Product} and facts {Sales}
                // give {Customer, Product, Sales}.
                var identifiedDimensions = dimensionTables.Concat(factTables).ToArray();

                model.CloneWithXmlSerialization(false);

                // Only the provider survives: the new DatabaseInfo sets DataProvider and nothing
                // else, so the database name and other connection settings are gone afterwards and
                // GetDataModelDatabaseInfo would report an empty database for this model.
                var dbProviderType = model.DbInfo.DataProvider;

                model.DbInfo = new DatabaseInfo { DataProvider = dbProviderType }; ;

                // Names to drop are collected into a list first and removed in the loop after, so
                // Actions is not changed while the query over it is still running. Except compares
                // with the default, case-sensitive string comparer and also removes duplicate
                // names. For example entities {Customer, Product, Sales, Log} with the list above
                // yield {Log}.
                var entityNamesToRemove =
                    model.Actions.Where(action => action.IsEntity).Select(action => action.Name)
                        .Except(identifiedDimensions).ToList();

                // Unlike the other methods, this modifier is given a description string instead of
                // a FlowDocumentTransaction object.
                var modifier = new DataModelModifier(model, "Removing actions");

                foreach (var entityNameToRemove in entityNamesToRemove)
                {
                    // The Contains check guards the indexer, so only names still present in
                    // Actions are looked up and removed.
                    if (model.Actions.Contains(entityNameToRemove))
                    {
                        modifier.Remove(model.Actions[entityNameToRemove]);
                    }
                }

                // Observers are notified once, after all removals and before the builder runs on
                // the trimmed model.
                modifier.NotifyObservers();

                // Every dimension name is marked SetToDimension and every fact name SetToFact, all
                // as Table entities. Only numeric fields count as fact fields; system-generated
                // keys, surrogate keys with a "Key" suffix, and effective and expiration dates are
                // added, while the current-record flag, version number and placeholder are not.
                // Only date dimension relationships are built, and adjacent facts are merged
                // rather than separated.
                var options = new DimensionalModelBuilderOptions
                {
                    EntitiesToUse = identifiedDimensions,
                    EntityOptions =
                        new NamedObjectList<DimensionModelBuilderEntityOptions>(
                            dimensionTables.Select(
                                t => new DimensionModelBuilderEntityOptions
                                {
                                    Name = t,
                                    EntityType = DataModelEntityType.Table,
                                    EntityOptionType = DimensionModelBuilderEntityOptionType.SetToDimension
                                }).Concat(factTables.Select(t => new DimensionModelBuilderEntityOptions
                            {
                                Name = t,
                                EntityType = DataModelEntityType.Table,
                                EntityOptionType = DimensionModelBuilderEntityOptionType.SetToFact
                            })),
                            true),

                    // Column handling based on fact columns
                    NumericFactFieldOnly = true,

                    // Other options
                    AddSystemGeneratedKey = true,
                    AddEffectiveDate = true,
                    AddExpirationDate = true,
                    AddCurrentRecordDesignator = false,
                    AddVersionNumber = false,
                    AddPlaceholder = false,
                    AddSurrogateKey = true,

                    // Names of columns
                    PlaceholderFieldName = "Placeholder",
                    EffectiveDateFieldName = "EffectiveDate",
                    ExpirationDateFieldName = "ExpirationDate",
                    CurrentRecordDesignatorFieldName = "CurrentRecordDesignator",
                    VersionNumberFieldName = "VersionNumber",
                    SurrogateKeySuffix = "Key",

                    BuildDateTimeDimensionRelationships = false,
                    BuildDateDimensionRelationships = true,
                    BuildTimeDimensionRelationships = false,

                    MergeAdjacentFact = true,
                    SeparateAdjacentFact = false,
                    IdentifiedFactTables = factTables,
                };
                // StartTask is called and the method goes straight on to the diagram refresh and
                // save, with nothing here waiting on the builder separately.
                new DimensionalModelBuilder(model, options).StartTask();

                var diagram = DataModelOperationHelper.GetDiagramView();

                if (diagram != null)
                {
                    // The diagram is refreshed with a layout refresh and laid out again because the
                    // builder adds new entities and columns.
                    diagram.RefreshDiagram(needsLayoutRefresh: true);
                    diagram.AutoLayout();
                }

                // Name holds the document's file path throughout this class, so saving to
                // model.Name writes back over the file the document came from.
                model.Save(model.Name);

                return Task.FromResult(BuildSuccessResponse(
                    "Dimensional modeling applied successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Starts a Data Vault build on the active diagram with fixed options. It checks in order
        /// for an active document, for a DataModelDocument and for a diagram view, returning a
        /// specific error at the first one that fails. Only the options object is handed to the
        /// diagram's BuildDataVaultModel, and the success text says only that creation started.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> CreateDataVaultModel()
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (dataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                // The document type is only checked here; the object is not used again, because
                // the build is driven through the diagram below.
                if (!(dataModel is DataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                // Get the current diagram and builder
                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return Task.FromResult(BuildErrorResponse("Could not access the diagram view"));
                }

                // Create the data vault builder transaction
                try
                {
                    var transaction = new FlowDocumentTransaction("Create Data Vault Model");

                    // Hubs and links get a "Hub"/"Link" prefix and satellites a "Sat" prefix. Keys
                    // are sequential integers with a "Key" suffix. Load date, first-loaded date, record hash
                    // and load source fields are added. No entity is excluded.
                    var options = new DataVaultModelBuilderOptions
                    {
                        SurrogateKeyType = DataVaultSurrogateKeyType.Sequential,
                        AddRecordHashToSatellites = true,
                        AddFirstLoadedDateToHubs = true,
                        AddFirstLoadedDateToLinks = true,
                        AddLoadedDateToSatellites = true,
                        FirstLoadedDateFieldName = "FirstLoadedDate",
                        LoadedDateFieldName = "LoadedDate",
                        SurrogateKeySuffix = "Key",
                        NameAdditionPlacement = EntityNameAdditionPlacementType.Prefix,
                        HubNameAddition = "Hub",
                        LinkNameAddition = "Link",
                        SatelliteNameAddition = "Sat",
                        AddLoadSourceFieldToHubs = true,
                        AddLoadSourceFieldToLinks = true,
                        AddLoadSourceFieldToSatellites = true,
                        ActionsToExclude = new List<string>()
                    };

                    // Execute the data vault builder
                    diagram.BuildDataVaultModel(options);

                    return Task.FromResult(BuildSuccessResponse(
                        "Data Vault model creation started"));
                }
                catch (Exception ex)
                {
                    return Task.FromResult(BuildErrorResponse(ex));
                }
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Returns the entity tables in the diagram's current view as interface Entity objects. The
        /// view is picked by the diagram's Name: "Main" or an empty name means every entity in the
        /// document, any other name must match an entry in dataModel.Views, and an unknown name is
        /// an error. Only actions whose ItemData is a DataModelItemDataEntityTable are converted.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> GetDataModelSchema()
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (dataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return Task.FromResult(BuildErrorResponse("Could not access the diagram view"));
                }

                // Get the view name to check which view is selected
                string viewName = diagram.Name;
                // Filled by one of the two branches below. The "Main" test uses ordinal,
                // case-sensitive equality, unlike VerifyDataModel and DeployDataModel which ignore
                // case, so a view named "main" is looked up in Views like any other name.
                List<DataModelDesigner.Interfaces.Entity> entities;

                // If "Main" view is selected or no view is selected, get all entities
                if (viewName == "Main" || string.IsNullOrEmpty(viewName))
                {
                    // Main view shows all entities in the document
                    entities = dataModel.Actions
                        .Where(action => action.IsEntity)
                        .Select(action => action.ItemData)
                        .OfType<DataModelItemDataEntityTable>()
                        .Select(entityData => DataModelOperationHelper.ConvertToInterfaceEntity(entityData))
                        .ToList();
                }
                else if (dataModel.Views.Contains(viewName))
                {
                    // Get entities for the specific view
                    // Cast the view to DataModelFlowDiagramInfo
                    var currentView_E = dataModel.Views[viewName] as DataModelFlowDiagramInfo;
                    // currentView_E was already cast with as, so this pattern only tests for null:
                    // a view of another type became null there and is reported here. Entities then
                    // belong to the view when any of its actions has exactly the same,
                    // case-sensitive name.
                    if (currentView_E is not DataModelFlowDiagramInfo currentView)
                    {
                        return Task.FromResult(BuildErrorResponse($"Current view '{viewName}' is not a valid DataModelFlowDiagramInfo"));
                    }

                    
                    // Get entities that are in the current view
                    entities = dataModel.Actions
                        .Where(action => action.IsEntity && 
                                currentView.Actions.Any(viewAction => viewAction.Name == action.Name))
                        .Select(action => action.ItemData)
                        .OfType<DataModelItemDataEntityTable>()
                        .Select(entityData => DataModelOperationHelper.ConvertToInterfaceEntity(entityData))
                        .ToList();
                }
                else
                {
                    return Task.FromResult(BuildErrorResponse($"View '{viewName}' not found in the document"));
                }

                // An empty view, or a document with no entity tables, gives an error rather than
                // an empty list, even though the view lookup itself succeeded.
                if (entities.Count == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No entities found in the current view"));
                }

                // Return the entities that are visible in the current view
                return Task.FromResult(BuildSuccessResponse(entities));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Fetches all deployments through ModelDeploymentSupport and projects each into an object
        /// with name, data model, view, status and server, wrapped with a count and a summary
        /// message. It does not use the active document. A null or empty result is a success with a
        /// plain message, not an error. The catch builds its error from a prefix plus ex.Message
        /// instead of passing the exception itself.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> GetDeploymentList()
        {
            try
            {
                // Get all deployments from the server
                var deployments = await ModelDeploymentSupport.GetDeployments();

                if (deployments == null || deployments.Length == 0)
                {
                    return BuildSuccessResponse("No deployments found on the server");
                }

                // Format deployments for response
                var deploymentInfoList = deployments.Select(deployment => new
                {
                    DeploymentName = deployment.Name,
                    DataModel = deployment.VirtualDataModelName,
                    ViewName = deployment.ViewName,
                    Status = deployment.Status,
                    Server = deployment.ServerName
                }).ToArray();

                // Message and TotalCount both come from deployments.Length; three deployments give
                // "Found 3 deployment(s) on the server" and TotalCount 3.
                var result = new
                {
                    Message = $"Found {deployments.Length} deployment(s) on the server",
                    TotalCount = deployments.Length,
                    Deployments = deploymentInfoList
                };

                return BuildSuccessResponse(result);
            }
            catch (Exception ex)
            {
                return BuildErrorResponse($"Failed to retrieve deployment list: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs DataModel2DocumentVerifier over either a model loaded from dataModelPath or the
        /// active document, and returns counts plus the lists of errors and warnings. The view
        /// defaults to the document's SelectedView, and a blank name or "Main" in any case is
        /// turned into null before it reaches the verifier. A load exception returns an error
        /// naming the path.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> VerifyDataModel(string dataModelPath = null, string viewName = null)
        {
            try
            {
                DataModelDocumentBase dataModel;

                // If a path is provided, load the specified data model
                if (!string.IsNullOrWhiteSpace(dataModelPath))
                {
                    if (!File.Exists(dataModelPath))
                    {
                        return Task.FromResult(BuildErrorResponse($"Data model file not found at path: {dataModelPath}"));
                    }

                    try
                    {
                        dataModel = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
                    }
                    catch (Exception ex)
                    {
                        return Task.FromResult(BuildErrorResponse($"Failed to load data model from path '{dataModelPath}': {ex.Message}"));
                    }
                }
                else
                {
                    // Use the current document if no path is provided
                    dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                    if (dataModel == null)
                    {
                        return Task.FromResult(BuildErrorResponse("No active data model document found and no model path specified"));
                    }

                    // Only the active document has to be a DataModelDocument; a model loaded from
                    // a file continues with the base type.
                    if (dataModel is not DataModelDocument dataModelDocument)
                    {
                        return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                    }
                    dataModel = dataModelDocument;
                }

                // Handle viewName parameter - empty string or "Main" means null (main view)
                var normalizedViewName = viewName;
                // Worked cases: viewName null with SelectedView "Sales" gives "Sales"; viewName
                // "MAIN" gives null; viewName blank with an empty SelectedView gives null.
                if (string.IsNullOrWhiteSpace(normalizedViewName))
                {
                    normalizedViewName = dataModel.SelectedView;
                }
                if (string.IsNullOrWhiteSpace(normalizedViewName) || string.Equals(normalizedViewName, "Main", StringComparison.OrdinalIgnoreCase))
                {
                    normalizedViewName = null;
                }

                // The verifier receives a FlowDocumentContext wrapping the document together with
                // the normalized view; a null View is reported back in the response as "Main".
                var verifier = new DataModel2DocumentVerifier(new Selmerel.Transfer.Dataflow.FlowDocumentContext(dataModel))
                {
                    View = normalizedViewName
                };

                // Verify fills verifier.Messages, which is read only after this call returns.
                verifier.Verify();

                // Get error and warning messages
                var errorMessages = verifier.Messages.ErrorMessages.ToArray();
                var warningMessages = verifier.Messages.WarningMessages.ToArray();

                // ErrorCount comes from the verifier's own counter while warnings are counted from
                // the array, and IsValid depends only on errors, so warnings alone still give a
                // valid model. For example 0 errors and 2 warnings give TotalIssueCount 2 and
                // IsValid true. DataModelPath falls back to the document's Name, and EntityCount
                // and RelationshipCount cover the whole document, not just the checked view.
                var response = new
                {
                    DataModelPath = string.IsNullOrWhiteSpace(dataModelPath) ? dataModel.Name : dataModelPath,
                    ViewName = normalizedViewName ?? "Main",
                    EntityCount = dataModel.Actions.Count(a => a.IsEntity),
                    RelationshipCount = dataModel.Relationships.Count,
                    Summary = new
                    {
                        ErrorCount = verifier.Messages.ErrorCount,
                        WarningCount = warningMessages.Length,
                        TotalIssueCount = verifier.Messages.ErrorCount + warningMessages.Length,
                        IsValid = verifier.Messages.ErrorCount == 0
                    },
                    Errors = errorMessages.Select(error => new
                    {
                        FullPath = error.FullPath,
                        ErrorMessage = error.Message,
                        Type = "Error"
                    }).ToArray(),
                    Warnings = warningMessages.Select(warning => new
                    {
                        FullPath = warning.FullPath,
                        ErrorMessage = warning.Message,
                        Type = "Warning"
                    }).ToArray()
                };

                return Task.FromResult(BuildSuccessResponse(response));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Calls ChangeDbInfo on the diagram document to open the connection dialog. It needs an
        /// active document, a diagram view and a diagram document of type
        /// DiagramDocumentDataModelGeneral, with a separate error for each. The success message is
        /// returned as soon as ChangeDbInfo returns; nothing from that call is inspected.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> OpenDatabaseConnectionDialog()
        {
            try
            {
                var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (currentDataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return Task.FromResult(BuildErrorResponse("Could not access the diagram view"));
                }

                if (diagram.DataModelDiagramDocument is not DiagramDocumentDataModelGeneral diagramDocument)
                {
                    return Task.FromResult(BuildErrorResponse("Invalid diagram document type"));
                }

                // Execute the ChangeDbInfo method to open the database connection dialog
                diagramDocument.ChangeDbInfo();

                return Task.FromResult(BuildSuccessResponse("Database connection dialog completed successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Synchronizes the active DataModelDocument against its current DbInfo by running a
        /// DataModelSynchronizer whose context action is SynchronizationDis. It then notifies
        /// observers, refreshes and lays out the diagram when one exists, and saves to the
        /// document's path. A missing diagram is skipped rather than reported, since the
        /// synchronizer does not need it.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> ReverseEngineerEntities()
        {
            try
            {
                var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (currentDataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (!(currentDataModel is DataModelDocument dataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                // Create the context for data model operations
                var context = new DataModelOperationsContext
                {
                    DataModel = dataModelDocument,
                    DbInfo = dataModelDocument.DbInfo,
                    Action = Selmerel.Transfer.Workflow.DataModelAction.SynchronizationDis,
                };

                // Create the transaction for the operation
                var transaction = new FlowDocumentTransaction
                {
                    Description = "Reverse Engineer Data Model"
                };

                // Create the data model synchronizer
                var synchronizer = new DataModelSynchronizer(context, transaction);

                // Execute the reverse engineering operation
                synchronizer.StartTask();

                // Notify observers about the changes
                synchronizer.NotifyObservers();

                // Refresh the diagram if available
                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram != null)
                {
                    // needsLayoutRefresh is false here, while CreateDimensionalModel passes true;
                    // AutoLayout still runs afterwards in both cases.
                    diagram.RefreshDiagram(needsLayoutRefresh: false);
                    diagram.AutoLayout();
                }

                // currentDataModel and dataModelDocument are the same object, so the synchronized
                // state is what gets written to the document's own file.
                currentDataModel.Save(currentDataModel.Name);

                return Task.FromResult(BuildSuccessResponse("Reverse engineering completed successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Merges the model at unionFromDataModelPath into the model at UnionInToDataModelPath,
        /// with the result going to OutputDataModelPath, by passing a UnionOfDataModels context to
        /// the diagram's DataModelUnion. The active document is checked only for presence and type;
        /// its diagram view is what runs the union. This method neither saves nor reloads any
        /// document itself.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> UnionOfDataModels([Required] string unionFromDataModelPath, [Required] string UnionInToDataModelPath, [Required] string OutputDataModelPath)
        {
            try
            {
                var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                // Both files are loaded before any check, so a missing file shows up as whatever
                // the loader does, an exception reaching the catch or a null that fails the type
                // checks below, before the File.Exists checks are reached.
                var UnionInToDataModel = DataModelOperationHelper.LoadDataModelDocument(UnionInToDataModelPath);
                var UnionFromDataModel = DataModelOperationHelper.LoadDataModelDocument(unionFromDataModelPath);


                if (currentDataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (!(currentDataModel is DataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                if (UnionInToDataModel is not DataModelDocument UnionInToDataModelDocument)
                {
                    return Task.FromResult(BuildErrorResponse("Into model is not a DataModelDocument"));
                }

                if (UnionFromDataModel is not DataModelDocument UnionFromDataModelDocument)
                {
                    return Task.FromResult(BuildErrorResponse("From model is not a DataModelDocument"));
                }

                if (!File.Exists(unionFromDataModelPath))
                {
                    return Task.FromResult(BuildErrorResponse($"Union data model file not found at path: {unionFromDataModelPath}"));
                }

                if (!File.Exists(UnionInToDataModelPath))
                {
                    return Task.FromResult(BuildErrorResponse($"Target data model file not found at path: {UnionInToDataModelPath}"));
                }

                // Get the diagram view for the current document
                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return Task.FromResult(BuildErrorResponse("Could not access the diagram view"));
                }

                // Create the context for data model union operations
                var context = new DataModelOperationsContext
                {
                    DataModel = UnionInToDataModelDocument,
                    UnionDataModel = UnionFromDataModelDocument,
                    DbInfo = UnionInToDataModelDocument.DbInfo,
                    Action = DataModelAction.UnionOfDataModels,
                    UnionFromDataModelFilePath = new FilePath(unionFromDataModelPath, true),
                    DataModelFilePath = new FilePath(UnionInToDataModelPath, true),
                    OutputDataModelFilePath = new FilePath(OutputDataModelPath, true)
                };

                // Execute the union operation using the diagram's DataModelUnion method
                diagram.DataModelUnion(context);

                // Success is reported once DataModelUnion returns; no result from it is inspected
                // here.
                return Task.FromResult(BuildSuccessResponse("Data model union completed successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Runs ConsolidationDataModelBuilder over the active DataModelDocument with a
        /// DataModelConsolidation context and a "Consolidate Data Model" transaction. Consolidate
        /// runs before NotifyObservers, so observers are told only after the whole consolidation is
        /// done. The diagram is refreshed and laid out when present, and the document is saved to
        /// its own path.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> ConsolidateDataModel()
        {
            try
            {
                var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                if (currentDataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (!(currentDataModel is DataModelDocument dataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                // Create the context for consolidation operations
                var context = new DataModelOperationsContext
                {
                    DataModel = dataModelDocument,
                    DbInfo = dataModelDocument.DbInfo,
                    Action = Selmerel.Transfer.Workflow.DataModelAction.DataModelConsolidation
                };

                // Create the transaction for the operation
                var transaction = new FlowDocumentTransaction
                {
                    Description = "Consolidate Data Model"
                };

                // Create the consolidation builder and execute the consolidation
                var consolidator = new ConsolidationDataModelBuilder(dataModelDocument, context, transaction);
                consolidator.Consolidate();
                consolidator.NotifyObservers();

                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram != null)
                {
                    diagram.RefreshDiagram(needsLayoutRefresh: false);
                    diagram.AutoLayout();
                }

                currentDataModel.Save(currentDataModel.Name);

                return Task.FromResult(BuildSuccessResponse("Data model consolidation completed successfully"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Hands forward engineering of the active DataModelDocument to the diagram through a
        /// ForwardEngineerContext that targets the document's own DbInfo. createOnly true selects
        /// NoComparison; false selects a DataModelToDatabase comparison. The target options ask for
        /// SQL output applied to the database, with primary keys, foreign keys and indexes
        /// generated. The success text only says the operation started.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> ForwardEngineerEntities(bool createOnly = true)
        {
            try
            {
                var currentDataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (currentDataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (!(currentDataModel is DataModelDocument dataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                // Get the diagram view for the current document
                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return Task.FromResult(BuildErrorResponse("Could not access the diagram view"));
                }

                // TargetConnectionName takes the Database of the same DbInfo, and
                // DataModelFilePath wraps the document's Name, which holds its file path.
                var context = new ForwardEngineerContext
                {
                    DataModel = dataModelDocument,
                    TargetDbInfo = dataModelDocument.DbInfo,
                    DataModelFilePath = new FilePath(dataModelDocument.Name, true),
                    ComparisonType = createOnly ? ForwardEngineeringComparisonType.NoComparison : ForwardEngineeringComparisonType.DataModelToDatabase,
                    ForwardEngineerTargetOptions = new ForwardEngineerTargetOptions
                    {
                        Action = ForwardEngineerAction.ApplyToDatabase,
                        TargetConnectionName = dataModelDocument?.DbInfo?.Database,
                        OutputType = ForwardEngineerOutputType.ToSql,
                        GeneratePrimaryKeys = true,
                        GenerateForeignKeys = true,
                        GenerateIndexes = true
                    }
                };

                // Execute the forward engineering operation
                diagram.ForwardEngineer(context);

                return Task.FromResult(BuildSuccessResponse("Forward engineering operation started"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Clones the active DataModelDocument by XML serialization, gives the clone a unique file
        /// name next to the original, a new UniqueId and AutoLayoutOnNextLoad, saves it, adds it to
        /// the project and opens it. No property of the original is set here. The response carries
        /// the new path.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> CreateDataModelCopy(string postfix = null)
        {
            try
            {
                var originalModel = DataModelOperationHelper.GetCurrentDataModelDocument();

                if (originalModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (!(originalModel is DataModelDocument))
                {
                    return Task.FromResult(BuildErrorResponse("Current document is not a DataModelDocument"));
                }

                var copiedModel = (DataModelDocument)originalModel.CloneWithXmlSerialization(false);

                //  Create new model with unique name
                if (string.IsNullOrWhiteSpace(postfix))
                {
                    // A null, empty or whitespace postfix becomes "_Copy".
                    postfix = "_Copy";
                }

                // Worked case: Name "Models\Sales.mdl" with the default postfix gives directory
                // "Models" and base name "Sales_Copy"; GetUniqueFileName then returns the Mdl file
                // name that is combined with that directory into the copy's path.
                var sourceFilePath = originalModel.Name;
                var directory = Path.GetDirectoryName(sourceFilePath);
                var nameWithoutExtension = Path.GetFileNameWithoutExtension(sourceFilePath);
                var newName = nameWithoutExtension + postfix;
                var uniqueFileName = FilePath.GetUniqueFileName(directory, newName, FileType.Mdl);
                var newFilePath = FilePath.Combine(directory , uniqueFileName);
                copiedModel.Name = newFilePath;

                //  Save & refresh
                var transaction = new FlowDocumentTransaction
                {
                    Description = "Create Data Model Copy"
                };
                // The copy gets a fresh Guid, so the copy and the original hold different UniqueId
                // values.
                copiedModel.UniqueId = Guid.NewGuid();
                var modifier = new DataModelModifier(copiedModel, transaction);
                modifier.NotifyObservers();
                // Set before Save and before the file is opened below.
                copiedModel.AutoLayoutOnNextLoad = true;
                // The file is written here, before it is added to the project and opened, so both
                // later calls find it on disk.
                copiedModel.Save(newFilePath);

                //  Add to current project/archive
                DataModelOperationHelper.AddDataModelToProject(newFilePath, directory);

                //  Open the new data model
                DataModelOperationHelper.OpenDataModelFile(newFilePath);

                return Task.FromResult(BuildSuccessResponse(
                    $"Data model copied successfully to {newFilePath}"));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Profiles the named entities for candidate primary keys with DetectionOnlyMode set. The
        /// names are passed comma-joined, the diagram is asked for candidates, and the result
        /// arrives through a callback that the method waits on for at most five minutes. Key
        /// options look for composite keys of up to four fields, use a uniqueness threshold of 100,
        /// disallow nullable fields and use no sampling. The response lists, per entity, each
        /// candidate field set and whether it is composite.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> DetectPrimaryKeysWithProfiling([Required] DataModelDesigner.Interfaces.Entity[] entities)
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (dataModel == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                if (!(dataModel is DataModelDocument dataModelDocument))
                {
                    return BuildErrorResponse("Current document is not a DataModelDocument");
                }

                if (entities == null || entities.Length == 0)
                {
                    return BuildErrorResponse("No entities provided for primary key detection");
                }

                // Create a transaction for modification (similar to other operations)
                var transaction = new FlowDocumentTransaction
                {
                    Description = "Detect Primary Keys"
                };
                var modifier = new DataModelModifier(dataModelDocument, transaction);

                // Create DataModelProfilerPrimaryKeysContext with DetectionOnlyMode set to true
                var context = new DataModelProfilerPrimaryKeysContext
                {
                    DataModel = dataModelDocument,
                    DbInfo = dataModelDocument.DbInfo,
                    ProcessAllEntities = false,
                    EntityNames = string.Join(",", entities.Select(e => e.Name)),
                    DataModelFilePath = new FilePath(dataModelDocument.Name, true),
                    OutputDataModelFilePath = new FilePath(dataModelDocument.Name, true),
                };

                // The entity names were joined with commas, so entities Customer and Orders reach
                // the profiler as "Customer,Orders", with ProcessAllEntities false limiting the
                // run to them. The input and output file paths both point at the document's own
                // Name.
                context.DetectionOnlyMode = true;

                // profilerContext is the same object as context, so the key options set through it
                // are on the context passed to the diagram.
                var profilerContext = context;
                profilerContext.PrimaryKeyOptions = new PrimaryKeyOptions
                {
                    LookForCompositeKeys = true,
                    MaxNumberOfCompositeKeyFields = 4,
                    PrimaryKeyUniquenessThreshold = 100,
                    AllowNullableFields = false,
                    SampleSizeType = SampleSizeType.NoSampling
                };
                
                // Get the diagram view
                var diagram = DataModelOperationHelper.GetDiagramView();
                // The diagram is looked up after the context is built; a missing diagram returns
                // before any profiling starts.
                if (diagram == null)
                {
                    return BuildErrorResponse("Could not access the diagram view");
                }
                
                // The diagram reports its results through a callback; the TaskCompletionSource
                // turns that callback into a task that can be awaited. TrySetResult is used so
                // that a second callback does not throw.
                var tcs = new TaskCompletionSource<Dictionary<string, string[][]>>();
                
                diagram.GetCandidatePrimaryKeys(context, (results) =>
                {
                    tcs.TrySetResult(results);
                });

                // WhenAny races the callback against a five-minute delay. If the delay finishes
                // first the method returns a timeout error, but nothing cancels the profiling, and
                // a later callback just completes the abandoned task. Result is read only after
                // tcs.Task has completed, so it does not block.
                var completed = await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromMinutes(5)));
                if (completed == tcs.Task)
                {
                    var candidateKeys = tcs.Task.Result;
                    
                    // Format the results for the AI response
                    var formattedResults = FormatCandidateKeysForResponse(candidateKeys);
                    
                    return BuildSuccessResponse(formattedResults);
                }
                else
                {
                    return BuildErrorResponse("Primary key detection timed out after 5 minutes");
                }
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Uses the same callback-and-timeout pattern as DetectPrimaryKeysWithProfiling, but for
        /// candidate foreign keys. Entity names are comma-joined, and the optional
        /// entityPairsToProfile is mapped to EntityPairProfile objects; when it is null,
        /// EntityPairsToProfile stays null. Matching uses primary key length and data type rather
        /// than field names, with no sampling.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> DetectRelationshipsWithProfiling([Required] DataModelDesigner.Interfaces.Entity[] entities, DataModelDesigner.Interfaces.EntityPairForProfiling[] entityPairsToProfile = null)
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                if (dataModel == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                if (!(dataModel is DataModelDocument dataModelDocument))
                {
                    return BuildErrorResponse("Current document is not a DataModelDocument");
                }

                if (entities == null || entities.Length == 0)
                {
                    return BuildErrorResponse("No entities provided for foreign key detection");
                }

                // Get the diagram view
                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return BuildErrorResponse("Could not access the diagram view");
                }

                // Create DataModelProfilerForeignKeysContext with DetectionOnlyMode set to true
                var context = new DataModelProfilerForeignKeysContext
                {
                    DataModel = dataModelDocument,
                    DbInfo = dataModelDocument.DbInfo,
                    ProcessAllEntities = false,
                    EntityNames = string.Join(",", entities.Select(e => e.Name)),
                    DataModelFilePath = new FilePath(dataModelDocument.Name, true),
                    OutputDataModelFilePath = new FilePath(dataModelDocument.Name, true),
                };

                context.DetectionOnlyMode = true;

                var profilerContext = context;
                profilerContext.ForeignKeyOptions = new ForeignKeyOptions()
                {
                    EntityPairsToProfile = entityPairsToProfile?.Select(p => new EntityPairProfile 
                    { 
                        ParentEntity = p.ParentEntity, 
                        ChildEntity = p.ChildEntity 
                    }).ToList(),
                    MatchByPrimaryKeyFieldName = false,
                    MatchByPrimaryKeyLengthAndDataType = true,
                    SampleSizeType = SampleSizeType.NoSampling
                };

                var tcs = new TaskCompletionSource<ForeignKeyDetector.Relationship[]>();

                diagram.GetCandidateForeignKeys(context, (results) =>
                {
                    tcs.TrySetResult(results);
                });

                var completed = await Task.WhenAny(tcs.Task, Task.Delay(TimeSpan.FromMinutes(5)));
                if (completed == tcs.Task)
                {
                    var candidateRelationships = tcs.Task.Result;
                    // FormatCandidateRelationshipsForResponse turns a null result into an empty
                    // array, so a null callback value still gives a success response with no
                    // relationships.
                    var formattedResults = FormatCandidateRelationshipsForResponse(candidateRelationships);
                    return BuildSuccessResponse(formattedResults);
                }
                else
                {
                    return BuildErrorResponse("Foreign key detection timed out after 5 minutes");
                }
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Finds a shared, non-cloud connection whose relative path matches the given name after
        /// normalization. It sets that connection's DbInfo FriendlyName and SharedConnectionName to
        /// the raw input, makes that DbInfo the active model's connection, calls
        /// SetActionDbInfos(true), then notifies observers, refreshes the diagram and saves. The
        /// method is async but awaits nothing, so it runs to completion synchronously.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> BindDataModelToConnection([Required] string relativeConnectionName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(relativeConnectionName))
                {
                    return BuildErrorResponse("Connection name must be provided.");
                }

                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (dataModel == null)
                {
                    return BuildErrorResponse("No active data model document found.");
                }

                // Only a provider that is a SharedItemsManager can be used; any other type, or
                // null, gives the "Unable to get shared items provider" error.
                var sharedItemsManager = JaldaLinContext.ProjectController.GetArchive().GetSharedItemsProvider() as SharedItemsManager;

                if (sharedItemsManager == null)
                {
                    return BuildErrorResponse("Unable to get shared items provider.");
                }

                // Input and stored paths are normalized the same way: trim, remove every "MCP.",
                // turn every "_Sact" into ".Sact", all ignoring case, then compare ignoring case.
                // For example input " MCP.Sales_Sact " and stored "Sales.Sact" both become
                // "Sales.Sact" and match.
                var normalizedInput = relativeConnectionName.Trim();
                normalizedInput = normalizedInput.Replace("MCP.", string.Empty, StringComparison.OrdinalIgnoreCase);
                normalizedInput = normalizedInput.Replace("_Sact", ".Sact", StringComparison.OrdinalIgnoreCase);
                
                // FirstOrDefault keeps the first match in the provider's order, so if two stored
                // paths normalize to the same text the earlier one wins.
                var selectedConnection = sharedItemsManager
                    .GetSharedConnectionsExceptCloudConnections()
                    .FirstOrDefault(c =>
                    {
                        var storedPath = c.RelativeFilePath.Trim();
                        storedPath = storedPath.Replace("MCP.", string.Empty, StringComparison.OrdinalIgnoreCase);
                        storedPath = storedPath.Replace("_Sact", ".Sact", StringComparison.OrdinalIgnoreCase);
                        return string.Equals(storedPath, normalizedInput, StringComparison.OrdinalIgnoreCase);
                    });
                
                if (selectedConnection == null)
                {
                    return BuildErrorResponse($"Connection '{relativeConnectionName}' was not found.");
                }

                var databaseInfo = selectedConnection.DbInfo;
                if (databaseInfo == null)
                {
                    return BuildErrorResponse($"Connection '{relativeConnectionName}' does not have a valid database connection.");
                }

                var transaction = new FlowDocumentTransaction
                {
                    Description = "Bind Database Connection"
                };
                var modifier = new DataModelModifier(dataModel, transaction);

                // Both names get the caller's raw input, not the normalized text or the stored
                // path.
                databaseInfo.FriendlyName = relativeConnectionName;
                databaseInfo.SharedConnectionName = relativeConnectionName;

                // The model's DbInfo is replaced before SetActionDbInfos is called, and
                // NotifyObservers runs only after both.
                dataModel.DbInfo = databaseInfo;

                dataModel.SetActionDbInfos(true);

                // Notify observers and persist the change
                modifier.NotifyObservers();
                
                // Refresh the diagram to reflect the new database connection
                var diagram = DataModelOperationHelper.GetDiagramView();

                if (diagram != null)
                {
                    diagram.RefreshDiagram(needsLayoutRefresh: false);
                    diagram.AutoLayout();
                }

                dataModel.Save(dataModel.Name);

                return BuildSuccessResponse($"Database connection '{relativeConnectionName}' successfully bound to the data model.");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Moves the named entities to newSchemaName through DataModelDocument.ChangeSchema and
        /// saves. Before any change it looks up each name, ignoring case, among the entity actions
        /// and fails with a list of every missing name, so a partly wrong list changes nothing. It
        /// also records each table entity's current schema, taking "dbo" when TableInfo or Schema
        /// is null, to report which entities were already in the target schema.
        /// </summary>
        [McpTool(true)]
        public Task<McpToolResponse> ChangeSchema([Required] string[] entityNames, [Required] string newSchemaName)
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (dataModel == null)
                {
                    return Task.FromResult(BuildErrorResponse("No active data model document found"));
                }

                if (entityNames == null || entityNames.Length == 0)
                {
                    return Task.FromResult(BuildErrorResponse("No entity names provided"));
                }

                if (string.IsNullOrWhiteSpace(newSchemaName))
                {
                    return Task.FromResult(BuildErrorResponse("New schema name cannot be empty"));
                }

                var notFoundEntities = new List<string>();
                var entitiesWithCurrentSchema = new Dictionary<string, string>();

                // Duplicate names overwrite the same dictionary key. Only table entities get a
                // recorded schema; other entity kinds pass the existence check but never appear in
                // the "already in schema" note.
                foreach (var entityName in entityNames)
                {
                    var entityAction = dataModel.Actions.FirstOrDefault(a => a.IsEntity && string.Equals(a.Name, entityName, StringComparison.OrdinalIgnoreCase));
                    
                    if (entityAction == null)
                    {
                        notFoundEntities.Add(entityName);
                        continue;
                    }

                    var entityData = entityAction.ItemData as DataModelItemDataEntityTable;
                    if (entityData != null)
                    {
                        var currentSchema = entityData.TableInfo?.Schema ?? "dbo";
                        entitiesWithCurrentSchema[entityName] = currentSchema;
                    }
                }

                if (notFoundEntities.Count > 0)
                {
                    return Task.FromResult(BuildErrorResponse($"The following entities were not found: {string.Join(", ", notFoundEntities)}"));
                }

                // Worked case: entities A in "dbo" and B in "sales" moved to "DBO" give {A}, since
                // this comparison ignores case.
                var entitiesAlreadyInSchema = entitiesWithCurrentSchema.Where(kvp => string.Equals(kvp.Value, newSchemaName, StringComparison.OrdinalIgnoreCase)).Select(kvp => kvp.Key).ToArray();

                if (dataModel is not DataModelDocument dataModelDocument)
                {
                    return Task.FromResult(BuildErrorResponse("Invalid document type - ChangeSchema operation requires DataModelDocument"));
                }

                // ChangeSchema receives the names exactly as passed in, not the casing found in
                // the model during the lookup.
                dataModelDocument.ChangeSchema(entityNames, newSchemaName);

                dataModel.Save(dataModel.Name);

                // The count and list come from the input array, duplicates included; for example
                // ["A", "A"] is reported as 2 entities.
                var successMessage = $"Successfully changed schema to '{newSchemaName}' for {entityNames.Length} entities: {string.Join(", ", entityNames)}";
                
                if (entitiesAlreadyInSchema.Length > 0)
                {
                    successMessage += $". Note: {entitiesAlreadyInSchema.Length} entities were already in schema '{newSchemaName}': {string.Join(", ", entitiesAlreadyInSchema)}";
                }

                return Task.FromResult(BuildSuccessResponse(successMessage));
            }
            catch (Exception ex)
            {
                return Task.FromResult(BuildErrorResponse(ex));
            }
        }

        /// <summary>
        /// Deploys the active DataModelDocument. It requires a database name on its DbInfo, an open
        /// project path and no unsaved changes, defaults the deployment name to the file's base
        /// name or "DataModel", and limits deployment to the selected view unless that view is
        /// blank or "Main". Deployments are created through
        /// ModelDeploymentSupport.CreateDeploymentsAndSaveCarFile, then a background deployment
        /// task is started.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> DeployDataModel(string deploymentName = null)
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (dataModel == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                if (dataModel is not DataModelDocument dataModelDocument)
                {
                    return BuildErrorResponse("Current document is not a DataModelDocument");
                }

                // Only a non-empty Database name is checked here; a missing DbInfo fails the same
                // way.
                if (string.IsNullOrEmpty(dataModelDocument.DbInfo?.Database))
                {
                    return BuildErrorResponse("Please select a database connection before deploying");
                }

                // Either IdeManager.Instance or its ProjectController may be null; the ?.
                // operators turn that into the "project must be open" error.
                var projectPath = IdeManager.Instance?.ProjectController?.CurrentProjectPath;
                if (string.IsNullOrEmpty(projectPath))
                {
                    return BuildErrorResponse("A project must be open to deploy data models");
                }

                // Unsaved changes stop the deployment with a request to save; this method does not
                // save the model itself.
                if (dataModelDocument.CheckIfDirty())
                {
                    return BuildErrorResponse("Please save the data model before deploying");
                }

                // Example: Name "Models\Sales.mdl" and no deploymentName give "Sales"; a Name with
                // no file part gives "DataModel".
                if (string.IsNullOrWhiteSpace(deploymentName))
                {
                    var fileName = Path.GetFileNameWithoutExtension(dataModelDocument.Name);
                    deploymentName = string.IsNullOrEmpty(fileName) ? "DataModel" : fileName;
                }

                var currentViewName = dataModelDocument.SelectedView;
                
                // null means no view filter. Only a named view other than "Main", in any case, is
                // sent as a one-item list.
                List<string> selectedViewNames = null;
                if (!string.IsNullOrEmpty(currentViewName) && 
                    !string.Equals(currentViewName, "Main", StringComparison.OrdinalIgnoreCase))
                {
                    selectedViewNames = new List<string> { currentViewName };
                }

                var deployments = await ModelDeploymentSupport.CreateDeploymentsAndSaveCarFile(
                    deploymentName: deploymentName,
                    model: dataModelDocument,
                    projectPath: projectPath,
                    views: selectedViewNames);

                // A null or empty result from deployment creation is an error, so no background
                // task is started without deployments.
                if (deployments == null || !deployments.Any())
                {
                    return BuildErrorResponse("Failed to create deployment packages");
                }

                // InvokeJobMonitoring is false, and StartTask is not awaited. The method returns
                // right after it, so success means the task was started, and the message lists the
                // names of the deployments created.
                var deploymentTask = new DataModelDeploymentBackgroundTask(
                    new DataModelDeploymentContext() { Deployments = deployments, Document = dataModelDocument})
                {
                    InvokeJobMonitoring = false
                };

                deploymentTask.StartTask();

                var deploymentNames = string.Join(", ", deployments.Select(d => d.Name));
                // The message shows currentViewName as stored, so it may be empty or "Main" even
                // though no view filter was applied.
                return BuildSuccessResponse(
                    $"Data model deployment started successfully. Deployment name: '{deploymentName}'. " +
                    $"View: '{currentViewName}'. " +
                    $"Created deployments: {deploymentNames}");
            }
            catch (VirtualModelDeploymentException vex)
            {
                // The two deployment-specific exception types get a "Deployment failed:" prefix
                // with only their message; any other exception goes to the general builder.
                return BuildErrorResponse($"Deployment failed: {vex.Message}");
            }
            catch (CPException cex)
            {
                return BuildErrorResponse($"Deployment failed: {cex.Message}");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Requires the active DataModelDocument, a diagram view and at least one entity whose
        /// ItemData is a DataModelItemDataDateDimension. It then awaits the diagram's
        /// FillDateDimension for the whole document and saves it. The date dimension found is used
        /// only as an existence check; the success text says population was initiated.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> PopulateDateDimension()
        {
            try
            {
                var dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                
                if (dataModel == null)
                {
                    return BuildErrorResponse("No active data model document found");
                }

                if (dataModel is not DataModelDocument dataModelDocument)
                {
                    return BuildErrorResponse("Current document is not a DataModelDocument");
                }

                var diagram = DataModelOperationHelper.GetDiagramView();
                if (diagram == null)
                {
                    return BuildErrorResponse("Could not access the diagram view");
                }

                // The first entity with date dimension data is taken; any others do not change the
                // outcome.
                var dateDimension = dataModelDocument.Entities
                    .Select(e => e.ItemData as DataModelItemDataDateDimension)
                    .FirstOrDefault(e => e != null);

                if (dateDimension == null)
                {
                    return BuildErrorResponse("No date dimension found in the model. Please create a date dimension first.");
                }

                await diagram.FillDateDimension(dataModelDocument);
                dataModelDocument.Save(dataModelDocument.Name);

                return BuildSuccessResponse("Date dimension population has been initiated successfully.");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        /// <summary>
        /// Follows the same deployment steps as the single-argument overload, but the model can
        /// come from dataModelPath instead of the active document. A loaded model is not
        /// type-checked; it is cast to DataModelDocument only when the deployment context is built,
        /// so a loaded file of another type throws InvalidCastException there and ends in the
        /// general catch.
        /// </summary>
        [McpTool(true)]
        public async Task<McpToolResponse> DeployDataModel(string deploymentName = null, string dataModelPath = null)
        {
            try
            {
                Selmerel.Transfer.DataModelDocumentBase dataModel;
                
                // If a path is provided, load the specified data model
                if (!string.IsNullOrWhiteSpace(dataModelPath))
                {
                    if (!File.Exists(dataModelPath))
                    {
                        return BuildErrorResponse($"Data model file not found at path: {dataModelPath}");
                    }

                    try
                    {
                        dataModel = DataModelOperationHelper.LoadDataModelDocument(dataModelPath);
                    }
                    catch (Exception ex)
                    {
                        return BuildErrorResponse($"Failed to load data model from path '{dataModelPath}': {ex.Message}");
                    }
                }
                else
                {
                    // Use the current document if no path is provided
                    dataModel = DataModelOperationHelper.GetCurrentDataModelDocument();
                    
                    if (dataModel == null)
                    {
                        return BuildErrorResponse("No active data model document found and no model path specified");
                    }

                    if (dataModel is not DataModelDocument dataModelDocument)
                    {
                        return BuildErrorResponse("Current document is not a DataModelDocument");
                    }
                    dataModel = dataModelDocument;
                }

                // For a loaded model this reads the DbInfo saved in the file; a null load result
                // fails at this point with an exception that the general catch reports.
                if (string.IsNullOrEmpty(dataModel.DbInfo?.Database))
                {
                    return BuildErrorResponse("Please select a database connection before deploying");
                }

                var projectPath = IdeManager.Instance?.ProjectController?.CurrentProjectPath;
                if (string.IsNullOrEmpty(projectPath))
                {
                    return BuildErrorResponse("A project must be open to deploy data models");
                }

                if (dataModel.CheckIfDirty())
                {
                    return BuildErrorResponse("Please save the data model before deploying");
                }

                if (string.IsNullOrWhiteSpace(deploymentName))
                {
                    var fileName = Path.GetFileNameWithoutExtension(dataModel.Name);
                    deploymentName = string.IsNullOrEmpty(fileName) ? "DataModel" : fileName;
                }

                var currentViewName = dataModel.SelectedView;
                
                List<string> selectedViewNames = null;
                if (!string.IsNullOrEmpty(currentViewName) && 
                    !string.Equals(currentViewName, "Main", StringComparison.OrdinalIgnoreCase))
                {
                    selectedViewNames = new List<string> { currentViewName };
                }

                var deployments = await ModelDeploymentSupport.CreateDeploymentsAndSaveCarFile(
                    deploymentName: deploymentName,
                    model: dataModel,
                    projectPath: projectPath,
                    views: selectedViewNames);

                if (deployments == null || !deployments.Any())
                {
                    return BuildErrorResponse("Failed to create deployment packages");
                }

                // The cast here is where a loaded non-DataModelDocument model fails.
                var deploymentTask = new DataModelDeploymentBackgroundTask(
                    new DataModelDeploymentContext() { Deployments = deployments, Document = (DataModelDocument)dataModel})
                {
                    InvokeJobMonitoring = false
                };

                deploymentTask.StartTask();

                var deploymentNames = string.Join(", ", deployments.Select(d => d.Name));
                return BuildSuccessResponse(
                    $"Data model deployment started successfully. Deployment name: '{deploymentName}'. " +
                    $"View: '{currentViewName}'. " +
                    $"Created deployments: {deploymentNames}");
            }
            catch (VirtualModelDeploymentException vex)
            {
                return BuildErrorResponse($"Deployment failed: {vex.Message}");
            }
            catch (CPException cex)
            {
                return BuildErrorResponse($"Deployment failed: {cex.Message}");
            }
            catch (Exception ex)
            {
                return BuildErrorResponse(ex);
            }
        }

        #region Helper Methods

        /// <summary>
        /// Sets a copied model's Description to a sentence naming the source file's base name and
        /// full path; source "Models\Sales.mdl" gives base name "Sales". Any earlier description is
        /// overwritten.
        /// </summary>
        private void SetModelDescription(DataModelDocument copiedModel, string sourceModelPath)
        {
            string nameWithoutExtension = Path.GetFileNameWithoutExtension(sourceModelPath);
            string defaultDescription = $"This is the copy of the source data model {nameWithoutExtension} and path is {sourceModelPath}";

            copiedModel.Description = defaultDescription;
        }

        /// <summary>
        /// Sets default descriptions for entities that don't already have them
        /// </summary>
        private void SetEntityDescriptions(DataModelDocument copiedModel)
        {
            var entities = copiedModel.Actions.Where(a => a.IsEntity);

            foreach (var entity in entities)
            {
                if (entity.ItemData is DataModelItemDataEntityTable entityData)
                {
                    // Only table entities are touched, and the entity's Name becomes its
                    // Definition only when Definition is null, empty or whitespace, so existing
                    // definitions stay.
                    if (string.IsNullOrWhiteSpace(entityData.Definition))
                    {
                        entityData.Definition = entityData.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Sets default descriptions for attributes that don't already have them
        /// </summary>
        private void SetAttributeDescriptions(DataModelDocument copiedModel)
        {
            var entities = copiedModel.Actions.Where(a => a.IsEntity);

            foreach (var entity in entities)
            {
                if (entity.ItemData is DataModelItemDataEntityTable entityData)
                {
                    // Entities with no layout or no field list are skipped. Each field with an
                    // empty description gets "Entity.Field", for example "Orders.CustomerId";
                    // described fields are left as they are.
                    if (entityData.DbLayout?.Fields != null)
                    {
                        // Get all fields from the layout
                        var fields = entityData.DbLayout.Fields.OfType<DbLayoutField>();

                        foreach (var field in fields)
                        {
                            if (string.IsNullOrWhiteSpace(field.Description))
                            {
                                field.Description = $"{entityData.Name}.{field.Name}";
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the same "MCP." removal and "_Sact" rewrite as BindDataModelToConnection, but
        /// trims after the replacements, so whitespace exposed by removing "MCP." is trimmed as
        /// well: "MCP. Sales" gives "Sales" here, but " Sales" with the trim-first order used
        /// there.
        /// </summary>
        private string NormalizeConnectionName(string name)
        {
            return name
                .Replace("MCP.", string.Empty, StringComparison.OrdinalIgnoreCase)
                .Replace("_Sact", ".Sact", StringComparison.OrdinalIgnoreCase)
                .Trim();
        }

        /// <summary>
        /// Turns the detector's map of entity name to candidate keys, each key an array of field
        /// names, into a list of objects with EntityName and PrimaryKeys, marking keys of more than
        /// one field as composite. Example: Orders with [["OrderId"], ["CustomerId", "OrderDate"]]
        /// gives two keys, the second composite. A null map throws in the foreach.
        /// </summary>
        private object FormatCandidateKeysForResponse(Dictionary<string, string[][]> candidateKeys)
        {
            var results = new List<object>();
            
            foreach (var entityResult in candidateKeys)
            {
                var entityPrimaryKeys = new
                {
                    EntityName = entityResult.Key,
                    PrimaryKeys = entityResult.Value.Select(fields => new
                    {
                        Fields = fields,
                        IsCompositeKey = fields.Length > 1
                    }).ToArray()
                };
                
                results.Add(entityPrimaryKeys);
            }
            
            return results;
        }

        /// <summary>
        /// Null input gives an empty array. Each relationship keeps the child and parent entity
        /// names and its field pairs, and adds IsCompositeKey for more than one field pair next to
        /// the detector's own IsCompositeForeignKey flag.
        /// </summary>
        private object FormatCandidateRelationshipsForResponse(ForeignKeyDetector.Relationship[] candidateRelationships)
        {
            return candidateRelationships?.Select(relationship => new
            {
                ChildEntity = relationship.ChildEntityName,
                ParentEntity = relationship.ParentEntityName,
                Fields = relationship.Fields.Select(field => new
                {
                    ChildFieldName = field.ChildFieldName,
                    ParentFieldName = field.ParentFieldName
                }).ToArray(),
                IsCompositeKey = relationship.Fields.Length > 1,
                IsCompositeForeignKey = relationship.IsCompositeForeignKey
            }).ToArray() ?? new object[0];
        }

        /// <summary>
        /// Takes each foreign key field in the transformed document that still has no description
        /// and finds the parent alias of the relationship using that field. It then searches the
        /// original model for a chain of parent aliases from the same entity to that alias, follows
        /// the chain to read the first parent element of its last step, and writes
        /// "Entity.AliasPath.ParentField" as the field's description. Any exception is swallowed,
        /// so descriptions set before a failure stay.
        /// </summary>
        private void MapForeignKeyFieldsFromOriginalModel(DataModelDocumentBase transformedDocument, DataModelDocument originalModelCopy)
        {
            try
            {
                var unmappedFields = new List<UnmappedField>();
                unmappedFields = GetUnmappedForeignKeyFields(transformedDocument);

                foreach (var unmappedField in unmappedFields)
                {
                    // Entities are matched by the same name in both documents; a field with no
                    // matching relationship in the transformed model keeps its empty description.
                    var targetAlias = FindTargetEntityForForeignKey(transformedDocument, unmappedField.EntityName, unmappedField.FieldName);


                    if (targetAlias != null)
                    {
                        var sourceActualKeyFieldName = FindParentAliasPathToAlias(originalModelCopy, unmappedField.EntityName, targetAlias);
                        if (sourceActualKeyFieldName != null)
                        {
                            var actualFieldName = GetActualFieldNameFromRelationship(
                                originalModelCopy, unmappedField.EntityName, targetAlias, sourceActualKeyFieldName);

                            if (actualFieldName != null)
                            {
                                var entityAction = transformedDocument.Actions.FirstOrDefault(a => a.Name == unmappedField.EntityName);
                                if (entityAction?.ItemData is DataModelItemDataEntityTable entityData)
                                {
                                    var field = entityData.DbLayout?.Fields?.OfType<DbLayoutField>()
                                                .FirstOrDefault(f => f.Name == unmappedField.FieldName);
                                    if (field != null)
                                    {
                                        // Example: entity Orders, alias path "Cust.Reg" and parent
                                        // field "RegionId" give "Orders.Cust.Reg.RegionId".
                                        field.Description = $"{unmappedField.EntityName}.{sourceActualKeyFieldName}.{actualFieldName}";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects entity and field name pairs for every table-entity field flagged IsForeignKey
        /// whose description is null, empty or whitespace; fields that already have a description
        /// count as mapped.
        /// </summary>
        private List<UnmappedField> GetUnmappedForeignKeyFields(DataModelDocumentBase transformedDocument)
        {
            var unmappedFields = new List<UnmappedField>();

            var transformedEntities = transformedDocument.Actions.Where(a => a.IsEntity);

            foreach (var entity in transformedEntities)
            {
                if (entity.ItemData is DataModelItemDataEntityTable entityData)
                {
                    var fields = entityData.DbLayout?.Fields?.OfType<DbLayoutField>();
                    if (fields != null)
                    {
                        foreach (var field in fields)
                        {
                            if (field.IsForeignKey && string.IsNullOrWhiteSpace(field.Description))
                            {
                                unmappedFields.Add(new UnmappedField
                                {
                                    EntityName = entity.Name,
                                    FieldName = field.Name,
                                });
                            }
                        }
                    }
                }
            }

            return unmappedFields;
        }

        /// <summary>
        /// Returns the ParentAlias of the first relationship whose child is entityName and whose
        /// elements include fieldName as a child element, or null. Names are compared with ==, so
        /// case matters here, unlike in the alias path search below.
        /// </summary>
        private string FindTargetEntityForForeignKey(DataModelDocumentBase document, string entityName, string fieldName)
        {
            var relationship = document.Relationships.Where(r => r.ChildActionName == entityName);

            foreach (var rel in relationship)
            {
                var hasField = rel.Elements.Any(e => e.ChildElement == fieldName);

                if (hasField)
                {
                    return rel.ParentAlias;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search up the parent relationships of the original model, starting at
        /// startEntityName. It returns the dot-joined parent aliases leading to a relationship
        /// whose ParentAlias equals targetAlias, or null. Example: Orders to Customer with alias
        /// "Cust" and Customer to Region with alias "Reg", searching for "Reg", gives "Cust.Reg";
        /// searching for "Cust" gives just "Cust".
        /// </summary>
        private string FindParentAliasPathToAlias(DataModelDocument originalModelCopy, string startEntityName,
                                                  string targetAlias, HashSet<string> visitedEntities = null)
        {
            visitedEntities ??= new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Add returns false for a repeat, which stops cycles. The set is shared across the
            // recursion and never cleared, so an entity already reached on a dead-end branch is
            // not searched again through another branch.
            if (!visitedEntities.Add(startEntityName))
            {
                return null;
            }

            foreach (var relationship in originalModelCopy.Relationships.Where(r => string.Equals(r.ChildActionName, startEntityName, StringComparison.OrdinalIgnoreCase)))
            {
                if (string.Equals(relationship.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase))
                {
                    return relationship.ParentAlias;
                }

                var deeperPath = FindParentAliasPathToAlias(originalModelCopy, relationship.ParentActionName, targetAlias, visitedEntities);
                if (deeperPath != null)
                {
                    return $"{relationship.ParentAlias}.{deeperPath}";
                }
            }
            return null;
        }

        /// <summary>
        /// Replays an alias path built by FindParentAliasPathToAlias. Each step takes the first
        /// relationship from the current entity whose ParentAlias is the next alias, then moves to
        /// that relationship's parent. At the last step, if the alias equals targetAlias, it
        /// returns the ParentElement of that relationship's first element; a missing step or a
        /// mismatch gives null. For "Cust.Reg" it walks Orders to Customer to Region.
        /// </summary>
        private string GetActualFieldNameFromRelationship(DataModelDocument originalModelCopy, string startEntityName,
                                                           string targetAlias, string parentAliasPath)
        {
            var aliasNames = parentAliasPath.Split('.');
            string currentEntity = startEntityName;

            for (int i = 0; i < aliasNames.Length; i++)
            {
                var expectedAlias = aliasNames[i];

                var relationship = originalModelCopy.Relationships.FirstOrDefault(r =>
                    string.Equals(r.ChildActionName, currentEntity, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(r.ParentAlias, expectedAlias, StringComparison.OrdinalIgnoreCase));

                if (relationship == null)
                {
                    return null;
                }

                if (i == aliasNames.Length - 1 && string.Equals(relationship.ParentAlias, targetAlias, StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first element is read, so a relationship over several fields
                    // contributes just its first parent field.
                    return relationship.Elements.FirstOrDefault()?.ParentElement;
                }

                currentEntity = relationship.ParentActionName;
            }

            return null;
        }
        #endregion Helper Methods
    }
}
