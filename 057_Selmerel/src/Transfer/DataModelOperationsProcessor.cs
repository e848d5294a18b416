/*
 * Runs one of three data-model actions as a background task and saves the resulting model to the
 * output path: reverse engineering from a database, a union of two models, or consolidation.
 * OnInitialize must run first, because it replaces the context's model with a working document and
 * builds the synchronizer around the context and the shared transaction. StartTask either runs the
 * synchronizer, whose progress events lead to RaiseProgressEvent and then WriteResults on the
 * final event, or calls WriteResults directly. WriteResults stops early once termination or
 * cancellation has been requested, and WriteOutput stamps and saves whichever document it gets.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    class DataModelOperationsProcessor : BackgroundTaskImpBase
    {
        /// <summary>
        /// Holds the action, the input and working model, the database info and the output path;
        /// one constructor takes it from the workflow item and the other deserializes it from the
        /// task's XML.
        /// </summary>
        private readonly DataModelOperationsContext _reContext;
        private DataModelSynchronizer _synchronizer;
        /// <summary>
        /// This transaction is shared by the synchronizer and the consolidation builder, while a
        /// union creates its own.
        /// </summary>
        private readonly FlowDocumentTransaction Txn = new("Transaction");

        public DataModelOperationsProcessor(IFlowRuntimeContext context, WorkflowItemDataDataModelOperations itemData)
            : base(context, itemData.Name)
        {
            _reContext = itemData.DataModelOperationsContext;
        }
        public DataModelOperationsProcessor(IFlowRuntimeContext context, WorkflowItemDataRunBackgroundTask task)
            : base(context, task.Name)
        {
            _reContext = XmlConverter.XmlToClassObject<DataModelOperationsContext>(task.TaskInfo);
        }

        /// <summary>
        /// Reverse engineering starts from a new document that carries only the database info,
        /// while union and consolidation work on the result of CloneWithXmlSerialization of the
        /// incoming model; any other action throws ArgumentOutOfRangeException.
        /// </summary>
        private DataModelDocument GetModel()
        {
            return _reContext.Action switch
            {
                DataModelAction.ReverseEngineer => new DataModelDocument { DbInfo = _reContext.DbInfo },
                DataModelAction.UnionOfDataModels => XmlConverter.CloneWithXmlSerialization(_reContext.DataModel, false),
                DataModelAction.DataModelConsolidation => XmlConverter.CloneWithXmlSerialization(_reContext.DataModel, false),
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        private bool AutoLayoutOnNextLoad { get; set; }
        private DataModelDocument DataModel => _reContext.DataModel;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _reContext.Initialize(Context);
            _reContext.DataModel = GetModel();
            _synchronizer = new DataModelSynchronizer(_reContext, Txn);
            // Auto layout is set for consolidation or when the working model has zero actions; a
            // null model makes the lifted comparison false, so the flag stays off.
            AutoLayoutOnNextLoad = _reContext.Action == DataModelAction.DataModelConsolidation || _reContext.DataModel?.Actions.Count == 0;
        }

        public override void StartTask()
        {
            try
            {
                if (_reContext.Action == DataModelAction.ReverseEngineer)
                {
                    // The handler routes every synchronizer message into RaiseProgressEvent, which
                    // also writes the results when an event reports completion.
                    _synchronizer.Progress += (_, args) => { RaiseProgressEvent(args); };
                    _synchronizer.StartTask();
                    _synchronizer.NotifyObservers();
                }
                else
                {
                    WriteResults();
                }

                RaiseCompleted();
            }
            catch (Exception e)
            {
                const string errorMsg = "Error processing data model operations.";
                var errorTrace = new TraceItem { Message = errorMsg, ErrorInfo = new ErrorInfo(e) };

                Context?.AddTrace(errorTrace);

                // The failure is traced and then rethrown with its stack intact, so RaiseCompleted
                // is reached only on success.
                throw;
            }
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();

            // Cancelling sets the synchronizer state that WriteResults checks, so a terminated run
            // never saves output.
            _synchronizer.Cancel();
        }

        private void RaiseProgressEvent(ProgressEventArgs args)
        {
            // The stored exception is attached only to an error-severity message and then cleared,
            // so later messages don't repeat it.
            if (_synchronizer.LastException != null && args.Severity == TraceSeverity.Error)
            {
                Context?.AddTrace(new TraceItem()
                {
                    Message = args.Message,
                    ErrorInfo = new ErrorInfo(_synchronizer.LastException),
                    Severity = args.Severity,
                });
                _synchronizer.LastException = null;
            }
            else
                Context?.AddTrace(args.Message, args.Severity);

            // Only the event that marks the process completed goes on to write results.
            if (!args.ProcessCompleted)
                return;

            try
            {
                WriteResults();
            }
            catch (Exception e)
            {
                const string errorMsg = "Error writing results.";
                var errorTrace = new TraceItem { Message = errorMsg, ErrorInfo = new ErrorInfo(e) };

                Context?.AddTrace(errorTrace);
                // This runs inside the synchronizer's event callback, so the error is reported
                // through RaiseUnhandledException instead of being thrown.
                RaiseUnhandledException(e);
            }
        }

        private void WriteResults()
        {
            if (IsTerminating || _synchronizer.CancelRequested)
            {
                return;
            }

            switch (_reContext.Action)
            {
                case DataModelAction.ReverseEngineer:
                    // Copies the context's database info back onto the reverse-engineered model
                    // before it is saved.
                    DataModel.DbInfo = _reContext.DbInfo;
                    WriteOutput(DataModel);
                    break;
                case DataModelAction.UnionOfDataModels:
                {
                    // The second model is loaded from the union path, and the union result, not
                    // the working model, is what gets saved.
                    var dataModelForUnion = _reContext.LoadDataModel(_reContext.UnionFromDataModelFilePath.UncPath, Context);
                    var txn = new FlowDocumentTransaction("Union");
                    var processor = new DataModelUnionProcessor(DataModel, dataModelForUnion, txn);
                    var union = (DataModelDocument)processor.Union();

                    processor.NotifyObservers();
                    WriteOutput(union, txn);
                    break;
                }
                case DataModelAction.DataModelConsolidation:
                {
                    // Consolidation changes the working model in place through the shared
                    // transaction, and that same model is saved afterwards.
                    var consolidationBuilder = new ConsolidationDataModelBuilder(DataModel, _reContext, Txn);
                    consolidationBuilder.Consolidate();
                    consolidationBuilder.NotifyObservers();

                    WriteOutput(DataModel);
                    break;
                }
                default:
                    return;
            }
        }

        private void WriteOutput(DataModelDocument document, FlowDocumentTransaction txn = null)
        {
            Context.AddTrace($"Writing output data model to {_reContext.OutputDataModelFilePath.UncPath}. ");

            // The output path becomes the document's name, and a new GUID is assigned on every
            // save, so each written model gets a fresh identity.
            document.Name = _reContext.OutputDataModelFilePath.UncPath;
            document.AutoLayoutOnNextLoad = AutoLayoutOnNextLoad;
            document.UniqueId = Guid.NewGuid();
            document.Save(_reContext.OutputDataModelFilePath.UncPath);

            Context.AddFilePathTrace(_reContext.OutputDataModelFilePath.UncPath, "Output Data Model");
        }
    }
}
