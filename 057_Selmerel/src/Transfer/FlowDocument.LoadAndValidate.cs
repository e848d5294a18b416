/*
 * Part of the flow document that looks up shared connections, checks and hides object paths in an
 * action's inbound or outbound layout transform, prunes maps, actions and transforms that no
 * longer fit, and loads documents by handing the file to a persister chosen by file type. Edits
 * follow one pattern: take a copy of the action, change it, then commit it through Update with a
 * described FlowDocumentTransaction and notify observers. It also names new tasks, builds the
 * function dependency graph, rewrites shared item paths, creates destination tables and decides
 * whether pushdown optimization can run. The pushdown check shares the pushdownTraceAdded flag, so
 * at most one rejection message is recorded per document instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Text.Json.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Events.ModuleLoadEvents;
using Selmerel.Events;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Selmerel.RulesEngine;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using ModelContextProtocol.Server;
using Microsoft.Extensions.DependencyInjection;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a dataflow document.
    /// </summary>
    public abstract partial class FlowDocument : ObservedDocument, ISupportsToolbox, IProvidesLayout
    {
        /// <inheritdoc/>
        public ISupportsParameters2 GetResolvableConnection(FlowDocumentContext context, string connectionName)
        {
            // Candidates are searched in a fixed order: the document's own actions, then database,
            // REST, AtlDb and NoSQL connections from the context. Concat is lazy and
            // FirstOrDefault stops at the first match, so an action with the same name shadows any
            // context connection. Entries that match the name but do not implement
            // ISupportsParameters2 are skipped rather than returned. Names are compared ordinally
            // and are case-sensitive.
            var flowConnection = Actions
                .Where(item => string.Equals(item.Name, connectionName))
                .Select(item => item.ItemData)
                .OfType<ISupportsParameters2>()
                .Concat(
                    context.DbConnections
                        .Where(kvp => string.Equals(kvp.Key, connectionName))
                        .Select(kvp => kvp.Value)
                        .OfType<ISupportsParameters2>())
                .Concat(
                    context.RestApiConnections
                        .Where(kvp => string.Equals(kvp.Key, connectionName))
                        .Select(kvp => kvp.Value)
                        .OfType<ISupportsParameters2>())
                .Concat(
                    context.AtlDbConnections
                        .Where(kvp => string.Equals(kvp.Key, connectionName))
                        .Select(kvp => kvp.Value)
                        .OfType<ISupportsParameters2>())
                .Concat(
                    context.NoSqlConnections
                        .Where(kvp => string.Equals(kvp.Key, connectionName))
                        .Select(kvp => kvp.Value)
                        .OfType<ISupportsParameters2>())
                .FirstOrDefault();

            // No match in any source raises a plain Exception whose localized message includes the
            // requested name.
            return flowConnection ?? throw new Exception(string.Format(Localizable.Messages.SharedConnectionP0NotFoundOrNotAccessible.Text, connectionName));
        }

        /// <summary>
        /// Returns null when there is no archive or the archive has no dictionary; otherwise it
        /// returns the archive's own dictionary.
        /// </summary>
        public SynonymDictionary SynonymDictionary(IProjectContext archive)
        {
            if (archive?.SynonymDictionary == null)
            {
                return null;
            }

            return archive.SynonymDictionary;
        }

        public IFunctionList GetFunctions(IProjectContext archive)
        {
            // A new list object wrapping this document and the archive is created on every call;
            // nothing is cached.
            return new DocumentFunctionList(this, archive);
        }

        public IEnumerable<FlowDocumentItemAction> GetDetachedActions(IProjectContext context)
        {
            // A missing context or provider gives an empty sequence, so the result is then just
            // the document's own detached actions, listed first.
            var detachedActions = context?.SharedItemsProvider?.GetDetachedTransformations() ?? [];

            return DetachedActions.Concat(detachedActions);
        }

        /// <summary>
        /// A null action name is rejected outright, and item data with neither transform interface
        /// is accepted without checking any path. The itemData argument only selects the direction;
        /// inbound wins when both interfaces are present. The meta itself is read from the named
        /// action in Actions.
        /// </summary>
        public bool IsValidPath(string actionName, string[] objectPaths, IFlowItemData itemData)
        {
            if (actionName == null)
            {
                return false;
            }

            if (itemData is ISupportsOutboundMetaTransform || itemData is ISupportsInboundMetaTransform)
            {
                MetaObjectNodeTransformList transformList;

                var meta = GetMetaAndTransformList(Actions[actionName],
                    itemData is ISupportsInboundMetaTransform, out transformList);

                bool hasAnyValidPath = objectPaths
                    .Select(item => new ObjectPath(item))
                    .Any(path => path.IsValid(meta));

                // Fallback for paths that carry a leading header segment: "Root.Customer.Name" is
                // retried as "Customer.Name".
                if (!hasAnyValidPath)
                {
                    hasAnyValidPath = objectPaths.Select(item => new ObjectPath(RemovePathHeader(item)))
                        .Any(path => path.IsValid(meta));
                }

                return hasAnyValidPath;
            }

            return true;
        }

        /// <summary>
        /// Drops everything up to and including the first dot: "A.B.C" gives "B.C", while a path
        /// with no dot gives an empty string.
        /// </summary>
        private string RemovePathHeader(string path)
        {
            var parts = path.Split('.').ToList();
            parts.RemoveAt(0);
            return string.Join(".", parts);
        }

        /// <summary>
        /// Only the paths as given are tested here; the header-stripped retry used by IsValidPath
        /// and HideObjectPaths is not attempted.
        /// </summary>
        public bool CanHideObjectPaths(string actionName, IEnumerable<string> objectPaths, bool inbound)
        {
            MetaObjectNodeTransformList transformList;

            var meta = GetMetaAndTransformList(Actions[actionName], inbound, out transformList);

            return objectPaths
                .Select(item => new ObjectPath(item))
                .Any(path => path.IsValid(meta));
        }

        public void HideObjectPaths(string actionName, string[] objectPaths, bool inbound)
        {
            // The transforms are edited on the clone, and the change takes effect only when the
            // clone is passed to Update below.
            var copy = Actions[actionName].Clone();

            MetaObjectNodeTransformList transformList;

            var meta = GetMetaAndTransformList(copy, inbound, out transformList);

            var validPaths = new List<ObjectPath>();

            bool hasAnyValidPath = objectPaths
                .Select(item => new ObjectPath(item))
                .Any(path => path.IsValid(meta));

            // The choice is all or nothing. If any full path is valid, only the valid full paths
            // are used. Otherwise every path is stripped of its first segment and the valid
            // stripped ones are used. For ["Root.A", "B"] with "Root.A" valid, "B" is never
            // retried in stripped form.
            validPaths.AddRange(hasAnyValidPath ?
                objectPaths.Select(item => new ObjectPath(item))
                    .Where(path => path.IsValid(meta)) :
                objectPaths.Select(item => new ObjectPath(RemovePathHeader(item)))
                    .Where(path => path.IsValid(meta)));

            foreach (var objectPath in validPaths)
            {
                // An element path is stored under the transform of its parent object with the
                // element marked hidden, while an object path marks the whole object hidden.
                // GetOrCreate lets repeated or sibling paths share one transform entry.
                var fixedPath = ((ObjectPath)objectPath.Clone());

                if (objectPath.IsElement)
                {
                    fixedPath = fixedPath.GetPathWithoutElement();
                }

                MetaObjectNodeTransform transform = transformList.GetOrCreate(fixedPath.ToString());

                if (objectPath.IsElement)
                {
                    transform.Elements.GetOrCreate(objectPath).TransformType = MetaElementTransformType.Hide;
                }
                else
                {
                    transform.TransformationType = MetaObjectTransformType.Hide;
                }
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = string.Format(Localizable.Strings.HideTreeNodesForP0, actionName)
            };

            // Update commits the edited clone under the transaction, and observers are told only
            // after that.
            Update(transaction, copy);
            NotifyObservers(transaction);
        }

        /// <summary>
        /// The item data is cast directly to the requested interface, so asking for a direction the
        /// action does not support throws InvalidCastException. Neither CanHideObjectPaths nor
        /// HideObjectPaths checks for this first. The returned meta and the out list always come
        /// from the same direction.
        /// </summary>
        private static IMetaObject GetMetaAndTransformList(FlowDocumentItemAction copy,
            bool inbound, out MetaObjectNodeTransformList transformList)
        {
            IMetaObject meta;
            if (inbound)
            {
                ISupportsInboundMetaTransform transform = (ISupportsInboundMetaTransform)copy.ItemData;
                transformList = transform.InboundTransform.Transforms;
                meta = transform.InboundRawMeta;
            }
            else
            {
                ISupportsOutboundMetaTransform transform = (ISupportsOutboundMetaTransform)copy.ItemData;
                transformList = transform.OutboundTransform.Transforms;
                meta = transform.OutboundRawMeta;
            }

            return meta;
        }

        public void ChangeSharedActionFilePath(string actionName, DocumentSpecificItemData documentItemData, string newFilePath)
        {
            var item = Actions[actionName];
            var copy = item.Clone();
            // The clone receives the new document-specific data, path and shared flag before
            // RefreshSharedAction, so the refresh works with the new location. The change is then
            // committed like any other edit.
            copy.DocumentItemData = documentItemData;

            copy.SharedItemPath.SetPath(newFilePath);
            copy.ItemData.IsShared = true;

            copy.RefreshSharedAction(Archive);

            var documentTransaction = new FlowDocumentTransaction
            {
                Description = string.Format(Localizable.Strings.ChangeFilePathForSharedActionP0, actionName)
            };

            Update(documentTransaction, copy);

            NotifyObservers(documentTransaction);
        }

        /// <summary>
        /// Removes maps which do not have the corresponding actions available in document.
        /// </summary>
        public void RemoveInvalidMaps()
        {
            // Ordinary maps and explicit anchors are pruned by the same rule.
            RemoveInvalidMaps(Maps);
            RemoveInvalidMaps(ExplicitAnchors);
        }

        private void RemoveInvalidMaps(FlowDocumentMapList maps)
        {
            // Walking backwards keeps the indices of unvisited maps stable when RemoveAt shifts
            // the list. Data maps are validated with the flag set to true.
            for (int i = maps.Count - 1; i >= 0; i--)
            {
                var map = maps[i];
                try
                {
                    if (!IsValid(map, map.MapLinkType == MapType.Data))
                    {
                        maps.RemoveAt(i);
                    }
                }
                catch (Exception)
                {
                    // A map whose validation throws is treated as invalid and removed as well, so
                    // one broken map cannot stop the sweep.
                    maps.RemoveAt(i);
                }
            }
        }

        public void RemoveInvalidLayoutTransformations()
        {
            foreach (FlowDocumentItemAction action in Actions)
            {
                var itemData = action.ItemData;
                switch (itemData)
                {
                    // The switch takes the first matching case, so an action that supports both
                    // directions only has its inbound transform cleaned.
                    case ISupportsInboundMetaTransform inboundMetaTransform:
                        {
                            ActionMetaTransform transform = inboundMetaTransform.InboundTransform;
                            if (transform == null)
                            {
                                // This continue moves on to the next action when there is no
                                // inbound transform to clean.
                                continue;
                            }

                            transform.RemoveInvalid(inboundMetaTransform.InboundRawMeta);
                            break;
                        }
                    case ISupportsOutboundMetaTransform outboundMetaTransform:
                        outboundMetaTransform.OutboundTransform?.RemoveInvalid(outboundMetaTransform.OutboundRawMeta);
                        break;
                }
            }
        }

        public virtual void RemoveInvalidActions()
        {
            // Reverse order keeps the remaining indices valid while RemoveAction shrinks Actions.
            for (int i = Actions.Count - 1; i >= 0; i--)
            {
                var action = Actions[i];
                if (!IsTemplateTypeAllowed(action.TemplateType))
                {
                    RemoveAction(action.Name);
                }
            }
        }

        public static FlowDocument Load(string filePath, FileType fileType, IProjectContext archive, IFileContext context = null)
        {
            // Every Load overload ends in the full overload below; this one passes design-time
            // mode with an explicit file type.
            return Load(filePath, archive, false, fileType, context);
        }

        public static FlowDocument Load(string filePath, IArchive archive = null, IFileContext context = null)
        {
            // An archive that is not an IProjectContext becomes null here and is loaded without a
            // project.
            return Load(filePath, archive as IProjectContext, false, context);
        }

        public static FlowDocument Load(string filePath, IProjectContext repository, bool isRuntime, IFileContext context = null, IServerComponentHost host = null)
        {
            // The file type is derived from the path before dispatching.
            var fileType = FilePath.GetFileType(filePath);
            return Load(filePath, repository, isRuntime, fileType, context, host: host);
        }

        public static FlowDocument Load(string filePath, IProjectContext repository, bool isRuntime, FileType fileType, IFileContext context = null, IFlowRuntimeContext runtimeContext = null, IServerComponentHost host = null)
        {
            var flowDocumentLoadEvent = new FlowDocumentLoadEvent(filePath, context);
            // The load event is raised before the file is read, whatever the file type turns out
            // to be.
            JaldaLinContext.EventManager.RaiseEvent(flowDocumentLoadEvent);

            // At runtime the user comes from the running job and is null without a runtime
            // context; at design time it is the current user.
            var userInfo = isRuntime ? runtimeContext?.Job.UserInfo : UserInfo.CurrentUser;

            FlowDocument document;
            // Each file type maps to one persister. AiToolDefinition and LlmModeConfiguration
            // share the same persister, and the shared-action persister is the only one given no
            // UserInfo. Unknown types throw FlowDocumentNotLoadableException.
            switch (fileType)
            {
                case FileType.Df:
                case FileType.LiteDataFlow:
                    {
                        DataflowPersister persister = new DataflowPersister(repository, isRuntime, host) { UserInfo = userInfo };
                        document = persister.LoadXmlFromFile(filePath, context);
                    }
                    break;
                case FileType.Wf:
                case FileType.ModernWorkflow:
                    {
                        WorkflowPersister persister = new(repository, isRuntime, host) { UserInfo = userInfo };
                        document = persister.LoadXmlFromFile(filePath, context);
                    }
                    break;
                case FileType.AiAgent:
                case FileType.AiJob:
                    document = new AiDocumentPersister(repository, isRuntime) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.Mdl:
                    document = new DataModelDocumentPersister(repository, isRuntime) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.Sf:
                case FileType.AiTool:
                    document = new SubDataflowPersister(repository, isRuntime, host) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.RestTestClient:
                    document = new RestTestDocumentPersister(repository, isRuntime) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.R:
                    document = new RDataflowPersister(repository, isRuntime, host) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.DataModelDocumentVirtualFile:
                    document = new DataModelDocumentVirtualPersister(repository, isRuntime) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.AiToolDefinition:
                    document = new AiToolFlowPersister(repository, isRuntime, host) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.LlmModeConfiguration:
                    document = new AiToolFlowPersister(repository, isRuntime, host) { UserInfo = userInfo }.LoadXmlFromFile(filePath, context);
                    break;
                case FileType.Sact:
                    document = new SharedActionPersister(repository, isRuntime, host).LoadXmlFromFile(filePath, context);
                    break;
                default:
                    throw new FlowDocumentNotLoadableException(filePath);
            }

            // A null result from the persister is returned as is, without setting Name or Archive.
            if (document == null)
            {
                return null;
            }

            // The document's Name becomes the full file path, and Archive is set to the repository
            // passed in, replacing any value the persister left.
            document.Name = filePath;
            document.Archive = repository;
            return document;
        }

        public static FlowDocument LoadFromXml(string xmlText, FileType fileType)
        {
            // Only five file types can be loaded from text, using persisters built with no
            // repository. Any other type, including LiteDataFlow and the AI types, throws
            // TransferException.
            switch (fileType)
            {
                case FileType.Df:
                    return new DataflowPersister().LoadXml(xmlText);
                case FileType.Wf:
                case FileType.ModernWorkflow:
                    return new WorkflowPersister().LoadXml(xmlText);
                case FileType.R:
                    return new RDataflowPersister().LoadXml(xmlText);
                case FileType.Sf:
                    return new SubDataflowPersister().LoadXml(xmlText);
                case FileType.Sact:
                    return new SharedActionPersister().LoadXml(xmlText);
                default:
                    throw new TransferException(Localizable.Messages.XmlTextDoesNotRepresentAFlowDocument.Text);
            }
        }

        public void ChangeCardinality(string actionName, string objectPath, bool makeChild)
        {
            var action = Actions[actionName];

            var copy = new FlowDocumentItemAction(action);
            // Item data that cannot change members ends the call quietly, with no transaction
            // recorded.
            if (!(copy.ItemData is ICanAddMember dataflowItemData))
            {
                return;
            }

            if (makeChild)
            {
                // A true flag turns the path into a collection, and false turns it back into a
                // single instance.
                dataflowItemData.MakeCollection(objectPath);
            }
            else
            {
                dataflowItemData.MakeSingleInstance(objectPath);
            }

            var transaction = new FlowDocumentTransaction
            {
                Description = Localizable.Strings.CardinalityChange
            };
            Update(transaction, copy);
            // This edit is finished with ApplyChanges instead of the NotifyObservers call used by
            // the other edits.
            ApplyChanges(transaction);
        }

        public string GetNextTaskName(IFlowActionTemplate taskTemplate)
        {
            int index = 0;
            // The base name is the template's prefix when it has one, otherwise its name, passed
            // through MakeValidName.
            string baseName = Common.MakeValidName(!String.IsNullOrEmpty(taskTemplate.NamePrefix) ?
                taskTemplate.NamePrefix : taskTemplate.Name);
            foreach (FlowDocumentItemAction task in Actions)
            {
                // The next free number is one past the highest numeric suffix, and a matching name
                // without a numeric suffix reserves at least 1. For base "Merge" with actions
                // "Merge" and "Merge3", the result is "Merge4". With no matching actions, the bare
                // base name is returned.
                if (task.Name.StartsWith(baseName))
                {
                    string numberString = task.Name.Substring(baseName.Length);
                    if (int.TryParse(numberString, out int number))
                    {
                        if (number >= index)
                        {
                            index = number + 1;
                        }
                    }
                    else if (index == 0)
                    {
                        index = 1;
                    }
                }
            }

            return baseName + (index > 0 ? index.ToString() : "");
        }

        public DollarFunctionGraph BuildDetachedFunctionGraph()
        {
            DollarFunctionDependencyGenerator graphGenerator = new DollarFunctionDependencyGenerator();
            // DistinctBy keeps the first action of each name, so a document action overrides a
            // detached shared action with the same name.
            foreach (var action in Actions.Concat(GetDetachedActions(Archive))
                                          .DistinctBy(item => item.Name))
            {
                // Actions with expressions add their expressions and an interpreter built from
                // their designer context. Detached actions without expressions are added as bare
                // nodes, and all other actions are left out of the graph.
                if (action.ItemData is IHasExpression hasExpressions)
                {
                    graphGenerator.Add(action.Name, hasExpressions.Expressions,
                        hasExpressions.CreateInterpreter(GetDesignerContext(action.Name)), action.IsDetached);
                }
                else if (action.IsDetached)
                {
                    graphGenerator.Add(action.Name, action.IsDetached);
                }
            }

            return graphGenerator.Graph;
        }

        /// <summary>
        /// Checks for any invalid shared-libraries-based paths in the given document and sets them to a current/good path.
        /// </summary>
        /// <param name="referencePath">Absolute path which shall be replaced in the document wherever it is found, usually a path of a
        /// parent folder whose name has been changed.</param>
        /// <param name="projectPath">Project instance is needed for project-specific paths to search for them and find if they are invalid.</param>
        public virtual int ResetSharedItemPaths(string referencePath, string projectPath)
        {
            string normalizedRefPath = referencePath;

            // Mapped drive letters are turned into UNC form, so the reference and project paths
            // match stored paths written in that form.
            if (FilePath.IsMappedNetworkDrive(referencePath))
            {
                normalizedRefPath = FilePath.ConvertMappedPathToUnc(referencePath);
            }

            string normalizedProjectPath = projectPath;
            if (FilePath.IsMappedNetworkDrive(projectPath))
            {
                normalizedProjectPath = FilePath.ConvertMappedPathToUnc(projectPath);
            }

            var count = 0;
            foreach (FlowDocumentItemAction action in Actions)
            {
                // The total adds up the count that each action returns from SetAbsolutePaths.
                count += action.SetAbsolutePaths(normalizedRefPath, null, normalizedProjectPath, null);
            }

            return count;
        }

        public string[] CreateTables(DatabaseInfo dbInfo)
        {
            var resultMessages = new List<string>();

            foreach (FlowDocumentItemAction action in Actions)
            {
                // Each action is tried on its own, so one failure adds an error message and the
                // loop goes on with the next action.
                try
                {
                    if (action.ItemData.TryCreateTable(dbInfo, out var newTable))
                    {
                        resultMessages.Add(string.Format(
                            Localizable.Messages.TableP0CreatedSuccessfullyForActionP1.Text,
                            newTable.FullName, action.Name));
                    }
                    else if (newTable != null)
                    {
                        resultMessages.Add(string.Format(
                            Localizable.Messages.TableP0NotCreatedForActionP1BecauseItAlreadyExistsInTheDatabase.Text
                            , newTable.FullName, action.Name));
                    }
                }
                catch (Exception ex)
                {
                    resultMessages.Add(string.Format(
                        Localizable.Messages.ErrorWhileCreatingTableForActionP0_P1.Text,
                        action.Name, ex.Message));
                }
            }

            return resultMessages.ToArray();
        }

        public bool IsPushdownEligible(Job job, TraceWriter traceWriter, bool useStagingTables)
        {
            // The verifier gets a context tagged with this method's name and uses the caller's
            // staging-table setting.
            var verifier = new PushdownVerifier(
                new FlowDocumentContext(this, nameof(IsPushdownEligible)), job)
            { UseStagingTable = useStagingTables };

            if (IsPushdownEligible(verifier))
            {
                return true;
            }

            // On failure, every message in the verifier's collection is flattened and written to
            // the job trace at Info severity. Nothing is traced when the flow is eligible.
            var messages = verifier.Messages.SelectMany(messages => messages.Value);

            foreach (var message in messages)
            {
                traceWriter.WriteJobTrace(message.Message, TraceSeverity.Info,
                    TraceEvent.RowsViolatedConstraints);
            }

            return false;
        }

        public bool IsPushdownEligible(PushdownVerifier verifier)
        {
            // Destinations are recognized only by these exact template names.
            var destinations = Actions.Where( item => 
                item.ActionTemplateName is "DatabaseDest" or "Diff" or "SCD" or "FactLoad" or "DvLoad"
            ).ToArray();

            // When staging tables are enabled, every action counts as a candidate source. In all
            // cases, singletons and actions that already have inbound meta are excluded.
            var filteredActions = Actions.Where(item =>
                (item.IsPushdownableSource || item.IsStagingTable || verifier.UseStagingTable ||
                 item.IsStageableSource) &&
                item is { IsSingleton: false, InboundMeta: null }).ToArray();

            // The first rule fails only when there is neither a pushdownable source nor a
            // destination. Staging and stageable sources do not satisfy it.
            if (!Actions.Any(item => item.IsPushdownableSource) && destinations.Length == 0)
            {
                AddPushdownMessage(verifier,
                    Localizable.Messages
                        .CannotPerformPushdownOptimizationOnThisDataflow_ThereAreNoEligibleDatabaseSourcesOrDestinations
                        .Text);

                return false;
            }

            if (filteredActions.Length == 0)
            {
                // Even with no candidate sources, a fact load, staging table or REST request item
                // is still enough to pass.
                if (!Actions.Any(item =>
                        item.ItemData is DataflowItemDataFactLoad or DataflowItemDataStagingTable
                        or DataflowItemDataRestRequest))
                {
                    AddPushdownMessage(verifier,
                        Localizable.Messages.CannotPerformPushdownOptimizationOnThisDataflow_ThereAreNoEligibleSources
                            .Text);

                    return false;
                }
            }

            return true;
        }

        private void AddPushdownMessage(PushdownVerifier verifier, string message)
        {
            // Only the first message per document instance is recorded, under an empty key.
            // Nothing here resets the flag, so later rejections on the same document add no
            // message.
            if (pushdownTraceAdded)
            {
                return;
            }

            pushdownTraceAdded = true;
            verifier.AddMessage(string.Empty, message);
        }
    }
}
