/*
 * Implements how a flow document applies change transactions, moves actions, maps and links
 * through the clipboard, and answers queries about its actions. Cut and Copy gather the selected
 * items and their dependencies into a transaction and place it on the clipboard. Paste reads the
 * clipboard's file back into a transaction and preprocesses it: disallowed templates are dropped,
 * nodes are offset, clashing names are renamed, and only maps and links whose two ends were pasted
 * are kept. ApplyChanges then dispatches each item by its value type to a handler that edits
 * Actions, Maps, Links or Views, and notifies observers once. Meta caches are reset after every
 * action change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Events.ModuleLoadEvents;
using Selmerel.DataTransfer.REST;
using Selmerel.Edi;
using Selmerel.Functions;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using DocumentEvents = Selmerel.Transfer.Dataflow.DocumentEvents;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer;

public abstract partial class FlowDocument : ObservedDocument, ILicensedObject, ISupportsToolbox, IManagesOwnDirtyFlag, IHasSharedResourcePaths, IProvidesLayout
{
    /// <summary>
    /// Builds the set of shared connections the actions use. Items exposing file paths add one
    /// CloudFile entry per shared connection name, and items that reference an action add their own
    /// connection type and name only while SharingConnection is true. One item can contribute
    /// through both checks.
    /// </summary>
    public SharedResourceUsages GetSharedConnectionUsages()
    {
        var references = new SharedResourceUsages();

        foreach (FlowDocumentItemAction item in Actions)
        {
            if (item.ItemData is IHasFilePaths filePathsProvider)
            {
                foreach (var connectionName in filePathsProvider.GetSharedConnectionNames())
                {
                    references.Add(ServerSharedConnectionType.CloudFile, connectionName);
                }
            }

            if (item.ItemData is IContainsReferenceToAction referenceToAction && referenceToAction.SharingConnection)
                references.Add(referenceToAction.ConnectionType, referenceToAction.SharedConnectionName);
        }

        return references;
    }

    /// <summary>
    /// Runs the preview resolver over the document with a temporary project archive attached, using
    /// the preview flag and processing lineage from the parameters. When no project path is
    /// current, Archive is left as it was and only ArchivePath becomes null.
    /// </summary>
    public static FlowDocument ResolveSharedItems(FlowDocument document, DocumentResolutionParameters parametersObject)
    {
        document.ArchivePath = JaldaLinContext.Client.ProjectController?.CurrentProjectPath;
        if (!string.IsNullOrWhiteSpace(document.ArchivePath))
        {
            document.Archive = (IProjectContext)JaldaLinContext.ArchiveCache.Get(document.ArchivePath, false, true, null);
        }

        var job = new Job
        {
            IsPreview = parametersObject.isPreview,
            ArchivePath = document.ArchivePath,
            Archive = document.Archive,
            ProcessLineage = parametersObject.ProcessingLineage
        };

        // The processor returns the document to continue with, so the variable is reassigned
        // before the archive fields are cleared on that result.
        document = FlowDocumentProcessors.PreviewResolverInstance.Process(document, DocumentEvents.Running, job, null);
        // Archive and ArchivePath are needed only while resolving, so they are cleared before the
        // document is handed back.
        document.Archive = null;
        document.ArchivePath = null;

        return document;
    }

    public IDataObject GetRestContext()
    {
        // Only the first REST request action is used; a document without one has no context and
        // yields null.
        var request = Actions.FirstOrDefault(act => act.ItemData is DataflowItemDataRestRequest);
        if (request == null)
        {
            return null;
        }

        return ((DataflowItemDataRestRequest)request.ItemData).ContextData;
    }

    /// <summary>
    /// Reads one field of the REST request's RequestInfo, by default the user name. Returns an
    /// empty string when there is no request context or no RequestInfo, and null when the field
    /// itself has no value.
    /// </summary>
    public string GetValueFromContext(string fieldName = "UserName")
    {
        var contextData = GetRestContext();
        if (contextData == null)
        {
            return string.Empty;
        }
        
        var requestInfo = GetField(contextData, fieldName);

        return requestInfo;
    }
  
    
    private string GetField(IDataObject context, string fieldName)
    {
        var requestInfo = context.GetReferencedOrNull("RequestInfo");
        if (requestInfo == null)
        {
            return string.Empty;
        }
        
        // The null-conditional ToString lets a missing field come back as null rather than
        // throwing.
        return requestInfo.GetValueSafe(fieldName)?.ToString();
    }



    public string ComputeMD5()
    {
        // The hash covers the document's whole XML serialization, so any change that reaches the
        // XML changes the result.
        var documentContent = this.GetXml();

        return Selmerel.Functions.EncodingFunctions.ComputeMd5(documentContent);
    }

    #region ILicensedObject Members

    public IEnumerable<ILicensedConnector> SourceConnectors => [];

    public IEnumerable<ILicensedConnector> DestinationConnectors => [];
    /// <summary>
    /// Type.ToString gives the runtime type's full name, so each concrete document subclass reports
    /// its own license code.
    /// </summary>
    public string LicenseCode => GetType().ToString();

    #endregion
    
    #region IManagesOwnDirtyFlag Members

    /// <summary>
    /// Records the current top of the undo stack as the clean point; without an undo manager
    /// nothing is recorded.
    /// </summary>
    public void ResetDirtyFlag()
    {
        if (_UndoManager != null)
        {
            _TopUndoAtLastResetDirty = UndoManager.Top;
        }
    }

    public bool CheckIfDirty()
    {
        // The document is dirty when the undo top differs from the one saved at the last reset.
        // Undoing back to that entry makes it read as clean again, and a document with no undo
        // manager never reads as dirty.
        return _UndoManager != null && !(_TopUndoAtLastResetDirty == UndoManager.Top);
    }

    #endregion

    #region Meta Objects

    /// <summary>
    /// Each of these meta getters calls BuildMetas before returning its cached field.
    /// PerformActionAction calls ResetMetaObjects after every action change.
    /// </summary>
    [XmlIgnore]
    public DocumentMetaObject MapStartMeta
    {
        get
        {
            BuildMetas();
            return _MapStartMeta;
        }
    }

    [XmlIgnore]
    public DocumentMetaObject ExpressionMeta
    {
        get
        {
            BuildMetas();
            return _ExpressionMeta;
        }
    }

    [XmlIgnore]
    public DocumentMetaObject MapEndMeta
    {
        get
        {
            BuildMetas();
            return _MapEndMeta;
        }
    }

    #endregion

    public virtual void SetRelativePaths(string referencePath)
    {
        foreach (FlowDocumentItemAction action in Actions)
        {
            action.SetRelativePaths(referencePath);
        }
    }

    /// <summary>
    /// A null or empty search string returns every map. Otherwise a map matches when its start or
    /// end path contains the text, ignoring case; for example "cust" matches an end path containing
    /// "Customer".
    /// </summary>
    public IEnumerable<FlowDocumentItemMap> SearchMaps(string searchString)
    {
        return Maps.Where(m =>
            string.IsNullOrEmpty(searchString) ||
            m.StartPath.ToString().Contains(searchString, StringComparison.OrdinalIgnoreCase) ||
            m.EndPath.ToString().Contains(searchString, StringComparison.OrdinalIgnoreCase));
    }

    public void ConvertMaps()
    {
        foreach (FlowDocumentItemAction action in Actions)
        {
            ConvertMaps(action);
        }
    }

    /// <summary>
    /// Only actions whose converter reports MapsNeedConverting are touched. All maps for the action
    /// are removed first, so the converted maps replace them and never sit beside the originals.
    /// </summary>
    private void ConvertMaps(FlowDocumentItemAction action)
    {
        IActionConverter converter = action.ItemData.Converter;
        if (converter == null || !converter.MapsNeedConverting)
        {
            return;
        }

        var maps = Maps.GetAllForAction(action.Name, true);
        Maps.Remove(maps);
        foreach (FlowDocumentItemMap item in converter.Convert(action.ItemData, maps))
        {
            Maps.Add(item);
        }
    }

    public (bool, string) HasCircularDependency(Type itemDataType, IObjectPersister persister)
    {
        var stack = new Stack<string>();
            
        return HasCircularDependency(stack, itemDataType, persister);
    }

    /// <summary>
    /// Depth-first walk over documents referenced by actions whose item data is exactly
    /// itemDataType. The stack holds the names of the documents on the current path. If A
    /// references B and B references A, the walk pushes A, loads B, pushes B, loads A, finds A
    /// already on the stack and reports the cycle.
    /// </summary>
    public (bool, string) HasCircularDependency(Stack<string> stack, Type itemDataType, IObjectPersister persister)
    {
        if (stack.Contains(Name))
        {
            // On a cycle, returns at once with the stack names joined by "->" and leaves the stack
            // unpopped.
            return (true, stack.ToDelimitedString("->"));
        }

        stack.Push(Name);
            
        foreach (var actionName in Actions.Select(item => item.ItemData).Where(item => item.GetType() == itemDataType))
        {
            // Only the first shared-resource path of each matching item is followed; items without
            // one are skipped.
            var path = actionName.FilePaths.OfType<SharedResourceFilePath>().FirstOrDefault()?.UncPath;
            if (!string.IsNullOrWhiteSpace(path))
            {
                var doc = (FlowDocument)persister.LoadXmlFromFile(path);

                var (hasCircularDependency, text) = doc.HasCircularDependency(stack, itemDataType, persister);
                if (hasCircularDependency)
                {
                    return (true, text);
                }
            }
        }

        // Popping after the children are checked lets two branches reference the same document
        // without that counting as a cycle.
        stack.Pop();
        return (false, null);
    }

    /// <summary>
    /// Set absolute paths of items in all actions try to get them from project repository if the files
    /// are not present on specified paths
    /// </summary>
    /// <param name="referencePath">Path of document file</param>
    /// <param name="repository">Archive service</param>
    /// <param name="searchPathIfNotFound">If this is specified, and files aren't found in repository either,
    /// then after retrieving all files from archive, look for such files in this directory, and update the paths
    /// of those that have been found</param>
    public virtual void SetAbsolutePaths(string referencePath, IProjectContext repository, string searchPathIfNotFound = null)
    {
        // One FileContext, bound to the host proxy and the given archive, is shared by every
        // action's path resolution.
        var fileContext = new FileContext(Host?.Proxy, this)
        {
            Archive = repository
        };
        foreach (FlowDocumentItemAction action in Actions)
        {
            action.SetAbsolutePaths(referencePath, repository, searchPathIfNotFound, fileContext);
        }
    }
        
    /// <summary>
    /// Same flow as the other overload, but always in preview mode and without a processing
    /// lineage; the cache lookup also passes a different third argument.
    /// </summary>
    public static FlowDocument ResolveSharedItems(FlowDocument document)
    {
        document.ArchivePath = JaldaLinContext.Client.ProjectController?.CurrentProjectPath;
        if (!string.IsNullOrWhiteSpace(document.ArchivePath))
        {
            document.Archive = (IProjectContext)JaldaLinContext.ArchiveCache.Get(document.ArchivePath, false, false, null);
        }

        var job = new Job
        {
            IsPreview = true,
            ArchivePath = document.ArchivePath,
            Archive = document.Archive
        };

        document = FlowDocumentProcessors.PreviewResolverInstance.Process(
            document, DocumentEvents.Running, job, null);
        document.Archive = null;
        document.ArchivePath = null;

        return document;
    }

    /// <summary>
    /// Subclasses override this to list the action template names that count as dependent objects.
    /// </summary>
    protected virtual string[] DependentActions()
    {
        return [string.Empty];
    }

    public bool ContainsDependentObject()
    {
        return Actions.Any(item => DependentActions().AreAnyEqual(item.ActionTemplateName));
    }

    public ILayout GetLayout()
    {
        // Picks the first action whose item data carries a layout and whose layout is non-null,
        // then returns that layout.
        var data = Actions.FirstOrDefault(x =>
            x.ItemData is DataflowItemDataWithLayout && x.GetLayout() != null);

        return data == null ? null : data.GetLayout();
    }

    public void RepairLegacyDbTypes()
    {
        Actions
            .Select(action => action.ItemData)
            .ForEach(RepairLegacyDbTypes);
    }

    /// <summary>
    /// Only items with a database layout whose provider is set get their legacy types repaired; all
    /// others are skipped.
    /// </summary>
    void RepairLegacyDbTypes(IFlowItemData item)
    {
        if (item is not IHasDbLayout hasDbLayout)
            return;

        if (!hasDbLayout.DbLayout.DbInfo.IsProviderSet())
            return;

        hasDbLayout.DbLayout.RepairLegacyDbTypes();
    }

    public string DocumentDescription
    {
        get => documentDescription;
        set { documentDescription = value; }
    }

    public string GetDescription()
    {
        return DocumentDescription;
    }

    public void SetDescription(string description)
    {
        var oldDescription = DocumentDescription;
        DocumentDescription = description;

        // The setter does not notify anyone, so the old value is captured first and passed to
        // ChangedDocumentDescription.
        ChangedDocumentDescription(oldDescription);
    }

    /// <summary>
    /// Only a DataflowDocument can be dynamic. It is dynamic when any action declares a dynamic
    /// layout or any map has a conditional dynamic map.
    /// </summary>
    public bool HasDynamicLayout
    {
        get
        {
            if (this is DataflowDocument)
            {
                var isDynamic = Actions.Any(item =>
                    item.ItemData is ISupportsDynamicLayout supportsDynamicLayout && supportsDynamicLayout.IsDynamicLayout);

                return isDynamic || Maps.Any(
                    map => map.HasDynamicMap && map.DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional);
            }

            return false;
        }
    }

    public DocumentRestoreInfo RestoreInfo { get; set; }

    #region Apply Changes

    public override void ApplyChanges(DocumentTransactionBase baseTransaction)
    {
        // The cast throws if a transaction of another type is passed in.
        var transaction = (FlowDocumentTransaction)baseTransaction;

        // Loops over a copied list, so changes to the transaction's collection while items are
        // applied do not disturb the loop.
        foreach (TransactionItem item in transaction.Items.ToList())
        {
            ApplyItemChange(item);
        }

        // Observers are notified once, after every item in the transaction has been applied.
        NotifyObservers(transaction);
    }

    /// <summary>
    /// Dispatches on the runtime type of the item's value. Values of any other type are ignored;
    /// subclasses can override this to handle more.
    /// </summary>
    protected virtual void ApplyItemChange(TransactionItem item)
    {
        switch (item.Value)
        {
            case FlowDocumentItemAction:
                PerformActionAction(item);
                break;

            case FlowDocumentItemMap:
                PerformMapAction(item);
                break;

            case FlowDocumentItemLink:
                PerformLinkAction(item);
                break;

            case PropertyChange:
                PerformPropertyChangeAction(item);
                break;

            case FlowDiagramView:
                PerformViewAction(item);
                break;

            case ActionViewInfo:
                PerformViewItemAction(item);
                break;
        }
    }

    /// <summary>
    /// Only Add and Remove are handled. The matching event is raised after the Links collection has
    /// changed.
    /// </summary>
    void PerformLinkAction(TransactionItem item)
    {
        var flowLink = (FlowDocumentItemLink)item.Value;

        switch (item.ActionType)
        {
            case TransactionActionType.Add:
                Links.Add(flowLink);
                JaldaLinContext.EventManager.RaiseEvent(new FlowDocumentLinkCreatedEvent(flowLink));
                break;

            case TransactionActionType.Remove:
                Links.Remove(flowLink);
                JaldaLinContext.EventManager.RaiseEvent(new FlowDocumentLinkDeletedEvent(flowLink));
                break;
        }
    }

    void PerformMapAction(TransactionItem item)
    {
        var flowMap = (FlowDocumentItemMap)item.Value;

        // Removal skips validation so that a map that no longer validates can still be deleted.
        if (item.ActionType == TransactionActionType.Remove)
        {
            RemoveMap(flowMap);
            JaldaLinContext.EventManager.RaiseEvent(new FlowDocumentItemMapRemovedEvent(flowMap));
            return;
        }

        // Adds and updates of invalid maps are dropped without error. Of the two, only Add raises
        // an event.
        if (!IsValid(flowMap, true))
        {
            return;
        }

        switch (item.ActionType)
        {
            case TransactionActionType.Add:
                Maps.Add(flowMap);
                JaldaLinContext.EventManager.RaiseEvent(new FlowDocumentItemMapAddedEvent(flowMap));
                break;

            case TransactionActionType.Update:
                Maps.Replace(flowMap);
                break;
        }
    }

    void PerformActionAction(TransactionItem item)
    {
        var action = item.Value as FlowDocumentItemAction;

        switch (item.ActionType)
        {
            case TransactionActionType.Add:
                AddItem(action);
                break;

            case TransactionActionType.Remove:
                RemoveItem(action);
                break;

            case TransactionActionType.Update:
                Actions.Replace(action);
                break;

            case TransactionActionType.CacheUpdate:
                HandleRelatedItemUpdate(action);
                break;

            // Any other action type is rejected with a localized TransferException naming the
            // type.
            default:

                throw new TransferException(
                    string.Format(Messages.InvalidTransactionActionP0.Text, item.ActionType));
        }

        // Any action change can alter the document's metadata, so the cached meta objects are
        // reset after each handled case.
        ResetMetaObjects();
    }

    void PerformViewAction(TransactionItem item)
    {
        switch (item.ActionType)
        {
            case TransactionActionType.AddView:
                Views.Add(item.Value as FlowDiagramView);
                break;

            case TransactionActionType.RemoveView:
                Views.Remove(item.Current.View.Name);
                break;

            case TransactionActionType.ChangeSelectedView:
                SelectedView = item.Current.Property.Name;
                break;

            // An update whose view has the same UniqueId as VisualInfo replaces VisualInfo; any
            // other view is updated in the Views list.
            case TransactionActionType.Update:
                var view = item.Value as FlowDiagramView;
                if (view.UniqueId == VisualInfo?.UniqueId)
                    VisualInfo = view;
                else
                    Views.Update(item.Value as FlowDiagramView);
                break;
        }
    }

    void PerformViewItemAction(TransactionItem item)
    {
        switch (item.ActionType)
        {
            case TransactionActionType.AddToView:
                Views.AddToView(item.Current.ViewAction, item.ViewName);
                break;

            case TransactionActionType.RemoveFromView:
                Views.RemoveFromView(((ActionViewInfo)item.Value).Name, item.ViewName);
                break;
        }
    }

    private void ChangeDbInfo(DatabaseInfo dbInfo)
    {
        if(this is DataModelDocument documentModel)
        {
            documentModel.DbInfo = dbInfo;
        }
    }

    void PerformPropertyChangeAction(TransactionItem item)
    {
        var flowProperty = (PropertyChange)item.Value;

        // Switches on the PropertyChange's own ActionType, not on the transaction item's.
        switch (flowProperty.ActionType)
        {
            case TransactionActionType.Rename:
                ObjectRenamed(flowProperty.Name, flowProperty.NameBefore, flowProperty.ViewName);
                break;

            case TransactionActionType.RenameView:
                RenameView(flowProperty.Name, flowProperty.NameBefore);
                break;

            case TransactionActionType.BoundsChange:
                ChangeBounds(flowProperty.Bounds, Actions[flowProperty.Name], item.ViewName);
                break;

            case TransactionActionType.MappingModeChange:
                ChangeMappingMode(flowProperty.MappingMode);
                break;

            case TransactionActionType.RefreshMeta:
                RefreshMeta(Actions[flowProperty.Name]);
                break;

            // The new role is stored on the action first, and ChangeSourceRole then receives the
            // previous role.
            case TransactionActionType.SourceRoleChange:
                Actions[flowProperty.Name].SourceActionRole = flowProperty.SourceRole;
                ChangeSourceRole(flowProperty.Name, flowProperty.SourceRoleBefore);
                break;

            case TransactionActionType.Comment:
                AnnotationChanged(flowProperty.Name, flowProperty.Comment, flowProperty.CommentBefore);
                break;

            case TransactionActionType.ChangeDbInfo:
                ChangeDbInfo(flowProperty.DbInfo);
                break;

            // Hands the whole transaction item to PerformViewAction, which switches on the item's
            // ActionType.
            case TransactionActionType.ChangeSelectedView:
                PerformViewAction(item);
                break;
            
            case TransactionActionType.UpdateDocumentDescription:
                DocumentDescription = flowProperty.DocumentDescription;
                break;
        }
    }

    #endregion

    #region Paste

    /// <summary>
    /// Pasting needs three things: the clipboard holding this document's format, the data being
    /// IClipboardData, and a non-blank file path, because the items are read from that file.
    /// </summary>
    public bool CanPaste
    {
        get
        {
            if (!JaldaLinContext.Client.ClipboardManager.IsPresent(ClipboardFormat))
                return false;

            var data = GetData();
            if (data is null)
                return false;

            return !string.IsNullOrWhiteSpace(data.FilePath);
        }

    }

    public bool CanPasteLayout
    {
        get
        {
            if (!JaldaLinContext.Client.ClipboardManager.IsPresent(ClipboardFormat))
                return false;

            var data = GetData();
            return data?.Layout != null;
        }
    }

    protected virtual void PostPasteProcessing(FlowDocumentTransaction transaction) { }

    /// <summary>
    /// Pastes the clipboard layout into the object named by objectPath. Replace and AddElements
    /// both build through AutoCreateLayout and differ only in its last flag. Any other paste type
    /// creates a single object, and only when the target action can add members.
    /// </summary>
    public void PasteLayout(string objectPath, LayoutPasteType pasteType)
    {
        var path = new ObjectPath(objectPath);
        // A path that is not valid in the inbound interpreter's context is validated again against
        // the Interpreter context.
        if (!path.IsValid(InboundInterpreter.Context))
        {
            path.Validate(Interpreter.Context);
        }
        FlowDocumentItemAction action = Actions[path.NonDefaultTopMetaName];

        var transaction = new FlowDocumentTransaction
        {
            Description = Strings.PasteLayout
        };

        // Nothing is applied when the clipboard holds no layout.
        IMetaObject layout = PasteLayout(out bool isChild);
        if (layout == null)
            return;

        // A layout cannot be pasted under one of its own descendants; this throws before any
        // change is built.
        if(layout.IsAncestorOf(path))
            throw new TransferException(Messages.CannotPasteAnAncestorToItsDescendent.Text);

        switch (pasteType)
        {
            case LayoutPasteType.Replace:
                AutoCreateLayout(layout, transaction, path, true, true);
                break;
            case LayoutPasteType.AddElements:
                AutoCreateLayout(layout, transaction, path, true, false);
                break;
            default:
                if(action.ItemData is ICanAddMember)
                    CreateObject(layout, transaction, path, isChild);
                break;
        }
       
        // The transaction is applied even when no case added items, so observers are still
        // notified.
        ApplyChanges(transaction);
    }

    public void CopyLayout(string objectPath)
    {
        var path = GetLayoutToCopy(objectPath);

        CopyLayout(path.Meta, path.IsChild);
    }

    /// <summary>
    /// Returns null when nothing can be pasted or the clipboard file yields no transaction.
    /// Otherwise returns the preprocessed transaction, which may be empty.
    /// </summary>
    public FlowDocumentTransaction Paste(string currentView = null)
    {
        if (!CanPaste)
            return null;

        var transaction = RetrieveClipboardData();

        if (transaction != null)
        {
            return Paste(currentView, transaction);
        }

        return null;
    }

    protected virtual FlowDocumentTransaction Paste(string currentView, FlowDocumentTransaction transaction)
    {
        // A non-null view name, even an empty one, selects the view-aware preprocessing. That path
        // adds view placement items only when the name is non-empty.
        var preprocessedTransaction = currentView is not null ?
                (PreprocessPasteDataForView(transaction, currentView)) :
                (PreprocessPasteData(transaction));

        preprocessedTransaction.Description = Strings.Paste;

        // An empty result is not applied, so observers are not notified for a paste that kept
        // nothing.
        if (preprocessedTransaction.Items.Count > 0)
        {
            ApplyChanges(preprocessedTransaction);
        }

        return preprocessedTransaction;
    }

    /// <summary>
    /// Precondition: the clipboard must hold ClipboardData, as CanPasteLayout reports. With no
    /// data, reading IsLayoutChild fails.
    /// </summary>
    public IMetaObject PasteLayout(out bool isChild)
    {
        ClipboardData data = (ClipboardData)GetData();
        isChild = data.IsLayoutChild;

        return data.Layout;
    }

    /// <summary>
    /// The as-cast yields null when the clipboard content for this format is some other type.
    /// </summary>
    public IClipboardData GetData()
    {
        return JaldaLinContext.Client.ClipboardManager.GetData(ClipboardFormat) as IClipboardData;
    }

    private FlowDocumentTransaction RetrieveClipboardData()
    {
        var clipboardFormat = JaldaLinContext.Client.ClipboardManager.GetData(ClipboardFormat)
            as IClipboardData;

        if (clipboardFormat == null)
        {
            return null;
        }

        var dataFilePath = clipboardFormat.FilePath;

        // The clipboard entry only carries a file path; the transaction itself is deserialized
        // from that XML file.
        return Deserialize(dataFilePath);
    }

    /// <summary>
    /// Turns a clipboard transaction into one that can be applied to this document. Actions come
    /// first, so ApplyChanges creates them before the maps and links that refer to them. Every kept
    /// entry is marked Add, including those stored as Remove by Cut or Copy.
    /// </summary>
    FlowDocumentTransaction PreprocessPasteData(FlowDocumentTransaction transaction)
    {
        var preprocessedTransaction = new FlowDocumentTransaction
        {
            Description = Strings.Paste
        };

        NamedObjectList<FlowDocumentItemAction> existingActions = new NamedObjectList<FlowDocumentItemAction>();
        existingActions.AddRange(Actions);

        var counter = 0;
        Dictionary<string, FlowDocumentItemAction> pastedActions = new Dictionary<string, FlowDocumentItemAction>();


        // Holds the document's actions plus every clipboard action. A new name is then checked
        // against clipboard actions that have not been processed yet, not only against the
        // document.
        NamedObjectList<FlowDocumentItemAction> uniqueList = new NamedObjectList<FlowDocumentItemAction>();
        uniqueList.AddRange(Actions);
        
        
            uniqueList.AddRange(transaction.Items.Actions);

        foreach (FlowDocumentItemAction action in transaction.Items.Actions)
        {
            // Actions whose template the designer does not allow are dropped. Any maps or links
            // touching them are dropped later, because their names never reach pastedActions.
            if (!IsTemplateAllowedInDesigner(action.ActionTemplate))
            {
                continue;
            }

            // Offsets grow by 20 per kept action: the first moves +20,+20, the second +40,+40, the
            // third +60,+60. The pasted nodes cascade instead of covering each other.
            counter += 20;

            action.NodeBounds.AddToX(counter);

            action.NodeBounds.AddToY(counter);

            var uniqueName = GetNewActionName(existingActions, uniqueList, action.Name);
            if (uniqueName != action.Name)
            {
                // The clipboard maps are renamed before the action, so the end-point checks in the
                // map loop below see the new name.
                FlowDocumentMapList.ObjectRenamed(transaction.Items.Maps, action.Name, uniqueName);
                action.ItemData.Rename(action.Name, uniqueName);
                action.Name = uniqueName;
                // A renamed action gets an empty ActionId and is flagged as a pasting node.
                action.ActionId = Guid.Empty;
                action.IsPastingNode = true;
            }

            // Each kept action joins both name lists, so later pasted actions cannot take the same
            // name.
            existingActions.Add(action);
            uniqueList.Add(action);

            pastedActions.Add(action.Name, action);

            preprocessedTransaction.Items.Add(action, TransactionActionType.Add);
        }

        // Walks the clipboard items from last to first and turns the maps and links whose two ends
        // were pasted into Add items.
        for (var i = transaction.Items.Count - 1; i >= 0; i--)
        {
            var item = transaction.Items[i];

            if (item.Current.Map != null)
            {
                // A map is kept only when no existing map has the same end and both of its top
                // nodes were pasted.
                if (Maps[item.Current.Map.End] == null &&
                    pastedActions.ContainsKey(item.Current.Map.TopStartNode) &&
                    pastedActions.ContainsKey(item.Current.Map.TopEndNode))
                {
                    item.ActionType = TransactionActionType.Add;
                    preprocessedTransaction.Items.Add(item);
                    // Scope maps are followed by a RefreshMeta change on their end action, so its
                    // metadata is rebuilt once the map is added.
                    if (item.Current.Map.MapLinkType == MapType.Scope)
                    {
                        preprocessedTransaction.Items.Add(new PropertyChange
                        {
                            Name = item.Current.Map.TopEndNode,
                            ActionType = TransactionActionType.RefreshMeta
                        }, TransactionActionType.RefreshMeta);
                    }
                }
            }
            else if (item.Current.Link != null && !Links.Contains(item.Current.Link))
            {
                // Links already in the document are skipped; new ones are kept only when both
                // endpoints were pasted.
                if (pastedActions.ContainsKey(item.Current.Link.Start) &&
                    pastedActions.ContainsKey(item.Current.Link.End))
                {
                    item.ActionType = TransactionActionType.Add;
                    preprocessedTransaction.Items.Add(item);
                }
            }
        }

        return preprocessedTransaction;
    }

    /// <summary>
    /// Same preprocessing as PreprocessPasteData, but a renamed action gets a new Guid. When a view
    /// name is given, each pasted action also gets an AddToView item carrying a copy of its bounds.
    /// </summary>
    FlowDocumentTransaction PreprocessPasteDataForView(FlowDocumentTransaction transaction,
        string currentView = null)
    {
        var preprocessedTransaction = new FlowDocumentTransaction
        {
            Description = Strings.Paste
        };

        NamedObjectList<FlowDocumentItemAction> sameView = new NamedObjectList<FlowDocumentItemAction>();
        NamedObjectList<FlowDocumentItemAction> existingActions = new NamedObjectList<FlowDocumentItemAction>();
        existingActions.AddRange(Actions);

        var counter = 0;
        Dictionary<string, FlowDocumentItemAction> pastedActions = new Dictionary<string, FlowDocumentItemAction>();


        NamedObjectList<FlowDocumentItemAction> uniqueList = new NamedObjectList<FlowDocumentItemAction>();
        uniqueList.AddRange(Actions);
        
          
            uniqueList.AddRange(transaction.Items.Actions);

        foreach (FlowDocumentItemAction action in transaction.Items.Actions)
        {
            if (!IsTemplateAllowedInDesigner(action.ActionTemplate))
            {
                continue;
            }

            counter += 20;

            action.NodeBounds.AddToX(counter);

            action.NodeBounds.AddToY(counter);

            var uniqueName = GetNewActionName(existingActions, uniqueList, action.Name);
            if (uniqueName != action.Name)
            {
                FlowDocumentMapList.ObjectRenamed(transaction.Items.Maps, action.Name, uniqueName);
                action.ItemData.Rename(action.Name, uniqueName);
                action.Name = uniqueName;
                action.ActionId = Guid.NewGuid();
                action.IsPastingNode = true;
            }

            existingActions.Add(action);
            sameView.Add(action);
            uniqueList.Add(action);
            sameView.Add(action);

            pastedActions.Add(action.Name, action);

            preprocessedTransaction.Items.Add(action, TransactionActionType.Add);

            // The AddToView item comes right after its action's Add, so the action exists before
            // it is placed in the view.
            if (!string.IsNullOrEmpty(currentView))
            {
                var actionViewInfo = new ActionViewInfo
                {
                    Name = action.Name,
                    BoundsInfo = action.NodeBounds.CloneWithXmlSerialization(),
                    ActionId = (IdRef)action.UniqueId
                };

                preprocessedTransaction.Items.Add(new TransactionItem
                {
                    ViewName = currentView,
                    Value = actionViewInfo,
                    ActionType = TransactionActionType.AddToView
                });
            }
        }

        for (var i = transaction.Items.Count - 1; i >= 0; i--)
        {
            var item = transaction.Items[i];

            if (item.Current.Map != null)
            {
                if (Maps[item.Current.Map.End] == null &&
                    pastedActions.ContainsKey(item.Current.Map.TopStartNode) &&
                    pastedActions.ContainsKey(item.Current.Map.TopEndNode))
                {
                    item.ActionType = TransactionActionType.Add;
                    preprocessedTransaction.Items.Add(item);
                    if (item.Current.Map.MapLinkType == MapType.Scope)
                    {
                        preprocessedTransaction.Items.Add(new PropertyChange
                        {
                            Name = item.Current.Map.TopEndNode,
                            ActionType = TransactionActionType.RefreshMeta
                        }, TransactionActionType.RefreshMeta);
                    }
                }
            }
            else if (item.Current.Link != null && !Links.Contains(item.Current.Link))
            {
                if (pastedActions.ContainsKey(item.Current.Link.Start) &&
                    pastedActions.ContainsKey(item.Current.Link.End))
                {
                    item.ActionType = TransactionActionType.Add;
                    preprocessedTransaction.Items.Add(item);
                }
            }
        }

        return preprocessedTransaction;
    }

    /// <summary>
    /// Gets new unique name for existing paste action on current document.
    /// </summary>
    /// <param name="existingActions">List of existing actions on current doc</param>
    /// <param name="uniqueList">2 lists combined</param>
    /// <param name="actionName">Name of the action that is being searched for on transaction doc</param>
    private static string GetNewActionName(NamedObjectList<FlowDocumentItemAction> existingActions,
        NamedObjectList<FlowDocumentItemAction> uniqueList, string actionName)
    {
        // The name is checked against the document's actions first. uniqueList already contains
        // the pasted action itself, so checking it first would rename every pasted action.
        var newName = existingActions.GetUniqueName(actionName);

        // Only a name that had to change is checked again against the combined list, so the
        // replacement also avoids clipboard actions that have not been pasted yet.
        if (newName != actionName)
        {
            newName = uniqueList.GetUniqueName(newName);
        }

        return newName;
    }

    #region Deserialization

    private FlowDocumentTransaction Deserialize(string dataFilePath)
    {
        try
        {
            return (FlowDocumentTransaction)XmlConverter.XmlFileToClassObject(dataFilePath, typeof(FlowDocumentTransaction));
        }
        catch (CPException cpEx)
        {
            // XML conversion failures are rethrown as TransferException, keeping the message and
            // the original exception.
            throw new TransferException(cpEx.Message, cpEx);
        }
    }

    #endregion

    #endregion
    #region Cut/Copy/Paste

    public void Cut(FlowDocumentTransaction items)
    {
        // The clipboard gets the items together with their dependencies, while the document
        // removes only the items passed in.
        var removal = GetWithDependencies(items, TransactionActionType.Remove);
        removal.Description = Strings.Cut;
        // With exactly one item, the item's own text is appended to the "Cut" description.
        if (items.Items.Count == 1)
        {
            removal.Description += " " + items.BuildText();
        }
        AddToClipboard(removal);

        RemoveItems(items);
    }

    /// <summary>
    /// Same clipboard content as Cut, built the same way, but nothing is removed from the document
    /// and the description is left unset.
    /// </summary>
    public void Copy(FlowDocumentTransaction transaction)
    {
        FlowDocumentTransaction removal = GetWithDependencies(transaction, TransactionActionType.Remove);
        AddToClipboard(removal);
    }

    /// <summary>
    /// Stores only the layout and its child flag on the clipboard, for PasteLayout and
    /// CanPasteLayout to read back.
    /// </summary>
    public void CopyLayout(IMetaObject meta, bool isChild)
    {
        ClipboardData data = new ClipboardData
        {
            Layout = meta,
            IsLayoutChild = isChild
        };

        SetData(data);
    }

    #endregion
}
