/*
 * Verifies a flow document by running its actions' own Verify methods with this object as the
 * shared context, and collects errors and messages through the base verifier. The context exposes
 * the document, its functions and its named connections. VerifyActions runs fixed steps in order:
 * local file paths, context and singleton actions, transformations in parallel, subflows, the
 * remaining actions in parallel, and workflow decisions. Verify checks that the document has
 * objects, then checks dynamic-layout and conditional-map rules. Create picks the concrete
 * verifier from the document's runtime type.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using DataflowItemDataSharedRestApiConnection = Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Abstract base: subclasses supply Verify overrides, subflow checks and the set of verifiable
    /// actions, while actions call back into this object as their flow context.
    /// </summary>
    public abstract class FlowDocumentVerifier : DocumentVerifier, IFlowContext

    {
        /// <summary>
        /// Set only through the Host init accessor; when it is null, the host comes from the job.
        /// </summary>
        private IServerComponentHost  _host;
        public Job Job;
        public bool IsRealTime;
        public bool IsPushdown { get; set; }

        /// <summary>
        /// VerifyDbItems starts as true, so database items are checked unless a caller turns this
        /// off after construction.
        /// </summary>
        protected FlowDocumentVerifier(FlowDocumentContext context, Job job = null, CancellationTokenSource cancellationTokenSource = null) : base(cancellationTokenSource)
        {
            Job = job;
            DocumentContext = context;
            VerifyDbItems   = true;
        }

        public FlowDocument Document => DocumentContext.Document;

        /// <summary>
        /// Resolved as in the designer, against the variables of the document.
        /// </summary>
        public string ResolveParameters(string paramString)
        {
            // A new DesignerContext is built on each call around the same document context, so no
            // state is kept between calls.
            return new DesignerContext { DocumentContext = DocumentContext }.ResolveParameters(paramString);
        }

        public bool VerifyDbItems { get; set; }

        public IServerComponentHost Host
        {
            // The explicit host wins; otherwise the job's host is used, and the result is null
            // when neither is present.
            get => _host ?? Job?.Host;
            init => _host = value;
        }


        public IFunctionList Functions => DocumentContext.Functions;

        public IDictionary<string, DataFlowItemErpSharedConnection> ErpConnections => DocumentContext.ErpConnections;

        public IDictionary<string, DataflowItemDataSharedConnection> DbConnections =>  DocumentContext.DbConnections;

        public IDictionary<string, DataFlowItemNoSqlSharedConnection> NoSqlConnections =>  DocumentContext.NoSqlConnections;

        public IDictionary<string, DataflowItemDataSharedRestApiConnection> RestApiSharedConnections => DocumentContext.RestApiConnections;

        /// <summary>
        /// This property reads the document context's FileConnections dictionary.
        /// </summary>
        public IDictionary<string, DataflowItemDataSharedWebConnection> WebConnections => DocumentContext.FileConnections;

        public FlowDocumentContext DocumentContext { get; set; }

        private VerificationMessageList Get(string action)
        {
            if (!Messages.ContainsKey(action)) Messages.TryAdd(action, new VerificationMessageList());

            return Messages[action];
        }

        public void VerifyParameteredString(string action, string str, string parameterName = null)
        {
            // Null, empty or whitespace-only strings are skipped and produce no messages.
            if (string.IsNullOrWhiteSpace(str)) return;

            // The trace writer is TraceWriter.Null, so parameter checking writes no trace output.
            var    paramCtx   =
                new ParameterContext {Interpreter = Document.Interpreter, TraceWriter = TraceWriter.Null};
            var    paramInfo  = new ParameterInfo {ActionName = action, ParameterStr = str, ParameterName = parameterName};
            // The ParameterVerifier gets this verifier, so its findings go into this verifier's
            // message list under the given action name.
            var    paramVerif = new ParameterVerifier(paramCtx, this);

            paramVerif.Verify(paramInfo);
        }

        internal void VerifyFilePathsLocalAccess()
        {
            var localAccessVerifier = new LocalAccessVerifier(this);
            localAccessVerifier.VerifyLocalPaths(Document.Actions);
        }

        internal void VerifyContext()
        {
            // The collection is copied to an array before the loop, so the loop works on a fixed
            // snapshot.
            var parameters = Document.ContextParameterOrSingletonActions.ToArray();

            foreach (var item in parameters)
            {
                item.Verify(item.Name, this);
            }
        }
        
        internal void VerifySingleton()
        {
            foreach (var item in Document.SingletonActions)
            {
                item.Verify(item.Name, this);
            }
        }

        /// <summary>
        /// The steps run one after another. Context and singleton actions run in VerifyContext, so
        /// the later VerifyActions(true) skips them. Transformations are excluded by
        /// GetVerifiableActions, so each is verified only in its own step.
        /// </summary>
        public void VerifyActions()
        {
            VerifyFilePathsLocalAccess();
            VerifyContext();
            VerifyTransformations();
            VerifySubflows();
            // With true, context-parameter and singleton actions are left out because
            // VerifyContext has already covered them.
            VerifyActions(true);

            // Decision actions are checked only when the document is a workflow document.
            if (DocumentContext.Document is WorkflowDocumentBase)
            {
                VerifyWorkflowDecisions();
            }
        }

        protected virtual void VerifySubflows()
        {
        }

        private void VerifyTransformations()
        {
            var transformations = Document.Actions.Where(
                item => item.TemplateType == FlowActionTemplateType.SingleTransformation ||
                        item.TemplateType == FlowActionTemplateType.SetTransformation);

            try
            {
                // Runs with the base ParallelOptions, so verification can run concurrently across
                // transformations. Failures from individual actions end the step silently, and so
                // does cancellation.
                Parallel.ForEach(transformations, ParallelOptions, item => item.Verify(item.Name, this));
            }
            catch (AggregateException)
            {
                // Just return; catches are done in each action.
                return;
            }
            catch (OperationCanceledException)
            {
                return;
            }
        }

        private void VerifyWorkflowDecisions()
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                if (action.TemplateType == FlowActionTemplateType.WorkflowAction &&
                    action.ItemData is WorkflowItemDataDecision)
                {
                    action.Verify(action.Name, this);
                }
            }
        }

        public bool IsScoped(string actionName)
        {
            return Document.IsScopedAction(actionName);
        }

        protected virtual IEnumerable<FlowDocumentItemAction> GetVerifiableActions(bool flowActionsOnly)
        {
            foreach (FlowDocumentItemAction action in Document.Actions)
            {
                // Transformations and single processors are never yielded. Transformations have
                // their own parallel step in VerifyActions.
                if (action.TemplateType == FlowActionTemplateType.SingleTransformation ||
                    action.TemplateType == FlowActionTemplateType.SetTransformation || action.IsSingleProcessor)
                    continue;

                // When flowActionsOnly is false, context-parameter and singleton actions are
                // included.
                if (flowActionsOnly && action.IsContextParameterOrSingleton) continue;

                if (!action.IsSingleProcessor) yield return action;
            }
        }

        internal void VerifyActions(bool flowActionsOnly)
        {
            // Now, verify actions.
            try
            {
                // Uses the same ParallelOptions as the transformation step. Only an
                // AggregateException is swallowed, so the step simply ends when actions fail.
                Parallel.ForEach(GetVerifiableActions(flowActionsOnly), ParallelOptions, VerifyAction);
            }
            catch (AggregateException)
            {
            }
        }

        protected void VerifyAction(string actionName)
        {
            // Looks the action up by name in the document's action collection.
            VerifyAction(Document.Actions[actionName]);
        }

        private void VerifyAction(FlowDocumentItemAction action)
        {
            action.Verify(action.Name, this);
        }

        public virtual void Verify(string actionName = null)
        {
            // A data model document is verified against its current view, while other documents
            // are verified against all of their actions.
            var doc = Document as DataModelDocument;

            var actions =
                doc == null
                    ? Document.Actions : doc.Actions.Where(x => x.TemplateType != FlowActionTemplateType.Annotation);

            var fileName    = doc != null ? doc.CurrentView?.ViewName : FilePath.GetFileNameWithoutExtension(Document.Name);
            // For a data model, the count includes only non-annotation actions whose names are in
            // the current view. For example, a view listing three names, one of which is an
            // annotation, gives 2. With no current view the count is 0.
            var actionCount = doc != null ? actions.Count(x => doc?.CurrentView != null && doc.CurrentView.ActionNames.Contains(x.Name)) : Document.Actions.Count;;        

            // An empty document or view gets a single NoObjects error under the view or file name,
            // and the dynamic-layout checks are skipped.
            if (actionCount == 0)
            {
                AddError(fileName, Localization.Localizable.Strings.NoObjects);
                return;
            }
           
            VerifyDynamicLayouts();
        }

        private void VerifyDynamicLayouts()
        {
            // Without any maps, no layout rule can apply, so the whole check ends here.
            if (Document.Maps.Count <= 0)
            {
                return;
            }

            // Each action whose item data is a dynamic layout must have at least one outgoing
            // dynamic map. Every outgoing conditional map from it must have a start condition.
            ActionsWithDynamicLayout().ForEach(flowDocumentItemAction =>
            {
                EnsureConditionalGuideMapHasConditionPairForConditionalSourceMaps(flowDocumentItemAction);
                EnsureConditionalGuideMapHasStartConditionForConditionalSourceMaps(flowDocumentItemAction);
            });

            // The local function is declared after its use. It is re-evaluated on each call
            // because the query is lazy.
            IEnumerable<FlowDocumentItemAction> ActionsWithDynamicLayout() => Document.Actions.Where(item =>
                item.ItemData is ISupportsDynamicLayout dataItem && dataItem.IsDynamicLayout);

            // This pass covers every action, not only dynamic layouts. It checks the guide-map
            // rule and type-checks the conditions of conditional maps that start at the action.
            Document.Actions.ForEach(action =>
            {
                var flowItemData = action.ItemData;
                EnsureGuideMapHasDynamicLayout();

                // A fresh design-time interpreter is created per action, even when the action has
                // no conditional maps.
                var interpreter = DynamicLayoutProcessorImp.CreateDesignTimeInterpreter();

                foreach (var conditionalMap in Document.Maps.Where(IsConditionalMapOfSource))
                {
                    VerifyConditionalMap(conditionalMap, interpreter, flowItemData);
                }
                void EnsureGuideMapHasDynamicLayout()
                {
                    // A guide map starting at this action is allowed only when the action's item
                    // data reports a dynamic layout. Otherwise a message is added under the
                    // document name.
                    if (!Document.Maps.Any(map => map.TopStartNode == flowItemData.Name
                                                  && map.HasDynamicMap
                                                  && map.DynamicMapProperties.DynamicMapType ==
                                                  DynamicMapType.Guide))
                        return;

                    if (!(flowItemData is ISupportsDynamicLayout isDynamicLayout && isDynamicLayout.IsDynamicLayout))
                    {
                        AddMessage(Document.Name,
                                   string.Format(
                                       Selmerel.Localization.Localizable.Messages
                                             .GuideMapIsAllowedOnlyWIthADynamicLayout.Text, flowItemData.Name));
                    }
                }


                bool IsConditionalMapOfSource(FlowDocumentItemMap map)
                {
                    return map.TopStartNode == flowItemData.Name && map.HasDynamicMap &&
                           map.DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional;
                }
            }
            );
        }


        void EnsureConditionalGuideMapHasStartConditionForConditionalSourceMaps(
            FlowDocumentItemAction flowDocumentItemAction)
        {
            // These rules are reported with AddMessage under the document name, not with AddError
            // under the action.
            if (Document.Maps.GetAllOutgoingForAction(flowDocumentItemAction.Name, true)
                        .Any(map => map.HasDynamicMap &&
                                    map.DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional
                                    && string.IsNullOrWhiteSpace(map.DynamicMapProperties.StartConditionExpression)))
            {
                AddMessage(Document.Name,
                           string.Format(
                               Selmerel.Localization.Localizable.Messages
                                     .ConditionalMapMustHaveStartConditionWhenSourceIsDynamic.Text,
                               flowDocumentItemAction.Name));
            }

        }

        void EnsureConditionalGuideMapHasConditionPairForConditionalSourceMaps(
            FlowDocumentItemAction flowDocumentItemAction)
        {
            if (!Document.Maps.GetAllOutgoingForAction(flowDocumentItemAction.Name, true)
                         .Any(map => map.HasDynamicMap))
            {
                AddMessage(Document.Name,
                           string.Format(
                               Selmerel.Localization.Localizable.Messages.DynamicLayoutMustHaveAtleastOneGuideMap.Text,
                               flowDocumentItemAction.Name));
            }
        }

        /// <summary>
        /// The start condition and the end condition are type-checked separately, so one map can
        /// produce two messages.
        /// </summary>
        void VerifyConditionalMap(FlowDocumentItemMap conditionalMap, NetInterpreter interpreter, INamed source)
        {
            VerifyConditionForConditionalMaps(conditionalMap, interpreter, source);
            VerifyEndConditionForConditionalMaps(conditionalMap, interpreter, source);
        }

        void VerifyConditionForConditionalMaps(FlowDocumentItemMap conditionalMap, NetInterpreter interpreter,
                                               INamed source)
        {
            VerifyConditionExpression(conditionalMap.DynamicMapProperties.StartConditionExpression,
                                      Selmerel.Localization.Localizable.Messages.StartConditionInTheTemplateMapHasErrors
                                            .Text, conditionalMap, interpreter, source);
        }

        void VerifyEndConditionForConditionalMaps(FlowDocumentItemMap conditionalMap, NetInterpreter interpreter,
                                                  INamed source)
        {
            VerifyConditionExpression(conditionalMap.DynamicMapProperties.EndConditionExpression,
                                      Selmerel.Localization.Localizable.Messages.EndConditionInTheTemplateMapHasErrors
                                            .Text, conditionalMap, interpreter, source);
        }

        void VerifyConditionExpression(string conditionExpression, string message,
                                       FlowDocumentItemMap conditionalMap, NetInterpreter interpreter, INamed source)
        {
            // A blank expression is not checked here. A missing start condition is reported only
            // by the dynamic-source rule above.
            if (string.IsNullOrWhiteSpace(conditionExpression))
            {
                return;
            }

            try
            {
                // The expression is only built and type-checked, not evaluated.
                interpreter.BuildAndTypeCheckExpressionTree(conditionExpression);
            }
            catch (LangException le)
            {
                // Only language errors are turned into messages, and they are formatted with the
                // source name, the map and the parser's text. Any other exception propagates to
                // the caller.
                AddMessage(Document.Name, string.Format(message, source.Name, conditionalMap, le.Message));
            }
        }


        /// <summary>
        /// The cases are tested from top to bottom and the first match wins. A shared action gets a
        /// verifier built from the action itself rather than the new context, and the AI tool
        /// verifier receives null instead of the job. An unlisted document type throws a
        /// TransferException naming its full type name.
        /// </summary>
        public static FlowDocumentVerifier Create(FlowDocument document, Job job)
        {
            var context = new FlowDocumentContext(document, string.Empty, job);
            FlowDocumentVerifier verifier;

            switch (document)
            {
                case SharedAction sharedAction:
                    verifier = new SharedActionVerifier(sharedAction);
                    break;
                case AiToolFlowDocument t:
                    verifier = new AiToolFlowVerifier(context, null);
                    break;
                case RDataflowDocument r:
                    verifier = new RtDataflowVerifier(context);
                    break;
                case DataflowDocument dataFlow:
                    verifier = new DataflowVerifier(context, job);
                    break;

                case DataModelDocumentVirtual virtualDataModelDocument:
                    verifier = new DataModelVirtualVerifier(context);
                    break;

                case DataModelDocument maproute:
                    verifier = new DataModel2DocumentVerifier(context);
                    break;
                case WorkflowDocument:
                case WorkflowDocument2:
                    verifier = new WorkflowDocumentVerifier(context);
                    break;
                case AiFlowDocument aiFlowDocument:
                    verifier = new AiFlowDocumentVerifier(context, job);
                    break;
                default:
                    throw new TransferException(
                        string.Format(Localization.Localizable.Messages.CannotCreateVerifierForTypeP0.Text, document.GetType().FullName));
            }

            return verifier;
        }

        public Exception CreateException()
        {
            // When there are errors, this throws instead of returning. For example, errors "A: x"
            // and "B: y" produce the localized prefix, a space, and then "A: x\nB: y".
            if (Messages.ErrorCount > 0)
                throw new CPException(Localization.Localizable.Messages.ThereAreVerificationErrorsInThisDocument.Text + " " +
                                      Messages.ErrorMessages.Select(item => item.Name + ": " + item.Message)
                                              .ToDelimitedString("\n"));

            // Null means there are no errors; warnings and plain messages do not count.
            return null;
        }

        protected void VerifyParameterActionsCount()
        {
            var variableObjectCount = Document.Actions.Count(item => item.ItemData is DataflowItemDataParameter);
            // More than one parameter item in the document produces exactly one error. For
            // example, three parameter items still give one error, filed under the first one's
            // name.
            if (variableObjectCount > 1)
            {
                var invalidEntity = Document.Actions.Select(item => item.ItemData).OfType<DataflowItemDataParameter>()
                                            .First().Name;
                AddError(invalidEntity, Localization.Localizable.Messages
                                                    .DocumentContainsMultipleVariableObjects_OnlyOneVariableObjectIsPermittedInADocument.Text);
            }
        }




    }


    public static class FlowDocumentVerifierExtensions

    {
        /// <summary>
        /// Returns the connect info of the named shared REST API connection. A blank name or an
        /// unknown name adds an error under the action name and returns null.
        /// </summary>
        public static RestApiConnectInfo VerifySharedWebConnection(this FlowDocumentVerifier verifier,
            string actionName, string connectionName, string propertyName)
        {
            if (string.IsNullOrWhiteSpace(connectionName))
            {
                verifier.AddError(actionName, "Connection name is required.");
                return null;
            }

            if (verifier.RestApiSharedConnections.TryGetValue(connectionName,
                    out var apiConnection))
            {
                return apiConnection.ApiConnectInfo;
            }

            // The escaped braces leave a literal {0} placeholder after the property name, and
            // connectionName is passed next to it as an argument.
            verifier.AddError(actionName, $"{propertyName}  '{{0}}' does not exist.", connectionName);
            return null;
        }

        /// <summary>
        /// Works like the REST lookup but reads DbConnections and returns the connection's
        /// DatabaseInfo. A blank or unknown name adds an error and returns null.
        /// </summary>
        public static DatabaseInfo VerifySharedDbConnection(this FlowDocumentVerifier verifier,
            string actionName, string connectionName, string propertyName)
        {
            if (string.IsNullOrWhiteSpace(connectionName))
            {
                verifier.AddError(actionName, "Connection name is required.");
                return null;
            }

            if (verifier.DbConnections.TryGetValue(connectionName,
                    out var dbConnection))
            {
                return dbConnection.DbInfo;
            }

            verifier.AddError(actionName, $"{propertyName}  '{{0}}' does not exist.", connectionName);
            return null;
        }
    }
}
