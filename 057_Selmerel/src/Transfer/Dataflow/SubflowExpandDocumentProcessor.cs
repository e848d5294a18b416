/*
 * Expands subflow actions in place. Each referenced subflow document is loaded, its own subflows
 * are expanded recursively, and its actions and maps are merged into the container with names
 * prefixed by the owning subflow action. SubflowExpandDocumentProcessor is the entry point and
 * gives each run a new SubflowExpandDocumentProcessorImp. Its DocumentStack holds the containers
 * currently being expanded, so nested calls know they are inside a subflow and can detect a
 * circular reference. After merging, maps that crossed the subflow boundary are rerouted to the
 * prefixed input and output actions. Subflow parameters are then renamed and moved into the
 * container's parameter action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Localization;
using Selmerel.DataTransfer.REST;
using static Selmerel.Core.JaldaLinContext;

#nullable enable

namespace Selmerel.Transfer.Dataflow
{
    public class SubflowExpandDocumentProcessor : IDocumentProcessor
    {
        /// <summary>
        /// Only documents that report an attached subflow are handled.
        /// </summary>
        public bool IsApplicable(FlowDocument document, Job? job = null)
        {
            return document.HasAttachedSubflow;
        }

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job? job = null, IJobMonitoringInfo? info = null)
        {
            // Documents for events that IsRunning rejects are returned unchanged.
            if (!documentEvent.IsRunning())
            {
                return;
            }

            // The cast requires the document to be a DataflowDocument. A new implementation object
            // per call makes each run start with an empty stack.
            var sp = new SubflowExpandDocumentProcessorImp(job, (DataflowDocument) document, forParamUI: false);
            sp.Process();
        }

        /// <summary>
        /// Lists the events this processor is registered for; Process itself acts only on those for
        /// which IsRunning holds.
        /// </summary>
        public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent | DocumentEvents.Preview | DocumentEvents.MetaBuilding;

        /// <summary>
        /// Expands without a job and with forParamUI set, so top-level subflow actions remain in
        /// the document after expansion.
        /// </summary>
        public void ProcessForParamUI(FlowDocument document)
        {
            var sp = new SubflowExpandDocumentProcessorImp(null, (DataflowDocument) document, forParamUI: true);
            sp.Process();
        }
    }

    /// <summary>
    /// Holds the state of one expansion run. The job, the top document, the parameter-UI flag and
    /// DocumentStack are shared by all recursive calls of that run.
    /// </summary>
    internal class SubflowExpandDocumentProcessorImp
    {
        private Job? Job;
        private DataflowDocument TopDocument;
        private bool ExpandForParamUI;
        
        /// <summary>
        /// Containers whose subflow is being expanded, with the outermost at the bottom. A
        /// container is pushed before each recursive call and popped after it.
        /// </summary>
        private readonly Stack<DataflowDocument> DocumentStack;
        
        public SubflowExpandDocumentProcessorImp(Job? job, DataflowDocument topDocument, bool forParamUI)
        {
            Job = job;
            TopDocument = topDocument;
            ExpandForParamUI = forParamUI;
            DocumentStack = new();
        }

        public void Process()
        {
            // Process subflows of container document until there are no more subflows
            
            var container = TopDocument;

            // An empty containerAction means top-level actions keep their names.
            Process(container, string.Empty);

            // Walks backward so removals do not shift the indices still to be visited.
            // Non-detached subflow actions still present, such as those whose subflow had no
            // output, are removed, except when expanding for the parameter UI.
            for (int i = container.Actions.Count - 1; i >= 0; i -= 1)
            {
                var action = container.Actions[i];
                // Skips detached subflow actions
                if (!action.IsDetached && action.IsSubflow && !ExpandForParamUI)
                {
                    container.RemoveAction(action.Name);
                }
            }

            // Meta objects and the map hash are rebuilt because actions and maps changed.
            container.ResetMetaObjects();
            container.Maps.RebuildHash();
            
            // Writes a snapshot of the expanded document only when QA, debug or instrumentation
            // mode is on.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                FlowDocumentProcessors.WriteFlowForDebug(
                    container, Job,
                    filePrefix: Selmerel.Localization.Localizable.Strings.SfProcessed,
                    description: Selmerel.Localization.Localizable.Strings.DocumentAfterExpandingSubflows
                );
            }
        }

        // Process subflow of a document- resolves the source input and output
        // Also, finds the process subflow actions and expands/processes the subflow within them
        void Process(DataflowDocument document, string containerAction)
        {
            // Example: containerAction "Sub1" gives "Sub1$$", so "Source" becomes "Sub1$$Source".
            // A nested subflow action becomes "Sub1$$Sub2", and its own actions become
            // "Sub1$$Sub2$$X".
            var actionPrefix = string.Empty;
            if (!string.IsNullOrWhiteSpace(containerAction))
            {
                actionPrefix = containerAction + "$$";
            }
            
            // Detached actions keep their names. Each real rename is reported to the document
            // through ObjectRenamed.
            string AddPrefixToActionName(FlowDocumentItemAction action)
            {
                var originalName = action.Name;
                var newName = action.IsDetached ? originalName : actionPrefix + originalName;
                if (originalName != newName)
                {
                    action.Name = newName;
                    document.ObjectRenamed(oldName: originalName, newName: newName);
                }

                return newName;
            }

            // Non-null only during a recursive call, which means document was loaded by
            // ProcessSubflow as a subflow.
            var parentSubDocument = DocumentStack.Count == 0 ? null : DocumentStack.Peek();
            
            // Set name of actions to uniquely identify the sub-flow they belong to
            // Also, replace subflow input, subflow output and subflow actions
            // Stack size means we are nested inside a subflow action
            for (int i = document.Actions.Count - 1; i >= 0; i -= 1)
            {
                // Iterating backward means actions that ProcessSubflow or
                // ReplaceASourceMarkedAsSubflowInputWithSubflowInput append at the end are not
                // visited again. It also means removing the current action does not disturb the
                // indices below it.
                var action = document.Actions[i];
                
                // Exempt actions are neither renamed nor processed.
                if (IsExemptedByModification(action))
                {
                    continue;  // do not process what needs custom processor outside of subflow
                }

                var actionName = AddPrefixToActionName(action);
                
                // The name passed on is already prefixed, so nested actions collect every level's
                // prefix.
                if(action.IsSubflow)
                {
                    ProcessSubflow(document, action, actionName);
                }
                else if (parentSubDocument is not null)
                {
                    // Action is contained within a sub-flow, make required changes
                    // so the only thing needed here is to process nonsubflow actions within actual subdocument 
                    ProcessNonSubflowAction(document, action);
                }
            }
        }
        
        private static bool IsExemptedByModification(FlowDocumentItemAction action)
        {
            return action.ItemData is DataflowItemDataSharedRestApiConnection;
        }

        /// <summary>
        /// Only called inside a subflow, so the casts to SubDataflowDocument rely on the document
        /// having been loaded as one.
        /// </summary>
        private void ProcessNonSubflowAction(DataflowDocument document, FlowDocumentItemAction action)
        {
            // An input that is not yet resolved is resolved or replaced, and the output handling
            // below is skipped for it.
            if (action.IsSubflowInputAction)
            {
                // Check if subflow input is processed
                if (action.ItemData is not DataflowItemDataSubflowInput { IsResolved: true })
                {
                    // No, so put it in
                    ReplaceASourceMarkedAsSubflowInputWithSubflowInput(document, action);
                    return;
                }
            }

            // Outputs are marked resolved and take the subflow document's single-processor flag.
            if(action.ItemData is DataflowItemDataSubflowOutput dataflowItemDataSubflowOutput)
            {
                dataflowItemDataSubflowOutput.IsResolved = true;
                dataflowItemDataSubflowOutput.IsSingleProcessor = ((SubDataflowDocument)document).IsSingleProcessor;
            }
        }
        
        /// <summary>
        /// Loads the subflow for one action, expands it recursively, merges it into container,
        /// rewires the boundary maps and moves its parameters. Throws TransferException when no
        /// path is available or when a circular reference is found.
        /// </summary>
        private void ProcessSubflow(DataflowDocument container, FlowDocumentItemAction subflowAction, string actionName)
        {
            SubDataflowDocument? subflow;
            string? filePath;


            // When this exact subflow action is the processor being previewed, it is replaced by a
            // Passthru built from its inbound layout, and the subflow is not expanded.
            if (container.PreviewAction is not null &&
                ReferenceEquals(container.PreviewAction, subflowAction) &&
                container.PreviewType == DataPreviewType.Processor)
            {
                // Container is being previewed and subflow we encounter is the target
                ConvertToPassthru(container, subflowAction, true);
                return;
            }
            
            // Action is a subflow
            var subflowSource = (DataflowItemDataSubflow) subflowAction.ItemData;
            // A non-blank SubflowFilePath parameter value overrides the path stored on the subflow
            // data. If both are blank, the expansion fails.
            var filePathParameter = subflowAction.GetParameters()
                .FirstOrDefault(item => item.Name == "SubflowFilePath");
            filePath = string.IsNullOrWhiteSpace(filePathParameter?.NewValueStr) ? null : filePathParameter.NewValueStr;
            // If parameter is not found, revert to the value of the path itself
            filePath ??= subflowSource.SubflowFilePath.UncPath;

            if (String.IsNullOrWhiteSpace(filePath))
            {
                throw new TransferException(
                    $"{subflowAction.Name}: Subflow file was not provided.");
            }

            // The job's archive is used before the container's. The file context falls back from
            // the subflow's own, to the archive's project context, to a new one bound to the
            // container.
            var archive = Job?.Archive ?? container.Archive;

            var fileContext = subflowSource.FileContext
                                ?? archive?.GetProjectContext()
                                ?? (IFileContext)new FileContext(container.Host?.Proxy, container)
                                {
                                    Archive = archive
                                };

            subflow = (SubDataflowDocument) FlowDocument.Load(
                filePath,
                FileType.Sf,
                archive,
                fileContext
            );
            
            // process parameters
            DocumentExtensionsForParameters.ProcessParameters(subflow, Job);
            
            // Check for circular reference of subflows
            if (DocumentStack.Any(item => item.Name == container.Name))
            {
                // Throws when a document with container's name is already on the stack. The
                // message lists the names of the documents on the stack.
                var container_path = DocumentStack.Select(item => item.Name).ToDelimitedString(",");
                throw new TransferException(
                    $"{subflowAction.Name}: Subflow has circular reference. Path {container_path}");
            }
            
            // Save pointers to subflow input and output
            var subflowInput = subflow.GetSubflowInput();
            // Input and output are captured before recursion. By the time the maps are rerouted,
            // their names carry the prefix added during the recursive call, unless the action is
            // detached.
            var subflowOutput = subflow.GetSubflowOutput();

            // Pushing container makes the recursive call treat the subflow's actions as nested,
            // and lets deeper levels see this container in the circular check.
            DocumentStack.Push(container);
            
            // Recursive call to expand subflow and any subflows in it
            Process(subflow, subflowAction.Name);
            
            DocumentStack.Pop();

            // Reconnect maps to/from outside of the subflow, so they match the expanded actions
            if (subflowInput != null)
            {
                // Example: actionName "Sub1" and an input now named "Sub1$$SubflowInput" give the
                // old path "Sub1.SubflowInput". A map ending at "Sub1.SubflowInput.Id" is then
                // rewritten to end at "Sub1$$SubflowInput.Id".
                var oldInboundPath = $"{actionName}.{GetNameWithoutDollars(subflowInput.Name)}";
                var newInboundPath = subflowInput.Name;
                ReroutedMapEnds(container, oldInboundPath, newInboundPath);
            }

            if (subflowOutput != null)
            {
                // Example: "Sub1.SubflowOutput" becomes "Sub1$$SubflowOutput", for the start path
                // itself and for any start below it.
                var oldOutboundPath = $"{actionName}.{GetNameWithoutDollars(subflowOutput.Name)}";
                var newOutboundPath = subflowOutput.Name;
                RerouteMapStarts(container, oldOutboundPath, newOutboundPath);
            }

            // The subflow's actions and maps are added after rerouting, so the reroute rewrites
            // only maps already in the container.
            container.Actions.AddRange(subflow.Actions);
            container.Maps.AddRange(subflow.Maps);

            if (subflowOutput != null)
            {
                // Remove the subflow and rename subflow output to the subflow name so that subsequent actions remain connected to
                // whatever output was produced by the subflow after subflow processing.
                container.RemoveAction(subflowAction.Name);
                // Renaming redirects references to the removed subflow action, such as "Sub1",
                // onto the output action "Sub1$$SubflowOutput". Without an output, the subflow
                // action stays and the top-level pass removes it.
                container.ObjectRenamed(subflowAction.Name, subflowOutput.Name);
            }

            Job?.TraceWriter.WriteTraceWithFilePath(TraceEvent.Inf_3106, String.Format(Selmerel.Localization.Localizable.Messages.SubflowActionP0WasResolved.Text, subflowAction.Name), filePath);
            
            // This is the same prefix that the recursive call gave the subflow's actions.
            var actionPrefix = string.Empty;
            if (!string.IsNullOrWhiteSpace(actionName))
            {
                actionPrefix = actionName + "$$";
            }

            var containerParameters = container.GetVariables(Job?.TraceWriter, Job?.ConfigFile);
            ProcessParameters(container, subflow, subflowAction, actionPrefix, containerParameters);
        }
        
        /// <summary>
        /// Process parameters of subflow and container document
        /// I.e. add a parameter in the container document if needed
        /// Create maps to the parameter if not created already
        /// </summary>
        private void ProcessParameters(DataflowDocument container, DataflowDocument subflowDocument, FlowDocumentItemAction subflowAction, string actionPrefix, IDataObject containerParameters)
        {
            // Only the first parameter action of each document is used. If either document lacks
            // one, nothing changes.
            var subFlowVariableAction = subflowDocument.Actions
                .Where(item => item.ItemData is DataflowItemDataParameter)
                .Select(item => (DataflowItemDataParameter)item.ItemData)
                .FirstOrDefault();

            if (subFlowVariableAction is null || subflowAction is null)
            {
                // nothing to do
                return;
            }
            
            // Collects old subflow parameter paths mapped to new container paths, for use by the
            // expression rewrite.
            var parameterPathMap = new Dictionary<string, string>();

            var containerParameter = container.Actions.Select(item => item.ItemData).OfType<DataflowItemDataParameter>().FirstOrDefault();
            if (containerParameter is null)
            {
                return;
            }

            // Grouped once before any rename, so lookups use the subflow's original map starts.
            var mapsBySource = subflowDocument.Maps.GetMapsBySource();

            void FixMaps(string parentPrefix, string oldParamName, string newParamName, string subflowVarActionName)
            {
                // Example: raw action "Params", old name "Rate", new name "Sub1_Rate", container
                // parameter "Vars" and an empty parentPrefix record "Params.Rate" as
                // "Vars.Sub1_Rate". Maps that started at the subflow parameter's old path now
                // start at the container parameter and are added to the container.
                var oldPath = subflowVarActionName + "." + oldParamName;
                var oldPathContext = subFlowVariableAction.Name + "." + oldParamName;
                var containerActionName = containerParameter.Name;

                var newPath = parentPrefix + containerActionName + "." + newParamName;
                
                parameterPathMap[oldPath] = newPath;
                
                if (mapsBySource.TryGetValue(oldPathContext, out var maps))
                {
                    foreach (var map in maps)
                    {
                        map.Start = $"{containerParameter.Name}.{newParamName}";
                        container.Maps.Add(map);
                    }
                }
            }

            void RemoveExtraVariableObjectFromContainer()
            {
                // The subflow's parameter action is removed by name unless it has the same name as
                // the container's parameter action.
                if (containerParameter.Name != subFlowVariableAction.Name)
                {
                    container.RemoteVariableAction(subFlowVariableAction.Name);
                }
            }

            void FixExpressionsContaininerParameterNames()
            {
                // Rewrites parameter references in every subflow action and its expressions, using
                // all entries collected so far in parameterPathMap.
                var context = new ParameterContext
                {
                    Operation = ParameterOperation.ReplacePaths,
                    RenameMap = parameterPathMap,
                    TraceWriter = TraceWriter.Null,
                    SubflowParamActionName = subFlowVariableAction.Name,
                    ContainerParamActionName = containerParameter.Name
                };
                        
                subflowDocument.Actions.ForEach(item => item.ResolveParameters(context));
                subflowDocument.Actions.SelectMany(item => item.Expressions).ForEach(item => context.ReplacePaths(item));
            }

            // Add Parameters from subflow
            var parameters = subFlowVariableAction.Parameters.OfType<ParameterInfoSingleValue>();
            // For each single-value parameter: prefix it, copy it to the container if missing,
            // move its maps, then rewrite references. parameterName keeps the name from before the
            // rename, for FixMaps.
            foreach (var parameter in parameters)
            {
                var subflowActionName = GetRawSubflowActionName();
                var parentPrefix = GetParentPrefix(actionPrefix);
                var parameterName = parameter.Name;

                RenameParameter(
                    actionPrefix,
                    subFlowVariableAction,
                    parameter);
                    
                AddParameterToContainer(
                    containerParameter,
                    parameter);
                    
                FixMaps(
                    parentPrefix,
                    parameterName,
                    parameter.Name,
                    subflowActionName);
                    
                FixExpressionsContaininerParameterNames();
            }

            RemoveExtraVariableObjectFromContainer();
            return;

            string GetRawSubflowActionName()
            {
                // Example: "Sub1$$Params" gives "Params". A name without "$$" is returned
                // unchanged.
                var index = subFlowVariableAction.Name.LastIndexOf("$$");
                var raw = index >= 0
                    ? subFlowVariableAction.Name.Substring(index + 2)
                    : subFlowVariableAction.Name;
                return raw;
            }
        }
        
        /// <summary>
        /// Adds the parameter only when no container parameter has that name, so an existing entry
        /// is kept. A null container parameter adds nothing.
        /// </summary>
        private static void AddParameterToContainer(DataflowItemDataParameter? containerParameter, ParameterInfoSingleValue parameter)
        {
            var hasParam = containerParameter?.Parameters
                               .Any(p => p.Name == parameter.Name) ?? false;
            if (!hasParam)
            {
                containerParameter?.AddParameter(parameter);
            }
        }
        
        /// <summary>
        /// Example: actionPrefix "Sub1$$" gives "Sub1_", so "Rate" becomes "Sub1_Rate" in both the
        /// parameter and the action's layout. A name that already starts with "Sub1_" is left as it
        /// is.
        /// </summary>
        private static void RenameParameter(string actionPrefix, DataflowItemDataParameter subFlowVariableAction, ParameterInfoSingleValue parameter)
        {
            var fixedPrefix = actionPrefix.Replace("$$", "_");
            var oldName = parameter.Name;
            var prefixMatches = parameter.Name.StartsWith(fixedPrefix);

            if (!prefixMatches)
            {
                var newName = fixedPrefix + parameter.Name;   // $$ is how the actions are prefixed
                    
                (subFlowVariableAction.Meta.Elements as NamedObjectList<MetaElement>)?.Rename(oldName, newName);
                    
                parameter.Name = newName;
            }            
        }
        
        /// <summary>
        /// Drops the last segment of the prefix. "A$$B$$" gives "A$$", while "Sub1$$" or an empty
        /// prefix gives an empty string.
        /// </summary>
        private static string GetParentPrefix(string actionPrefix)
        {
            var parentPrefix = string.Empty;
            var doubleDollars = actionPrefix.LastIndexOf("$$");
            if (doubleDollars > 0)
            {
                var previousDoubleDollars = actionPrefix.LastIndexOf("$$", doubleDollars - 1);
                if (previousDoubleDollars >= 0)
                {
                    parentPrefix = actionPrefix.Substring(0, previousDoubleDollars + 2);
                }
            }

            return parentPrefix;
        }

        /// <summary>
        /// Rewrites map starts that are equal to the old path or lie below it. For example,
        /// "Sub1.SubflowOutput.Total" becomes "Sub1$$SubflowOutput.Total".
        /// </summary>
        private void RerouteMapStarts(DataflowDocument container, string previousOutboundPath, string newOutboundPath)
        {
            var previousOutboundPathNodePrefix = previousOutboundPath + ".";

            foreach (var map in container.Maps)
            {
                if (map.Start == previousOutboundPath)
                {
                    map.Start = newOutboundPath;
                }
                else if (map.Start.StartsWith(previousOutboundPathNodePrefix))
                {
                    map.Start = newOutboundPath + "." + map.Start.Substring(previousOutboundPathNodePrefix.Length);
                }
            }
        }

        /// <summary>
        /// Only map ends below the old path, matched with a trailing dot, are rewritten. An end
        /// equal to the old path is left as it is.
        /// </summary>
        private void ReroutedMapEnds(DataflowDocument container, string previousInboundPath, string newOutboundPath)
        {
            var previousInboundPathNodePrefix = previousInboundPath + ".";
            foreach (var map in container.Maps)
            {
                if (map.End.StartsWith(previousInboundPathNodePrefix))
                {
                    map.End = newOutboundPath + "." + map.End.Substring(previousInboundPathNodePrefix.Length);
                }
            }
        }

        /**
         * for input and output, remove double dollars so that you get
         * "SubflowInput"
         */
        private string GetNameWithoutDollars(string actionNameWithDollars)
        {
            // Keeps the text after the last "$$": "Sub1$$Sub2$$SubflowInput" gives "SubflowInput".
            // A name without "$$" is returned unchanged.
            var lastDollars = actionNameWithDollars.LastIndexOf("$$", JaldaLinContext.Comparers.CaseSensitiveStringComparison);
            if (lastDollars >= 0)
            {
                return actionNameWithDollars.Substring(lastDollars + 2)
                    ;
            }

            return actionNameWithDollars;
        }

        void ReplaceASourceMarkedAsSubflowInputWithSubflowInput(DataflowDocument document, FlowDocumentItemAction action)
        {
            // The cast requires document to be a subflow document, which holds for documents
            // loaded by ProcessSubflow.
            var isSingleProcessor = ((SubDataflowDocument) document).IsSingleProcessor;
            // Action is in fact a subflow input
            // If subflow input doesn't have a resolved marker, then it's the 
            // input to the block. We separate it from the Source action by
            // adding a special element called "Subflow Input"
            if (action.ItemData is DataflowItemDataSubflowInput subflowInput)
            {
                // Use original source if already resolved
                subflowInput.IsResolved = true;
                subflowInput.IsSingleProcessor = isSingleProcessor;
                return;
            }

            // otherwise, drop the source and replace it with
            // a SubflowInput action. We remove it from the document and add the new action in its place.
            // the map.Start will get redirected to the outbound of SubflowInput
            document.Actions.Remove(action.Name);
            // The replacement SubflowInput action keeps the old action's name and node bounds, and
            // it is added at the end of the action list.
            var extraActionForSubflowInput = new FlowDocumentItemAction("SubflowInput", action.Name)
            {
                NodeBounds = action.NodeBounds
            };

            ((DataflowItemDataSubflowInput) extraActionForSubflowInput.ItemData).IsResolved =
                true;
            ((DataflowItemDataSubflowInput) extraActionForSubflowInput.ItemData).IsSingleProcessor =
                isSingleProcessor;

            var newPath = new ObjectPath(extraActionForSubflowInput.InboundMeta);
            // The new action's inbound layout is generated from the replaced action's outbound
            // layout.
            FlowDocument.AutoCreateLayout(action.OutboundMeta, extraActionForSubflowInput, newPath, true, true);

            document.Actions.Add(extraActionForSubflowInput);
        }

        private void ConvertToPassthru(DataflowDocument document, FlowDocumentItemAction action, bool useInbound)
        {
            // Replaces the action with a Passthru that has the same name and bounds. Its layout is
            // built from the old action's inbound layout when useInbound is true, and from its
            // outbound layout otherwise.
            document.Actions.Remove(action.Name);
            var extraActionForSubflowInput = new FlowDocumentItemAction("Passthru", action.Name)
            {
                NodeBounds = action.NodeBounds
            };
            var newPath = new ObjectPath(extraActionForSubflowInput.InboundMeta);
      
            FlowDocument.AutoCreateLayout(useInbound?action.InboundMeta:action.OutboundMeta, extraActionForSubflowInput, newPath, true, true);

            document.Actions.Add(extraActionForSubflowInput);
        }

        
    }
}
