/*
 * Defines an expression-map flow action and a converter for it. DataflowItemDataExpressionMap
 * holds one expression over a record layout and lazily builds three meta objects from it. The
 * inbound one wraps the layout's "Input" object, the outbound one wraps a one-element "Output"
 * object, and the display one references both. Renames and action modifications drop these caches.
 * ExpressionConverter turns such an action into a DataflowItemDataExpressionList whose layout
 * carries the expression as an extra "$Output" field, and rewrites the flow maps attached to it to
 * fit that shape.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Rebuilds an expression map as an expression list; because MapsNeedConverting is true, the
    /// attached maps also pass through the second Convert.
    /// </summary>
    internal class ExpressionConverter : IActionConverter
    {
        private const string STR_Output = "$Output";

        public IFlowItemData Convert(IFlowItemData data)
        {
            var milFragment = new DataflowItemDataExpressionList();
            var dataExpressionMap = (DataflowItemDataExpressionMap)data;

            milFragment.Name = dataExpressionMap.Name;
            milFragment.Layout = dataExpressionMap.Layout;

            // Every existing layout field is flagged as both input and output; only the added
            // $Output field is output-only.
            foreach (var field in milFragment.Layout.Fields)
            {
                field.IsInput = field.IsOutput = true;
            }

            var outputField = new RecordField
            {
                Name        = STR_Output,
                IsInput     = false,
                IsOutput    = true,
                Expression  = dataExpressionMap.ExpressionText
            };

            try
            {
                // The return type is inferred only when there is expression text; an empty
                // expression leaves the field's DataType as RecordField sets it by default.
                if (!string.IsNullOrEmpty(dataExpressionMap.ExpressionText))
                {
                    var ier = milFragment.CreateInterpreter(null);
                    outputField.DataType = ier.GetReturnDataType(dataExpressionMap.ExpressionText);
                }
            }
            catch (Exception)
            {
                outputField.DataType = DataType.String; //This is to avoid CPAS by defaulting the output to string.
            }

            milFragment.Layout.Fields.Add(outputField);

            return milFragment;
        }

        public bool MapsNeedConverting => true;

        /// <summary>
        /// A map starting at the converted action's top node is redirected to its $Output field, so
        /// for an action named Calc the start becomes "Calc.$Output". A map ending at that node has
        /// its End passed through RemoveNode. All other maps are yielded untouched. The iteration
        /// is deferred, so no map changes until the caller enumerates the result.
        /// </summary>
        public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newData, IEnumerable<FlowDocumentItemMap> maps)
        {
            foreach (var map in maps)
            {
                if (newData.Name == map.TopStartNode)
                {
                    map.Start = newData.Name + '.' + STR_Output;
                }
                else if (newData.Name == map.TopEndNode)
                {
                    map.End = map.End.RemoveNode();
                }

                yield return map;
            }
        }
    }

    public class DataflowItemDataExpressionMap : DataflowItemDataWithLayout, ISupportsActionRoleChange, ISupportsDetached, IHasExpression
    {
        public DataflowItemDataExpressionMap()
        {
            Layout      = new RecordLayout();
            Layout.Name = Name;
        }

        public string ExpressionText { get; set; }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SingleTransformation;
        internal ObjectPath Anchor { get; set; }

        /// <summary>
        /// Not serialized; it is only written inside this class, by BuildOutbountMeta, which turns
        /// Unknown into String.
        /// </summary>
        [XmlIgnore]
        public DataType DataType { get; private set; }

        private MetaObject _OutboundMeta;
        private MetaObject _InboundMeta;
        private MetaObject _DisplayMeta;
        internal ObjectPath[] _SourcePaths;

        /// <summary>
        /// Each of the three meta getters rebuilds all three caches when its own field is null or
        /// IsMetaDirty is set, and BuildMetaObjects clears IsMetaDirty afterwards.
        /// </summary>
        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta == null || IsMetaDirty)
                    BuildMetaObjects();
                return _OutboundMeta;
            }
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                if (_InboundMeta == null || IsMetaDirty)
                    BuildMetaObjects();
                return _InboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta == null || IsMetaDirty)
                    BuildMetaObjects();
                return _DisplayMeta;
            }
        }

        public override IEnumerable<ExpressionWithSetter> Expressions
        {
            get
            {
                yield return new ExpressionWithSetter(ExpressionText, value => ExpressionText = value);
            }
        }

        public override bool CanAddElement(string objectPath)
        {
            return IsInboundPath(objectPath);
        }

        /// <summary>
        /// Parses the expression's object paths, validates each against the interpreter's context,
        /// and keeps them in _SourcePaths before returning the same array.
        /// </summary>
        public ObjectPath[] GetSourcePaths(NetInterpreter interpreter)
        {
            var trans = new ExpressionTransformation(Name, ExpressionText);
            var paths = trans.GetPaths(interpreter, null);
            foreach (var path in paths)
            {
                path.Validate(interpreter.Context);
            }
            _SourcePaths = paths;
            return paths;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            // "Output" matches the name BuildOutbountMeta gives the outbound object.
            return GetMultiInputSingleOutputPathUsage(path, "Output");
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // The cached meta objects carry the old name, so they are dropped, and the
            // expression's paths are rewritten from oldName to newName.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
            ExpressionText = RenameExpressionPaths(ExpressionText, oldName, newName);
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
            // Detached parameters are read from InboundMeta, so they are cleared along with it.
            _DetachedParameters = null;
        }

        MetaObject BuildOutbountMeta()
        {
            if (DataType == DataType.Unknown)
            {
                DataType = DataType.String;
            }
            MetaObject outputMeta = new MetaObject("Output");
            MetaElement outputElement = new MetaElement("Value", DataType);
            outputMeta.Elements.Add(outputElement);
            return outputMeta;
        }

        /// <summary>
        /// Builds Input from the layout meta and Output from DataType, then wires them together.
        /// Display references Output at index 0 and Input at index 1, inbound references only
        /// Input, and outbound references only Output. A detached action gets its write flags
        /// cleared on Input and its read flags cleared on Output.
        /// </summary>
        public void BuildMetaObjects()
        {
            var sourceMeta = MetaObjectBuilder.Build(Layout.Meta, "Input", true);
            var returnMeta = BuildOutbountMeta();
            if (ActionRole == FlowActionRole.Detached)
            {
                sourceMeta.SetElementWriteFlag(false, false);
                returnMeta.SetElementReadFlag(false, false);
            }
            _DisplayMeta = new MetaObject { Name = Name };

            _DisplayMeta.Referenced.Add(returnMeta);
            _DisplayMeta.Referenced.Add(sourceMeta);
            _InboundMeta = new MetaObject { Name = Name };
            _InboundMeta.Referenced.Add(sourceMeta);
            _OutboundMeta = new MetaObject { Name = Name };
            _OutboundMeta.Referenced.Add(returnMeta);
            IsMetaDirty = false;
        }

        protected override RuntimeInterpreter CreateRuntimeInterpreter(IDataObject obj)
        {
            var rt = new RuntimeInterpreter();
            // The runtime object's first referenced child is cast to CDataObject, given the
            // layout's meta, and declared under the action's Name for the interpreter.
            CDataObject d = (CDataObject)obj.GetReferenced(0);
            d.Meta = Layout.Meta;
            rt.Declare(Name, d);
            return rt;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new ExpressionProcessor(context, this);
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            VerifyExpression(name, verifier, ExpressionText, DataType.Unknown, CreateInterpreter(verifier));
            this.VerifyDetacheed(verifier);
        }

        public FlowActionRole ActionRole { get; set; }

        public bool IsActionRoleAllowed(FlowActionRole role)
        {
            // Only Breakpoint and Detached are accepted as role changes.
            return role == FlowActionRole.Breakpoint || role == FlowActionRole.Detached;
        }

        private IMetaElement[] _DetachedParameters;

        [XmlIgnore]
        public bool IsDetached => ActionRole == FlowActionRole.Detached;

        [XmlIgnore]
        public IMetaElement[] DetachedParameters
        {
            get
            {
                // Built once from the Input object's elements, in their order, and reused until
                // ActionModified clears it.
                if (_DetachedParameters != null) return _DetachedParameters;
                var lst = new List<IMetaElement>();
                foreach (var x in InboundMeta.GetReferencedAt(0).Elements)
                {
                    lst.Add(x);
                }
                _DetachedParameters = lst.ToArray();
                return _DetachedParameters;
            }
        }

        /// <summary>
        /// Reports the same value as DataType, so String when BuildOutbountMeta found it Unknown.
        /// </summary>
        public DataType DetachedReturnDataType => DataType;
    }
}
