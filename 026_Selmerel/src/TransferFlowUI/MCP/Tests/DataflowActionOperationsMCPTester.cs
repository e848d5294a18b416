/*
 * Runs scripted dataflow-editing scenarios as MCP tools. Most tests go through RunDataflowTest. It
 * reads the calling test's McpTest attribute from the stack and uses it to open or create the
 * dataflow document. It then runs the test body against the shared DataflowActionOperations
 * instance, and through FlowMapOperation for field maps, and may compare the result with an oracle
 * file. Every outcome, exception included, comes back as an McpToolResponse. Inside a body, steps
 * refer to earlier actions by name, so their order matters.
 */
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.DataContracts;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.DataTransfer.ObjectManipulation;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.AI.MCP;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.MCP.Tests;

public class DataflowActionOperationsMCPTester : FlowDocumentOperationsBase, IMcpDataflowActionMCPTester
{
    /// <summary>
    /// Root folder for test assets. The oracle and existing-flow folders are fixed subfolders of
    /// it, and TestFileLookup takes its source and lookup files from a SourceFiles subfolder.
    /// </summary>
    private const string TestFlowBasePath = @"\\fileserver.example\share\general\testuser\AI\testerProject";
    private const string OracleBasePath = TestFlowBasePath + @"\Oracles";
    private const string ExistingFlowBasePath = TestFlowBasePath + @"\ExistingFlows";
    /// <summary>
    /// Spreadsheet used as the Excel source by most tests. Its columns are the field names the
    /// tests sort, filter, aggregate, route and map on (Workout, LifterOneRep, LifterTwoRep,
    /// LifterOneTotalWtForSet).
    /// </summary>
    private const string fileLocation = @"C:\Users\testuser\Documents\lifts.xlsx";
    
    public override string ServiceName => "DataflowTesterService";

    public override string Category => "DataflowTesting";
    
    /// <summary>
    /// One operations object reused by every test. Its calls identify actions by name only.
    /// </summary>
    private readonly DataflowActionOperations MCPDataflowInstance = new DataflowActionOperations();

    /// <summary>
    /// Returns the dataflow document a test runs against.
    /// </summary>
    public DataflowDocument GetOrCreateDocument(string? documentPath = null)
    {
        IDocumentWindowContentControl document = null;
        if (!string.IsNullOrEmpty(documentPath))
        {
            // Reuses an already open document whose FileName equals the path exactly, or else
            // creates and opens one from the path. Either way the document is activated.
            document = IdeManager.Instance.GetDocuments()
                           .FirstOrDefault(doc => doc.FileName == documentPath) ??
                       IdeManager.Instance.CreateFileDocumentAndOpen(documentPath);
            document.Activate();
        }
        else
        {
            // With no path, a new dataflow document is created that carries the current user.
            document = IdeManager.Instance.CreateNewFileDocument(nameof(DocumentWindowDataflowWpf), new DataflowDocument() { UserInfo = UserInfo.CurrentUser });
        }
        
        // If the matched document is not a DocumentWindowDataflowWpf, this cast throws, and
        // RunDataflowTest turns that into an error response.
        return ((DocumentWindowDataflowWpf)document).DataflowDocument;
    }

    /// <summary>
    /// Builds Excel source, then a sort on Workout, a filter keeping Workout = 'Bench' and a
    /// delimited file destination, and then removes an action. Each step names the action it
    /// follows.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("SimpleFlow.df")]
    public Task<McpToolResponse> TestCreateSimpleFlow()
    {
        return RunDataflowTest(
            async () =>
            {
                await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
                await MCPDataflowInstance.InsertSortActionAfter("ExcelSource", [new SortKey("Workout", SortOrder.Ascending)]);
                await MCPDataflowInstance.InsertFilterActionAfter("Sort", "Workout = 'Bench'");
                await MCPDataflowInstance.AddDestinationFileActionToDataflow(
                    "DelimitedDest",
                    previousActionLayoutTreePath: "Filter",
                    destinationFilePath: @"C:\Users\testuser\Documents\lifts.csv");
                await MCPDataflowInstance.RemoveActionFromDataflow("Filter1");
            });
    }

    /// <summary>
    /// Does not go through RunDataflowTest, so no document is chosen and no oracle comparison runs.
    /// It removes the Sort and Filter actions and reports success unless a call throws.
    /// </summary>
    [McpTool(readOnly: true)]
    public Task<McpToolResponse> TestRemoveActionsFromFlow()
    {
        try
        {
            MCPDataflowInstance.RemoveActionFromDataflow("Sort");
            MCPDataflowInstance.RemoveActionFromDataflow("Filter");
            
            return Task.FromResult(BuildSuccessResponse(new {message = "Test completed successfully."}));
        }
        catch(Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }
    
    /// <summary>
    /// Compares the document against the oracle file at the given path with
    /// DataflowStructureValidator.
    /// </summary>
    private DataflowValidationResult ValidateDataflowStructure(DataflowDocument document, string oraclePath)
    {
        var validator = new DataflowStructureValidator(document);
        return validator.Validate(oraclePath);
    }
    
    /// <summary>
    /// The harness shared by the attributed tests. It always returns a response and never lets an
    /// exception escape.
    /// </summary>
    private async Task<McpToolResponse> RunDataflowTest(Func<Task> testAction)
    {
        try
        {
            // Get test attribute from calling method
            var testAttr = new StackTrace().GetFrames()
                .Select(frame => frame?.GetMethod())
                .FirstOrDefault(method => method?.GetCustomAttribute<McpTestAttribute>() != null)
                ?.GetCustomAttribute<McpTestAttribute>();

            // A named starting file is joined to the existing-flows folder. For example, a
            // starting file name of Route.df gives Route.df inside that folder. Without one,
            // documentPath stays null and GetOrCreateDocument creates a new document.
            string? documentPath = testAttr?.StartingDataflowFileName is not null
                ? Path.Combine(ExistingFlowBasePath, testAttr.StartingDataflowFileName)
                : null;

            // The document is fixed before the body runs, and this same instance is validated
            // afterwards.
            var currentDocument = GetOrCreateDocument(documentPath);
            await testAction();

            // Validation runs only when the attribute names an oracle file. Tests without McpTest,
            // such as TestFileLookup, pass whenever their body completes.
            if (testAttr?.DataflowOracleFileName != null)
            {
                string oraclePath = Path.Combine(OracleBasePath, testAttr.DataflowOracleFileName);
                var validationResult = ValidateDataflowStructure(currentDocument, oraclePath);

                if (!validationResult.IsValid)
                {
                    // All validation messages are joined into one exception message, one per line.
                    return BuildErrorResponse(new Exception(string.Join("\n", validationResult.ValidationMessages)));
                }
            }

            return BuildSuccessResponse(new { message = "Test completed and validated successfully." });
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
    
    /// <summary>
    /// Adds an Excel source followed by a Route action, then gives the route two conditions on
    /// LifterTwoRep split at 10.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("Route.df")]
    public Task<McpToolResponse> TestRoute()
    {
        return RunDataflowTest(async () =>
            {
                await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
                await MCPDataflowInstance.InsertActionAfterInFlow("Route", "ExcelSource");

                // Each condition's Description becomes the name of a route output. The later paths
                // Route.HighReps and Route.LowReps depend on these exact descriptions.
                await MCPDataflowInstance.ModifyRouteAction("Route", new RouteConfiguration()
                {
                    Conditions =
                    [
                        new()
                        {
                            ExpressionText = "LifterTwoRep >= 10",
                            Description = "HighReps",
                        },
                        new()
                        {
                            ExpressionText = "LifterTwoRep < 10",
                            Description = "LowReps",
                        }
                    ]
                });
                // A passthrough is inserted after each route output, so both branches end in an
                // action.
                await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "Route.HighReps");
                await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "Route.LowReps");
            });
    }

    /// <summary>
    /// Sorts the Excel source by Workout ascending, then by LifterOneTotalWtForSet descending. The
    /// key order sets sort priority.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("Sort.df")]
    public Task<McpToolResponse> TestSort()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
            await MCPDataflowInstance.InsertSortActionAfter("ExcelSource", [new("Workout", SortOrder.Ascending), new("LifterOneTotalWtForSet", SortOrder.Descending)]);
        });
    }

    /// <summary>
    /// Inserts an Aggregate after the Excel source. It groups by Workout, sums
    /// LifterOneTotalWtForSet and averages LifterTwoRep, and its output is sorted ascending.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("Aggregate.df")]
    public Task<McpToolResponse> TestAggregate()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
            await MCPDataflowInstance.InsertActionAfterInFlow("Aggregate", "ExcelSource");
            await MCPDataflowInstance.ModifyAggregateAction("Aggregate", new AggregateConfig()
            {
                Fields =
                [
                    new()
                    {
                        Name = "Workout",
                        DataType = DataType.String,
                        Function = AggregateMapFunctionType.GroupBy,
                    },
                    new()
                    {
                        Name = "LifterOneTotalWtForSet",
                        DataType = DataType.Real,
                        Function = AggregateMapFunctionType.Sum
                    },
                    new()
                    {
                        Name = "LifterTwoRep",
                        DataType = DataType.Integer,
                        Function = AggregateMapFunctionType.Average
                    },
                ],
                SortType = Selmerel.Transfer.Dataflow.AggregateSortType.Ascending
            });
        });
    }

    /// <summary>
    /// Adds a passthrough with a new EffortLevel field. A separate ListLookup turns LifterOneRep
    /// values into effort labels, and field maps wire the lookup between source and passthrough.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("ListLookup.df")]
    public Task<McpToolResponse> TestLookup()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
            await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "ExcelSource");
            // The EffortLevel field must exist before a map can target Passthru.EffortLevel.
            await MCPDataflowInstance.AddFieldToAction("Passthru", "EffortLevel", DataType.String);

            // The lookup is added to the document without being inserted into the flow, so the two
            // maps are its only connections.
            await MCPDataflowInstance.AddActionToFlowDocument("ListLookup", "ListLookup");
            // Six entries map the rep counts 5 through 10, given as strings, to labels. For
            // example, an input of 8 yields Great.
            await MCPDataflowInstance.ModifyListLookupAction(
                "ListLookup",
                [
                    new()
                    {
                        InputValue = "5",
                        OutputValue = "OK"
                    },
                    new()
                    {
                        InputValue = "6",
                        OutputValue = "Better"
                    },
                    new()
                    {
                        InputValue = "7",
                        OutputValue = "Good"
                    },
                    new()
                    {
                        InputValue = "8",
                        OutputValue = "Great"
                    },
                    new()
                    {
                        InputValue = "9",
                        OutputValue = "Fantastic"
                    },
                    new()
                    {
                        InputValue = "10",
                        OutputValue = "Fire!"
                    }
                ]);

            // The first map feeds the source column into the lookup's Value. The second sends the
            // lookup's Value to the passthrough field.
            var mapOperation = new FlowMapOperation();
            await mapOperation.AddMapToFlow("ExcelSource.LifterOneRep", "ListLookup.Value");
            await mapOperation.AddMapToFlow("ListLookup.Value", "Passthru.EffortLevel");
        });
    }

    /// <summary>
    /// Adds three fields to a passthrough, then applies meta transforms in two calls: the first on
    /// the inbound side, the second on the outbound side.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("MetaTransforms.df")]
    public Task<McpToolResponse> TestMetaTransforms()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
            await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "ExcelSource");

            await MCPDataflowInstance.AddFieldToAction("Passthru", "Workout", DataType.String);
            await MCPDataflowInstance.AddFieldToAction("Passthru", "LifterOneTotalWtForSet", DataType.Real);
            await MCPDataflowInstance.AddFieldToAction("Passthru", "LifterTwoRep", DataType.Integer);

            // Inbound: hides Workout and inserts LifterOneTotalWtForSet at the beginning.
            await MCPDataflowInstance.ModifyMetaTransforms("Passthru",
            [
                new()
                {
                    TransformationType = MetaObjectTransformType.Hide,
                    NodePath = "Workout",
                    IsInbound = true
                },
                new()
                {
                    TransformationType = MetaObjectTransformType.InsertInBeginning,
                    NodePath = "LifterOneTotalWtForSet",
                    IsInbound = true
                },
            ]);

            // Outbound: inserts LifterTwoRep at the end and masks Workout.
            await MCPDataflowInstance.ModifyMetaTransforms("Passthru",
            [
                new()
                {
                    TransformationType = MetaObjectTransformType.InsertInEnd,
                    NodePath = "LifterTwoRep",
                    IsInbound = false
                },
                new()
                {
                    TransformationType = MetaObjectTransformType.MaskField,
                    NodePath = "Workout",
                    IsInbound = false
                }
            ]);
        });
    }

    /// <summary>
    /// Has no McpTest, so it runs on a newly created document with no oracle check. It joins a
    /// loans spreadsheet to a delimited tax file on LoanId to fill a PropertyTax field.
    /// </summary>
    [McpTool(readOnly: true)]
    public Task<McpToolResponse> TestFileLookup()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: TestFlowBasePath + @"\SourceFiles\Loans.xls");
            await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "ExcelSource");
            await MCPDataflowInstance.AddFieldToAction("Passthru", "PropertyTax", DataType.Real);

            await MCPDataflowInstance.AddActionToFlowDocument("FileLookup", "FileLookup");
            // Sets lookup properties by path. The values mix strings and a boolean, so they go in
            // as objects.
            await MCPDataflowInstance.ModifyAction(
                "FileLookup",
                new[]
                {
                    new PropertyModification
                    {
                        PropertyPath = "FilePath",
                        Value = TestFlowBasePath + @"\SourceFiles\Tax.csv",
                    },
                    new PropertyModification
                    {
                        PropertyPath = "LookupFileType",
                        Value = "Delimited",
                    },
                    new PropertyModification
                    {
                        PropertyPath = "FirstRowContainsHeader",
                        Value = true,
                    }
                });

            // LoanId from the source is the lookup key. The PropertyTax found in the file is
            // mapped into the passthrough's new field.
            var mapOperation = new FlowMapOperation();
            await mapOperation.AddMapToFlow("ExcelSource.LoanId", "FileLookup.LoanId");
            await mapOperation.AddMapToFlow("FileLookup.PropertyTax", "Passthru.PropertyTax");
        });
    }

    /// <summary>
    /// Adds a data-quality action after the source and fills in two rules by indexed property
    /// paths, then adds a passthrough after it.
    /// </summary>
    [McpTool(readOnly: true)]
    [McpTest("DataQualityRule.df")]
    public Task<McpToolResponse> TestDataQualityRule()
    {
        return RunDataflowTest(async () =>
        {
            await MCPDataflowInstance.AddSourceActionToDataflow("ExcelSource", sourceFilePath: fileLocation);
            await MCPDataflowInstance.InsertActionAfterInFlow("DataQualityRule", "ExcelSource");

            // Rule 0 requires LifterTwoRep > 0 and is an error, because IsWarning is false.
            await MCPDataflowInstance.ModifyAction(
                "DataQualityRules",
                new[]
                {
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].FieldName",
                        Value = "LifterTwoRep"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].ExpressionText",
                        Value = "LifterTwoRep > 0"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].Description",
                        Value = "Reps must be positive"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].ErrorMessage",
                        Value = "Reps cannot be zero or negative"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].IsActive",
                        Value = true
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[0].IsWarning",
                        Value = false
                    }
                });
            
            // Rule 1 requires LifterOneTotalWtForSet >= 0 and is only a warning, because IsWarning
            // is true.
            await MCPDataflowInstance.ModifyAction(
                "DataQualityRules",
                new[]
                {
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].FieldName",
                        Value = "LifterOneTotalWtForSet"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].ExpressionText",
                        Value = "LifterOneTotalWtForSet >= 0"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].Description",
                        Value = "Weight must be non-negative"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].ErrorMessage",
                        Value = "Weight cannot be negative"
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].IsActive",
                        Value = true
                    },
                    new PropertyModification
                    {
                        PropertyPath = "RulesList[1].IsWarning",
                        Value = true
                    }
                });
            
            await MCPDataflowInstance.InsertActionAfterInFlow("Passthru2", "DataQualityRules");
        });
    }
}
