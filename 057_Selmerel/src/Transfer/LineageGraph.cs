/*
 * In-memory lineage graph of documents, the actions within them and the elements within those
 * actions, with shared actions, data sources, jobs, deployments and server data held alongside. It
 * is saved and loaded as XML through LineageGraphPersister, and persistence errors are rethrown as
 * TransferException. Items are addressed by paths joined with "||", and the number of tokens picks
 * the level: one token is a document, two an action, three an element. Links are stored as name
 * lists on both ends, in Dependents and DependsOn, so removing a document also strips its names
 * from its neighbours. FilterGraph builds a separate graph by walking dependents from every action
 * and every element, keeping the items that pass the filter and relinking the survivors across the
 * ones it drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;

namespace Selmerel.Transfer
{
    public class LineageGraph : PersistableBase, ILineageGraph
    {
        public static LineageGraph Load(string filePath)
        {
            try
            {
                LineageGraphPersister persister = new LineageGraphPersister();
                return persister.LoadXmlFromFile(filePath);
            }
            catch (CPPersistenceException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        public void Save(string filePath)
        {
            try
            {
                LineageGraphPersister persister = new LineageGraphPersister();
                persister.SaveXmlToFile(this, filePath);
            }
            catch (CPPersistenceException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        public DateTime CreatedOn;

        public LineageDocumentList Documents { get; } = new LineageDocumentList();

        public LineageActionList DocumentActions { get; } = new LineageActionList();

        public LineageSharedActionList SharedActions { get; } = new LineageSharedActionList();

        public LineageElementList Elements { get; } = new LineageElementList();

        public LineageDataSourceList DataSources { get; } = new LineageDataSourceList();

        public LineageJobList ScheduledJobs { get; } = new();

        public LineageDeploymentList Deployments { get; } = new();

        public List<LineageServerInfo> ServerInfos { get; set; } = new();

        public LineageItem this[string path]
        {
            get
            {
                // With one token, Documents.Get creates the document when it is missing. With two
                // tokens, the action key is rebuilt from the tokens, for example
                // "Orders.flow||Read". With three tokens, the path is used as given. Any other
                // count throws.
                ArrayList tokens = GetTokens(path);

                if (tokens.Count == 1)
                    return Documents.Get(path);

                if (tokens.Count == 2)
                    return DocumentActions[$"{tokens[0] as String}{STR_Separator}{tokens[1]}"];

                if (tokens.Count == 3)
                    return Elements[path];

                throw new TransferException(string.Format(Messages.ItemP0NotFoundInLineageGraph.Text, path));
            }
        }

        public string ProjectFilePath { get; set; }

        /// <summary>
        /// Unlike the indexer, this lookup never creates an item and returns null when nothing
        /// matches. RemoveDependencies relies on that for neighbours that are already gone.
        /// </summary>
        private LineageItem GetItem(string path)
        {
            ArrayList tokens = GetTokens(path);

            if (tokens.Count == 1 && Documents.Contains(path))
                return Documents.Get(path);

            if (tokens.Count == 2)
            {
                var actionPath = $"{tokens[0] as String}{STR_Separator}{tokens[1]}";
                if (DocumentActions.Contains(actionPath))
                    return DocumentActions[actionPath];
            }

            if (tokens.Count == 3 && Elements.Contains(path))
                return Elements[path];

            return null;
        }

        static ArrayList GetTokens(String path)
        {
            ArrayList tokens = new ArrayList();
            DelimitedReader.BreakAtDelimiters(tokens, path, STR_Separator, '\"', true);
            return tokens;
        }

        public bool Exists(string path)
        {
            ArrayList tokens = GetTokens(path);

            if (tokens.Count == 1)
                return Documents.Contains(path);

            if (tokens.Count == 2)
                return DocumentActions.Contains($"{tokens[0] as String}{STR_Separator}{tokens[1]}");

            return tokens.Count == 3 && Elements.Contains(path);
        }

        /// <summary>
        /// Documents.Get creates the document entry when it is absent. The document and action
        /// results are not used afterwards, so those two calls matter only for the entries they
        /// register.
        /// </summary>
        public LineageElement GetElement(string documentPath, FlowDocumentItemAction action, string path)
        {
            LineageDocument document = Documents.Get(documentPath);
            LineageAction lineageAction = DocumentActions.Get(documentPath, action);
            LineageElement element = Elements.Get(documentPath, action, path);

            return element;
        }

        public LineageElement GetElement(string documentPath, FlowDocumentItemAction action, string path,
            List<string> Expressions)
        {
            LineageDocument document = Documents.Get(documentPath);
            LineageAction lineageAction = DocumentActions.Get(documentPath, action);
            LineageElement element = Elements.Get(documentPath, action, path);

            // The expressions are replaced wholesale, so an empty list leaves the element with
            // none.
            element.Expressions.Clear();

            foreach (string exp in Expressions)
                element.Expressions.Add(exp);

            return element;
        }

        /// <summary>
        /// Items are first collected from all four lists, and only then unlinked, so links between
        /// two removed items are looked up after both are gone.
        /// </summary>
        public void RemoveDocument(string documentPath)
        {
            List<LineageItem> itemsRemoved = new List<LineageItem>();

            Documents.RemoveDocument(documentPath, itemsRemoved);
            DocumentActions.RemoveDocument(documentPath, itemsRemoved);
            SharedActions.RemoveDocument(documentPath, itemsRemoved);
            Elements.RemoveDocument(documentPath, itemsRemoved);

            RemoveDependencies(itemsRemoved);
        }

        /// <summary>
        /// Each removed item's neighbours drop their back-reference to it. Neighbours that GetItem
        /// cannot find are skipped by the null-conditional calls.
        /// </summary>
        private void RemoveDependencies(List<LineageItem> itemsRemoved)
        {
            foreach (LineageItem item in itemsRemoved)
            {
                foreach (string dependent in item.Dependents)
                {
                    LineageItem dependentItem = GetItem(dependent);
                    dependentItem?.RemoveDependsOn(item.Name);
                }

                foreach (string dependsOn in item.DependsOn)
                {
                    LineageItem shouldBeDependents = GetItem(dependsOn);
                    shouldBeDependents?.RemoveDependent(item.Name);
                }
            }
        }

        /// <summary>
        /// The action walk and the element walk each keep their own visited dictionary. Every
        /// action and every element is used as a starting point with no previous node.
        /// </summary>
        public LineageGraph FilterGraph(LineageFilter filter)
        {
            LineageGraph newGraph = new LineageGraph { Name = Name };

            LineageGraphDictionary dictionary = new();

            foreach (LineageAction action in DocumentActions)
                FilterGraph(newGraph, null, action, filter, dictionary);

            LineageGraphDictionary elementDictionary = new();

            foreach (LineageElement element in Elements)
                FilterGraph(newGraph, null, element, filter, elementDictionary);

            return newGraph;
        }

        private void FilterGraph(LineageGraph newGraph, LineageAction previousAction, LineageAction currentAction,
            LineageFilter options, LineageGraphDictionary visitedLinks = null)
        {
            // Each previous-to-current link is walked at most once per dictionary, which stops the
            // recursion on cycles.
            visitedLinks = visitedLinks ?? new LineageGraphDictionary();

            if (previousAction != null)
            {
                if (visitedLinks.Exists(previousAction.Name, currentAction.Name))
                    return;

                visitedLinks.Add(previousAction.Name, currentAction.Name);
            }

            LineageAction newGraphAction = null;

            // With consolidation, an action whose LineageDataSource is "SalesDb" becomes
            // "Consolidated Data Source||SalesDb", so all actions on that source merge into one
            // node.
            var dependentDataSourceName = UseDataSourceInstead(options, currentAction)
                ? GetConsolidatedName(currentAction)
                : currentAction.Name;

            if (newGraph.DocumentActions.Contains(dependentDataSourceName))
                newGraphAction = newGraph.DocumentActions[dependentDataSourceName];

            // An action that passes the filter reuses its node in the new graph or gets a copy
            // without links. One that fails is dropped only when it is the start of a walk;
            // otherwise the walk carries on through it with the old previous node. Example: Source
            // A to Sort B to Dest C with HideAllTransformations. B fails, the walk reaches C with
            // A still as previous, and A is linked directly to C.
            if (MeetsFilter(currentAction, options))
            {
                LineageAction newAction = newGraphAction ?? currentAction.CloneWithoutDependencies();

                if (UseDataSourceInstead(options, currentAction))
                    newAction.Name = dependentDataSourceName;

                if (newGraphAction == null)
                {
                    newGraph.DocumentActions.Add(newAction);
                    AddSharedActionDependency(newGraph, newAction);
                }

                if (previousAction != null && previousAction.Name != newAction.Name)
                {
                    // previousAction is always a node of the new graph or null, so only the new
                    // graph's links are changed here.
                    previousAction.AddDependent(newAction.Name);
                    newAction.AddDependsOn(previousAction.Name);
                }

                previousAction = newAction;
            }
            else if (previousAction == null)
            {
                return;
            }

            // The walk stops when the existing node came from this same original action, because
            // its dependents were already expanded. A consolidated node reached from a different
            // action still walks that action's dependents.
            if (newGraphAction != null
                && newGraphAction.ActionName == currentAction.ActionName
                && newGraphAction.DocumentName == currentAction.DocumentName)
                return;

            foreach (var dependent in currentAction.Dependents)
            {
                // Dependents are resolved in this graph, not the new one. At this point
                // previousAction is non-null: it is either the new node or the caller's previous
                // node.
                LineageAction dependentAction = DocumentActions[dependent];

                if (previousAction.Name == dependentAction.Name)
                    continue;

                if (dependentAction.Name == currentAction.Name)
                    continue;

                if (previousAction != null
                    && previousAction.Name == previousAction.Name
                    && dependentAction.Name == currentAction.Name)
                    continue;

                FilterGraph(newGraph, previousAction, dependentAction, options, visitedLinks);
            }
        }

        private string GetConsolidatedName(LineageAction action) =>
            $"{STR_Consolidated}{STR_Separator}{action.LineageDataSource}";

        /// <summary>
        /// SQLStatementDestination actions are never consolidated. Subflow inputs and actions
        /// without a data source also keep their own names.
        /// </summary>
        private static bool UseDataSourceInstead(LineageFilter options, LineageAction newAction)
        {
            if (newAction.TemplateName == "SQLStatementDestination")
                return false;

            return options.ConsolidateDataSources
                   && !string.IsNullOrEmpty(newAction.LineageDataSource)
                   && !newAction.IsSubflowInput;
        }

        /// <summary>
        /// The shared action is copied into the new graph once. The action that triggers that copy
        /// is recorded as its dependent; later actions with the same path are not added.
        /// </summary>
        private void AddSharedActionDependency(LineageGraph newGraph, LineageAction currentAction)
        {
            if (string.IsNullOrEmpty(currentAction.SharedActionPath))
                return;

            LineageSharedAction newSharedAction = null;

            if (newGraph.SharedActions.Contains(currentAction.SharedActionPath))
            {
                newSharedAction = newGraph.SharedActions[currentAction.SharedActionPath];
            }
            else
            {
                LineageSharedAction sharedAction = SharedActions.Get(currentAction.SharedActionPath);
                newSharedAction = sharedAction.CloneWithoutDependencies();
                newGraph.SharedActions.Add(newSharedAction);
                newSharedAction.Dependents.Add(currentAction.Name);
            }
        }

        /// <summary>
        /// Mirrors the action walk for elements. Filtering, consolidation and the stop rule use the
        /// element's owning action, found through PathUptoAction.
        /// </summary>
        private void FilterGraph(LineageGraph newGraph, LineageElement previousElement,
            LineageElement currentElement, LineageFilter options,
            LineageGraphDictionary vistedList = null)
        {
            vistedList = vistedList ?? new LineageGraphDictionary();

            if (previousElement != null)
            {
                if (vistedList.Exists(previousElement.Name, currentElement.Name))
                    return;

                vistedList.Add(previousElement.Name, currentElement.Name);
            }

            LineageElement newGraphElement = null;
            // newPreviousElement becomes the link source passed to dependents. It is the new
            // element when this one passes the filter, and otherwise stays the caller's previous
            // element.
            LineageElement newPreviousElement = previousElement;
            LineageElement nlGraphPreviousElement = previousElement;

            LineageAction currentAction = DocumentActions[currentElement.PathUptoAction];

            string dependentElementName = UseDataSourceInstead(options, currentAction)
                ? BuildConsolidatedElementName(currentElement)
                : currentElement.Name;

            // This stops elements of two actions on the same consolidated source from linking to
            // themselves.
            if (previousElement != null && previousElement.Name == dependentElementName)
                return;

            bool existsInNewGraph = newGraph.Elements.Contains(dependentElementName);

            if (existsInNewGraph)
                newGraphElement = newGraph.Elements[dependentElementName];

            if (MeetsFilter(currentElement, options))
            {
                LineageElement newElement = newGraphElement ?? currentElement.CloneWithoutDependencies();

                if (UseDataSourceInstead(options, currentAction))
                    newElement.Name = dependentElementName;

                if (!existsInNewGraph)
                    newGraph.Elements.Add(newElement);

                if (previousElement != null)
                {
                    // An existing link means this path was already walked from here, so the walk
                    // stops.
                    if (newElement.DependsOn.Contains(previousElement.Name))
                        return;

                    previousElement.AddDependent(newElement.Name);
                    newElement.AddDependsOn(previousElement.Name);
                }

                newPreviousElement = newElement;
            }
            else if (previousElement == null)
            {
                return;
            }

            // The walk stops once the existing node belongs to this same action, since its
            // dependents were already followed.
            if (newGraphElement != null
                && newGraphElement.Action == currentAction.Name)
                return;

            foreach (var dependent in currentElement.Dependents)
            {
                LineageElement dependentElement = Elements[dependent];

                if (newPreviousElement.Name == dependentElement.Name)
                    continue;

                if (dependentElement.Name == currentElement.Name)
                    continue;

                if (nlGraphPreviousElement != null
                    && nlGraphPreviousElement.Name == previousElement.Name
                    && dependentElement.Name == currentElement.Name)
                    continue;

                FilterGraph(newGraph, newPreviousElement, dependentElement, options, vistedList);
            }
        }

        /// <summary>
        /// Example: data source "SalesDb" with element path "Orders.Id" gives "Consolidated Data
        /// Source||SalesDb||Orders.Id".
        /// </summary>
        private string BuildConsolidatedElementName(LineageElement currentElement)
        {
            var pathUpToAction = DocumentActions[currentElement.PathUptoAction];
            return $"{STR_Consolidated}{STR_Separator}{pathUpToAction.LineageDataSource}" +
                   $"{STR_Separator}{currentElement.ElementPath}";
        }

        private bool MeetsFilter(LineageElement element, LineageFilter options)
        {
            LineageAction action = DocumentActions[element.PathUptoAction];

            return MeetsFilter(action, options);
        }

        /// <summary>
        /// The checks apply in order, and the first that fails drops the action.
        /// HideAllTransformations keeps only Source and Destination. HideContext drops Context.
        /// HideSetTransformations keeps SingleTransformation, Source, Destination and Context.
        /// Example: a Context action passes with HideSetTransformations alone, but fails once
        /// HideContext is also set.
        /// </summary>
        private bool MeetsFilter(LineageAction dependentAction, LineageFilter options)
        {
            if (options.HideAllTransformations && dependentAction.TemplateType != FlowActionTemplateType.Source
                                               && dependentAction.TemplateType != FlowActionTemplateType.Destination)
                return false;

            if (options.HideContext && dependentAction.TemplateType == FlowActionTemplateType.Context)
                return false;

            if (options.HideSetTransformations && dependentAction.TemplateType != FlowActionTemplateType.SingleTransformation
                && dependentAction.TemplateType != FlowActionTemplateType.Source
                && dependentAction.TemplateType != FlowActionTemplateType.Destination
                && dependentAction.TemplateType != FlowActionTemplateType.Context)
                return false;

            return true;
        }

        /// <summary>
        /// The separator is used both for splitting item paths and for building consolidated names.
        /// </summary>
        public const String STR_Separator = "||";
        public const String STR_Consolidated = "Consolidated Data Source";
    }
}
