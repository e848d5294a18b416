/*
 * Holds the shared state and editing logic for documents built from actions, links and maps, such
 * as dataflows, workflows and REST calls. Actions, links, maps, relationships and views live in
 * list properties that subclasses narrow through abstract members like AllowedTemplateTypes and
 * AcceptsFileTypes. BuildMetas creates three DocumentMetaObject instances under a lock, and their
 * interpreters serve as the outbound, inbound and workflow-decision contexts. Edits that add or
 * insert actions record each change in a FlowDocumentTransaction and then call ResetMetaObjects,
 * so cached metas and map paths are dropped after the action set changes. Public entry points then
 * pass the finished transaction to NotifyObservers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Packaging;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using JetBrains.Annotations;
using static Selmerel.Localization.Localizable;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Abstract class that defines a type of document that includes data flow logic, such as Dataflows, Workflows and RestApi calls.
    /// </summary>
    [DebuggerTypeProxy(typeof(FlowDocumentDebugView))]
    public abstract partial class FlowDocument : ObservedDocument, ILicensedObject, ISupportsToolbox
    {
        #region Members
        /// <summary>
        /// Workflow-decision meta behind WorkflowDecisionInterpreter. Unlike the other two metas it
        /// has no NonSerialized mark and ResetMetaObjects does not clear it. BuildMetas still
        /// rebuilds it whenever it is null or either map meta is missing.
        /// </summary>
        private DocumentMetaObject _ExpressionMeta;

        /// <summary>
        /// Destination-purpose meta whose interpreter backs InboundInterpreter. A null value here
        /// makes IsMetaDirty true, which lets BuildMetas rebuild the metas.
        /// </summary>
        [NonSerialized] private DocumentMetaObject _MapEndMeta;

        /// <summary>
        /// Source-purpose meta whose interpreter backs Interpreter. ResetMetaObjects nulls it
        /// together with _MapEndMeta.
        /// </summary>
        [NonSerialized] private DocumentMetaObject _MapStartMeta;
        /// <summary>
        /// Serializes BuildMetas so that concurrent callers create only one set of metas.
        /// </summary>
        private readonly object _Locker = new object();
        private UndoTransaction _TopUndoAtLastResetDirty;

        private string documentDescription = "<Description>";

        private UserInfo _userInfo;

        [XmlIgnore]
        public DataPreviewSettings DataPreviewSettings;

        private bool pushdownTraceAdded;

        public string SelectedView;

        /// <summary>
        /// Cleared by ResetMetaObjects together with the map metas.
        /// </summary>
        private IDataObject _parameterInstance;

        private DateTime _ParameterInstanceLastBuilt;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the information about the user saving the document.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public UserInfo UserInfo
        {
            // On the server the stored value is returned. Everywhere else the getter ignores the
            // field and returns UserInfo.CurrentUser, so the setter only has an effect on the
            // server.
            get => JaldaLinContext.IsServer ? _userInfo : UserInfo.CurrentUser;
            set => _userInfo = value;
        }

        [XmlIgnore]
        [JsonIgnore]
        public IServerComponentHost Host { get; set; }

        /// <summary>
        /// Gets or sets a flag that, if set to true, will cause flowchart components to be laid out according to settings
        /// next time the flowchart is loaded.
        /// </summary>
        public bool AutoLayoutOnNextLoad { get; set; }
        #endregion

        /// <summary>
        /// ctor for deferred deserialization.
        /// </summary>
        protected FlowDocument() { }

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowDocument" /> class.
        /// </summary>
        protected FlowDocument(FlowDocument other)
            : base(other)
        {
            // The new document's own lists are filled with the source document's entries.
            // Relationships and Views are not copied by this constructor.
            Actions.AddRange(other.Actions);
            Links.AddRange(other.Links);
            Maps.AddRange(other.Maps);
            ExplicitAnchors.AddRange(other.ExplicitAnchors);
            Properties = other.Properties;
            VisualInfo = other.VisualInfo;
        }

        /// <summary>
        /// Copies the document with a subset of the actions in the main subject area.
        /// </summary>
        internal FlowDocument(FlowDocument document, Dictionary<string, string> actionNames) : this(document)
        {
            // Walks backwards so that removing an action does not shift the indices still to be
            // visited. Only the dictionary keys are checked. For example, with actions A, B, C and
            // keys {A, C}, only B is removed.
            for (int i = Actions.Count - 1; i >= 0; i--)
            {
                var action = Actions[i];
                if (!actionNames.ContainsKey(action.Name))
                    RemoveAction(action.Name);
            }

            // The action set has changed, so cached metas and map paths built for the full
            // document are dropped.
            ResetMetaObjects();
        }

        #endregion

        /// <summary>
        /// Gets or sets product version.
        /// </summary>
        [XmlAttribute("ProductVersion")]
        public string ProductVersion { get; set; }

        #region Document properties
        /// <summary>
        /// Gets or sets SafeMode.
        /// </summary>
        [XmlIgnore]
        public bool SafeMode { get; set; }

        /// <summary>
        /// Gets or sets a flag that controls whether job parameters from URL have been applied to the document.
        /// </summary>
        [XmlIgnore]
        public bool JobParametersApplied { get; set; }
        #endregion


        /// <summary>
        /// Gets or sets Properties.
        /// </summary>
        public FlowDocumentProperties Properties { get; set; }

        /// <summary>
        /// Gets or sets ExplicitAnchors.
        /// </summary>
        public FlowDocumentMapList ExplicitAnchors { get; set; } = new FlowDocumentMapList();
        #region Override Properties

        /// <summary>
        /// Tells the base document which transaction type this document records its edits with.
        /// </summary>
        protected override Type DocumentTransactionType => typeof(FlowDocumentTransaction);
        #endregion

        #region Lists

        /// <summary>
        /// Gets or sets the list of actions in this document.
        /// </summary>
        public FlowDocumentActionList Actions { get; } = new FlowDocumentActionList();

        /// <summary>
        /// Gets or sets Links.
        /// </summary>
        public FlowDocumentLinkList Links { get; } = new FlowDocumentLinkList();

        /// <summary>
        /// Gets the designer Map list.
        /// </summary>
        public FlowDocumentMapList Maps { get; } = new FlowDocumentMapList();

        /// <summary>
        /// Gets the ORM Relationship list.
        /// </summary>
        public FlowDocumentRelationshipList Relationships { get; } = new FlowDocumentRelationshipList();

        /// <summary>
        /// Gets the diagram views.
        /// </summary>
        public readonly FlowDiagramViewList Views = new FlowDiagramViewList();
        #endregion

        #region Document Properties

        public virtual bool AllowsSharedActions => true;
        public virtual bool CanCreateMaps => true;

        public virtual bool IsRealTime => false;
        /// <summary>
        /// True only when at least one subflow action is still attached to the flow.
        /// </summary>
        public bool HasAttachedSubflow => Actions.Any(action => !action.IsDetached && action.IsSubflow);
        [XmlIgnore]
        public bool DesignMode { get; set; }

        public virtual bool AllowsSetTransformations => true;
        /// <summary>
        /// The property pattern selects only item data that shares a connection. The cast in Select
        /// is therefore always valid for the filtered items.
        /// </summary>
        public IEnumerable<string> SharedConnectionNames =>
            Actions
                .Where(action => action.ItemData is IContainsReferenceToAction { SharingConnection: true })
                .Select(action => ((IContainsReferenceToAction)action.ItemData).SharedConnectionName);

        public IEnumerable<string> CloudFileConnections => Actions.SelectMany(item => item.CloudFileConnections);

        public virtual bool ParametersMustBeSingleton => false;
        public IEnumerable<FlowDocumentItemAction> Entities => Actions.Where(item => item.ItemData is DataModelItemDataEntityTable);
        public IEnumerable<FlowDocumentItemAction> SourceActions => Actions.Where(action => action.IsSource);
        public IEnumerable<FlowDocumentItemAction> SharedActions => Actions.Where(action => action.IsSharedItem);
        public IEnumerable<FlowDocumentItemAction> DetachedActions => Actions.Where(action => action.IsDetached);
        public IEnumerable<FlowDocumentItemAction> NonSharedActions => Actions.Where(action => !action.IsSharedItem);
        public IEnumerable<FlowDocumentItemAction> ContextParameterOrSingletonActions => Actions.Where(item => item.IsContextParameterOrSingleton);
        public IEnumerable<FlowDocumentItemAction> SingletonActions => Actions.Where(action => action.IsSingleton);
        public IEnumerable<FlowDocumentItemAction> FlowActions => Actions.Where(action => !action.IsContextParameterOrSingleton);
        /// <summary>
        /// Fixed at false for every flow document.
        /// </summary>
        public bool HasEvents => false;
        public bool HasRestInput => Actions.Any(action => action.ItemData is DataflowItemDataRestRequest);
        public bool HasRestOutput => Actions.Any(action => action.ItemData is DataflowItemDataRestResponse);
        #endregion


        /// <summary>
        /// Gets or sets IsDirty.
        /// </summary>
        [XmlIgnore]
        public override bool IsDirty
        {
            // The document counts as dirty once the undo stack top has moved from the transaction
            // recorded at the last reset. The setter is ignored, so dirtiness can only be changed
            // through the undo stack.
            get => CheckIfDirty();
            set { }
        }

        [XmlIgnore]
        public bool IsPreviewDocument { get; set; } = false;

        [XmlIgnore]
        public DataPreviewType PreviewType { get; set; }

        [XmlIgnore]
        public FlowDocumentItemAction PreviewAction { get; set; }

        [XmlIgnore]
        public FlowDocumentItemAction VariableAction { get; set; }

        #region Meta property
        /// <summary>
        /// Covers only the two map metas; BuildMetas checks _ExpressionMeta separately.
        /// </summary>
        private bool IsMetaDirty => _MapEndMeta == null || _MapStartMeta == null;
        #endregion

        #region C#_Parser Properties
        /// <summary>
        /// Outbound side, used to validate paths for InsertAfter drops in InsertAction.
        /// </summary>
        [XmlIgnore]
        public NetInterpreter Interpreter => MapStartMeta.Interpreter;

        /// <summary>
        /// Inbound side, used for InsertBefore drops and to validate the inbound path of an
        /// inserted element.
        /// </summary>
        [XmlIgnore]
        internal NetInterpreter InboundInterpreter => MapEndMeta.Interpreter;

        [XmlIgnore]
        internal NetInterpreter WorkflowDecisionInterpreter => ExpressionMeta.Interpreter;
        #endregion

        public virtual FlowActionRole[] SourceRolesAllowed => Array.Empty<FlowActionRole>();

        #region Diagram Visual Info

        /// <summary>
        /// Information about diagram in the document designer for a certain view
        /// </summary>
        public FlowDiagramView VisualInfo { get; set; }

        /// <summary>
        /// Debugger Proxy for a <see cref="FlowDocument"/>.
        /// </summary>
        internal class FlowDocumentDebugView
        {
            private readonly FlowDocument _doc;

            public FlowDocumentDebugView(FlowDocument document)
            {
                _doc = document;
            }

            /// <summary>
            /// Members exposed to the debugger display through the DebuggerTypeProxy on the class.
            /// </summary>
            [UsedImplicitly]
            public IEnumerable<FlowDocumentItemAction> AllActions => _doc.Actions;
            [UsedImplicitly]
            public IEnumerable<FlowDocumentItemMap> AllMaps => _doc.Maps;
            [UsedImplicitly]
            public IMetaObject Inbound => _doc.MapEndMeta;
            [UsedImplicitly]
            public IMetaObject OutBound => _doc.MapStartMeta;
            [UsedImplicitly]
            public Type FlowDocumentType => _doc.GetType();
        }
        #endregion

        #region Archive Info
        /// <summary>
        /// Gets or sets the path of the archive that stores this file's dependencies.
        /// </summary>
        [XmlElement("Repository")]
        public string ArchivePath { get; set; }

        /// <summary>
        /// Gets or sets the location inside a JobArchive where this document is stored.
        /// </summary>
        [XmlIgnore]
        public IProjectContext Archive { get; set; }

        #endregion

        /// <summary>
        /// Takes the first action in list order whose item data implements IHasDbInfo, and returns
        /// null when there is none.
        /// </summary>
        public DatabaseInfo PushdownSourceInfo {
            get {
                var sourceItem = Actions.FirstOrDefault(item => item.ItemData is IHasDbInfo);
                return sourceItem is not null
                    ? Dataflow.CommonPushdownMethods.GetDbInfo(sourceItem)
                    : null;
            }
        }
        public DatabaseInfo PushdownDestInfo {
            get {
                // The destination is picked by template name rather than by interface. The first
                // action named DatabaseDest, SCD or Diff wins, and the property returns null when
                // there is none.
                var destItem = Actions.FirstOrDefault(item => item.ActionTemplateName is "DatabaseDest" or "SCD" or "Diff");
                return destItem is not null
                    ? Dataflow.CommonPushdownMethods.GetDbInfo(destItem)
                    : null;
            }
        }
        public virtual bool AllowsItemAddWithAdditionalData => false;

        /// <summary>
        /// Both a null selection and the view named Main count as the default subject area.
        /// AddAction skips AddToView in that case.
        /// </summary>
        public bool IsDefaultSubjectArea => SelectedView is null or "Main";

        public virtual IEnumerable<FilePath> FilePaths => Actions.SelectMany(item => item.FilePaths);

        public virtual IEnumerable<SharedResourceFilePath> SharedResourcePaths => Actions.SelectMany(item => item.SharedResourcePaths);

        protected abstract IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes { get; }

        /// <summary>
        /// By default designer approval depends only on the template's type being listed in
        /// AllowedTemplateTypes.
        /// </summary>
        public virtual bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            return IsTemplateTypeAllowed(template.TemplateType);
        }

        public bool IsStateless(IFlowActionTemplate template)
        {
            // True only for dataflow templates that declare themselves stateless. Any other
            // template kind returns false.
            return template is IDataflowActionTemplate { IsStateless: true };
        }

        public virtual bool IsTemplateTypeAllowed(FlowActionTemplateType templateType)
        {
            
            return AllowedTemplateTypes.Contains(templateType);
        }

        public abstract FileType[] AcceptsFileTypes { get; }

        [XmlIgnore]
        internal abstract string MetaName { get; }

        [XmlIgnore]
        public abstract bool IsSingletonModeSwitchingAllowed { get; }

        [XmlIgnore]
        public abstract bool IsSubflowInputChangeAllowed { get; }

        public abstract bool SupportsPreview(FlowDocumentItemAction action);

        [XmlIgnore]
        internal abstract string ClipboardFormat { get; }

        /// <summary>
        /// Returns early when both map metas are already null. Otherwise it also drops the
        /// parameter instance and clears the cached StartPath and EndPath of every map, so they are
        /// resolved again later.
        /// </summary>
        internal void ResetMetaObjects()
        {
            if (_MapStartMeta == null && _MapEndMeta == null)
                return;
            _MapStartMeta = null;
            _MapEndMeta = null;
            _parameterInstance = null;

            foreach (var map in Maps)
                map.StartPath = map.EndPath = null;
        }

        /// <summary>
        /// Resolves every action's template from its stored name through the shared template
        /// loader. This is needed after loading, when only the names are present.
        /// </summary>
        public void SetActionTemplateReferences()
        {
            foreach (var action in Actions)
            {
                action.ActionTemplate = FlowTemplateLoader.Instance.Get(action.ActionTemplateName);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when no action has the given name.
        /// </summary>
        public DesignerContext GetDesignerContext(string actionName)
        {
            if (!Actions.Contains(actionName))
                return null;

            var action = Actions[actionName];
            // The context carries this document, the action and the SafeMode flag, and is passed
            // to ActionModified after adds.
            var dc = new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(this, Strings.FlowDocument591),
                Action = action,
                IsSafeMode = SafeMode
            };

            return dc;
        }

        public DesignerContext GetDesignerContext()
        {
            var dc = new DesignerContext
            {
                DocumentContext = new FlowDocumentContext(this, Strings.FlowDocument591)
            };

            return dc;
        }

        /// <summary>
        /// Determines if a file with the given path or extension can be dropped on this document's design
        /// surface to add model or data for actions to the document.
        /// </summary>
        /// <param name="pathOrExtension">
        /// Path of the file or just its extension (including the dot). Can use a directory name.
        /// </param>
        /// <param name="isFolder">
        /// True if the given string is a file system directory; otherwise False; if this parameter
        /// is not specified, the function will check if a directory exists with the given name
        /// </param>
        public bool AcceptsFileDrop(string pathOrExtension, bool? isFolder = null)
        {
            // When the caller does not say, the file system is checked for a directory with that
            // name. Folders are always accepted, whatever file type is derived from the string.
            isFolder ??= FilePath.IsDirectoryExists(pathOrExtension, null);
            var fileType = pathOrExtension.GetFileType();
            return isFolder.GetValueOrDefault() || AcceptsFileDrop(fileType);
        }

        public bool AcceptsFileDrop(FileType fileType)
        {
            // An Undefined file type is rejected even if a subclass were to list it in
            // AcceptsFileTypes.
            return fileType != FileType.Undefined && AcceptsFileTypes.Contains(fileType);
        }

        /// <summary>
        /// Double-checked locking: the cheap check outside the lock skips the lock once metas
        /// exist. The repeated check inside stops a second thread from rebuilding metas another
        /// thread has just built.
        /// </summary>
        internal void BuildMetas(string location = null, UserInfo userInfo = null)
        {
            if (!IsMetaDirty && _ExpressionMeta is not null)
                return;

            lock (_Locker)
            {
                if (!IsMetaDirty && _ExpressionMeta is not null)
                    return;

                // All three metas share the same location and user. An initial dirty state
                // therefore rebuilds the whole set, not a single meta.
                _MapStartMeta = new DocumentMetaObject(this, DocumentMetaPurpose.Source, location: location, userInfo: userInfo);
                _MapEndMeta = new DocumentMetaObject(this, DocumentMetaPurpose.Destination, location: location, userInfo: userInfo);
                _ExpressionMeta = new DocumentMetaObject(this, DocumentMetaPurpose.WorkflowDecision, location: location, userInfo: userInfo);
            }
        }

        public virtual void ChangedDocumentDescription(string beforeDescription)
        {
            var before = new FlowDocumentUndoStore
            {
                DocumentDescription = beforeDescription
            };

            var after = new FlowDocumentUndoStore
            {
                DocumentDescription = DocumentDescription
            };

            var transaction = new FlowDocumentTransaction
            {
                Description = Strings.ChangedDocumentDescription
            };

            // The change is recorded as one PropertyChange with the old and new description. Undo
            // can restore the old one from DocumentDescriptionBefore.
            transaction.Items.Add(new PropertyChange
            {
                ActionType = TransactionActionType.UpdateDocumentDescription,
                DocumentDescriptionBefore = beforeDescription,
                DocumentDescription = DocumentDescription
            }, TransactionActionType.UpdateDocumentDescription);

            // Observers receive the transaction once the change is recorded.
            NotifyObservers(transaction);
        }

        public virtual void AddAction(FlowDocumentItemAction action, string currentView, bool checkIfAllowed)
        {
            // With checkIfAllowed set, an action whose template the designer does not allow is
            // silently ignored. No transaction is created or notified.
            if (checkIfAllowed && !IsTemplateAllowedInDesigner(action.ActionTemplate))
                return;

            // One transaction per added action, described with the action's name, is sent to
            // observers after the add.
            var transaction = new FlowDocumentTransaction {Description = string.Format(Strings.AddP0, action.Name)};
            AddAction(action, transaction);
            NotifyObservers(transaction);
        }

        public virtual void AddAction(FlowDocumentItemAction action, bool checkIfAllowed = true)
        {
            // Delegates to the view-taking overload, which wraps the add in its own notified
            // transaction.
            AddAction(action, null, checkIfAllowed);
        }

        public void AddActions(List<FlowDocumentItemAction> actions, FlowDocumentTransaction transaction = null)
        {
            // All actions share one transaction. When none is given, a new one is described with
            // the action count, e.g. "3 actions".
            transaction ??= new FlowDocumentTransaction
            {
                Description = string.Format(Strings.AddP0, $"{actions.Count()} actions")
            };

            foreach (var action in actions)
                AddAction(action, transaction);
        }

        /// <summary>
        /// Each AddMap task is waited on synchronously before the map is recorded, so maps are
        /// added one at a time and in order.
        /// </summary>
        public void AddMaps(IEnumerable<FlowDocumentItemMap> maps, FlowDocumentTransaction transaction)
        {
            foreach (var map in maps)
            {
                AddMap(map).Wait();
                transaction.Items.Add(map, TransactionActionType.Add);
            }
        }


        /// <summary>
        /// Core add used by every other add path. It renames on name clashes, sets the singleton
        /// flag, records the add in the given transaction, notifies the item data and resets metas.
        /// </summary>
        public virtual void AddAction(FlowDocumentItemAction action, FlowDocumentTransaction transaction)
        {
            var actionName = action.Name;
            var uniqueName = Actions.GetUniqueName(actionName);
            // When the name is taken, for example a second action named Orders, the item data is
            // renamed as well so its internal references use the new name. The display name is
            // reset to the unique name.
            if (uniqueName != action.Name)
            {
                var oldName = action.Name;
                action.Name = uniqueName;
                action.ItemData.Rename(oldName, uniqueName);
                action.DisplayName = uniqueName;
            }

            // Only source-type actions become singletons. This never happens when the document
            // forces parameters to be singletons, and never in a DataModelDocumentVirtual.
            action.IsSingleton = action.TemplateType == FlowActionTemplateType.Source && !ParametersMustBeSingleton &&
                                 !(this is DataModelDocumentVirtual);
            Actions.Add(action);
            transaction.Items.Add(action, TransactionActionType.Add, null, SelectedView);
            action.ItemData.ActionModified(GetDesignerContext(action.Name));
            // In a non-default subject area the action is also placed in the selected view,
            // recorded in the same transaction.
            if (!IsDefaultSubjectArea)
            {
                AddToView(transaction, action, SelectedView);
            }

            ResetMetaObjects();
        }

        public void SetLayout(FlowDocumentItemAction action, IMetaObject meta)
        {
            // The direct cast throws InvalidCastException when the action's item data does not
            // support adding members. The existing layout is cleared before elements are added
            // again from the meta.
            var canAddObject = (ICanAddMember)action.ItemData;
            canAddObject.ClearLayout(canAddObject.Name);
            canAddObject.AddElements(meta, new ObjectPath(canAddObject.Name));
            // Children are added as collections and referenced objects as single objects. Both are
            // added recursively below the action's root name.
            foreach (IMetaObject child in meta.Children)
            {
                canAddObject.AddObject(canAddObject.Name, child, new AddObjectOptions() { IsCollection = true,IsRecursive = true});
            }

            foreach (IMetaObject referenced in meta.Referenced)
            {
                canAddObject.AddObject(canAddObject.Name, referenced, new AddObjectOptions() { IsCollection = false,IsRecursive = true});
            }
        }

        /// <summary>
        /// Adds the element of an existing action to a different object path of another action.
        /// If the destination is a complex type, given element will be added under it,
        /// otherwise the element's parent item will be added and mapped to the destination for now.
        /// </summary>
        /// <param name="actionToInsert">Action to insert in the document</param>
        /// <param name="objectPathStr">Destination object path</param>
        /// <param name="dropAction">Insression action</param>
        /// <param name="currentView">Current view in the designer</param>
        /// <param name="checkCircularForMapping">
        ///     Checks circular mapping in the <see cref="Maps"/> if some of the actions
        ///     from another view joins to this one.
        /// </param>
        public async Task InsertAction(FlowDocumentItemAction actionToInsert, string objectPathStr,
            DropAction dropAction, string currentView = null, bool checkCircularForMapping = true, FlowDocumentTransaction documentTransaction = null)
        {
            // Stops early, without a transaction, when the drop is not allowed or the target path
            // is invalid.
            if (!CanInsert(actionToInsert, objectPathStr, dropAction))
                return;

            var objectPath = new ObjectPath(objectPathStr);
            // InsertBefore drops target the inbound side, so they are checked against the inbound
            // interpreter. Other drops are checked against the outbound one.
            if (!objectPath.IsValid(dropAction == DropAction.InsertBefore
                    ? InboundInterpreter.Context
                    : Interpreter.Context))
                return;

            var transaction = new FlowDocumentTransaction
                { Description = string.Format(Strings.InsertActionP0, actionToInsert.Name) };

            // Unlike AddAction, this renames only the action and its item data; the display name
            // is left as it is.
            if (Actions.Contains(actionToInsert.Name))
            {
                var oldName = actionToInsert.Name;
                actionToInsert.Name = Actions.GetUniqueName(actionToInsert.Name);
                actionToInsert.ItemData.Rename(oldName, actionToInsert.Name);
            }

            // Element targets insert between mapped elements. Object targets either join the new
            // action below the target or insert it after or before the whole object.
            if (objectPath.IsElement)
                InsertBeforeAfterElement(actionToInsert, objectPath, transaction, dropAction);
            else if (dropAction == DropAction.InsertAfter)
            {
                var actionToMapTo = Actions[objectPath.NonDefaultTopMetaName];
                if (CanJoin(actionToMapTo, actionToInsert))
                {
                    AddAction(actionToInsert, transaction);

                    // Places the joined action right under the target node: same bounds, top 20
                    // units below the target's bottom edge, and expanded.
                    actionToInsert.NodeBounds = new NodeBoundsInfo(actionToMapTo.NodeBounds)
                    {
                        NormalBounds =
                        {
                            Y = actionToMapTo.NodeBounds.NormalBounds.Bottom + 20,
                            IsExpanded = true
                        }
                    };
                    await AddJoinWithKeys(objectPathStr, actionToInsert, transaction);
                }
                else
                {
                    // Actions that cannot join the target are inserted after it through the
                    // object-level path instead.
                    await InsertActionAfterObject(actionToInsert, objectPath, transaction, checkCircularForMapping);
                }
            }
            else
            {
                InsertActionBeforeObject(actionToInsert, objectPath, transaction);
            }

            // Observers get one notification for the whole insert, whichever branch ran.
            NotifyObservers(transaction);
        }

        private void InsertBeforeAfterElement(FlowDocumentItemAction actionToInsert, ObjectPath objectPath, FlowDocumentTransaction transaction, DropAction action)
        {
            ObjectPath inbound;
            ObjectPath outbound;

            // Two orders of steps follow. Element-accepting actions first get a new inbound
            // element matching the drop target. Other actions need an outbound element first, and
            // their inbound side is optional.
            if (actionToInsert.ItemData is ICanAddElement canAdd)
            {
                // Any of these early returns leaves the document unchanged, as the action is only
                // added after the checks pass.
                if (actionToInsert.InboundMeta == null)
                    return;

                inbound = new ObjectPath(actionToInsert.InboundMeta);
                inbound = GetMappableObject(actionToInsert, inbound, MetaUsage.Inbound);

                if(inbound == null)
                    return;
                if (!canAdd.CanAddElement(inbound.ToStringWithoutDefault()))
                    return;

                // Adds an element on the action's inbound object, named after the dropped-on
                // element. Its name is used below to build the inbound map endpoint.
                var added = canAdd.AddElement(inbound.ToStringWithoutDefault(), objectPath.MetaElement);
                actionToInsert.ItemData.ActionModified(new DesignerContext
                    { DocumentContext = new FlowDocumentContext(this, "FlowDocument:730"), Action = actionToInsert, IsSafeMode = SafeMode });

                Actions.Add(actionToInsert);
                transaction.Items.Add(actionToInsert, TransactionActionType.Add);

                // Metas are reset after adding the action, so the inbound path is validated
                // against a rebuilt inbound interpreter.
                ResetMetaObjects();

                inbound.Validate(InboundInterpreter.Context);
                inbound = new ObjectPath(inbound, added.Name);

                outbound = GetMappableObject(actionToInsert, new ObjectPath(actionToInsert.OutboundMeta), MetaUsage.Outbound);

                //only support inserting when there are elements to create maps with, else return
                if (outbound == null || outbound.Meta.Elements.Count == 0)
                    return;

                // The insert maps from the first outbound element. For example, outbound object
                // Out with elements [Id, Name] gives endpoint Out.Id.
                outbound = new ObjectPath(outbound, outbound.Meta.Elements[0].Name);
            }
            else
            {
                if (actionToInsert.OutboundMeta == null)
                    return;

                outbound = new ObjectPath(actionToInsert.OutboundMeta);
                outbound = GetMappableObject(actionToInsert, outbound, MetaUsage.Outbound);

                if (outbound == null || outbound.Meta.Elements.Count == 0)
                    return;

                outbound = new ObjectPath(outbound, outbound.Meta.Elements[0].Name);

                // This branch adds the action only after an outbound element is confirmed. Returns
                // after this point leave the added action without maps.
                Actions.Add(actionToInsert);
                transaction.Items.Add(actionToInsert, TransactionActionType.Add);

                ResetMetaObjects();

                if (actionToInsert.InboundMeta == null)
                    return;

                inbound = new ObjectPath(actionToInsert.InboundMeta);
                inbound = GetMappableObject(actionToInsert, inbound, MetaUsage.Inbound);
                // Uses the first inbound element; when there are none or the inbound object cannot
                // be resolved, inbound becomes null and maps are created with an empty end.
                inbound = inbound == null || inbound.Meta.Elements.Count == 0 ? null : new ObjectPath(inbound, inbound.Meta.Elements[0].Name);
            }

            // InsertBefore rewires the single map whose key is the target path. InsertAfter
            // collects every outgoing map that starts at the target path.
            if (action == DropAction.InsertBefore)
            {
                var map = Maps[objectPath.ToStringWithoutDefault()];
                AddInsertBeforeMaps(transaction, inbound, outbound, objectPath, map);

            }
            else
            {
                var maps = Maps.GetAllOutgoingStartingWith(objectPath.ToStringWithoutDefault()).ToArray();
                AddInsertAfterMaps(transaction, inbound, outbound, objectPath, maps);
            }
        }

        /// <summary>
        /// Routes each existing outgoing map through the inserted action. For example, map A.x →
        /// B.y becomes A.x → C.in, keeping the old link type, plus C.out → B.y. With no existing
        /// maps, only A.x → C.in is added.
        /// </summary>
        private void AddInsertAfterMaps(FlowDocumentTransaction transaction, ObjectPath inbound, ObjectPath outbound,
                                      ObjectPath objectPath, FlowDocumentItemMap[] existingMaps)
        {
            if (existingMaps.Length == 0)
            {
                var added = new FlowDocumentItemMap
                {
                    Start = objectPath.ToStringWithoutDefault(),
                    End = inbound?.ToStringWithoutDefault()
                };

                transaction.Items.Add(added, TransactionActionType.Add);
                Maps.Add(added);
                return;
            }

            foreach (var map in existingMaps)
            {
                // The old map is removed and recorded as a removal in the same transaction, so
                // undo can restore the original link.
                Maps.Remove(map);
                transaction.Items.Add(map, TransactionActionType.Remove);

                var added = new FlowDocumentItemMap
                {
                    Start = objectPath.ToStringWithoutDefault(),
                    End = inbound?.ToStringWithoutDefault(),
                    MapLinkType = map.MapLinkType
                };

                // The second map takes no MapLinkType, so it keeps the default type.
                var added2 = new FlowDocumentItemMap
                {
                    Start = outbound?.ToStringWithoutDefault(),
                    End = map.End
                };

                transaction.Items.Add(added, TransactionActionType.Add);
                transaction.Items.Add(added2, TransactionActionType.Add);

                Maps.Add(added);
                Maps.Add(added2);
            }
        }
    }
}
