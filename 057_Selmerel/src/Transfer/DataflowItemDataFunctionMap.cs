/*
 * Describes a function-call flow action that names a rule function by its display text and derives
 * its meta objects and its processor from that function. FunctionMeta resolves the function and
 * caches it. PropertiesType and GetPropertiesValue turn an optional trailing parameter into an
 * object deserialized from stored XML. BuildMetaObjects shapes the inbound, outbound and display
 * meta from the function's parameters and return type. Metadata functions skip the lookup and take
 * their meta from MetadataFunctions, and renames and action modifications drop the caches so the
 * next access rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
	/// <summary>
	/// PreviousType ties FunctionMapConverter to this type; that converter inserts Output and Input
	/// nodes into the maps attached to the action.
	/// </summary>
	[FlowTemplateName("Function")]
    [PreviousType(typeof(DataflowItemDataFunctionMap), typeof(FunctionMapConverter), false)]
    public class DataflowItemDataFunctionMap : DataflowItemDataMapBase, INeedsSourcePathsForIncomingMaps, IDeterminesProcessorType
    {
        private string _FunctionName;

        public string FunctionName
        {
            get
            {
                return _FunctionName;
            }
            set
            {
                // Clearing _Function makes FunctionMeta resolve the function again on its next
                // access.
                _FunctionName = value;
                _Function = null;
            }
        }

		public string Function { get; set; }

        [XmlIgnore]
        public ObjectPath[] SourcePathForIncomingMaps;
        private IRuleFunction _Function;

        [XmlIgnore]
        public IRuleFunction FunctionMeta
        {
            get
            {
                // The lookup runs only for a non-empty, non-metadata Function and only while
                // nothing is cached; a failed lookup returns null and is retried on the next
                // access.
                if (_Function == null && !string.IsNullOrEmpty(Function) && !MetadataFunctions.IsMetadataFunction(Function))
                {
                    _Function = (IRuleFunction)JaldaLinContext.Functions.Functions.GetFunctionByDisplay(Function);
                    if (_Function == null) return null;
                }
                return _Function;
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public Type PropertiesType
        {
            get
            {
                // The properties type is the type of the method's last parameter, and it exists
                // only when the function is flagged IsWithProperties and has at least one
                // parameter; for example, a method (string a, Opts o) yields Opts.
                if (FunctionMeta?.MethodInfo == null) return null;
                var lst = FunctionMeta.MethodInfo.GetParameters();
                if (FunctionMeta.IsWithProperties && lst.Length > 0)
                {
                    return FunctionMeta.MethodInfo.GetParameters()[lst.Length - 1].ParameterType;
                }
                return null;
            }
        }

        private string _PropertiesValueStr;
        public string PropertiesValueStr
        {
            get
            {
                // While the function has no properties type the stored string is hidden and reads
                // as null.
                if (PropertiesType == null) return null;
                return _PropertiesValueStr;
            }
            set
            {
                _PropertiesValueStr = value;
            }
        }

        private IMetaObject _OutboundMeta;
        private IMetaObject _InboundMeta;
        private IMetaObject _DisplayMeta;

        /// <summary>
        /// A meta object that BuildMetaObjects leaves null (no function, no parameters, or a void
        /// return) is not cached as such, so each later access rebuilds all three.
        /// </summary>
        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta == null)
                    BuildMetaObjects();
                return _OutboundMeta;
            }
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                if (_InboundMeta == null)
                    BuildMetaObjects();
                return _InboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta == null)
                    BuildMetaObjects();
                return _DisplayMeta;
            }
        }

        /// <summary>
        /// True when the function is a set processor; CreateProcessor then picks FunctionProcessor,
        /// and otherwise FunctionSetProcessor.
        /// </summary>
        public bool IsSingleProcessor
        {
            get
            {
                var method = FunctionMeta;
                return method != null && method.IsSetProcessor;
            }
        }

        public void ProcessSourcePathsForMaps(IEnumerable<ObjectPath> paths)
        {
            SourcePathForIncomingMaps = paths.ToArray();
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            // A path equal to the action's Name is the top node; it gets Both when there is
            // inbound meta and Outbound otherwise.
            if (path?.ToString() == Name)
            {
                return TopMapMetaUsage();
            }
            // Before the outbound meta has been built, every other path counts as inbound; after
            // that, paths with a meta parent defer to the base class and the rest get None.
            if (_OutboundMeta == null) return MetaUsage.Inbound;

            if (path.MetaParent != null)
            {
                return base.GetPathUsage(path);
            }
            return MetaUsage.None;
        }

        private MetaUsage TopMapMetaUsage()
        {
            if (InboundMeta != null) return MetaUsage.Both;
            return MetaUsage.Outbound;
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            _Function = null;
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // A missing function is reported and stops further checks, and metadata functions are
            // accepted without a lookup.
            if (string.IsNullOrEmpty(Function))
            {
                verifier.AddMessage(name, Localizable.Messages.FunctionIsNotSelected.Text, MessageType.Error);
                return;
            }
            if (MetadataFunctions.IsMetadataFunction(Function))
                return;
            var fun = JaldaLinContext.Functions.Functions.GetFunctionByDisplay(Function);
            if (fun == null)
            {
                verifier.AddMessage(name, string.Format(Localizable.Messages.FunctionP0NotFound1.Text, Function),
                    MessageType.Error);
            }
        }

        /// <summary>
        /// Returns null when the function takes no properties, a fresh default instance when no XML
        /// is stored, or otherwise the XML deserialized into PropertiesType; a CPException raised
        /// while deserializing is rethrown as TransferException tagged with Name.
        /// </summary>
        public object GetPropertiesValue()
        {
            if (PropertiesType == null) return null;
            if (string.IsNullOrWhiteSpace(PropertiesValueStr))
                return Activator.CreateInstance(PropertiesType);
            try
            {
                return XmlConverter.XmlToClassObject(PropertiesValueStr, PropertiesType);
            }
            catch (CPException x)
            {
                throw new TransferException(x, Name);
            }
        }

        /// <summary>
        /// The caches are reset first, so an empty Function leaves all three meta objects null.
        /// </summary>
        public override void BuildMetaObjects()
        {
            _DisplayMeta = null;
            _InboundMeta = _OutboundMeta = null;
            if (string.IsNullOrEmpty(Function)) return;

            if (MetadataFunctions.IsMetadataFunction(Function))
            {
                _InboundMeta = MetadataFunctions.GetInboundMeta(Name, Function);
                _OutboundMeta = MetadataFunctions.GetOutboundMeta(Name, Function);
                return;
            }
			// Functions backed by a .NET method get their display meta through NetMetaCache;
			// others build it from the function's own DisplayMeta. Inbound and outbound then share
			// that same display object: inbound only when there are parameters, and outbound only
			// when the return type text is not "void".
			if (FunctionMeta != null)
            {
                if (FunctionMeta.MethodInfo != null)
                {
                    MethodMetaObject meta = NetMetaCache.GetMeta(FunctionMeta.MethodInfo, Name);
                    _DisplayMeta = NetMetaCache.GetMeta(meta.Display, Name);
                }
                else
                {
                    _DisplayMeta = MetaObjectBuilder.Build(FunctionMeta.DisplayMeta, Name, true);
                }
                if (FunctionMeta.Parameters.Count > 0)
                {
                    _InboundMeta = _DisplayMeta;
                }
                if (FunctionMeta.ReturnTypeText != "void")
                {
                    _OutboundMeta = DisplayMeta;
                }
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            if (IsSingleProcessor)
                return new FunctionProcessor(context, this);
            return new FunctionSetProcessor(context, this);
        }
    }
}
