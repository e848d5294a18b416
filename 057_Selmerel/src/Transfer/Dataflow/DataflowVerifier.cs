/*
 * Checks flow documents for errors. The main path builds a dependency chain for the document,
 * stores its graph and lets the chain check itself, then checks each action, the license, cycles
 * among detached functions and the use of scoped transformations. While the chain is checked, it
 * queries this verifier through IDataflowDocumentContext. Those dependency queries read the stored
 * graph and return empty results until a graph is set. Subclasses narrow the checks for shared
 * actions, add REST or description checks for real-time and AI tool flows, and a data-prep
 * document type keeps script messages and throws on the first script error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Persistence;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer.Dataflow
{
    public class DataflowVerifier : FlowDocumentVerifier, IDataflowDocumentContext
    {
        /// <summary>
        /// A document that is an RDataflowDocument is marked real-time, which later turns off the
        /// left/right deadlock check.
        /// </summary>
        public DataflowVerifier(FlowDocumentContext context, Job job = null, CancellationTokenSource cancellationTokenSource = null) : base(context, job)
        {
            var doc = context.Document as RDataflowDocument;
            if (doc != null)
                IsRealTime = true;
        }

        /// <summary>
        /// Takes the graph from an existing chain item, so IsFullVerify is true and the graph
        /// queries work without running VerifyFull.
        /// </summary>
        internal DataflowVerifier(DataflowChainItemBase item) : base(item.DocumentContext)
        {           
            DocumentContext = item.DocumentContext;
            Graph = item.Graph;
        }

        public bool IsPreview { get; set; }
        public bool IsSubflow { get; set; }

        private DataflowDependencyGraph Graph { get; set; }

        /// <summary>
        /// The graph exists only after VerifyFull has run or when built from a chain item, so
        /// partial verifiers answer dependency queries with empty results.
        /// </summary>
        public virtual bool IsFullVerify => Graph != null;
        public override void Verify(string actionName = null)
        {
            // With no action name, the base checks run and then the full dataflow checks; with a
            // name, only that one action is checked.
            if (actionName is null)
            {
                base.Verify(null);
                VerifyFull();
            }
            else
            {
                VerifyAction(actionName);
            }
        }
        
      
        public virtual void VerifyFull()
        {
            // The chain is built before anything else because chain.Verify(this) calls back into
            // this verifier's graph queries, which need Graph set first.
            var builder = new DataflowChainBuilder(DocumentContext.Document as DataflowDocument, Job);
            var chain = builder.Build(true);
           
            Graph = chain.Graph;
            chain.Verify(this);
            VerifyActions();

            // The license check is skipped when JaldaLinContext.IsDebug is set.
            if (!JaldaLinContext.IsDebug)
            {
                var licenseVerifier = new DataflowLicenseVerifier((DataflowDocument)DocumentContext.Document, this);
                licenseVerifier.VerifyLicense();
            }

            VerifyDetachedActions(DocumentContext.Document);
            VerifyScopedTransformations(DocumentContext.Document);
        }

        private void VerifyScopedTransformations(FlowDocument document)
        {
            foreach (var action in document.Actions)
            {
                // An action whose item data needs a scope is reported unless the document lists it
                // as a scoped action.
                if (action.ItemData is IRequiresScope && !document.IsScopedAction(action.Name))
                {
                    AddMessage(action.Name,
                        string.Format(Localizable.Messages.ActionP0DoesNotHaveAScopeMap_ThisActionCanOnlyBeUsedAsAScopedTransformation
                            .Text,
                            action.Name)
                    );
                }
            }
        }

        private void VerifyDetachedActions(FlowDocument document)
        {
            // The cycle search runs only when no errors are recorded so far.
            if (Messages.ErrorCount > 0)
                return;
            
            var function = document.BuildDetachedFunctionGraph();
            var circular = function.GetCircular();
            if (circular == null)
                return;

            // The cycle is shown as a path of names joined by arrows, for example "a->b->a", and
            // the message is attached to the first function in it.
            var cycle = new StringBuilder();
            foreach (var scalarDependency in circular)
            {
                if (cycle.Length > 0)
                    cycle.Append("->");
                cycle.Append(scalarDependency.Name);
            }

            AddMessage(circular[0].Name,
                string.Format(Localizable.Messages.CircularDependencyFoundInDetachedFunctions_CircularPathP0.Text, cycle)
            );
        }

        public bool IsScopedTransformation(string actionName)
        {
            return ((DataflowDocument)Document).IsScopedAction(actionName);
        }

        public FlowDocumentItemAction[] GetDependsOnSetActions(string actionName)
        {
            return Graph?.GetDependsOnSetActions(actionName) ?? Array.Empty<FlowDocumentItemAction>();
        }

        public FlowDocumentItemAction[] GetDependentSetActions(string actionName)
        {
            // If Graph is null, the whole null-conditional chain yields null and the empty array
            // is returned; otherwise only downstream set processors are kept.
            return Graph?.GetDependentActions(actionName, true)
                .Where(item => item.IsSetProcessor)
                .ToArray() ??
                Array.Empty<FlowDocumentItemAction>();
        }

        public bool IsSetProcessor(string actionName) => Document.Actions[actionName].IsSetProcessor;

        public IEnumerable<FlowDocumentItemAction> GetDependsOnActions(string actionName, bool goDeep = false)
        {
            return Graph?.GetDependsOnActions(actionName, goDeep) ??
                   Array.Empty<FlowDocumentItemAction>();
        }

        /// <summary>
        /// Returns the name of an action that both inputs of a two-input transformation depend on,
        /// or null. Real-time flows, actions with fewer than two upstream set actions and inputs
        /// with no shared ancestor all return null. Only the first two set actions are taken as
        /// left and right.
        /// </summary>
        public string CheckForLeftRightDeadlock(string name, string transformationType)
        {
            if (IsRealTime)
                return null;

            var sets = GetDependsOnSetActions(name);
            if (sets.Length < 2)
                return null;

            // Each side holds its deep upstream actions, without context parameters and
            // singletons, followed by the set action itself at the end.
            var left = GetDependensOnDeep(sets[0].Name);
            var right = GetDependensOnDeep(sets[1].Name);

            left.Add(sets[0]);
            right.Add(sets[1]);

            // The common predecessor is the first action in the left list that also appears in the
            // right list.
            var commonPredecessor = FindCommonPredecessor();
            if (commonPredecessor is null)
                return null;

            // Both directions are always checked, so a message can be added for each; the name
            // from the left-first walk wins. Example: left [A, S1] and right [A, S2] with A not
            // blocking; A is shared, so a message is added and "A" is returned.
            var first = CheckForBlocking(left, right);
            var second = CheckForBlocking(right, left);
            return first ?? second;

            List<FlowDocumentItemAction> GetDependensOnDeep(string actionName)
            {
                var actions = new List<FlowDocumentItemAction>(GetDependsOnActions(actionName, true));
                var result = new List<FlowDocumentItemAction>();
                foreach (var item in actions)
                {
                    if (!item.IsContextParameterOrSingleton)
                    {
                        result.Add(item);
                    }
                }

                return result;
            }
            
            // Walks the first list in order and reports the first action also present in the
            // second list. A blocking action found before any shared one ends the walk with null.
            string CheckForBlocking(List<FlowDocumentItemAction> first, List<FlowDocumentItemAction> second)
            {
                foreach (var item in first)
                {
                    if (second.Contains(item))
                    {
                        AddMessage(name,
                            $"{transformationType} transformation indirectly depends on {item.Name} for both left and right input. This would cause the dataflow pipeline to hang. You can check 'Sort Left Input' and 'Sort Right Input' " +
                            "to move past this error.");
                        return item.Name;
                    }

                    if (item.IsBlocking || item == commonPredecessor)
                        break;
                }

                return null;
            }

            FlowDocumentItemAction FindCommonPredecessor()
            {
                foreach (var item in left)
                {
                    if (right.Contains(item))
                        return item;
                }

                return null;
            }
        }

        public IMetaObject SourceMeta => DocumentContext.SourceMeta;
        public IEnumerable<ObjectPath> GetDependsOnSetPaths(ObjectPath elementPath)
        {
            if (IsFullVerify)
                return Graph.GetDependsOnSetElements(elementPath);
            return Array.Empty<ObjectPath>();
        }

        public IEnumerable<FlowDocumentItemMap> GetMapsForAction(string actionName)
        {
            if (IsFullVerify)
                return Graph.GetMaps(actionName);
            return Array.Empty<FlowDocumentItemMap>();
        }

        public FlowDocumentItemAction[] GetFollowingItems(string actionName)
        {
            if (Graph != null)
                return Graph.GetDependentActions(actionName).ToArray();
            return Array.Empty<FlowDocumentItemAction>();
        }
    }
    
    /// <summary>
    /// Checks a shared action, which must hold exactly one action; only that action is checked and
    /// no chain graph is built.
    /// </summary>
    public class SharedActionVerifier : DataflowVerifier
    {
        public SharedActionVerifier(SharedAction document) : base(new FlowDocumentContext(document))
        {}

        /// <summary>
        /// An empty or multi-action document gets one message and no further checks.
        /// </summary>
        public override void VerifyFull()
        {
            if (DocumentContext.Document.Actions.Count == 0)
            {
                AddMessage(DocumentContext.Document.Name, Localizable.Messages.SharedActionDoesNotContainAnyObject.Text);
                return;
            }
            if (DocumentContext.Document.Actions.Count > 1)
            {
                AddMessage(DocumentContext.Document.Name, Localizable.Messages.SharedActionContainsMultipleObjects_OnlyASingleObjectIsAllowed.Text);
                return;
            }

            VerifyAction(DocumentContext.Document.Actions[0].Name);
        }
    }

    public class RtDataflowVerifier : DataflowVerifier
    {
        public RtDataflowVerifier(FlowDocumentContext context) : base(context)
        {
            IsRealTime = true;
        }

        public RtDataflowVerifier(FlowDocumentContext context, Job job) : base(context, job)
        {
            IsRealTime = true;
        }

        internal RtDataflowVerifier(DataflowChainItem chainItem) : base(chainItem)
        {
            IsRealTime = true;
        }

        public override void VerifyFull()
        {
            base.VerifyFull();
            // The cast throws if the document is not an RDataflowDocument; the REST checks run
            // only after the standard checks.
            var rtDoc = (RDataflowDocument)DocumentContext.Document;
            new RestApiFlowVerifier(rtDoc, this).VerifyRtDataflow();
        }

    }

    public class AiToolFlowVerifier : DataflowVerifier
    {
        public AiToolFlowVerifier(FlowDocumentContext context, Job job = null) : base(context, job)
        {
            IsRealTime = true;
        }

        internal AiToolFlowVerifier(DataflowChainItem chainItem) : base(chainItem)
        {
            IsRealTime = true;       
        }

        public override void VerifyFull()
        {
            // First, run all the standard dataflow verification rules
            base.VerifyFull();

            var toolDoc = (RDataflowDocument)DocumentContext.Document;

            // Ensure the tool has a description
            if (string.IsNullOrWhiteSpace(toolDoc.GetDescription()))
            {
                // A missing or whitespace-only description is an error attached to an empty item
                // name.
                AddError("", "Document description is required for AI Tool flows.");
            }

        }
    }

    /// <summary>
    /// A dataflow document that also carries the messages of an associated script, kept out of XML
    /// serialization.
    /// </summary>
    public class DataprepFlowDocument : DataflowDocument
    {
        [XmlIgnore]
        public LangMessageInfoList ScriptMessages { get; } = new LangMessageInfoList();

        public DataprepFlowDocument()
        {
        }

        /// <summary>
        /// Copies archive, preview and layout settings from the source, then sets the script, which
        /// refills ScriptMessages; scriptInfo must not be null because the setter reads its
        /// Messages.
        /// </summary>
        public DataprepFlowDocument(DataflowDocument document,
            AtlScriptInfo scriptInfo)
            : base(document)
        {
            ArchivePath = document.ArchivePath;
            Archive = document.Archive;
            PreviewAction = document.PreviewAction;
            DataPreviewSettings = document.DataPreviewSettings;
            AutoLayoutOnNextLoad = document.AutoLayoutOnNextLoad;
            
            ScriptInfo = scriptInfo;
        }

        private AtlScriptInfo _script;

        [XmlIgnore]
        private AtlScriptInfo ScriptInfo
        {
            get { return _script; }
            // Replacing the script clears the old messages before copying the new ones, so the
            // list holds only the current script's messages.
            set
            {
                _script = value;
                ScriptMessages.Clear();
                ScriptMessages.AddRange(_script.Messages);
            }
        }

        /// <summary>
        /// Throws a VerificationException carrying only the first script error; warnings and other
        /// messages are ignored.
        /// </summary>
        public void VerifyScriptErrors()
        {
            var scriptError = ScriptMessages.Errors.FirstOrDefault();
            if (scriptError != null)
                throw new VerificationException(scriptError.Message);
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            return new DataprepflowPersister(repository);
        }
    }
    
    /// <summary>
    /// Persister for data-prep documents that passes fixed type labels to FlowPersister; the
    /// constructor ignores isRuntime and host.
    /// </summary>
    public class DataprepflowPersister : FlowPersister<DataprepFlowDocument>
    {
        public DataprepflowPersister(IProjectContext repository = null, bool isRuntime = false,
            IServerComponentHost host = null) :
            base(null, "DataPrep", "DatePrep", repository)
        {
        }
    }
}
