/*
 * Builds the metadata of a flow document for one purpose, such as source, destination, context or
 * workflow decision. For each action it picks that action's outbound or inbound meta according to
 * the purpose and adds it to Referenced. It then appends the document variables as elements, plus
 * their referenced metas that are not yet present by name. Actions that need a file context
 * receive one before their meta is requested. The interpreter and the null data object are created
 * lazily on first use.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Workflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class DocumentMetaObject : IMetaObjectWithMessages
    {
        private readonly MetaElementList<MetaElement> _Elements = new(true);
        private NetInterpreter _Interpreter;
        private IDataObject _NullObject;
        public string Location;
        /// <summary>
        /// Selects which side of each action's meta is collected; see GetMeta.
        /// </summary>
        public DocumentMetaPurpose Purpose;

        public MetaObjectList<MetaObject, MetaElement> Children { get; } = new();
        public MetaObjectList<IMetaObject, MetaElement> Referenced { get; } = new();

        internal DocumentMetaObject(FlowDocument document, DocumentMetaPurpose purpose, string location,
            UserInfo userInfo)
        {
            Location = location;

            Purpose = purpose;
            // The flag is true for every document except workflow documents.
            IsReferencedCardinalityDifferent = document is not WorkflowDocumentBase;
            foreach (var task in document.Actions)
            {
                if (task.ItemData is IRequiresContextForMeta contextSource)
                {
                    // The context is assigned before AddMeta so that computing this action's meta
                    // can use it.
                    var context = new FileContext(document.Host?.Proxy, document, userInfo);
                    context.UserInfo ??= userInfo;
                    contextSource.FileContext = context;
                }

                AddMeta(task, purpose);
            }
            AddAllVariableElementsToDocumentMeta(document);
            // The name is assigned only after the metas are collected.
            Name = document.MetaName;
        }

        public DocumentMetaObject(string name)
        {
            Name = name;
        }

        public NetInterpreter Interpreter
        {
            get
            {
                if (_Interpreter is null)
                {
                    _Interpreter = new NetInterpreter(false);
                    _Interpreter.Declare(Name, this, true);
                }

                return _Interpreter;
            }
        }

        public bool HasElementsWithDefaultValues => false;

        private IMetaObject GetMeta(FlowDocumentItemAction action, DocumentMetaPurpose purpose)
        {
            // Source uses outbound meta and Destination uses inbound meta. Context and
            // ContextAndSingleton use only actions with those roles. WorkflowDecision excludes
            // destination actions. Any other purpose contributes nothing.
            return purpose switch
            {
                DocumentMetaPurpose.Source => action.ItemData.GetOutboundMeta(),
                DocumentMetaPurpose.Destination => action.ItemData.GetInboundMeta(),
                DocumentMetaPurpose.Context => GetContextOutbound(action),
                DocumentMetaPurpose.ContextAndSingleton => GetContextAndSingletonOutbound(action),
                DocumentMetaPurpose.WorkflowDecision => action.TemplateType == FlowActionTemplateType.Destination ? null : action.ItemData.GetOutboundMeta(),
                _ => null,
            };
        }

        private void AddAllVariableElementsToDocumentMeta(FlowDocument document)
        {
            // Variables are resolved with a null trace writer and the archive's config file, if
            // there is one.
            var documentVariableMetaObject = document.GetVariables(TraceWriter.Null, document.Archive?.ConfigFile).Meta;

            foreach (IMetaElement element in documentVariableMetaObject.Elements)
            {
                // Each variable element is copied into a new MetaElement instead of being shared.
                Elements.Add(new MetaElement(element));
            }

            foreach (IMetaObject referencedMetaObject in documentVariableMetaObject.Referenced)
            {
                // Null entries and names already present are skipped, so variables never duplicate
                // a meta contributed by an action.
                if (referencedMetaObject != null && Referenced.IndexOf(referencedMetaObject.Name) < 0)
                {
                    Referenced.Add(referencedMetaObject);
                }
            }
        }

        private void AddMeta(FlowDocumentItemAction task, DocumentMetaPurpose purpose)
        {
            var meta = GetMeta(task, purpose);

            if (meta is not null)
            {
                // Action metas are added without a name check, unlike the variable metas.
                Referenced.Add(meta);
            }

            // A REST request action also contributes the meta of its context data.
            if (task.ItemData is DataflowItemDataRestRequest dataflowItemDataRestRequest)
            {
                Referenced.Add(dataflowItemDataRestRequest.ContextData?.Meta);
            }
        }

        private IMetaObject GetContextOutbound(FlowDocumentItemAction task)
        {
            if (!task.IsContext)
            {
                return null;
            }
            
            return task.OutboundMeta;
        }

        private IMetaObject GetContextAndSingletonOutbound(FlowDocumentItemAction task)
        {
            if (!task.IsContextParameterOrSingleton)
            {
                return null;
            }

            return task.OutboundMeta;
        }

        IMetaObjectList IMetaObject.Children => Children;

        public string Name { get; set; }

        public IMetaElementList Elements => _Elements;

        public IMetaObject Parent => null;

        IMetaObjectList IMetaObject.Referenced => Referenced;

        public int GetElementIndex(string elementName)
        {
            // Returns -1 when the name is not found.
            return Elements?.IndexOf(elementName) ?? -1;
        }

        public int GetChildIndex(string childName)
        {
            // This meta never has children.
            return -1;
        }

        public int GetReferencedIndex(string memberName)
        {
            return Referenced.IndexOf(memberName);
        }

        public IDataObject CreateNew()
        {
            // Each call creates a new data object bound to this meta. NullObject caches one of
            // them.
            return new CDataObject(this);
        }

        public IDataObject NullObject => _NullObject ??= CreateNew();

        /// <summary>
        /// All instances share the same messages meta singleton.
        /// </summary>
        public IMetaObject Messages => MessagesMetaObject.Instance;
        
        public bool IsReferencedCardinalityDifferent { get; }
    }
}
